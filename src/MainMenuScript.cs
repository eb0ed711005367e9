/*
 * On start, refreshes the level total and, when the saved start_level_flag is 1, loads cur_level
 * into CellManager and shows the continue window.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{

    public GameController controller;
    public GameObject continueWnd;

	void Start () {
        controller.TotalLevels();
        if (PlayerPrefs.GetInt ("start_level_flag") == 1) {
            CellManager.current_level = PlayerPrefs.GetInt("cur_level");
            continueWnd.SetActive(true);
        }
	}
	
}
