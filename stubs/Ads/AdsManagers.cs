// Stand-ins for the project's ad wrappers (AdColony, Unity Ads): an ad is ready (a test may say AdColony has none), and a shown ad reports it finished on the next frame, as a played video does.
using System;
using UnityEngine;

public static class Z3AdColonyManager
{
    public static bool available = true;
    public static bool IsAdAvailable() { Debug.Log("AdColony: ad available " + available); return available; }
    public static void PlayAVideo(Action<bool> onFinished)
    {
        Debug.Log("AdColony: video played");
        AdVideo.Play(() => onFinished?.Invoke(true));
    }
}

public static class Z3UnityAdsManager
{
    public static bool IsReady() { Debug.Log("UnityAds: ready"); return true; }
    public static void ShowAd(Action onFinished)
    {
        Debug.Log("UnityAds: ad shown");
        AdVideo.Play(onFinished);
    }
}

// The video on screen: it ends on the frame after it starts and then calls the game back.
class AdVideo : MonoBehaviour
{
    Action done;
    internal static void Play(Action done)
    {
        GameObject go = new GameObject("AdVideo");
        DontDestroyOnLoad(go);
        go.AddComponent<AdVideo>().done = done;
    }
    void Update() { Destroy(gameObject); done?.Invoke(); }
}
