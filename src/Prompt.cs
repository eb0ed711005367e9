/*
 * Handles the hint button. With no saved hints (CountPrompt 0), it hides the bottom ad block,
 * pauses the bomb and opens the shop. Otherwise it starts a hint unless isCoincidence is true. The
 * level timer stops either way.
 */
using UnityEngine;

public class Prompt : MonoBehaviour
{
    public GameObject wndShop;
    private Level m_level;
	// Use this for initialization
	void Start ()
    {
        m_level = GameObject.Find("LevelWnd").GetComponent<Level>();
    }
	
	void OnClick () 
    {
        int countPrompt = PlayerPrefs.GetInt("CountPrompt", 0);
        if(countPrompt == 0)
        {
            m_level.AdBottomBlockOff();
            print("PauseBomb");
            BombScript.BombPause = true;     
            wndShop.SetActive(true);
        }
        else
            if (!m_level.isCoincidence()) m_level.StartPrompt();
        m_level.StopLevelTimer();
	}
}
