// Stand-in for the AppsFlyer Unity plugin (install/event tracking): logs the calls.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) => Debug.Log("AppsFlyer: key set");
    public static void trackAppLaunch() => Debug.Log("AppsFlyer: app launch");
    public static void trackEvent(string eventName, string eventValue) => Debug.Log("AppsFlyer: event " + eventName + " = " + eventValue);
}
