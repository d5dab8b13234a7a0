// Stand-ins for the project's ad wrappers (AdColony, Unity Ads): an ad is always ready, and showing it reports it finished.
using System;
using UnityEngine;

public static class Z3AdColonyManager
{
    public static bool IsAdAvailable() { Debug.Log("AdColony: ad available"); return true; }
    public static void PlayAVideo(Action<bool> onFinished)
    {
        Debug.Log("AdColony: video played");
        onFinished?.Invoke(true);
    }
}

public static class Z3UnityAdsManager
{
    public static bool IsReady() { Debug.Log("UnityAds: ready"); return true; }
    public static void ShowAd(Action onFinished)
    {
        Debug.Log("UnityAds: ad shown");
        onFinished?.Invoke();
    }
}
