/*
 * Opens a level from its map button, taking the level number from the button object's name.
 */
using UnityEngine;

public class Step : MonoBehaviour {
	public GameObject closed_img;
	public GameObject done_img;
	public GameObject next_img;
	public GameObject level_label;
	private Map m_map;
	
    void Start() {
        m_map = GameObject.Find("MapWnd").GetComponent<Map>();
    }
	
	void OnClick() {
		int numberLevel = System.Convert.ToInt32(gameObject.name);
		// Stored even when above countOfLevels, though then no window opens.
		CellManager.current_level = numberLevel;
		if(CellManager.current_level <= CellManager.countOfLevels)
		{
				m_map.wndLevel.SetActive(true);
				GameObject.Find("MapWnd").SetActive(false);
		}
	}
}
