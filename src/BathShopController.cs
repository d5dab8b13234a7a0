/*
 * Runs a two-tab shop for water spouts and clippers, built from the two item lists filled in the
 * Inspector, and keeps the scene's tool buttons styled to match the equipped items. Start finds
 * the player-data object and shows the sale tag. It then styles the tool buttons through
 * SetStartup and overwrites list prices from an XML file in persistent storage. MoveIndicator
 * picks a tab and calls GenerateShopMenu, which replaces the item rows and hides the scroll panel
 * until FixedUpdate shows it again. ItemClicked buys or equips a row and saves the choice on the
 * player-data object, while Unlock clears the lock on rows that match a given item.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class BathShopController : MonoBehaviour
{
	/// <summary>
	/// Moved under whichever tab object MoveIndicator last received, marking the active tab.
	/// </summary>
	public GameObject subSelectIndicator;
	/// <summary>
	/// Parented to the row of the equipped item so it follows that row; GenerateShopMenu and
	/// ItemClicked move it.
	/// </summary>
	public GameObject itemSelectIndicator;
	/// <summary>
	/// Parent of all generated rows; its UIGrid lays them out after each rebuild.
	/// </summary>
	public GameObject grid;
	public UIScrollView scroll;
	/// <summary>
	/// Template row cloned once per list entry; it must carry a ShopItemController with its text,
	/// icon and button references set.
	/// </summary>
	public GameObject item;
	/// <summary>
	/// Scene button for the equipped spout; its sprite, colours and ToolController water value are
	/// rewritten whenever a spout is equipped.
	/// </summary>
	public GameObject waterSpoutObj;
	/// <summary>
	/// The clipper button shows the item's sprite name with "2" appended, while clipperBackObj
	/// below shows the plain sprite name.
	/// </summary>
	public GameObject clipperObj;
	public GameObject clipperBackObj;
	/// <summary>
	/// Shown in Start only when the bath sale fraction is nonzero.
	/// </summary>
	public GameObject saleTag;

	/// <summary>
	/// Tab currently built; in this class only MoveIndicator changes it, and it decides which
	/// branch GenerateShopMenu and Unlock take.
	/// </summary>
	public ItemTypes submenu = ItemTypes.WaterSpouts;
	public bool generateShop;

	/// <summary>
	/// SetStartup and several colour lookups index these lists by the equipped item's ID, so each
	/// entry's itemID is expected to equal its position in its list.
	/// </summary>
	public List<InventoryItemBase> waterSpouts;
	public List<InventoryItemBase> clippers;
	/// <summary>
	/// Rows of the tab currently shown, one per list entry in list order; each rebuild destroys and
	/// replaces them.
	/// </summary>
	List<GameObject> currentItems;
	PlayerDataController pManager;
	TreeAnimationController tController;
	/// <summary>
	/// Row from the latest ItemClicked call; Unlock clears its lock flag.
	/// </summary>
	public ShopItemController currentItem;

	/// <summary>
	/// Set by GenerateShopMenu; while true, FixedUpdate counts ticks in repoCount before revealing
	/// the scroll panel.
	/// </summary>
	private bool repo;
	private int repoCount;

	/// <summary>
	/// Appended straight to Application.persistentDataPath, hence the leading slash.
	/// </summary>
	string fileName = "/ShopUpdates.xml";

	// Use this for initialization
	void Start () 
	{
		// Looked up by object name, so a scene without an object named "PlayerDataManager" makes
		// GetComponent run on null and throw.
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find ("Tree").GetComponent<TreeAnimationController>();
		if (currentItems == null)
			currentItems = new List<GameObject> ();
		// percentSaleShopBath is a fraction off the price (see GenerateShopMenu), so any nonzero
		// value shows the tag.
		if (pManager.percentSaleShopBath != 0)
			saleTag.SetActive (true);
		else
			saleTag.SetActive (false);

		// SetStartup runs before the XML overrides, which touch only prices and so leave the
		// button styling it applies unchanged.
		SetStartup ();

		// The file is optional; with no file the Inspector prices stay in place.
		if (System.IO.File.Exists (Application.persistentDataPath + fileName)) {
			
			string xmlString = System.IO.File.ReadAllText (Application.persistentDataPath + fileName);
			
			XmlDocument doc = new XmlDocument ();
			// With no resolver, Load does not fetch any external DTDs or entities that the file
			// references.
			doc.XmlResolver = null;
			doc.Load (new System.IO.StringReader (xmlString));
			
			// Each watercanitem element gives an id and a price, and every spout whose itemID
			// equals the id gets that price: id "3" with price "120" sets the spout with itemID 3
			// to 120. Both attributes must be present and parse as 16-bit integers, or the lookup
			// or Convert throws and the rest of Start is skipped.
			XmlNodeList objects1 = doc.SelectNodes ("shopupdates/watercanitem");

			foreach (XmlNode nodes1 in objects1) {

				foreach (InventoryItemBase wItem in waterSpouts) {
					// Assigning through the loop variable changes the list entry itself, so menus
					// built later show the new price.
					if (System.Convert.ToInt16 (nodes1.Attributes ["id"].Value) == wItem.itemID)
						wItem.price = System.Convert.ToInt16 (nodes1.Attributes ["price"].Value);
				}
			}

			// Clipper prices follow the same id and price rule, read from clipperitem elements.
			XmlNodeList objects2 = doc.SelectNodes ("shopupdates/clipperitem");

			foreach (XmlNode nodes2 in objects2) {
				foreach (InventoryItemBase cItem in clippers) {
					if (System.Convert.ToInt16 (nodes2.Attributes ["id"].Value) == cItem.itemID)
						cItem.price = System.Convert.ToInt16 (nodes2.Attributes ["price"].Value);
				}
			}
		}
	}
	
	void FixedUpdate()
	{
		if (repo) {
			repoCount++;
			// repoCount reaches 6 on the sixth FixedUpdate after a rebuild, so the scroll reset
			// runs only after the grid has had several ticks to apply repositionNow, and only then
			// does the panel become visible.
			if (repoCount > 5) {
				scroll.GetComponent<UIPanel>().alpha = 1;
				scroll.ResetPosition();
				repo = false;
				repoCount = 0;
			}
		}
	}

	/// <summary>
	/// Rebuilds the rows for the current submenu. For each entry it computes the discounted price,
	/// fills the row's text, icon and stats, and then picks one state. A row is locked when the
	/// planted level is below the entry's level lock and the item is not unlocked. It is owned
	/// (selected or usable) when the player has the item, and otherwise it is for sale with its
	/// price shown.
	/// </summary>
	public void GenerateShopMenu()
	{
		// The indicator may be a child of an old row; moving it back here first keeps the Destroy
		// of that row from taking the indicator with it.
		itemSelectIndicator.transform.parent = this.transform;
		generateShop = false;
		if (currentItems == null)
			currentItems = new List<GameObject> ();

		// Fetched again here so the method also works when it is called before Start.
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find ("Tree").GetComponent<TreeAnimationController>();

		// Clear the list and destroy all existing objects
		for (int i = 0; i < currentItems.Count; i ++)
		{
			// Destroy is deferred to the end of the frame, but the list is emptied at once so that
			// only the new rows are tracked.
			Destroy (currentItems[i].gameObject);
		}
		currentItems.Clear ();

		if (submenu == ItemTypes.WaterSpouts) {		
			for (int i = 0; i < waterSpouts.Count; i ++)
			{
				GameObject obj;
				obj = GameObject.Instantiate(item) as GameObject;
				obj.transform.parent = grid.transform;
				obj.name = waterSpouts[i].itemName;
				obj.GetComponent<ShopItemController>().itemName = waterSpouts[i].itemName;
				obj.GetComponent<ShopItemController>().titleTxt.text = Localization.Get (waterSpouts[i].itemName);
				obj.GetComponent<ShopItemController>().descriptionTxt.text = waterSpouts[i].description;
				// The sale value is a fraction off: with 0.25 off, a price of 45 becomes
				// RoundToInt(45 * 0.75) = RoundToInt(33.75) = 34; with 0 the listed price is kept.
				float salePct = 1 - pManager.percentSaleShopBath;
				obj.GetComponent<ShopItemController>().price = Mathf.RoundToInt(waterSpouts[i].price * salePct);
				obj.transform.localScale = new Vector3(1,1,1);
				
				// The icon atlas is loaded from the Resources path "Atlas/" plus the entry's atlas
				// name.
				obj.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + waterSpouts[i].itemIconAtlasName);
				obj.GetComponent<ShopItemController>().icon.spriteName = waterSpouts[i].itemIconSpriteName;
				obj.GetComponent<ShopItemController>().color = (int)waterSpouts[i].colorName;
                // colorName's integer value indexes ColorList.getColor; the same index is stored
                // in color for later restyling.
                obj.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)waterSpouts[i].colorName];
				// index is the position in the source list, which matches the row's position in
				// currentItems.
				obj.GetComponent<ShopItemController>().index = i;
				obj.GetComponent<ShopItemController>().itemType = ItemTypes.WaterSpouts;
				obj.GetComponent<ShopItemController>().uniqueID = waterSpouts[i].itemID;
				obj.GetComponent<ShopItemController>().spriteName = waterSpouts[i].itemSpriteName;
				obj.GetComponent<ShopItemController>().spriteAtlasName = waterSpouts[i].itemAtlasName;
				obj.GetComponent<ShopItemController>().water = waterSpouts[i].water;
				obj.SetActive(true);				

				// Set the state of the item
				if (pManager.GetPlantedLevel () < waterSpouts[i].levelLock && pManager.IsUnlocked(waterSpouts[i].itemID, ItemTypes.WaterSpouts) == false)
				{
					// Show the level needed to unlock the item
                    obj.GetComponent<ShopItemController>().priceTxt.text = ":L" + waterSpouts[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
					// A row is locked only when both tests hold, so an item flagged unlocked shows
					// as owned or for sale even below its level.
					obj.GetComponent<ShopItemController>().locked = true; // Set to locked, can't use
					obj.GetComponent<ShopItemController>().lockLevel = waterSpouts[i].levelLock;
				}
				else if (pManager.IsOwned(waterSpouts[i].itemID, ItemTypes.WaterSpouts))
				{
					// The equipped spout's row gets the selected label, loses its button and takes
					// the selection indicator, and the scene spout button is restyled from the
					// row's own data.
					if (pManager.waterSpout == waterSpouts[i].itemID)
					{
						obj.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonSelected");
						obj.GetComponent<ShopItemController>().button.gameObject.SetActive(false);
						itemSelectIndicator.transform.parent = obj.transform;
						itemSelectIndicator.transform.localPosition = Vector3.zero;
						waterSpoutObj.GetComponent<UISprite>().spriteName = obj.GetComponent<ShopItemController>().spriteName;
						waterSpoutObj.GetComponent<UIButton>().normalSprite = obj.GetComponent<ShopItemController>().spriteName;
						waterSpoutObj.GetComponent<UISprite>().color = ColorList.getColor[obj.GetComponent<ShopItemController>().color];
						waterSpoutObj.GetComponent<UIButton>().defaultColor = ColorList.getColor[obj.GetComponent<ShopItemController>().color];
						waterSpoutObj.GetComponent<UIButton>().pressed = ColorList.getColor[obj.GetComponent<ShopItemController>().color];
						waterSpoutObj.GetComponent<UIButton>().hover = ColorList.getColor[obj.GetComponent<ShopItemController>().color];	
						waterSpoutObj.GetComponent<ToolController>().water = obj.GetComponent<ShopItemController>().water;
					}
					else
					{
						// Owned rows that are not equipped show the use label with their button
						// visible.
						obj.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
						obj.GetComponent<ShopItemController>().GetComponentInChildren<UIButton>().gameObject.SetActive(true);
					}
					obj.GetComponent<ShopItemController>().owned = true; // Set to owned
				}
				else
				{
					// Show pricing here
					obj.GetComponent<ShopItemController>().priceTxt.text = ":C " + obj.GetComponent<ShopItemController>().price.ToString();
					// The price label uses the already discounted price stored on the row.
					obj.GetComponent<ShopItemController>().locked = false;
				}

				// Add to list
				currentItems.Add (obj);
			}
		} else if (submenu == ItemTypes.Clippers) {

			// Same row setup as spouts, but clippers carry coins and love instead of water and
			// have an empty description.
			for (int i = 0; i < clippers.Count; i ++)
			{
				GameObject obj;
				obj = GameObject.Instantiate(item) as GameObject;
				obj.transform.parent = grid.transform;
				obj.name = clippers[i].itemName;
				obj.GetComponent<ShopItemController>().itemName = clippers[i].itemName;
				obj.GetComponent<ShopItemController>().titleTxt.text = Localization.Get(clippers[i].itemName);
				obj.GetComponent<ShopItemController>().descriptionTxt.text = string.Empty;
				float salePct = 1 - pManager.percentSaleShopBath;
				obj.GetComponent<ShopItemController>().price = Mathf.RoundToInt(clippers[i].price * salePct);
				obj.transform.localScale = new Vector3(1,1,1);
				
				obj.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + clippers[i].itemIconAtlasName);
				obj.GetComponent<ShopItemController>().icon.spriteName = clippers[i].itemIconSpriteName;
				obj.GetComponent<ShopItemController>().color = (int)clippers[i].colorName;
                obj.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)clippers[i].colorName];
				obj.GetComponent<ShopItemController>().index = i;
				obj.GetComponent<ShopItemController>().itemType = ItemTypes.Clippers;
				obj.GetComponent<ShopItemController>().uniqueID = clippers[i].itemID;
				obj.GetComponent<ShopItemController>().spriteName = clippers[i].itemSpriteName;
				obj.GetComponent<ShopItemController>().spriteAtlasName = clippers[i].itemAtlasName;
				obj.GetComponent<ShopItemController>().coins = clippers[i].coins;
				obj.GetComponent<ShopItemController>().love = clippers[i].love;
				obj.SetActive(true);				
				
				// Set the state of the item
				if (pManager.GetPlantedLevel () < clippers[i].levelLock && pManager.IsUnlocked (clippers[i].itemID, ItemTypes.Clippers) == false)
				{
					// Show the level needed to unlock the item
                    obj.GetComponent<ShopItemController>().priceTxt.text = ":L" + clippers[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
					obj.GetComponent<ShopItemController>().locked = true; // Set to locked, can't use
					obj.GetComponent<ShopItemController>().lockLevel = clippers[i].levelLock;
				}
				else if (pManager.IsOwned(clippers[i].itemID, ItemTypes.Clippers))
				{
					if (pManager.clipper == clippers[i].itemID)
					{
						obj.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonSelected");
						obj.GetComponent<ShopItemController>().button.gameObject.SetActive(false);
						itemSelectIndicator.transform.parent = obj.transform;
						itemSelectIndicator.transform.localPosition = Vector3.zero;
						clipperObj.GetComponent<ToolController>().love = obj.GetComponent<ShopItemController>().love;
						clipperObj.GetComponent<ToolController>().coins = obj.GetComponent<ShopItemController>().coins;
						// The tool button uses the sprite name with "2" appended, while
						// clipperBackObj uses the plain name.
						clipperObj.GetComponent<UISprite>().spriteName = obj.GetComponent<ShopItemController>().spriteName + "2";
						clipperObj.GetComponent<UIButton>().normalSprite = obj.GetComponent<ShopItemController>().spriteName + "2";
						// Unlike the spout branch, which uses the row's stored colour, these
						// colours are looked up with the equipped clipper ID used as a list index.
						clipperObj.GetComponent<UISprite>().color = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
						clipperObj.GetComponent<UIButton>().defaultColor = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
						clipperObj.GetComponent<UIButton>().pressed = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
						clipperObj.GetComponent<UIButton>().hover = ColorList.getColor[(int)clippers[pManager.clipper].colorName];	
						clipperBackObj.GetComponent<UISprite>().spriteName = clippers[pManager.clipper].itemSpriteName;
						clipperBackObj.GetComponent<UISprite>().color = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
					}
					else
					{
						obj.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
						obj.GetComponent<ShopItemController>().GetComponentInChildren<UIButton>().gameObject.SetActive(true);
					}
                    obj.GetComponent<ShopItemController>().owned = true; // Set to owned
				}
				else
				{
					// Show pricing here
					obj.GetComponent<ShopItemController>().priceTxt.text = ":C " + obj.GetComponent<ShopItemController>().price.ToString();
					obj.GetComponent<ShopItemController>().locked = false;
				}

				// Add to list
				currentItems.Add (obj);
			}
		}

		// Reposition lays out the grid now, and repositionNow asks UIGrid for another pass because
		// the new rows were only just parented.
		grid.GetComponent<UIGrid>().Reposition();
		grid.GetComponent<UIGrid>().repositionNow = true;

		// The panel is reset and made invisible, and repo hands the reveal over to FixedUpdate.
		scroll.ResetPosition();
		scroll.GetComponent<UIPanel>().alpha = 0;
		repo = true;
	}
	
	/// <summary>
	/// Takes the item whose lock is lifted: rows in the current tab with the same uniqueID switch
	/// from the level label to their price and become buyable. Only the current submenu is checked,
	/// not the item's own type.
	/// </summary>
	public void Unlock(ShopItemController item)
	{
		// currentItem is the row clicked in ItemClicked, so this needs an earlier click.
		currentItem.locked = false;

		if (submenu == ItemTypes.WaterSpouts)
		{			
			for (int i = 0; i < currentItems.Count; i ++)
			{
				if (item.uniqueID == currentItems [i].GetComponent<ShopItemController> ().uniqueID) {
					currentItems [i].GetComponent<ShopItemController> ().priceTxt.text = ":C " + currentItems [i].GetComponent<ShopItemController> ().price.ToString ();
					currentItems [i].GetComponent<ShopItemController> ().locked = false;
				}
			}
		}
		else if (submenu == ItemTypes.Clippers)
		{
			// Bounded by the clipper list size, which matches currentItems only while the clippers
			// tab is built.
			for (int i = 0; i < clippers.Count; i ++)
			{
				if (item.uniqueID == currentItems [i].GetComponent<ShopItemController> ().uniqueID) {
					currentItems [i].GetComponent<ShopItemController> ().priceTxt.text = ":C " + currentItems [i].GetComponent<ShopItemController> ().price.ToString ();
					currentItems [i].GetComponent<ShopItemController> ().locked = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Styles the scene's spout and clipper buttons from the equipped IDs on the player-data
	/// object, using those IDs as indexes into the two lists. Outside the scene named "CoreGame" it
	/// does nothing beyond the lookup.
	/// </summary>
	public void SetStartup()
	{
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController>();

		if (Application.loadedLevelName == "CoreGame") {
			waterSpoutObj.GetComponent<UISprite>().spriteName = waterSpouts[pManager.waterSpout].itemSpriteName;
			waterSpoutObj.GetComponent<UIButton>().normalSprite = waterSpouts[pManager.waterSpout].itemSpriteName;
			waterSpoutObj.GetComponent<UISprite>().color = ColorList.getColor[(int)waterSpouts[pManager.waterSpout].colorName];
			waterSpoutObj.GetComponent<UIButton>().defaultColor = ColorList.getColor[(int)waterSpouts[pManager.waterSpout].colorName];
			waterSpoutObj.GetComponent<UIButton>().pressed = ColorList.getColor[(int)waterSpouts[pManager.waterSpout].colorName];
			waterSpoutObj.GetComponent<UIButton>().hover = ColorList.getColor[(int)waterSpouts[pManager.waterSpout].colorName];	
			waterSpoutObj.GetComponent<ToolController>().water = waterSpouts[pManager.waterSpout].water;
			clipperObj.GetComponent<ToolController>().love = clippers[pManager.clipper].love;
			clipperObj.GetComponent<ToolController>().coins = clippers[pManager.clipper].coins;
			clipperObj.GetComponent<UISprite>().spriteName = clippers[pManager.clipper].itemSpriteName + "2";
			clipperObj.GetComponent<UIButton>().normalSprite = clippers[pManager.clipper].itemSpriteName + "2";
			clipperObj.GetComponent<UISprite>().color = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
			clipperObj.GetComponent<UIButton>().defaultColor = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
			clipperObj.GetComponent<UIButton>().pressed = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
			clipperObj.GetComponent<UIButton>().hover = ColorList.getColor[(int)clippers[pManager.clipper].colorName];	
			clipperBackObj.GetComponent<UISprite>().spriteName = clippers[pManager.clipper].itemSpriteName;
			clipperBackObj.GetComponent<UISprite>().color = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
			clipperBackObj.GetComponent<UIButton>().enabled = false;
		}
	}

	/// <summary>
	/// Tab handler: the tab object's name picks the submenu, and any other name keeps the current
	/// one but still moves the tab indicator and rebuilds.
	/// </summary>
	public void MoveIndicator(GameObject obj)
	{
		NGUITools.AddChild (obj, RoomController.FX_ButtonPress);
		// Picks one of two swish sounds with even odds.
		pManager.PlayAudio (UnityEngine.Random.Range (0f, 1f) > 0.5f ? pManager.sfx_swishRight : pManager.sfx_swishLeft);
			                                              
		if (obj.name == "Watercans")
		{
			submenu = ItemTypes.WaterSpouts;
		}
		else if (obj.name == "Clippers")
		{
			submenu = ItemTypes.Clippers;
		}

		subSelectIndicator.transform.parent = obj.transform;
		subSelectIndicator.transform.localPosition = Vector3.zero;

		// Every tab press rebuilds, even when the same tab is pressed again.
		GenerateShopMenu ();
	}

	/// <summary>
	/// Handles a row click in four cases. A locked row opens the locked popup, and an unowned row
	/// is bought if the player has enough coins or opens the no-coins popup if not. An owned row is
	/// equipped for its type. Buying also equips the item at once.
	/// </summary>
	public void ItemClicked(GameObject shopItem)
	{
		currentItem = shopItem.GetComponent<ShopItemController>();

		if (currentItem.locked) {
			((PopupController)GameObject.Find ("Popup").GetComponent<PopupController>()).ItemLocked ((ShopItemController)currentItem, (BathShopController)this.GetComponent<BathShopController>());
		}
		else if (currentItem.owned == false) {
			// price is already discounted by GenerateShopMenu, and equal coins suffice: 34 coins
			// buy a 34-coin item and leave 0.
			if (pManager.GetCoins () >= (int)currentItem.price) {

				NGUITools.AddChild (GameObject.Find ("GoldVFX"), RoomController.FX_UseCoins);
				pManager.PlayAudio (pManager.sfx_purchase);

				// Play the particle system attached to the button presser
				if (shopItem.transform.Find ("BuyMe")) {
					NGUITools.AddChild (shopItem.transform.Find ("BuyMe").gameObject, RoomController.FX_ButtonPress_Rectangle);
				}
				Dictionary<string, string> eventDictionary = new Dictionary<string, string> ();
				eventDictionary.Add ("itemname", currentItem.name);
				// Analytics through the Swrve SDK: a named event with the row's object name, then
				// a purchase record once the coins are taken.
				SwrveComponent.Instance.SDK.NamedEvent ("itempurchase.bath", eventDictionary);

				// Coins are deducted before the item is added to the inventory.
				pManager.SetCoins (pManager.GetCoins () - (int)currentItem.price);
				SwrveComponent.Instance.SDK.Purchase ("bath." + currentItem.name, "Coins", (int)currentItem.price, 1);

				pManager.AddItem(currentItem);
				currentItem.priceTxt.text = Localization.Get("buttonUse");
				currentItem.button.gameObject.SetActive(false);
				itemSelectIndicator.transform.parent = currentItem.transform;
				itemSelectIndicator.transform.localPosition = Vector3.zero;
				// Every row with the bought ID is marked owned, so a later click equips it instead
				// of buying it again.
				foreach (GameObject obj in currentItems)
				{
					if (obj.GetComponent<ShopItemController>().uniqueID == currentItem.uniqueID)
					{
						obj.GetComponent<ShopItemController>().owned = true;
					}
				}

				// The previously equipped clipper's row is found through pManager.clipper before
				// that field is overwritten below; in the reverse order the loop would match the
				// new item and show its button again.
				if (currentItem.itemType == ItemTypes.Clippers) {
					foreach (GameObject obj in currentItems)
					{
						if (obj.GetComponent<ShopItemController>().uniqueID == pManager.clipper)
						{
							obj.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
							obj.GetComponent<ShopItemController>().button.gameObject.SetActive(true);
						}
					}

					pManager.clipper = currentItem.uniqueID;
					clipperObj.GetComponent<ToolController>().love = currentItem.love;
					clipperObj.GetComponent<ToolController>().coins = currentItem.coins;
					clipperObj.GetComponent<UISprite>().spriteName = currentItem.spriteName + "2";
					clipperObj.GetComponent<UIButton>().normalSprite = currentItem.spriteName + "2";
					// From here the colours come from the clipper list indexed by the new ID, so
					// the rule that an ID equals its list index applies.
					clipperObj.GetComponent<UISprite>().color = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
					clipperObj.GetComponent<UIButton>().defaultColor = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
					clipperObj.GetComponent<UIButton>().pressed = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
					clipperObj.GetComponent<UIButton>().hover = ColorList.getColor[(int)clippers[pManager.clipper].colorName];
					clipperBackObj.GetComponent<UISprite>().spriteName = clippers[pManager.clipper].itemSpriteName;
					clipperBackObj.GetComponent<UISprite>().color = ColorList.getColor[(int)clippers[pManager.clipper].colorName];

				} else if (currentItem.itemType == ItemTypes.WaterSpouts) {
					// The spout swap works the same way: the old row is reset first, then the new
					// ID is stored and the scene button is restyled from the row's own colour and
					// water.
					foreach (GameObject obj in currentItems)
					{
						if (obj.GetComponent<ShopItemController>().uniqueID == pManager.waterSpout)
						{
							obj.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
							obj.GetComponent<ShopItemController>().button.gameObject.SetActive(true);
						}
					}

					pManager.waterSpout = currentItem.uniqueID;
					waterSpoutObj.GetComponent<UISprite>().spriteName = currentItem.spriteName;
					waterSpoutObj.GetComponent<UIButton>().normalSprite = currentItem.spriteName;
					waterSpoutObj.GetComponent<UISprite>().color = ColorList.getColor[currentItem.color];
					waterSpoutObj.GetComponent<UIButton>().defaultColor = ColorList.getColor[currentItem.color];
					waterSpoutObj.GetComponent<UIButton>().pressed = ColorList.getColor[currentItem.color];
					waterSpoutObj.GetComponent<UIButton>().hover = ColorList.getColor[currentItem.color];
					waterSpoutObj.GetComponent<ToolController>().water = currentItem.water;
				}
			}
			else {
				((PopupController)GameObject.Find ("Popup").GetComponent<PopupController>()).NoCoins ();
			}
		}
		else if (currentItem.itemType == ItemTypes.Clippers) {
			// Equipping an owned clipper resets the old equipped row, stores the new ID, marks
			// this row selected and restyles both clipper sprites from the row's colour.
			foreach (GameObject obj in currentItems)
			{
				if (obj.GetComponent<ShopItemController>().uniqueID == pManager.clipper)
				{
					obj.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
					obj.GetComponent<ShopItemController>().button.gameObject.SetActive(true);
				}
			}

			pManager.clipper = currentItem.uniqueID;
			currentItem.priceTxt.text = Localization.Get("buttonSelected");
			currentItem.GetComponentInChildren<UIButton>().gameObject.SetActive(false);
			itemSelectIndicator.transform.parent = currentItem.transform;
			itemSelectIndicator.transform.localPosition = Vector3.zero;
			clipperObj.GetComponent<ToolController>().love = currentItem.love;
			clipperObj.GetComponent<ToolController>().coins = currentItem.coins;
			clipperObj.GetComponent<UISprite>().spriteName = currentItem.spriteName + "2";
			clipperObj.GetComponent<UIButton>().normalSprite = currentItem.spriteName + "2";
			clipperObj.GetComponent<UISprite>().color = ColorList.getColor[currentItem.color];
			clipperObj.GetComponent<UIButton>().defaultColor = ColorList.getColor[currentItem.color];
			clipperObj.GetComponent<UIButton>().pressed = ColorList.getColor[currentItem.color];
			clipperObj.GetComponent<UIButton>().hover = ColorList.getColor[currentItem.color];
			clipperBackObj.GetComponent<UISprite>().spriteName = currentItem.spriteName;
			clipperBackObj.GetComponent<UISprite>().color = ColorList.getColor[currentItem.color];

		} 
		else if (currentItem.itemType == ItemTypes.WaterSpouts) {
			// The same equip sequence, for an owned spout.
			foreach (GameObject obj in currentItems)
			{
				if (obj.GetComponent<ShopItemController>().uniqueID == pManager.waterSpout)
				{
					obj.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
					obj.GetComponent<ShopItemController>().button.gameObject.SetActive(true);
				}
			}

			pManager.waterSpout = currentItem.uniqueID;
			currentItem.priceTxt.text = Localization.Get("buttonSelected");
			currentItem.GetComponentInChildren<UIButton>().gameObject.SetActive(false);
			itemSelectIndicator.transform.parent = currentItem.transform;
			itemSelectIndicator.transform.localPosition = Vector3.zero;
			waterSpoutObj.GetComponent<UISprite>().spriteName = currentItem.spriteName;
			waterSpoutObj.GetComponent<UIButton>().normalSprite = currentItem.spriteName;
			waterSpoutObj.GetComponent<ToolController>().water = currentItem.water;
			waterSpoutObj.GetComponent<UISprite>().color = ColorList.getColor[currentItem.color];
			waterSpoutObj.GetComponent<UIButton>().defaultColor = ColorList.getColor[currentItem.color];
			waterSpoutObj.GetComponent<UIButton>().pressed = ColorList.getColor[currentItem.color];
			waterSpoutObj.GetComponent<UIButton>().hover = ColorList.getColor[currentItem.color];
		}
	}

	/// <summary>
	/// Builds a detached ShopItemController from one randomly chosen spout entry, copying names,
	/// sprites, ID, colour and stat fields but not the price. Random.Range with integers excludes
	/// the upper bound, so the index runs from 0 to Count - 1, and an empty list makes the index
	/// access throw.
	/// </summary>
	public ShopItemController GetRandomWateringCan()
	{
		int random = Random.Range (0, waterSpouts.Count);
		ShopItemController newShopItem = new ShopItemController();

		// Setup properties here
		newShopItem.itemType = waterSpouts [random].itemType;
		newShopItem.itemName = waterSpouts [random].itemName;
		newShopItem.spriteName = waterSpouts [random].itemSpriteName;
		newShopItem.spriteAtlasName = waterSpouts [random].itemAtlasName;
		newShopItem.iconSpriteName = waterSpouts [random].itemIconSpriteName;
		newShopItem.iconAtlasName = waterSpouts [random].itemIconAtlasName;
		newShopItem.uniqueID = waterSpouts [random].itemID;
		newShopItem.love = waterSpouts [random].love;
		newShopItem.food = waterSpouts [random].food;
		newShopItem.water = waterSpouts [random].water;
		newShopItem.sun = waterSpouts [random].sun;
		newShopItem.levelUp = waterSpouts [random].levelUp;
		newShopItem.phaseUp = waterSpouts [random].phaseUp;
		newShopItem.color = (int)waterSpouts [random].colorName;
		// type is left as an empty string on every returned item.
		newShopItem.type = string.Empty;

		return newShopItem;	
	}

	/// <summary>
	/// Works like GetRandomWateringCan but draws from the clipper list.
	/// </summary>
	public ShopItemController GetRandomShears()
	{
		int random = Random.Range (0, clippers.Count);
		ShopItemController newShopItem = new ShopItemController();
		
		// Setup properties here
		newShopItem.itemType = clippers [random].itemType;
		newShopItem.itemName = clippers [random].itemName;
		newShopItem.spriteName = clippers [random].itemSpriteName;
		newShopItem.spriteAtlasName = clippers [random].itemAtlasName;
		newShopItem.iconSpriteName = clippers [random].itemIconSpriteName;
		newShopItem.iconAtlasName = clippers [random].itemIconAtlasName;
		newShopItem.uniqueID = clippers [random].itemID;
		newShopItem.love = clippers [random].love;
		newShopItem.food = clippers [random].food;
		newShopItem.water = clippers [random].water;
		newShopItem.sun = clippers [random].sun;
		newShopItem.levelUp = clippers [random].levelUp;
		newShopItem.phaseUp = clippers [random].phaseUp;
		newShopItem.color = (int)clippers [random].colorName;
		newShopItem.type = string.Empty;
		
		return newShopItem;	
	}
}
