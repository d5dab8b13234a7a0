/*
 * Handles custom button actions from Swrve in-app messages. OnAction first tries to read the
 * action text as a JSON object and treats each key as its own instruction. The title and
 * description keys set popup text, and reward keys grant coins, boosts or a shop item by ID and
 * queue a reward popup. The url key opens a link, and go moves to a room, shop, menu or mini-game.
 * OnAction then compares the whole text against plain go_ strings, which repeat the go navigation
 * without JSON. Nothing runs unless the static pManager has been set, and most rewards and
 * navigation also need its rController.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Advertisements.MiniJSON;

using Swrve.Messaging;

public class Z3SwrveButtonListener : ISwrveCustomButtonListener
{
    /// <summary>
    /// Set from outside this class. While it is null, OnAction ignores every action, including url
    /// and the plain go_ strings.
    /// </summary>
    public static PlayerDataController pManager;
    /// <summary>
    /// There is no return value and no error reporting: an unknown or malformed action simply does
    /// nothing.
    /// </summary>
    public void OnAction(string customAction)
    {
        if (pManager != null)
        {
            // Logs the raw action text at warning level, before any parsing.
            Debug.LogWarning("GARNEBEX custom action is: " + customAction);

            // A plain string such as go_shopiap is not a JSON object, so o is null and only the
            // second switch below acts on it.
            var o = Json.Deserialize(customAction) as Dictionary<string, object> ;
            if(o != null){
                // Each key is handled on its own, so one payload can carry several rewards, for
                // example both coins and food. Each such key grants its own reward and queues its
                // own popup.
                foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)o) {
                    switch(pair.Key){
                        // The title and description keys write straight to the IAMRewardPopup
                        // labels as soon as they are read, not through the popup queue.
                        case "title":
                            GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>().title.text = pair.Value.ToString();
                            break;
                        case "description":
                            GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>().mainDesc.text = pair.Value.ToString();
                            break;
                        // Coins need no room controller: they are added at once, and only the
                        // popup showing the amount waits in the queue.
                        case "coins":
                            int rewardedCoins = 0;
                            // A value that does not parse leaves rewardedCoins at 0, so 0 coins
                            // are added and the popup still reads 0 coins.
                            int.TryParse(pair.Value.ToString(), out rewardedCoins);
                            pManager.AddCoins(rewardedCoins);

                            // The delegate captures rewardedCoins and looks up the popup only when
                            // the queue runs it. The coins are therefore already granted while the
                            // popup may appear later.
                            pManager.AddToPopupsQueue(delegate {
                                GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>().Show("NewUI", "tut_poplarBarkade-coins", ColorChoice.Original, rewardedCoins.ToString()+" "+Localization.Get("coinShop_coins"));
                            });
                            break;
                        // This key uses pManager.shopSproutlings instead of rController. Without
                        // that shop it only logs a warning and grants nothing.
                        case "sproutling":
                            if(pManager.shopSproutlings != null){
                                int rn = 0;
                                int.TryParse(pair.Value.ToString(), out rn);
                                
                                SproutShopController ssc = pManager.shopSproutlings;
                                InventoryItemBase finalPushedItem = null;
                                // A linear search for the first sproutling whose itemID equals the
                                // parsed number. A value that does not parse searches for ID 0.
                                foreach (InventoryItemBase sprout in ssc.sproutlings){
                                    if(sprout.itemID == rn){
                                        finalPushedItem = sprout;
                                        break;
                                    }
                                }

                                // An ID with no match grants nothing and queues no popup, without
                                // any log.
                                if(finalPushedItem != null){
                                    pManager.AddToPopupsQueue(delegate {
                                        GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
                                    });
                                    // The item is added right away; the queued delegate only shows
                                    // it.
                                    pManager.AddItem(finalPushedItem);
                                }

                                // They get the sproutling reward 
                            }else{
                                Debug.LogWarning("Could not find sproutlings shop.");
                            }
                            break;
                        // Time boosts are granted through the room controller. When rController is
                        // null, both the boosts and the popup are skipped.
                        case "timeboosts":
                            int rewardedTimeboosts = 0;
                            int.TryParse(pair.Value.ToString(), out rewardedTimeboosts);

                            if(pManager.rController != null){
                                // The boosts are added before the popup is queued. A count that
                                // does not parse adds 0 boosts.
                                pManager.rController.AddTimeBoost(rewardedTimeboosts);
                                    
                                pManager.AddToPopupsQueue(delegate {
                                    GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>().Show("NewUI", "minigameToken", ColorChoice.Original, rewardedTimeboosts.ToString()+" "+Localization.Get("dailyRewardBoostTokens"));
                                });
                            }                           
                            break;
                        // The vanity item ID is looked up across every clothing category of the
                        // bedroom shop.
                        case "vanityitem":
                            int rewardedVanityItem = 0;
                            int.TryParse(pair.Value.ToString(), out rewardedVanityItem);

                            if(pManager.rController != null){
                                ShopMenuController smc = pManager.rController.shopBedroom.GetComponent<ShopMenuController>();
                                InventoryItemBase finalPushedItem = null;

                                // The search order is shirts, eyewear, hats, neckwear, frontwear,
                                // backwear. If two categories shared an ID, the earlier one would
                                // win, because the loop stops at the first non-null result.
                                List<List<ClothingItem>> cls = new List<List<ClothingItem>>();
                                cls.Add(smc.shirts);
                                cls.Add(smc.eyewear);
                                cls.Add(smc.hats);
                                cls.Add(smc.neckwear);
                                cls.Add(smc.frontwear);
                                cls.Add(smc.backwear);

                                foreach (List<ClothingItem> lis in cls)
                                {
                                    // ClothingItemWithIDInClothes is called once per category with
                                    // the same parsed ID. A null result moves on to the next
                                    // category, and if all six return null nothing is granted.
                                    finalPushedItem = smc.ClothingItemWithIDInClothes(lis, rewardedVanityItem);
                                    if (finalPushedItem != null)
                                        break;
                                }

                                if(finalPushedItem != null){
                                    // Unlike the other item rewards, the popup is found now and
                                    // captured by the delegate, instead of being looked up when
                                    // the queue runs it.
                                    IAMRewardPopupController IAMObj =  GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>();
                                    pManager.AddToPopupsQueue(delegate {
                                        IAMObj.Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
                                    });

                                    // The image is moved down 20 units when the reward is
                                    // processed, before the queued Show runs. The offset is added
                                    // to the current position rather than assigned.
                                    IAMObj.image.transform.localPosition += new Vector3(0,-20,0);
                                    pManager.AddItem(finalPushedItem);

                                }
                            }                          
                            break;
                        // The wateringcan and shears keys each search one list of the bathroom
                        // shop, waterSpouts and clippers, through the room controller's
                        // ItemWithIDInList.
                        case "wateringcan":
                            int rewardedWateringCan = 0;
                            int.TryParse(pair.Value.ToString(), out rewardedWateringCan);

                            if(pManager.rController != null){
                                BathShopController smc = pManager.rController.shopBathroom.GetComponent<BathShopController>();
                                InventoryItemBase finalPushedItem = null;

                                // A null result means no reward and no popup.
                                finalPushedItem = pManager.rController.ItemWithIDInList(smc.waterSpouts, rewardedWateringCan);

                                if(finalPushedItem != null){
                                    pManager.AddToPopupsQueue(delegate {
                                        GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
                                    });
                                    pManager.AddItem(finalPushedItem);
                                }
                            }
                            break;
                        case "shears":
                            int rewardedShears = 0;
                            int.TryParse(pair.Value.ToString(), out rewardedShears);

                            if(pManager.rController != null){
                                BathShopController smc = pManager.rController.shopBathroom.GetComponent<BathShopController>();
                                InventoryItemBase finalPushedItem = null;

                                finalPushedItem = pManager.rController.ItemWithIDInList(smc.clippers, rewardedShears);

                                if(finalPushedItem != null){
                                    pManager.AddToPopupsQueue(delegate {
                                        GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
                                    });
                                    pManager.AddItem(finalPushedItem);
                                }
                            }
                            break;
                        // Food IDs are searched in six kitchen lists in the order breakfast,
                        // meals, fruits, vegetables, drinks, desserts, stopping at the first
                        // match.
                        case "food":
                            int rewardedFood = 0;
                            int.TryParse(pair.Value.ToString(), out rewardedFood);

                            if(pManager.rController != null){
                                KitchenShopController smc = pManager.rController.shopKitchen.GetComponent<KitchenShopController>();
                                InventoryItemBase finalPushedItem = null;

								List<List<InventoryItemBase>> lls = new List<List<InventoryItemBase>>();
								lls.Add(smc.breakfast);
								lls.Add(smc.meals);
								lls.Add(smc.fruits);
								lls.Add(smc.vegetables);
								lls.Add(smc.drinks);
								lls.Add(smc.desserts);
								
								foreach (List<InventoryItemBase> ls in lls)
								{
									// finalPushedItem stays null if no list holds the ID, which
									// skips both the popup and AddItem.
									finalPushedItem = pManager.rController.ItemWithIDInList(ls, rewardedFood);
									if (finalPushedItem != null)
										break;
								}

                                if(finalPushedItem != null){
                                    pManager.AddToPopupsQueue(delegate {
                                        GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
                                    });
                                    pManager.AddItem(finalPushedItem);
                                }
                            }
                            break;
                        // The potion and plush keys queue PushPayloadPopup rather than
                        // IAMRewardPopup; the item itself is still added at once.
                        case "potion":
                            int rewardedPotion = 0;
                            int.TryParse(pair.Value.ToString(), out rewardedPotion);

                            if(pManager.rController != null){
                                // Potions are looked up in the lab shop's potions list.
                                PotionShopController smc = pManager.rController.shopLab.GetComponent<PotionShopController>();
                                InventoryItemBase finalPushedItem = null;

                                finalPushedItem = pManager.rController.ItemWithIDInList(smc.potions, rewardedPotion);

                                if(finalPushedItem != null){
                                    pManager.AddToPopupsQueue(delegate {
                                        GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
                                    });
                                    pManager.AddItem(finalPushedItem);
                                }
                            }
                            break;
                        case "plush":
                            int rewardedPlush = 0;
                            int.TryParse(pair.Value.ToString(), out rewardedPlush);

                            if(pManager.rController != null){
                                // Plush rewards are looked up in the game room shop's balls list.
                                BallShopController smc = pManager.rController.shopGameRoom.GetComponent<BallShopController>();
                                InventoryItemBase finalPushedItem = null;

                                finalPushedItem = pManager.rController.ItemWithIDInList(smc.balls, rewardedPlush);

                                if(finalPushedItem != null){
                                    pManager.AddToPopupsQueue(delegate {
                                        GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
                                    });
                                    pManager.AddItem(finalPushedItem);
                                }
                            }
                            break;
                        // Opens the value exactly as given, with no check on its form.
                        case "url":
                            Application.OpenURL(pair.Value.ToString());
                            break;
                        // The value names a destination; any value not listed below does nothing.
                        case "go":
                                switch(pair.Value.ToString()){
                                    // This is the only go value with a second route. It opens the
                                    // room controller's IAP menu when a room is active, otherwise
                                    // the grove's coin purchase view when the MyGrove scene is
                                    // loaded.
                                    case "shopiap":
                                        if (pManager.rController != null) { // if active room controller for roomcontroller, load the actual menuscreen as well
                                            pManager.rController.LoadMenuScreen(pManager.rController.iapMenu);
                                        } else if (Application.loadedLevelName == "MyGrove") {
                                            GameObject.Find("TheGrove").GetComponent<GroveController>().ShowCoinPurchase();
                                        }
                                        break;
                                    // Shop destinations load the shop's room first and then its
                                    // menu screen; for example, shoptoys loads GameRoom and then
                                    // shopGameRoom.
                                    case "shoppotions":
                                        if(pManager.rController != null){ // if active room controller for roomcontroller, load the actual menuscreen as well
                                            pManager.rController.LoadRoomByName("Lab");
                                            pManager.rController.LoadMenuScreen(pManager.rController.shopLab);
                                        }
                                        break;
                                    case "shopbath":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadRoomByName("Bathroom");
                                            pManager.rController.LoadMenuScreen(pManager.rController.shopBathroom);
                                        }
                                        break;
                                    case "shopkitchen":
                                        if (pManager.rController != null) {
                                            pManager.rController.LoadRoomByName("Kitchen");
                                            pManager.rController.LoadMenuScreen(pManager.rController.shopKitchen);
                                        }
                                        break;
                                    case "shopclothes":
                                        if (pManager.rController != null) {
                                            pManager.rController.LoadRoomByName("Bedroom");
                                            pManager.rController.LoadMenuScreen(pManager.rController.shopBedroom);
                                        }
                                        break;
                                    case "shoptoys":
                                        if (pManager.rController != null) {
                                            pManager.rController.LoadRoomByName("GameRoom");
                                            pManager.rController.LoadMenuScreen(pManager.rController.shopGameRoom);
                                        }
                                        break;
                                    // The sycamore and echogrove values only load a room, Bedroom
                                    // and Hall, without opening any menu.
                                    case "sycamore":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadRoomByName("Bedroom");
                                        }
                                        break;
                                    case "echogrove":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadRoomByName("Hall");
                                        }
                                        break;
                                    // Leaves the room view through the room controller's
                                    // LoadMyGrove.
                                    case "grove":  
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMyGrove();
                                        }
                                        break;
                                    // Does not need the room controller; it acts only while the
                                    // MyGrove scene is loaded.
                                    case "sproutlingshop":  
                                        if (Application.loadedLevelName == "MyGrove") {
                                                GameObject.Find("TheGrove").GetComponent<GroveController>().ShowSproutShop();
                                        }
                                        break;
                                    // Opens the mini-game selection menu instead of starting a
                                    // specific game.
                                    case "minigameselect":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMenuScreen(pManager.rController.miniGameMenu);
                                        }
                                        break;
    
                                    // Each mini-game value maps to an internal game name that is
                                    // passed along with the mini-game launcher; for example,
                                    // birdburst loads Seedlingpopper.
                                    case "birdburst": 
                                       if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Seedlingpopper", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "basketbird":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Hoops", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "bunnyhop":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Skyhop", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "seedlink":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Connecttwo", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "swapabee":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Seedlingswap", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "bambooblockade":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Pipes", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "beetleball":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Goal", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "thirstyseed":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Water", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "growfree":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Flowfree", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "windymill":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Windmill", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "matchabird":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Matchtap", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "flappyseed":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Jet", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "dripdrop":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Raindrop", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "pineball":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Pineball", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    case "twenty48":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Twenty48", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    // treetrivia has no go_ counterpart in the plain-string
                                    // switch, so it can be reached only through the JSON go key.
                                    case "treetrivia":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMiniGameByName("Quiz", pManager.rController.miniGameLauncher);
                                        }
                                        break;
                                    // The achievements and altavel values open menu screens
                                    // without changing room.
                                    case "achievements":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMenuScreen(pManager.rController.achievementMenu);
                                        }
                                        break;
                                    case "altavel":
                                        if(pManager.rController != null){
                                            pManager.rController.LoadMenuScreen(pManager.rController.z3Menu);
                                        }
                                        break; 
                                }
                            break;
                        // Keys outside this list are ignored, so a payload may carry extra fields.
                        default:
                            break;
                    }
                } 
            }
            
            // This switch runs for every action, JSON or not. JSON text cannot equal any go_
            // literal, so in practice only plain strings reach a case here.
            switch (customAction) {
                // Each go_ case repeats the JSON go case whose name follows the prefix, so a
                // change to one needs the same change in the other.
                case "go_shopiap":
                    if (pManager.rController != null) { // if active room controller for roomcontroller, load the actual menuscreen as well
                        pManager.rController.LoadMenuScreen(pManager.rController.iapMenu);
                    } else if (Application.loadedLevelName == "MyGrove") {
                        GameObject.Find("TheGrove").GetComponent<GroveController>().ShowCoinPurchase();
                    }
                    break;
                    
                // As in the JSON form, shop jumps load the room and then its menu.
                case "go_shoppotions":
                    if(pManager.rController != null){ // if active room controller for roomcontroller, load the actual menuscreen as well
                        pManager.rController.LoadRoomByName("Lab");
                        pManager.rController.LoadMenuScreen(pManager.rController.shopLab);
                    }
                    break;
                case "go_shopbath":
                    if(pManager.rController != null){
                        pManager.rController.LoadRoomByName("Bathroom");
                        pManager.rController.LoadMenuScreen(pManager.rController.shopBathroom);
                    }
                    break;
                case "go_shopkitchen":
                        if (pManager.rController != null) {
                            pManager.rController.LoadRoomByName("Kitchen");
                            pManager.rController.LoadMenuScreen(pManager.rController.shopKitchen);
                        }
                    break;
                case "go_shopclothes":
                    if (pManager.rController != null) {
                        pManager.rController.LoadRoomByName("Bedroom");
                        pManager.rController.LoadMenuScreen(pManager.rController.shopBedroom);
                    }
                    break;
                case "go_shoptoys":
                    if (pManager.rController != null) {
                        pManager.rController.LoadRoomByName("GameRoom");
                        pManager.rController.LoadMenuScreen(pManager.rController.shopGameRoom);
                    }
                    break;
                // Loads the Bedroom, the same room as go_shopclothes, but without opening the
                // shop.
                case "go_sycamore":
                    if(pManager.rController != null){
                        pManager.rController.LoadRoomByName("Bedroom");
                    }
                    break;
                case "go_echogrove":
                    if(pManager.rController != null){
                        pManager.rController.LoadRoomByName("Hall");
                    }
                    break;
                case "go_grove":
                    if(pManager.rController != null){
                        pManager.rController.LoadMyGrove();
                    }
                    break;
                // Like the JSON sproutlingshop case, this checks only the loaded scene name.
                case "go_sproutlingshop":
                    if (Application.loadedLevelName == "MyGrove") {
                            GameObject.Find("TheGrove").GetComponent<GroveController>().ShowSproutShop();
                    }
                    break;
                
                case "go_minigameselect":
                    if(pManager.rController != null){
                        pManager.rController.LoadMenuScreen(pManager.rController.miniGameMenu);
                    }
                    break;
    
                // Uses the same mini-game name mapping as the JSON go key: go_birdburst loads
                // Seedlingpopper.
                case "go_birdburst":
                   if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Seedlingpopper", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_basketbird":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Hoops", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_bunnyhop":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Skyhop", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_seedlink":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Connecttwo", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_swapabee":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Seedlingswap", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_bambooblockade":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Pipes", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_beetleball":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Goal", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_thirstyseed":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Water", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_growfree":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Flowfree", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_windymill":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Windmill", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_matchabird":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Matchtap", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_flappyseed":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Jet", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_dripdrop":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Raindrop", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_pineball":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Pineball", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_twenty48":
                    if(pManager.rController != null){
                        pManager.rController.LoadMiniGameByName("Twenty48", pManager.rController.miniGameLauncher);
                    }
                    break;
                case "go_achievements":
                    if(pManager.rController != null){
                        pManager.rController.LoadMenuScreen(pManager.rController.achievementMenu);
                    }
                    break;
                // Opens the room controller's z3Menu screen.
                case "go_altavel":
                    if(pManager.rController != null){
                        pManager.rController.LoadMenuScreen(pManager.rController.z3Menu);
                    }
                    break;    
                // Any other plain text, including JSON payloads already handled above, ends here.
                default:
                    break;
            }
             
        }
    }
}
