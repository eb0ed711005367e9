/*
 * Holds the current level's data in static fields shared with Level. Load reads one level's JSON
 * text from Resources, parses it with JsonUtility into a LevelInfo, and copies the template
 * number, enters and cell list into the statics before returning the parsed object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CellManager
{
    public static int current_level;
    public static int countOfLevels;
    public static int number_template;
    public static List<CellInfo> cell_list = new List<CellInfo>();
    public static List<Enter> enters = new List<Enter>();

    [System.Serializable]
    public class CellInfo
    {
        // Index into Level.level_list.
        public int cell_ID;
        public int green;
        public int red;
        public int blue;
        public int start_rotation;
        public int solved_rotation;
    }

    [System.Serializable]
    public class Enter
    {
        public int index;
    }

    // A level file in Resources/Levels<pack>/<level>.json.
    [System.Serializable]
    public class LevelInfo
    {
        public int number_template;
        public int mechanism;
        public int[] boilers;
        public List<Enter> enters;
        public List<CellInfo> cell_list;
    }

    public static LevelInfo Load(int pack, int level)
    {
        // Pack 2, level 5 reads Levels2/5; if no such asset exists, file is null and reading
        // file.text throws.
        TextAsset file = Resources.Load("Levels" + pack + "/" + level) as TextAsset;
        LevelInfo info = JsonUtility.FromJson<LevelInfo>(file.text);
        number_template = info.number_template;
        enters = info.enters;
        cell_list = info.cell_list;
        return info;
    }
}
