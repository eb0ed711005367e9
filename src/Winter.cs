/*
 * Hides this object on enable unless the GameController's winter flag is set.
 */
using UnityEngine;

public class Winter : MonoBehaviour {

    void OnEnable()
    {
        GameController gc = GameObject.Find("GameController").GetComponent<GameController>();
        
        if(gc.winter)
            gameObject.SetActive(true);
        else
            gameObject.SetActive(false);
    }
}
