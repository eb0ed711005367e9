/*
 * On enabling, waits 0.2 s, then labels this object with the localized "Level" text and the
 * current level number.
 */
using UnityEngine;
using System.Collections;

public class UpdateNumberLevel : MonoBehaviour {
    
    void OnEnable()
    {
        NumberLevel();
    }
    
    public void NumberLevel()
    {
        StartCoroutine(UpdateLabel(0.2f));
    }
    
    IEnumerator UpdateLabel(float delay) {
        yield return new WaitForSeconds(delay);
        GetComponent<UILabel>().text = " ";
        GetComponent<UILocalize>().key = "Level";
        GetComponent<UILocalize>().OnLocalize();
        string temp_label = GetComponent<UILabel>().text;
        // For level 3 the label reads the translation, then ": 3".
        GetComponent<UILabel>().text = temp_label + ": " + CellManager.current_level.ToString();
    }
}
