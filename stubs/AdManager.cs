// Stand-in for the ad service's AdManager: no ad network here, so no rewarded video is ever ready.
using System;
using UnityEngine;

public class AdManager
{
    public static AdManager Instance = new AdManager();

    // Set by the ad service when a rewarded video has been watched to the end.
    public bool isRewardedVideo;

    public void SetStatusVideoButton()
    {
        Debug.Log("No rewarded video is ready");
    }

    public int GetCurrentDate()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
