/*
 * On a toggle click, stores open_levels as 1 or 0 and has the map open levels or show progress.
 */
using UnityEngine;

public class OpenLevels : MonoBehaviour
{
    public Map map;

	void Start() {
	
	}

	void Update () {
	
	}

    void OnClick()
    {
        if (this.gameObject.GetComponent<UIToggle>().value == true)
        {
            PlayerPrefs.SetInt("open_levels", 1);
            map.OpenLevels();
        }
        else
        {
            PlayerPrefs.SetInt("open_levels", 0);
            map.ShowProgress();
        }
    }
}
