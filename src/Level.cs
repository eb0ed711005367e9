/*
 * Builds and judges one puzzle board each time its window is enabled. OnEnable loads the chosen
 * level through CellManager, replaces the board's cells with copies of the cell prefab placed by
 * the level's template, gives each listed cell its tubes and starting turn, and starts the
 * mechanism and timer. Cell clicks and hints call CheckWin, which compares each listed cell's open
 * sides with its solved ones through the joints table. On the first full match it runs the
 * mechanism and records the level as won in PlayerPrefs. Update shows the elapsed whole seconds
 * while the timer is on and no bomb pause is set.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    // The board's cells, in the order of the template's places.
    public static GameObject[] level_list;

    // Board layouts: the places of the cells (flat-topped hexagons 150 high) and their scale.
    public static Template[] templates =
    {
        new Template
        {
            // Seven places: the centre and its six neighbours, 150 apart vertically and 130 apart
            // across with a 75 step.
            cells = new[] { new Vector2(0, 0), new Vector2(0, 150), new Vector2(130, 75), new Vector2(130, -75),
                new Vector2(0, -150), new Vector2(-130, -75), new Vector2(-130, 75) },
            scale = new Vector3(1f, 1f, 1f)
        },
        new Template
        {
            cells = new[] { new Vector2(-104, 120), new Vector2(-104, 0), new Vector2(-104, -120),
                new Vector2(0, 60), new Vector2(0, -60), new Vector2(0, -180),
                new Vector2(104, 120), new Vector2(104, 0), new Vector2(104, -120) },
            scale = new Vector3(0.8f, 0.8f, 1f)
        }
    };

    // joints[tube, side] is 1 where the unturned tube opens on that side; sides run clockwise from
    // the top. Tubes: 1 straight, 2 short bend, 3 wide bend, 4 three ways.
    public static int[,] joints =
    {
        { 0, 0, 0, 0, 0, 0 },
        { 1, 0, 0, 1, 0, 0 },
        { 1, 1, 0, 0, 0, 0 },
        { 1, 0, 1, 0, 0, 0 },
        { 1, 0, 1, 0, 1, 0 }
    };

    public GameObject cell;
    public Transform board;
    public Mechanism mechanism;
    public UILabel count_prompt;
    public UILabel timer;
    public GameObject ad_block;
    private float level_time;
    private bool timer_on;
    /// <summary>
    /// Set on the first win so CheckWin acts only once each time the window is opened.
    /// </summary>
    private bool solved;

    public class Template
    {
        public Vector2[] cells;
        public Vector3 scale;
    }

    void OnEnable()
    {
        int pack = PlayerPrefs.GetInt("pack_number");
        CellManager.LevelInfo info = CellManager.Load(pack, CellManager.current_level);

        foreach (Transform child in board)
        {
            // Destroy only queues these cells; they go at the end of the frame, so until then the
            // board holds the old cells beside the new ones.
            Destroy(child.gameObject);
        }
        // number_template was just set by Load, so this line must follow it.
        Template template = templates[CellManager.number_template];
        level_list = new GameObject[template.cells.Length];
        for (int i = 0; i < level_list.Length; i++)
        {
            GameObject newCell = Instantiate(cell);
            newCell.name = "Cell" + i;
            newCell.transform.SetParent(board);
            newCell.transform.localPosition = template.cells[i];
            newCell.transform.localScale = template.scale;
            level_list[i] = newCell;
        }
        // Only listed cells get tubes and a starting turn; the others keep the prefab's values,
        // and CheckWin never looks at them.
        foreach (var c in CellManager.cell_list)
        {
            CellData data = level_list[c.cell_ID].GetComponent<CellData>();
            data.green = c.green;
            data.red = c.red;
            data.blue = c.blue;
            level_list[c.cell_ID].GetComponent<CellGetChild>().rotateState = c.start_rotation;
        }
        mechanism.Init(info.mechanism, info.boilers);

        PlayerPrefs.SetInt("cur_level", CellManager.current_level);
        PlayerPrefs.SetInt("saved_pack", pack);
        PlayerPrefs.SetInt("start_level_flag", 1);
        BombScript.BombPause = false;
        solved = false;
        level_time = 0f;
        timer_on = true;
        ShowPrompt();
    }

    void Update()
    {
        if (timer_on && !BombScript.BombPause)
        {
            level_time += Time.deltaTime;
            // Whole seconds: 2.97 shows as 2.
            timer.text = ((int)level_time).ToString();
        }
    }

    public int GetWinLevel(int pack)
    {
        return PlayerPrefs.GetInt(WinKey(pack));
    }

    private static string WinKey(int pack)
    {
        // Pack 1 uses the key win_level, and pack 3 uses win_level3.
        return "win_level" + (pack == 1 ? string.Empty : pack.ToString());
    }

    // Every tube opens the sides it opens when solved, so a symmetric tube may be turned half way.
    public bool isCoincidence()
    {
        foreach (var c in CellManager.cell_list)
        {
            if (!IsSolved(c)) return false;
        }
        return true;
    }

    private static bool IsSolved(CellManager.CellInfo c)
    {
        int rotate = level_list[c.cell_ID].GetComponent<CellGetChild>().rotateState;
        int[] tubes = { c.green, c.red, c.blue };
        for (int side = 0; side < 6; side++)
        {
            foreach (int tube in tubes)
            {
                // This compares opened sides, not turns: a straight tube (sides 0 and 3) solved at
                // 0 and turned to 3 opens sides 3 and 0, so it counts; tube 0 opens nothing and
                // always matches.
                if (joints[tube, (side + rotate) % 6] != joints[tube, (side + c.solved_rotation) % 6]) return false;
            }
        }
        return true;
    }

    // Turns the first wrong cell to its solved rotation and spends a hint, unless they are unlimited.
    public void StartPrompt()
    {
        // When every cell is already right, no cell turns, yet a hint is still spent below.
        foreach (var c in CellManager.cell_list)
        {
            if (!IsSolved(c))
            {
                level_list[c.cell_ID].GetComponent<CellGetChild>().rotateState = c.solved_rotation;
                break;
            }
        }
        int count = PlayerPrefs.GetInt("CountPrompt", 0);
        // -1 stands for unlimited hints and is left as it is.
        if (count != -1)
        {
            PlayerPrefs.SetInt("CountPrompt", count - 1);
        }
        ShowPrompt();
        GameObject.Find("GAv4").GetComponent<SetGoogleAnalytics>().SendPromptLevel();
        CheckWin();
    }

    public void ShowPrompt()
    {
        int count = PlayerPrefs.GetInt("CountPrompt", 0);
        count_prompt.text = count == -1 ? string.Empty : count.ToString();
    }

    public void StopLevelTimer()
    {
        timer_on = false;
    }

    public void AdBottomBlockOff()
    {
        ad_block.SetActive(false);
    }

    // Once every tube lines up: the mechanism runs and the progress is saved.
    public void CheckWin()
    {
        if (solved || !isCoincidence()) return;
        solved = true;
        mechanism.Run();
        int pack = PlayerPrefs.GetInt("pack_number");
        // Only raises the stored level; replaying an earlier level keeps the higher one.
        if (GetWinLevel(pack) < CellManager.current_level)
        {
            PlayerPrefs.SetInt(WinKey(pack), CellManager.current_level);
        }
        PlayerPrefs.SetInt("start_level_flag", 0);
        GameObject.Find("GAv4").GetComponent<SetGoogleAnalytics>().SendWinLevel();
    }
}
