// Stand-in for the Swrve SDK (analytics, remote config, in-app message buttons, pushes): logs events; the host delivers actions and pushes.
using System.Collections.Generic;
using Swrve;
using Swrve.Messaging;
using Swrve.ResourceManager;
using UnityEngine;
using UnityEngine.Advertisements.MiniJSON;

public class SwrveSDK
{
    // Listeners the app's start hands to the SDK (as its config would).
    public static ISwrveCustomButtonListener CustomButtonListener { get; set; }
    public static ISwrvePushNotificationListener PushNotificationListener { get; set; }

    public SwrveResourceManager ResourceManager { get; } = new SwrveResourceManager();

    public void NamedEvent(string name) => NamedEvent(name, null);
    /// <summary>
    /// Events, purchases, currency grants and user updates are only written to the log here; the
    /// Swrve SDK queues them and sends them to its server.
    /// </summary>
    public void NamedEvent(string name, Dictionary<string, string> payload) => Debug.Log("Swrve event: " + name + Format(payload));
    public void Purchase(string item, string currency, int cost, int quantity)
        => Debug.Log("Swrve purchase: " + item + " " + quantity + " x " + cost + " " + currency);
    public void CurrencyGiven(string currency, double amount) => Debug.Log("Swrve currency given: " + amount + " " + currency);
    public void UserUpdate(Dictionary<string, string> attributes) => Debug.Log("Swrve user update:" + Format(attributes));

    static string Format(Dictionary<string, string> d)
    {
        if (d == null || d.Count == 0) return "";
        var parts = new List<string>();
        foreach (var kv in d) parts.Add(kv.Key + "=" + kv.Value);
        return " {" + string.Join(", ", parts) + "}";
    }

    // Host hooks: what the service's server sends.
    public void DeliverAction(string text)
    {
        if (CustomButtonListener == null) { Debug.Log("Swrve: no custom button listener for action " + text); return; }
        try { CustomButtonListener.OnAction(text); } catch (System.Exception e) { EngineHost.LogException(e); }
    }

    public void DeliverPush(string json) => Push(json, false);
    public void DeliverOpenedPush(string json) => Push(json, true);

    void Push(string json, bool opened)
    {
        var payload = Json.Deserialize(json) as Dictionary<string, object>;
        if (payload == null) { Debug.LogWarning("Swrve: push payload is not a JSON object: " + json); return; }
        if (PushNotificationListener == null) { Debug.Log("Swrve: no push listener"); return; }
        try
        {
            if (opened) PushNotificationListener.OnOpenedFromPushNotification(payload);
            else PushNotificationListener.OnNotificationReceived(payload);
        }
        catch (System.Exception e) { EngineHost.LogException(e); }
    }
}

namespace Swrve
{
    public interface ISwrvePushNotificationListener
    {
        void OnNotificationReceived(Dictionary<string, object> notificationJson);
        void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson);
    }
}

namespace Swrve.Messaging
{
    public interface ISwrveCustomButtonListener
    {
        void OnAction(string customAction);
    }
}
