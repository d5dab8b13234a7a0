/*
 * Builds the food shop's scrollable item grid and handles buying from it. Start passes the six
 * category lists to the player data controller and, if a saved XML file of price updates exists,
 * overwrites the prices of matching items. Switching tabs through MoveIndicator sets the submenu.
 * GenerateShopMenu then destroys the old rows, fills the grid from the matching list through
 * PopulateList, and hides the panel until Update has waited a few frames to show it again.
 * ItemClicked spends coins or queues a popup, and the GetRandom methods build standalone item
 * descriptions from the same lists.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
 
// For the food menu
public class KitchenShopController : MonoBehaviour
{
 
    public GameObject grid;
    public GameObject item;
    public UIScrollView scroll;
    public GameObject selectionIndicator;
    /// <summary>
    /// Chooses which category list GenerateShopMenu shows; MoveIndicator changes it from the
    /// clicked tab's name, and it starts on Breakfast.
    /// </summary>
    public SubCat submenu = SubCat.Breakfast;
    public ItemScroller foodList;
    public GameObject saleTag;
 
    /// <summary>
    /// Category lists filled in the inspector. Start passes each one to the player data controller
    /// and may overwrite prices from the update file, and every menu build and random pick reads
    /// from them by category.
    /// </summary>
    public List<InventoryItemBase> breakfast;
    public List<InventoryItemBase> meals;
    public List<InventoryItemBase> fruits;
    public List<InventoryItemBase> vegetables;
    public List<InventoryItemBase> drinks;
    public List<InventoryItemBase> desserts;
 
    /// <summary>
    /// Type label written onto each row that PopulateList builds. Except for "Breakfast", the
    /// values are singular ("Meal", "Fruit", "Veggie", "Drink", "Dessert"), so they differ from the
    /// tab names that MoveIndicator matches.
    /// </summary>
    string subCat;
    PlayerDataController pManager;
    /// <summary>
    /// GameObjects of the rows now in the grid; GenerateShopMenu destroys and clears them before
    /// building the next set, and Unlock searches them.
    /// </summary>
    List<GameObject> currentItems;
    /// <summary>
    /// Kept in a field because the locked-item popup delegate reads it when the queue runs it, so
    /// the delegate sees whichever row is current at that moment.
    /// </summary>
    ShopItemController currentItem;
    /// <summary>
    /// Set by GenerateShopMenu after it hides the panel; Update counts frames in repoCount and, on
    /// the fourth frame, shows the panel, resets the scroll position and clears both.
    /// </summary>
    bool repo = false;
    int repoCount = 0;
 
    /// <summary>
    /// Starts with a slash because it is appended directly to Application.persistentDataPath.
    /// </summary>
    string fileName = "/ShopUpdates.xml";
 
    // Use this for initialization
    void Start ()
    {
        // The scene must contain an object named PlayerDataManager that carries a
        // PlayerDataController, or this line throws.
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
 
        // GenerateShopMenu can create this list too if it runs first, so it is only created here
        // when it is missing.
        if(currentItems == null)
        {
            currentItems = new List<GameObject>();
        }
 
        // Any nonzero food discount shows the sale tag; PopulateList applies the same fraction to
        // every displayed price.
        if(pManager.percentSaleShopFood != 0f)
        {
            saleTag.SetActive(true);
        }
        else
        {
            saleTag.SetActive(false);
        }
 
        // Matches the default Breakfast submenu; GenerateShopMenu sets it again for whichever
        // category it builds.
        subCat = "Breakfast";
 
        pManager.InitFoodLists();
 
        pManager.InitKitchenItems(breakfast);
        pManager.InitKitchenItems(meals);
        pManager.InitKitchenItems(drinks);
        pManager.InitKitchenItems(fruits);
        pManager.InitKitchenItems(vegetables);
        pManager.InitKitchenItems(desserts);
        pManager.LoadConsumeCounts();
        pManager.CheckFoodAchievements();
 
        // Optional price overrides. Each shopupdates/fooditem element carries an id and a price,
        // and the hundreds range of the id picks the category list to search.
        if(File.Exists(Application.persistentDataPath+fileName))
        {
            string myText = File.ReadAllText(Application.persistentDataPath+fileName);
 
            XmlDocument doc = new XmlDocument();
            doc.Load(new StringReader(myText));
 
            XmlNodeList nodes = (XmlNodeList)doc.SelectNodes("shopupdates/fooditem");
 
            foreach(XmlNode newNode in nodes)
            {
                List<InventoryItemBase> myList = new List<InventoryItemBase>();
                // The id and price attributes must be present and must fit a 16-bit integer, or
                // Convert throws and Start stops before the remaining updates.
                int myID = System.Convert.ToInt16(newNode.Attributes["id"].Value);
 
                // Blocks of 100 ids map to categories: 0–99 breakfast, 100–199 meals, 200–299
                // fruits, 300–399 vegetables, 400–499 drinks, 500–599 desserts. An id of 250
                // selects fruits; a negative id or one above 599 leaves myList empty, so nothing
                // changes.
                if(myID >= 0 && myID <= 99)
                {
                    myList = breakfast;
                }
                else if(myID >= 100 && myID <= 199)
                {
                    myList = meals;
                }
                else if(myID >= 200 && myID <= 299)
                {
                    myList = fruits;
                }
                else if(myID >= 300 && myID <= 399)
                {
                    myList = vegetables;
                }
                else if(myID >= 400 && myID <= 499)
                {
                    myList = drinks;
                }
                else if(myID >= 500 && myID <= 599)
                {
                    myList = desserts;
                }
 
                // Every item whose itemID equals the id gets the new price, so duplicate ids in
                // one list are all updated, and an id with no match is ignored.
                foreach(InventoryItemBase newItem in myList)
                {
                    if(System.Convert.ToInt16(newNode.Attributes["id"].Value) == newItem.itemID)
                    {
                        newItem.price = System.Convert.ToInt16(newNode.Attributes["price"].Value);
                    }
                }
            }
        }
 
    }
 
    void Update()
    {
        if(repo)
        {
            repoCount++;
            // repoCount > 3 is first true on the fourth Update after GenerateShopMenu, so the
            // rebuilt grid stays invisible until alpha returns to 1 and ResetPosition moves the
            // view back to its start.
            if(repoCount > 3)
            {
                scroll.GetComponent<UIPanel>().alpha = 1f;
                scroll.ResetPosition();
                repo = false;
                repoCount = 0;
            }
        }
    }
 
    /// <summary>
    /// Tab handler. The tab's name picks the submenu and is compared with the name of the tab that
    /// now parents the indicator, so clicking the active tab does nothing.
    /// </summary>
    public void MoveIndicator(GameObject obj)
    {
 
        if(obj.name != selectionIndicator.transform.parent.gameObject.name)
        {
            NGUITools.AddChild(obj, RoomController.FX_ButtonPress);
            // Picks one of the two swish sounds with even odds.
            pManager.PlayAudio((UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f ) ? pManager.sfx_swishRight : pManager.sfx_swishLeft);
 
            // A tab name outside these six leaves submenu unchanged, but the indicator still moves
            // and the current category is rebuilt.
            if(obj.name == "Breakfast")
            {
                submenu = SubCat.Breakfast;
            }
            else if(obj.name == "Meals")
            {
                submenu = SubCat.Meals;
            }
            else if(obj.name == "Fruits")
            {
                submenu = SubCat.Fruits;
            }
            else if(obj.name == "Vegetables")
            {
                submenu = SubCat.Vegetables;
            }
            else if(obj.name == "Drinks")
            {
                submenu = SubCat.Drinks;
            }
            else if(obj.name == "Desserts")
            {
                submenu = SubCat.Desserts;
            }
 
            // Reparenting onto the tab and zeroing the local position places the indicator on that
            // tab; this parent is what the name check above reads on the next click.
            selectionIndicator.transform.parent = obj.transform;
            selectionIndicator.transform.localPosition = Vector3.zero;
            GenerateShopMenu();
        }
 
    }
 
    /// <summary>
    /// Looks up the player data controller and the row list again, so it also works when called
    /// before Start has run.
    /// </summary>
    public void GenerateShopMenu()
    {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
 
        if(currentItems == null)
        {
            currentItems = new List<GameObject>();
        }
 
        // Old rows are destroyed and the list is cleared first, so only rows of the new category
        // are tracked afterwards.
        for(int i = 0; i < currentItems.Count; i++)
        {
            UnityEngine.Object.Destroy(currentItems[i].gameObject);
        }
 
        currentItems.Clear();
 
        if(submenu == SubCat.Breakfast)
        {
            subCat = "Breakfast";
            PopulateList(breakfast);
        }
        else if(submenu == SubCat.Meals)
        {
            subCat = "Meal";
            PopulateList(meals);
        }
        else if(submenu == SubCat.Fruits)
        {
            subCat = "Fruit";
            PopulateList(fruits);
        }
        else if(submenu == SubCat.Vegetables)
        {
            subCat = "Veggie";
            PopulateList(vegetables);
        }
        else if(submenu == SubCat.Drinks)
        {
            subCat = "Drink";
            PopulateList(drinks);
        }
        else if(submenu == SubCat.Desserts)
        {
            subCat = "Dessert";
            PopulateList(desserts);
        }
 
        // Asks the grid to lay out the new rows, hides the scroll panel and sets repo, so Update
        // reveals the panel a few frames later.
        grid.GetComponent<UIGrid>().Reposition();
        grid.GetComponent<UIGrid>().repositionNow = true;
        scroll.GetComponent<UIPanel>().alpha = 0f;
        repo = true;
    }
 
    /// <summary>
    /// Instantiates one row per list entry under the grid and copies the entry's name, text, icon,
    /// stats and ids into its ShopItemController; a row's index is its position in myList. It
    /// relies on subCat already being set for this category, which GenerateShopMenu does before
    /// calling it.
    /// </summary>
    public void PopulateList(List<InventoryItemBase> myList)
    {
 
        for(int i = 0; i < myList.Count; i++)
        {
            GameObject obj = Instantiate (item) as GameObject;
 
            obj.transform.parent = grid.transform;
            obj.name = myList[i].itemName;
            obj.GetComponent<ShopItemController>().titleTxt.text = Localization.Get(myList[i].itemName);
            obj.GetComponent<ShopItemController>().itemName = myList[i].itemName;
            obj.GetComponent<ShopItemController>().descriptionTxt.text = myList[i].description;
            obj.GetComponent<ShopItemController>().quantityTxt.text = Localization.Get("shops_Inventory") + ": " + pManager.GetQuantity(myList[i]);
            // The discount is a fraction. A base price of 12 with percentSaleShopFood at 0.25
            // gives 12 × 0.75 = 9 coins, and this rounded value is what ItemClicked charges.
            float priceFactor = 1f - pManager.percentSaleShopFood;
            obj.GetComponent<ShopItemController>().price = Mathf.RoundToInt(myList[i].price * priceFactor);
            obj.transform.localScale = new Vector3(1f,1f,1f);
            obj.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + myList[i].itemAtlasName);
            obj.GetComponent<ShopItemController>().icon.spriteName = myList[i].itemSpriteName;
            obj.GetComponent<ShopItemController>().index = i;
            obj.GetComponent<ShopItemController>().itemType = ItemTypes.Foods;
            obj.GetComponent<ShopItemController>().type = subCat;
            obj.GetComponent<ShopItemController>().uniqueID = myList[i].itemID;
            obj.GetComponent<ShopItemController>().spriteName = myList[i].itemSpriteName;
            obj.GetComponent<ShopItemController>().spriteAtlasName = myList[i].itemAtlasName;
            obj.SetActive(true);
            // The lock check below sets this label again, and for a locked row it replaces the
            // price.
            obj.GetComponent<ShopItemController>().priceTxt.text = ":C " + obj.GetComponent<ShopItemController>().price.ToString();
            obj.GetComponent<ShopItemController>().locked = false;
            obj.GetComponent<ShopItemController>().owned = true;
 
            obj.GetComponent<ShopItemController>().love = myList[i].love;
            obj.GetComponent<ShopItemController>().water = myList[i].water;
            obj.GetComponent<ShopItemController>().food = myList[i].food;
            obj.GetComponent<ShopItemController>().sun = myList[i].sun;
            obj.GetComponent<ShopItemController>().levelUp = myList[i].levelUp;
            obj.GetComponent<ShopItemController>().phaseUp = myList[i].phaseUp;
 
            // If this is their first time through, make the highlighted items wiggle
            if(CryptoPlayerPrefs.GetInt("FirstTimeStep") == 1 && i <= 4)
            {
                // At tutorial step 1 the scale tween is enabled on the first five rows (i from 0
                // to 4). At step 5 or later it is disabled on every row. All other cases keep the
                // prefab's setting.
                obj.GetComponent<ShopItemController>().button.GetComponent<TweenScale>().enabled = true;
            }
            else if(CryptoPlayerPrefs.GetInt("FirstTimeStep") >= 5)
            {
                obj.GetComponent<ShopItemController>().button.GetComponent<TweenScale>().enabled = false;
            }
 
            // A row is locked only when the planted level is below the item's levelLock and the
            // item has not been unlocked on its own. For example, levelLock 5 at planted level 3
            // shows ":L5" with the localised locked text, unless IsUnlocked reports the item.
            if(pManager.GetPlantedLevel() < myList[i].levelLock && !pManager.IsUnlocked(myList[i].itemID, ItemTypes.Foods))
            {
                obj.GetComponent<ShopItemController>().priceTxt.text = ":L" + myList[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
                obj.GetComponent<ShopItemController>().locked = true;
                obj.GetComponent<ShopItemController>().lockLevel = myList[i].levelLock;
            }
            else
            {
                obj.GetComponent<ShopItemController>().priceTxt.text = ":C " + obj.GetComponent<ShopItemController>().price.ToString();
                obj.GetComponent<ShopItemController>().locked = false;
            }
 
            currentItems.Add(obj);
 
        }
 
    }
 
    /// <summary>
    /// Clears the lock on every displayed row with the same uniqueID and restores its price label.
    /// Rows of other categories are not in currentItems, so they get their state from PopulateList
    /// when that category is rebuilt.
    /// </summary>
    public void Unlock(ShopItemController item)
    {
        for(int i = 0; i < currentItems.Count; i++)
        {
            if(item.uniqueID == currentItems[i].GetComponent<ShopItemController>().uniqueID)
            {
                currentItems[i].GetComponent<ShopItemController>().priceTxt.text = ":C " + currentItems[i].GetComponent<ShopItemController>().price.ToString();
                currentItems[i].GetComponent<ShopItemController>().locked = false;
            }
        }
    }
 
    /// <summary>
    /// Handles a row click. A locked row queues the locked-item popup; otherwise the purchase runs
    /// when the coins cover the discounted price, and if they don't, the no-coins popup is queued.
    /// </summary>
    public void ItemClicked(GameObject shopItem)
    {
        currentItem = shopItem.GetComponent<ShopItemController>();
        if(currentItem.locked)
        {
            // The popup is queued rather than shown at once; its delegate reads currentItem when
            // it runs and passes this controller along.
            pManager.AddToPopupsQueue(delegate {
               GameObject.Find("Popup").GetComponent<PopupController>().ItemLocked(this.currentItem,GetComponent<KitchenShopController>());
             });
        }
        else
        {
            // Affordability is checked against the row's discounted price, and an exact balance is
            // enough.
            if(pManager.GetCoins() >= currentItem.price)
            {
            NGUITools.AddChild(GameObject.Find("GoldVFX"), RoomController.FX_UseCoins);
                pManager.PlayAudio(pManager.sfx_purchase);
 
                // The button-press effect is only added when the row has a child named BuyMe.
                if(shopItem.transform.Find("BuyMe"))
                {
                    NGUITools.AddChild(shopItem.transform.Find("BuyMe").gameObject, RoomController.FX_ButtonPress_Rectangle);
                }
 
                // If this is their first time through, make the highlighted items wiggle
                if(CryptoPlayerPrefs.GetInt("FirstTimeStep") == 1)
                {
                    // During tutorial step 1 the bought row's tween is stopped and its button
                    // scale is reset to one, so it rests at normal size.
                    currentItem.button.transform.localScale = Vector3.one;
                    currentItem.button.GetComponent<TweenScale>().enabled = false;
                }
 
                // Swrve event for item purchase //
                SwrveComponent.Instance.SDK.NamedEvent("itempurchase.fridge", new Dictionary <string, string> {{"itemname", currentItem.name}});
 
                // Coins are deducted after the named event and before the purchase event. Both
                // events use the row's GameObject name, which PopulateList set to the item name.
                pManager.SetCoins(pManager.GetCoins() - currentItem.price);
 
                // Swrve event for purchase made //
                SwrveComponent.Instance.SDK.Purchase("kitchen." + currentItem.name, "Coins", currentItem.price, 1);
 
                // The row is handed to the player data controller only after the coins have been
                // taken.
                pManager.AddItem(currentItem);
            }
            else
            {
                pManager.AddToPopupsQueue(delegate {
                    GameObject.Find("Popup").GetComponent<PopupController>().NoCoins();
                });
            }
 
            // Runs after both the purchase and the no-coins branch, refreshing the food list and
            // the row's inventory count.
            foodList.GenerateList();
            currentItem.quantityTxt.text = Localization.Get("shops_Inventory") + ": " + pManager.GetQuantity(currentItem.uniqueID, currentItem.itemType);
        }
    }
 
    /// <summary>
    /// Picks one of the six categories with equal odds, then one item within it, so items in small
    /// lists are likelier. With 4 drinks and 20 meals, each drink has a 1/6 × 1/4 = 1/24 chance and
    /// each meal 1/120. The chosen list must not be empty.
    /// </summary>
    public ShopItemController GetRandomFoodItem()
    {
        // Random.Range with int bounds excludes the upper bound, so rand runs from 0 to 5 and
        // every case below can be reached.
        int rand = UnityEngine.Random.Range(0, 6);
 
        List<InventoryItemBase> myList = new List<InventoryItemBase>();
        string type = string.Empty;
        // 0 = breakfast
        // 1 = meal
        // 2 = fruits
        // 3 = vegetables
        // 4 = drinks
        // 5 = desserts
        switch(rand)
        {
        case 0:
            myList = breakfast;
            type = "Breakfast";
            break;
        case 1:
            myList = meals;
            type = "Meal";
            break;
        case 2:
            myList = fruits;
            type = "Fruit";
            break;
        case 3:
            myList = vegetables;
            type = "Veggie";
            break;
        case 4:
            myList = drinks;
            type = "Drink";
            break;
        case 5:
            myList = desserts;
            type = "Dessert";
            break;
        }
 
        int rand2 = UnityEngine.Random.Range(0, myList.Count);
 
        // The result is created with new, holding only copied stats and display data; colorName is
        // stored as its integer value, and type uses the same labels as GenerateShopMenu.
        return new ShopItemController() {
            itemType = myList[rand2].itemType,
            itemName = myList[rand2].itemName,
            spriteName = myList[rand2].itemSpriteName,
            spriteAtlasName = myList[rand2].itemAtlasName,
            uniqueID = myList[rand2].itemID,
            love = myList[rand2].love,
            food = myList[rand2].food,
            water = myList[rand2].water,
            sun = myList[rand2].sun,
            levelUp = myList[rand2].levelUp,
            phaseUp = myList[rand2].phaseUp,
            color = (int)myList[rand2].colorName,
            type = type
        };
    }
 
    /// <summary>
    /// Same copy as GetRandomFoodItem, but from a given category. A SubCat value outside the six
    /// cases leaves myList empty, so the category must be one of them and its list must be
    /// non-empty.
    /// </summary>
    public ShopItemController GetRandomFoodItem(SubCat cat)
    {
        List<InventoryItemBase> myList = new List<InventoryItemBase>();
        string type = string.Empty;
 
        switch(cat)
        {
        case SubCat.Breakfast:
            myList = breakfast;
            type = "Breakfast";
            break;
        case SubCat.Meals:
            myList = meals;
            type = "Meal";
            break;
        case SubCat.Fruits:
            myList = fruits;
            type = "Fruit";
            break;
        case SubCat.Vegetables:
            myList = vegetables;
            type = "Veggie";
            break;
        case SubCat.Drinks:
            myList = drinks;
            type = "Drink";
            break;
        case SubCat.Desserts:
            myList = desserts;
            type = "Dessert";
            break;
        }
 
        int rand2 = UnityEngine.Random.Range(0, myList.Count);
 
        return new ShopItemController() {
            itemType = myList[rand2].itemType,
            itemName = myList[rand2].itemName,
            spriteName = myList[rand2].itemSpriteName,
            spriteAtlasName = myList[rand2].itemAtlasName,
            uniqueID = myList[rand2].itemID,
            love = myList[rand2].love,
            food = myList[rand2].food,
            water = myList[rand2].water,
            sun = myList[rand2].sun,
            levelUp = myList[rand2].levelUp,
            phaseUp = myList[rand2].phaseUp,
            color = (int)myList[rand2].colorName,
            type = type
        };
    }
 
    /// <summary>
    /// Like GetRandomFoodItem, but after choosing a category at random it keeps only items with
    /// love above zero. The category is picked before filtering, so each of the six lists needs at
    /// least one such item.
    /// </summary>
    public ShopItemController GetRandomSuperFoodItem()
    {
        int rand = UnityEngine.Random.Range(0, 6);
 
        List<InventoryItemBase> myList = new List<InventoryItemBase>();
        string type = string.Empty;
        // 0 = breakfast
        // 1 = meal
        // 2 = fruits
        // 3 = vegetables
        // 4 = drinks
        // 5 = desserts
        switch(rand)
        {
        case 0:
            myList = breakfast;
            type = "Breakfast";
            break;
        case 1:
            myList = meals;
            type = "Meal";
            break;
        case 2:
            myList = fruits;
            type = "Fruit";
            break;
        case 3:
            myList = vegetables;
            type = "Veggie";
            break;
        case 4:
            myList = drinks;
            type = "Drink";
            break;
        case 5:
            myList = desserts;
            type = "Dessert";
            break;
        }
 
        List<InventoryItemBase> mySuperList = new List<InventoryItemBase>();
 
        foreach(InventoryItemBase theItem in myList)
        {
            if(theItem.love > 0)
            {
                mySuperList.Add(theItem);
            }
        }
 
        int rand2 = UnityEngine.Random.Range(0, mySuperList.Count);
 
        return new ShopItemController() {
            itemType = mySuperList[rand2].itemType,
            itemName = mySuperList[rand2].itemName,
            spriteName = mySuperList[rand2].itemSpriteName,
            spriteAtlasName = mySuperList[rand2].itemAtlasName,
            uniqueID = mySuperList[rand2].itemID,
            love = mySuperList[rand2].love,
            food = mySuperList[rand2].food,
            water = mySuperList[rand2].water,
            sun = mySuperList[rand2].sun,
            levelUp = mySuperList[rand2].levelUp,
            phaseUp = mySuperList[rand2].phaseUp,
            color = (int)mySuperList[rand2].colorName,
            type = type
        };
    }
 
}
