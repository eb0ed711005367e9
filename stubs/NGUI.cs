// Stand-in for the NGUI interface kit: the widgets, button, toggle, tweens and localization that the
// game's scripts call. Nothing is drawn; the state is kept and the start prints it.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int height;
}

public class UISprite : UIWidget
{
}

public class UILabel : UIWidget
{
    public string text;
}

public class UIButton : MonoBehaviour
{
    // A disabled button takes no touches.
    public bool isEnabled = true;
    public string normalSprite;
    public string pressedSprite;
}

public class UIToggle : MonoBehaviour
{
    public bool value;

    // Added before the other scripts on its object, so they read the new state.
    void OnClick()
    {
        value = !value;
    }
}

public class UITweener : MonoBehaviour
{
    public int tweenGroup;
    public float duration = 1f;
    public float tweenFactor;

    public void PlayForward()
    {
        tweenFactor = 0f;
        enabled = true;
    }

    void Update()
    {
        tweenFactor = System.Math.Min(1f, tweenFactor + Time.deltaTime / duration);
        if (tweenFactor >= 1f) enabled = false;
    }
}

public class TweenColor : UITweener
{
}

public class UILocalize : MonoBehaviour
{
    public string key;

    public void OnLocalize()
    {
        GetComponent<UILabel>().text = Localization.Get(key);
    }
}

public static class Localization
{
    static Dictionary<string, string> texts;

    // Localization.txt in Resources: one "key,text" a line. A missing key is returned as it is.
    public static string Get(string key)
    {
        if (texts == null)
        {
            texts = new Dictionary<string, string>();
            foreach (var line in ((TextAsset)Resources.Load("Localization")).text.Split('\n'))
            {
                int cut = line.IndexOf(',');
                if (cut > 0) texts[line.Substring(0, cut)] = line.Substring(cut + 1).TrimEnd('\r');
            }
        }
        return texts.TryGetValue(key, out string text) ? text : key;
    }
}
