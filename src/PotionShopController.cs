/*
 * Runs the lab potion shop. Start shows the sale tag when a lab discount is set and overrides
 * potion prices from a saved XML file. GenerateShopMenu rebuilds one row per shown potion at the
 * discounted price, and ItemClicked charges coins and adds the item through the shared pManager. A
 * finished rewarded ad draws a weighted random potion gift and queues a reward popup. The fields
 * repo and repoCount carry a rebuild request to Update, which resets the scroll view a few frames
 * later.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using UnityEngine;
using ZKWCryptoPlayerPrefs; // Use this instead of PlayerPrefs to encrypt saved data

/// <summary>
/// Potion shop controller. Handles the lab potion shop item UI and functionality.
/// </summary>
public class PotionShopController : MonoBehaviour {
	public GameObject grid;
	public UIScrollView scroll;
	public GameObject item;
	public GameObject saleTag;
	/// <summary>
	/// Shop stock. Start may overwrite prices on these entries, GenerateShopMenu builds a row from
	/// each one, and GetRandomPotion samples from it.
	/// </summary>
	public List<InventoryItemBase> potions;
	private string subCat;
	private PlayerDataController pManager;
	private List<GameObject> currentItems;
	private ShopItemController currentItem;
	/// <summary>
	/// Set by GenerateShopMenu so that Update counts frames before resetting the scroll view.
	/// </summary>
	private bool repo;
	private int repoCount;
	public ItemScroller potionList;
    public GameObject ad_itemGO;

    private void Awake()
    {
        ad_itemGO.SetActive(false);

    }

    // Use this for initialization
    void Start () {
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		if (currentItems == null) currentItems = new List<GameObject>();

        // The same fraction reduces each row's price in GenerateShopMenu, so any nonzero value
        // both shows the tag and discounts.
        if (pManager.percentSaleShopLab != 0)
        {
            saleTag.SetActive (true);
		}
		else
		{
			saleTag.SetActive (false);
		}
		
        // The file name is appended straight onto the path, so it must begin with a path
        // separator, as the fileName field does.
        if (File.Exists(Application.persistentDataPath + fileName)) {

            string xmlTxt = File.ReadAllText(Application.persistentDataPath + fileName);

            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(new StringReader(xmlTxt));

            // Only potionitem elements directly under the shopupdates root are read, and each
            // needs numeric id and price attributes. A missing attribute makes Attributes[...]
            // null, and Convert.ToInt16 throws on text that is not a number or lies outside
            // -32768..32767.
            XmlNodeList itemNodes = xDoc.SelectNodes("shopupdates/potionitem");

            foreach (XmlNode itemNode in itemNodes)
            {
                foreach (InventoryItemBase item in potions)
                {
                    // Ids that match no potion are ignored. If two nodes share an id, the later
                    // one wins.
                    if (System.Convert.ToInt16(itemNode.Attributes["id"].Value) == item.itemID)
                    {
                        // Because the assignment goes through the foreach variable,
                        // InventoryItemBase must be a class, so the new price stays on the list
                        // entry for every later menu build.
                        item.price = System.Convert.ToInt16(itemNode.Attributes["price"].Value);
               
                    }
                }
            }
        }

    }

    // Update is called once per frame
    void Update ()
    {
        if(repo)
        {
        	repoCount++;
        	
        	// The reset fires on the fourth Update after repo is set, giving the grid a few frames
        	// to finish repositioning first.
        	if(repoCount > 3)
        	{
        		scroll.ResetPosition();	
        		repo = false;
        		repoCount = 0;
        	}
        }
    }

    public void GenerateShopMenu()
    {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        // The ad row shows only for unpaid players when either ad network has an ad ready.
        if(pManager.paid)
        {
            ad_itemGO.SetActive(false);
        }
        else if (Z3AdColonyManager.IsAdAvailable() || Z3UnityAdsManager.IsReady())
        {
            ad_itemGO.SetActive(true);
        }
        else
        {
            ad_itemGO.SetActive(false);
        }
            // A FirstTimeStep value of 6 hides the ad row regardless of the checks above.
            if (CryptoPlayerPrefs.GetInt("FirstTimeStep") == 6)
        {
            ad_itemGO.SetActive(false);
        }
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        if (currentItems == null) currentItems = new List<GameObject>();
            // Previously spawned rows are destroyed and the list cleared, so repeated calls do not
            // stack duplicate rows.
            for (int o = 0; o < currentItems.Count; o++)
            {
                Destroy(currentItems[o].gameObject);
            }
            currentItems.Clear();
            for (int i = 0; i < potions.Count; i++)
            {
                // When FirstTimeStep is 6, only the potion at index 1 gets a row. Otherwise every
                // potion gets one.
                if ((CryptoPlayerPrefs.GetInt("FirstTimeStep") == 6 && i == 1) || CryptoPlayerPrefs.GetInt("FirstTimeStep") != 6)
                {
                    GameObject go = Instantiate(item) as GameObject;
                    go.transform.parent = grid.transform;
                    go.name = potions[i].itemName;
                    go.GetComponent<ShopItemController>().titleTxt.text = Localization.Get(potions[i].itemName);
                    go.GetComponent<ShopItemController>().itemName = potions[i].itemName;
                    go.GetComponent<ShopItemController>().descriptionTxt.text = potions[i].description;
                    go.GetComponent<ShopItemController>().quantityTxt.text = Localization.Get("shops_Inventory") + ": " + pManager.GetQuantity(potions[i]);
                    // Example: percentSaleShopLab 0.25 and price 100 give 100 * 0.75 = 75.
                    // Mathf.RoundToInt sends halves to the even number, so price 5 at 0.5 gives
                    // 2.5, which becomes 2.
                    float money = (1 - pManager.percentSaleShopLab);
                    go.GetComponent<ShopItemController>().price = Mathf.RoundToInt(potions[i].price * money);
					
                    go.transform.localScale = new Vector3(1, 1, 1);
                    go.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + potions[i].itemAtlasName);
                    go.GetComponent<ShopItemController>().icon.spriteName = potions[i].itemSpriteName;
                    // The index is the position in potions, not in currentItems, so it stays 1
                    // even when the index-1 row is the only one built.
                    go.GetComponent<ShopItemController>().index = i;
                    go.GetComponent<ShopItemController>().itemType = ItemTypes.Potions;
                    go.GetComponent<ShopItemController>().uniqueID = potions[i].itemID;
                    go.GetComponent<ShopItemController>().spriteName = potions[i].itemSpriteName;
                    go.GetComponent<ShopItemController>().spriteAtlasName = potions[i].itemAtlasName;
                    go.SetActive(true);
                    go.GetComponent<ShopItemController>().priceTxt.text = ":C " + go.GetComponent<ShopItemController>().price;
                    go.GetComponent<ShopItemController>().locked = false;
                    go.GetComponent<ShopItemController>().owned = true;
                    go.GetComponent<ShopItemController>().love = potions[i].love;
                    go.GetComponent<ShopItemController>().water = potions[i].water;
                    go.GetComponent<ShopItemController>().food = potions[i].food;
                    go.GetComponent<ShopItemController>().sun = potions[i].sun;
                    go.GetComponent<ShopItemController>().levelUp = potions[i].levelUp;
                    go.GetComponent<ShopItemController>().phaseUp = potions[i].phaseUp;
                    // The TweenScale pulse is enabled only on the index-1 row while FirstTimeStep
                    // is 6.
                    if (CryptoPlayerPrefs.GetInt("FirstTimeStep") == 6 && i == 1)
                    {
                        go.GetComponent<ShopItemController>().button.GetComponent<TweenScale>().enabled = true;
                    }
                    else
                    {
                        go.GetComponent<ShopItemController>().button.GetComponent<TweenScale>().enabled = false;

                    }
                    currentItems.Add(go);
                }

                
            }
            // The grid is laid out immediately and flagged again for its next update. Setting repo
            // then has Update reset the scroll view.
            grid.GetComponent<UIGrid>().Reposition();
            grid.GetComponent<UIGrid>().repositionNow = true;
            repo = true;
        
    }

    /// <summary>
    /// Function called when our Item is left-clicked. 
    /// </summary>
    /// <param name="shopItem">GameObject containing this menu item.</param>
    public void ItemClicked(GameObject shopItem)
    {
        currentItem = shopItem.GetComponent<ShopItemController>();
		// The comparison uses the discounted price stored on the row, not the list price.
		if(pManager.GetCoins() >= currentItem.price)
		{
			
			NGUITools.AddChild(GameObject.Find("GoldVFX"), RoomController.FX_UseCoins);
			pManager.PlayAudio(pManager.sfx_purchase);

			//Button press animation
			if(shopItem.transform.Find("BuyMe"))
				NGUITools.AddChild(shopItem.transform.Find("BuyMe").gameObject, RoomController.FX_ButtonPress_Rectangle);
            // Buying while FirstTimeStep is 6 stops the row's pulse and restores its button scale.
            if (CryptoPlayerPrefs.GetInt("FirstTimeStep") == 6)
            {
                currentItem.button.transform.localScale = Vector3.one;
                currentItem.button.GetComponent<TweenScale>().enabled = false;
            }

            SwrveSDK sdk = SwrveComponent.Instance.SDK;
            string eventName = "itempurchase.lab";
            Dictionary<string, string> payloadEvent = new Dictionary<string, string>();
            // currentItem.name is the GameObject name, which GenerateShopMenu set to the potion's
            // itemName.
            payloadEvent.Add("itemname", currentItem.name);
            sdk.NamedEvent(eventName, payloadEvent);

			
			// Coins are deducted before the item is added, and the analytics purchase records the
			// discounted price paid.
			pManager.SetCoins(pManager.GetCoins() - currentItem.price);
            SwrveComponent.Instance.SDK.Purchase("potions." + currentItem.name, "Coins", currentItem.price, 1);
			pManager.AddItem(currentItem);
		}
		else
		{
            // With too few coins nothing is deducted. A no-coins popup is queued instead.
            pManager.AddToPopupsQueue(delegate () {
                GameObject.Find("Popup").GetComponent<PopupController>().NoCoins();
                });
		}
		// This runs in both branches, refreshing the inventory list and the clicked row's quantity
		// label.
		potionList.GenerateList();
        currentItem.quantityTxt.text = Localization.Get("shops_Inventory") + ": " + pManager.GetQuantity(currentItem.uniqueID, currentItem.itemType);
    }

    /// <summary>
    /// An ad is played only if one is ready. AdColony is tried before Unity Ads, and the ad row is
    /// hidden even when neither plays.
    /// </summary>
    public void ShowAd()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            AppsFlyer.trackEvent("ShowAd", pManager.GetName());
        }
        if (Z3AdColonyManager.IsAdAvailable())
        {
            Z3AdColonyManager.PlayAVideo(OnAdFinished);
        }
        else if (Z3UnityAdsManager.IsReady())
        {
            Z3UnityAdsManager.ShowAd(OnUnityAdsFinished);
        }


        ad_itemGO.SetActive(false);
    }

    /// <summary>
    /// The Unity Ads callback carries no result, so it is always passed on as rewarded.
    /// </summary>
    public void OnUnityAdsFinished()
    {
        OnAdFinished(true);
    }


    /// <summary>
    /// A non-rewarded finish does nothing. A rewarded one records the time, builds a potion, adds
    /// it, refreshes the list, queues the reward popup and saves the watch count.
    /// </summary>
    public void OnAdFinished(bool isReward)
    {
        Debug.Log ("received OnAdFinished");

        if (isReward)
        {
            pManager.lastPassiveAdCheckpoint = System.DateTime.Now;

            int id;
            id = ChooseRandomPotionGift ();

            // The controller serves only as a data holder for the reward, filled by hand rather
            // than from potions.
            ShopItemController potionReward = new ShopItemController();
            // Ids 0 to 4 map to fixed potions. Any other id, such as 5 or more when further
            // weights exist, falls to the default branch.
            switch (id)
            {
                case 0:
                    potionReward.itemName = "aquapotion";
                    potionReward.spriteName = "labBluePotion";
                    potionReward.uniqueID = 0;
                    potionReward.love = 0;
                    potionReward.food = 0;
                    potionReward.sun = 0;
                    potionReward.water = 0.5f;
                    potionReward.phaseUp = false;
                    break;
                case 1:
                    potionReward.itemName = "nutrientpotion";
                    potionReward.spriteName = "labGreenPotion";
                    potionReward.uniqueID = 1;
                    potionReward.love = 0;
                    potionReward.food = 0.5f;
                    potionReward.sun = 0;
                    potionReward.water = 0;
                    potionReward.phaseUp = false;
                    break;
                case 2:
                    potionReward.itemName = "lovepotion";
                    potionReward.spriteName = "labRedPotion";
                    potionReward.uniqueID = 2;
                    potionReward.love = 0.5f;
                    potionReward.food = 0;
                    potionReward.sun = 0;
                    potionReward.water = 0;
                    potionReward.phaseUp = false;
                    break;
                case 3:
                    potionReward.itemName = "Energy Potion";
                    potionReward.spriteName = "labYellowPotion";
                    potionReward.uniqueID = 3;
                    potionReward.love = 0;
                    potionReward.food = 0;
                    potionReward.sun = 1;
                    potionReward.water = 0;
                    potionReward.phaseUp = false;
                    break;
                case 4:
                    potionReward.itemName = "masterpill";
                    potionReward.spriteName = "labMasterPill";
                    potionReward.uniqueID = 4;
                    potionReward.love = 1;
                    potionReward.food = 1;
                    potionReward.sun = 1;
                    potionReward.water = 1;
                    potionReward.phaseUp = false;
                    break;
                default:
                    potionReward.itemName = "wondergrow";
                    potionReward.spriteName = "labWonderGrow";
                    potionReward.uniqueID = 5;
                    potionReward.love = 1;
                    potionReward.food = 1;
                    potionReward.sun = 1;
                    potionReward.water = 1;
                    potionReward.phaseUp = true;
                    break;
            }
            // Every gift uses the same atlas and never levels up, whichever case was chosen.
            potionReward.spriteAtlasName = "ShopAtlas";
            potionReward.levelUp = false;
            potionReward.itemType = ItemTypes.Potions;


            ad_itemGO.SetActive(false);

            // Update UI
            GameObject.Find("UI Root").GetComponent<RoomController>().unLoadMenuScreen();
            pManager.AddItem(potionReward);
            potionList.GenerateList();

			
			// Give potion to player
            pManager.AddToPopupsQueue(delegate () {
                GameObject.Find("Popup").GetComponent<PopupController>().ShowRewardPotion(potionReward);
            });
            // The running count is pushed as an analytics user attribute and saved, so it persists
            // across sessions.
            RoomController.adswatched_potion += 1;

            SwrveSDK sdk = SwrveComponent.Instance.SDK;
            Dictionary<string, string> userAttributes = new Dictionary<string, string>();
            userAttributes.Add("adswatched_potion", RoomController.adswatched_potion.ToString());

            sdk.UserUpdate(userAttributes);
            CryptoPlayerPrefs.SetInt("adswatched_potion", RoomController.adswatched_potion);
        }

    }


    /// What item will we give you if you watch this ad?   
   private int ChooseRandomPotionGift()
    {
        // Draws an index with probability proportional to its weight. Example: weights {3,1,1}
        // total 5, and a draw of 3.4 fails against 3 but passes against 4, returning 1. With empty
        // or all-zero weights, or a draw exactly equal to the total (float Range includes its
        // maximum), no bucket matches and the method returns 0.
        float totalWeight = 0;
        for (int i = 0; i < pManager.potionShopGiftWeights.Length; i++)
        {
            totalWeight += pManager.potionShopGiftWeights[i];
        }

        float valueChosen = UnityEngine.Random.Range(0, totalWeight);

        for (int i = 0; i < pManager.potionShopGiftWeights.Length; i++)
        {
            // The running total is rebuilt from zero for each i, so the check compares against the
            // sum of weights 0 through i.
            float cumulativeWeights = 0;
            for (int j = 0; j < i + 1; j++)
            {
                cumulativeWeights += pManager.potionShopGiftWeights[j];
            }

            if (valueChosen < cumulativeWeights)
            {
                return i;
            }
        }

        return 0;
    }






    /// <summary>
    /// Picks a potion uniformly and copies its fields into a new reward holder. An empty potions
    /// list makes Range return 0, and indexing then throws.
    /// </summary>
    public ShopItemController GetRandomPotion()
    {
        int itemId = UnityEngine.Random.Range(0, potions.Count);
        ShopItemController rewardPotion = new ShopItemController()
        {
            itemType = potions[itemId].itemType,
            itemName = potions[itemId].itemName,
            spriteName = potions[itemId].itemSpriteName,
            spriteAtlasName = potions[itemId].itemAtlasName,
            uniqueID = potions[itemId].itemID,
            love = potions[itemId].love,
            food = potions[itemId].food,
            water = potions[itemId].water,
            sun = potions[itemId].sun,
            levelUp = potions[itemId].levelUp,
            phaseUp = potions[itemId].phaseUp,
            color = (int)potions[itemId].colorName,
            type = string.Empty,
        };

        return rewardPotion;
	}

    /// <summary>
    /// Being a field initializer, this is set before Start runs and reads it.
    /// </summary>
    private string fileName = "/ShopUpdates.xml";
}
