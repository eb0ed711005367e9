using System;
using System.IO;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the example's scene as a new run of the game with the given saved values, and types commands.
static class Play
{
    public static StringWriter Output;

    public static void Start(params (string key, int value)[] prefs)
    {
        Host.Clear();
        string path = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
        File.Delete(path);
        PlayerPrefs.path = path;
        foreach (var (key, value) in prefs) PlayerPrefs.SetInt(key, value);
        // The store connection lives in statics for the life of the app; a new run starts without it.
        typeof(CompleteProject.Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        UnityEngine.Purchasing.UnityPurchasing.paid = false;
        Output = new StringWriter();
        Console.SetOut(Output);
        Scene.Build();
        Host.Frame(Commands.FrameTime);
    }

    public static void Run(params string[] lines)
    {
        foreach (var line in lines) Commands.Run(line);
    }

    // Turns every tube cell of the open level to its solved rotation.
    public static void Solve()
    {
        foreach (var c in CellManager.cell_list)
            while (Level.level_list[c.cell_ID].GetComponent<CellGetChild>().rotateState != c.solved_rotation)
                Run("click Cell" + c.cell_ID);
    }

    public static bool Active(string name) => GameObject.Find(name) != null;

    public static string Text(string name) => GameObject.Find(name).GetComponent<UILabel>().text;

    public static bool Enabled(string name) => GameObject.Find(name).GetComponent<UIButton>().isEnabled;

    public static int Pref(string key) => PlayerPrefs.GetInt(key);
}
