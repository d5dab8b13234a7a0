/*
 * Receives push notification payloads. When a notification arrives, it logs every key and value
 * and adds any debug_coins amount straight to the player's coins. When the app is opened from a
 * notification, it parses the reward keys into public static fields. The opened path only stores
 * these values and grants nothing itself.
 */
using UnityEngine;
using System.Collections.Generic;

using Swrve;


public class Z3SwrvePushManager : Swrve.ISwrvePushNotificationListener
{
    /// <summary>
    /// Count fields start at 0 and item ID fields at -1, and keep those values until a push sets
    /// them.
    /// </summary>
    public static int pushedCoins = 0;
    public static int pushedSproutling = -1;
    public static int pushedTimeboosts = 0;
    public static int pushedVanityItem = -1;
    public static int pushedWateringCan = -1;
    public static int pushedShears = -1;
    public static int pushedFood = -1;
    public static int pushedPotion = -1;
    public static int pushedPlush = -1;
    public static int pushedDebugCoins = 0;

    private PlayerDataController pManager;

    public void OnNotificationReceived(Dictionary<string, object> notificationJson)
    {
        {
            Debug.Log("OnNotificationReceived Z3SwrvePushManager");
            string message = "Push notification received, containing: ";
            foreach (KeyValuePair<string, object> pair in notificationJson)
            {
                message += "\n" + pair.Key + ": " + pair.Value;
            }
            Debug.Log(message);

            GameObject playerData = GameObject.Find("PlayerDataManager");
            // PlayerDataManager may be absent from the scene; in that case the parsed debug coins
            // are dropped.
            pManager = playerData != null ? playerData.GetComponent<PlayerDataController>() : null;
            foreach (KeyValuePair<string, object> pair in notificationJson) {
                switch(pair.Key){
                    case "debug_coins":
                        // A value that fails to parse sets the field to 0.
                        int.TryParse(pair.Value.ToString(), out pushedDebugCoins);

                        if(pManager!= null){
                            pManager.AddCoins(pushedDebugCoins);
                        } 
                        // Reset so the immediate grant leaves no amount in the shared static
                        // field.
                        pushedDebugCoins = 0;
                        break;
                    default:
                        break;
                }
            } 
        }
    }

    /// <summary>
    /// Unlike OnNotificationReceived, this grants nothing and clears no field, so a later
    /// notification replaces earlier values key by key.
    /// </summary>
    public void OnOpenedFromPushNotification(Dictionary<string, object> notificationJson)
    {
        {
            Debug.Log("OnOpenedFromPushNotification");
            foreach (KeyValuePair<string, object> pair in notificationJson)
            {
                switch(pair.Key){
                    case "debug_coins":
                        // Each TryParse overwrites its static field. A value that fails to parse
                        // leaves 0, not -1, even in the item ID fields, and keys not listed here
                        // are ignored.
                        int.TryParse(pair.Value.ToString(), out pushedDebugCoins);
                        break;
                    case "coins":
                        int.TryParse(pair.Value.ToString(), out pushedCoins);
                        break;
                    case "sproutling":
                        int.TryParse(pair.Value.ToString(), out pushedSproutling);
                        break;
                    case "timeboosts":
                        int.TryParse(pair.Value.ToString(), out pushedTimeboosts);
                        break;
                    case "vanityitem":
                        int.TryParse(pair.Value.ToString(), out pushedVanityItem);
                        break;
                    case "wateringcan":
                        int.TryParse(pair.Value.ToString(), out pushedWateringCan);
                        break;
                    case "shears":
                        int.TryParse(pair.Value.ToString(), out pushedShears);
                        break;
                    case "food":
                        int.TryParse(pair.Value.ToString(), out pushedFood);
                        break;
                    case "potion":
                        int.TryParse(pair.Value.ToString(), out pushedPotion);
                        break;
                    case "plush":
                        int.TryParse(pair.Value.ToString(), out pushedPlush);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
