// The start: does the engine's part for the game's scripts and no more. It builds the scene, runs
// frames and takes typed commands from standard input, one a line (README lists them).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Scene.Build();
        // One frame runs before any input, so each active script has had its Start and a first
        // Update before the first command.
        Host.Frame(Commands.FrameTime);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // After quit, Run has already called Host.Quit, so returning here skips the call
            // below; at the end of input the loop falls through to it instead.
            if (!Commands.Run(line)) return;
        }
        Host.Quit();
    }
}

public static class Commands
{
    /// <summary>
    /// Seconds per frame, so 20 frames a second; it is also the step that wait counts down by.
    /// </summary>
    public const float FrameTime = 0.05f;

    // Runs one command and then a frame; false once the game has quit.
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string name = words.Length > 1 ? words[1] : string.Empty;
        try
        {
            switch (words[0])
            {
                case "click": Click(name); break;
                // A missing method word throws IndexOutOfRangeException, which the catch below
                // prints.
                case "call": Active(name)?.SendMessage(words[2]); break;
                // GameObject.Find sees only active objects, so open and close search all objects
                // to reach an inactive window.
                case "open": case "close": Any(name)?.SetActive(words[0] == "open"); break;
                case "wait":
                    // Rounds to the nearest whole frame: wait 1 runs 20 frames (t goes 1, 0.95, …
                    // down to 0.05), and wait 0.07 runs one; the return skips the extra frame
                    // after the switch.
                    for (float t = float.Parse(name, CultureInfo.InvariantCulture); t > FrameTime / 2; t -= FrameTime) Host.Frame(FrameTime);
                    return true;
                case "show": Show(Any(name)?.transform, string.Empty); return true;
                case "pref": Console.WriteLine(name + " = " + PlayerPrefs.GetInt(name)); return true;
                case "quit": Host.Quit(); return false;
                default:
                    Console.WriteLine("commands: click NAME | call NAME METHOD | open NAME | close NAME | wait SECONDS | show NAME | pref KEY | quit");
                    return true;
            }
            // Commands that act end with one frame, so newly enabled scripts get their Start,
            // Update runs and queued destruction is carried out.
            Host.Frame(FrameTime);
        }
        catch (Exception e)
        {
            // Exceptions thrown inside game scripts arrive here unwrapped, because Host.Call
            // rethrows the inner one, and the loop goes on.
            Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
        }
        return true;
    }

    // A touch: a disabled button takes none.
    static void Click(string name)
    {
        GameObject go = Active(name);
        if (go == null) return;
        UIButton button = go.GetComponent<UIButton>();
        if (button != null && !button.isEnabled) Console.WriteLine(name + " is disabled");
        else go.SendMessage("OnClick");
    }

    static GameObject Active(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) Console.WriteLine("no active object " + name);
        return go;
    }

    static GameObject Any(string name)
    {
        GameObject go = Host.Objects.FirstOrDefault(o => o.name == name);
        if (go == null) Console.WriteLine("no object " + name);
        return go;
    }

    // One line an object: active flag, position, and the plain fields of its scripts.
    static void Show(Transform t, string indent)
    {
        if (t == null) return;
        string text = indent + t.gameObject.name + (t.gameObject.activeSelf ? " active" : " inactive")
            + " (" + t.localPosition.x + ", " + t.localPosition.y + ")";
        foreach (var c in t.GetComponents<Component>().Where(c => !(c is Transform)))
        {
            // Only public instance fields of primitive or string type are listed; name is declared
            // on UnityEngine.Object and is already printed first, and null strings are left out.
            var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.DeclaringType != typeof(UnityEngine.Object) && (f.FieldType.IsPrimitive || f.FieldType == typeof(string)))
                .Where(f => f.GetValue(c) != null).Select(f => f.Name + "=" + f.GetValue(c)).ToList();
            // enabled is a property, not a field, so it is added by hand and only when false.
            if (c is Behaviour b && !b.enabled) fields.Add("enabled=False");
            text += " " + c.GetType().Name + (fields.Count > 0 ? "{" + string.Join(", ", fields) + "}" : string.Empty);
        }
        Console.WriteLine(text);
        // Children follow, two spaces deeper for each level.
        foreach (Transform child in t) Show(child, indent + "  ");
    }
}
