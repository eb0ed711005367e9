/*
 * Adds the window list and winter flag to MainMenu; TotalLevels stores the saved pack's level
 * count in CellManager.
 */
using UnityEngine;

public class GameController : MainMenu
{
    // 0 main menu, 1 level, 2 level map, 3 packages.
    public GameObject[] windows;
    public bool winter;

    public int TotalLevels()
    {
        CellManager.countOfLevels = Map.countOfLevels(PlayerPrefs.GetInt("pack_number"));
        return CellManager.countOfLevels;
    }
}
