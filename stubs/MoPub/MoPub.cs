// Plain stand-in for the MoPub ad service (not the real SDK): it remembers which ads were loaded
// and shows nothing. Showing a loaded rewarded video uses it up and reports it watched to the end.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class MoPub
{
    static readonly HashSet<string> _loaded = new HashSet<string>();

    public static void CreateBanner(string adUnitId)
    {
        Debug.Log("MoPub: banner " + adUnitId);
    }

    public static void RequestInterstitialAd(string adUnitId)
    {
        _loaded.Add(adUnitId);
    }

    public static void RequestRewardedVideo(string adUnitId)
    {
        _loaded.Add(adUnitId);
    }

    public static bool HasRewardedVideo(string adUnitId)
    {
        return _loaded.Contains(adUnitId);
    }

    public static void ShowRewardedVideo(string adUnitId, string customData)
    {
        if (_loaded.Remove(adUnitId))
        {
            MoPubManager.RaiseRewardedVideoClosed(adUnitId);
        }
        else
        {
            MoPubManager.RaiseRewardedVideoFailed(adUnitId, "no rewarded video loaded");
        }
    }
}

public class MoPubManager
{
    public static event Action<string> OnRewardedVideoClosedEvent;
    public static event Action<string, string> OnRewardedVideoFailedEvent;

    internal static void RaiseRewardedVideoClosed(string adUnitId)
    {
        OnRewardedVideoClosedEvent?.Invoke(adUnitId);
    }

    internal static void RaiseRewardedVideoFailed(string adUnitId, string error)
    {
        OnRewardedVideoFailedEvent?.Invoke(adUnitId, error);
    }
}
