/*
 * Builds and runs a clothing shop for a tree character. It fills a scrolling UI table with entries
 * for one clothing category at a time, shows prices with any category sale applied, and lets the
 * player preview, buy, unlock with coins, wear and remove items. Start sorts the six category
 * lists by level lock, builds the menu, then overrides prices from an XML file in persistent
 * storage. GenerateShopMenu rebuilds the entries. ItemClicked selects one entry, may open a second
 * table of colour variants, and sets up the wear/remove button, while ItemPurchased and
 * EquipOrUnequip change stock and what is worn. Worn state comes from PlayerDataController in the
 * "CoreGame" scene and from plantedTree otherwise, and prevItem carries the worn entry from one
 * call to the next.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

/// <summary>
/// Every method that previews, equips or reads worn slots branches on the loaded scene name.
/// "CoreGame" uses tController and pManager's slot IDs; any other scene uses plantedTree, which
/// OnEnable only assigns in "MyGrove".
/// </summary>
public class ShopMenuController : MonoBehaviour {

	public UILabel shopTitle;

	public GameObject selectionIndicator;

	public GameObject table;
	public GameObject tableColors;
	public UIScrollView scroll;
	public UIScrollView scrollColors;
	public GameObject item;
	public GameObject itemColor;

	/// <summary>
	/// True while the category picker is shown, and GenerateShopMenu then hides every entry it
	/// builds and shows categoryMenu instead. MoveIndicator clears it and OpenMainMenu sets it
	/// again.
	/// </summary>
	public bool onIndexScreen = true;

	/// <summary>
	/// Index of the selected item in its source list, copied from ShopItemController.index when an
	/// entry is clicked or unlocked.
	/// </summary>
	public int selectedItemIndex;

	/// <summary>
	/// Wear/remove button; its label together with toUnequip decides which branch EquipOrUnequip
	/// takes.
	/// </summary>
	public GameObject unequipper;

	/// <summary>
	/// Sale badge for the open category, switched on each GenerateShopMenu. The six tags below
	/// belong to the category buttons and are set only once, in Start.
	/// </summary>
	public GameObject saleTag;
	public GameObject shirtSaleTag;
	public GameObject hatSaleTag;
	public GameObject eyewearSaletag;
	public GameObject neckwearSaleTag;
	public GameObject handItemSaleTag;
	public GameObject backwearSaleTag;
	/// <summary>
	/// Price multiplier equal to 1 minus the open category's sale fraction, so a fraction of 0.25
	/// gives 0.75. Only the six category branches of GenerateShopMenu assign it; the VanitySets
	/// branch and the colour table price with whatever value is left.
	/// </summary>
	float sale = 1f;
	/// <summary>
	/// Objects hidden while the category picker is shown and shown again inside a category.
	/// </summary>
	public List<GameObject> itemsToHideInCategories;

	public UILabel unequipperLabel;

	public GameObject categoryMenu;
	public GameObject selectedItem;
	public GameObject selectedItemPrice;
	public GameObject lockedItemBtn;
	public GameObject lockedItemBtnLabel;
	public UILabel lockedItemIcon;
	public UILabel lockedItemDescription;
	/// <summary>
	/// Appended directly to Application.persistentDataPath, so it carries its own leading slash.
	/// </summary>
	string fileName = "/ShopUpdates.xml";
	/// <summary>
	/// Open category: it picks the list GenerateShopMenu builds and the slot passed to Preview,
	/// Equip and Unequip.
	/// </summary>
	public SubCat submenu;

	/// <summary>
	/// Tree that is dressed outside "CoreGame"; OnEnable fills it in "MyGrove".
	/// </summary>
	public TreeMaker plantedTree;

	public GameObject backButtonMain;
	public GameObject backButtonColors;
	public UILabel currentItemLabel;

	/// <summary>
	/// Entries of the colour-variant table, rebuilt each time ItemClicked opens that table.
	/// </summary>
	List<GameObject> currentItemsColors;

	/// <summary>
	/// Runs every time the object is enabled, so in "MyGrove" the selected tree is fetched again
	/// whenever the shop reopens. Other scenes leave plantedTree as it was.
	/// </summary>
	public void OnEnable(){
		if(Application.loadedLevelName == "MyGrove") {
			plantedTree = GameObject.Find("TheGrove").GetComponent<GroveController>().GetSelectedTree();
		}
	}

	void Start () {

		// Cached here, and GenerateShopMenu fetches both again on every build.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();


		// Only the six category lists are sorted; setwear keeps its order. List.Sort is not
		// stable, so items with equal levelLock may end up in any order relative to each other.
		List<List<ClothingItem>> itemsList = new List<List<ClothingItem>>();
		itemsList.Add(shirts);
		itemsList.Add(eyewear);
		itemsList.Add(hats);
		itemsList.Add(neckwear);
		itemsList.Add(frontwear);
		itemsList.Add(backwear);

		foreach(List<ClothingItem> list in itemsList) {
			// Ascending levelLock: an item locked at level 2 comes before one locked at 5, so
			// entries are built from the lowest requirement up and index values refer to this
			// sorted order.
			list.Sort(delegate(ClothingItem p1, ClothingItem p2)
				{
					return p1.levelLock.CompareTo(p2.levelLock);
				}
			);
		}

		// A nonzero sale fraction for a category turns on that category button's tag, and 0 turns
		// it off. These tags are not touched again after Start.
		if(pManager.percentSaleClosetShirts != 0f) {

			shirtSaleTag.SetActive(true);

		}else {

			shirtSaleTag.SetActive(false);

		}

		if(pManager.percentSaleClosetHats != 0f) {

			hatSaleTag.SetActive(true);

		}else {

			hatSaleTag.SetActive(false);

		}

		if(pManager.percentSaleClosetEyewear != 0f) {

			eyewearSaletag.SetActive(true);

		}else {

			eyewearSaletag.SetActive(false);

		}

		if(pManager.percentSaleClosetNeckwear != 0f) {

			neckwearSaleTag.SetActive(true);

		}else {

			neckwearSaleTag.SetActive(false);

		}

		if(pManager.percentSaleClosetHanditems != 0f) {

			handItemSaleTag.SetActive(true);

		}else {

			handItemSaleTag.SetActive(false);

		}

		if(pManager.percentSaleClosetBackitems != 0f) {

			backwearSaleTag.SetActive(true);

		}else {

			backwearSaleTag.SetActive(false);

		}



		// currentItems starts out null; GenerateShopMenu repeats the same guard.
		if(currentItems == null) currentItems = new List<GameObject>();

		// Asks Update to reset the scroll view a few frames after this build.
		repo = true;
		// With onIndexScreen true, which is the default, the entries built here are hidden right
		// away behind categoryMenu.
		GenerateShopMenu();

		// Price overrides are optional, and without the file the inspector prices stand. They are
		// written into the ClothingItem lists after the build above, so they first appear when
		// GenerateShopMenu runs again, for example on choosing a category.
		if(File.Exists(Application.persistentDataPath + fileName)){
			string xmlInput = File.ReadAllText(Application.persistentDataPath + fileName);
			
			XmlDocument xmlDoc = new XmlDocument();
			// With a null resolver, XmlDocument does not fetch external resources such as DTDs
			// that the file may reference.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load(new StringReader(xmlInput));
			
			
			// Expects a root shopupdates element holding vanityitem elements with id and price
			// attributes; other elements are ignored.
			XmlNodeList entriesList = xmlDoc.SelectNodes("shopupdates/vanityitem");

			foreach(XmlNode node in entriesList){
				// Stays an empty list for IDs that fall in no range, so the loop below does
				// nothing for them.
				List<ClothingItem> itemList= new List<ClothingItem>();
				// A missing id attribute throws a NullReferenceException, and a non-number or a
				// value outside -32768 to 32767 makes ToInt16 throw; either way the rest of Start
				// does not run.
				int nodeID = System.Convert.ToInt16(node.Attributes["id"].Value);
				// Each category owns a block of a hundred IDs: 150 falls in 100 to 199 and updates
				// shirts, and 720 falls in 700 to 799 and updates hats. IDs from 300 to 399, and
				// anything below 100 or above 799, match no list.
				if(nodeID > 99 && nodeID <= 199){
					itemList = shirts;
				}else if(nodeID > 199 && nodeID <= 299){
					itemList = eyewear;
				}else if(nodeID > 399 && nodeID <= 499){
					itemList = neckwear;
				}else if(nodeID > 499 && nodeID <= 599){
					itemList = backwear;
				}else if(nodeID > 599 && nodeID <= 699){
					itemList = frontwear;
				}else if(nodeID > 699 && nodeID <= 799){
					itemList = hats;
				}

				// Every item in the chosen list that has this ID gets the new price, and the id
				// attribute is parsed again for each item.
				foreach(ClothingItem i in itemList){
					if(System.Convert.ToInt16(node.Attributes["id"].Value) == i.itemID){
						// Stores the price before any sale; GenerateShopMenu applies the sale
						// multiplier when it builds entries.
						i.price = System.Convert.ToInt16(node.Attributes["price"].Value); 
					}
				}
			}

		}


	}

	/// <summary>
	/// True when the wear/remove button takes off the worn item, false when it puts on currentItem.
	/// </summary>
	bool toUnequip = true;
	/// <summary>
	/// Set by Start and MoveIndicator; Update counts frames while it is set.
	/// </summary>
	bool repo = false;
	int repoCount;
	/// <summary>
	/// Calls scroll.ResetPosition on the fourth frame after repo is set (repoCount goes 1, 2, 3,
	/// 4), then clears both the flag and the counter. The reset therefore happens once, several
	/// frames after GenerateShopMenu asked the table to reposition.
	/// </summary>
	void Update(){

		if(repo){
			repoCount++;
			if(repoCount > 3){
				scroll.ResetPosition();
				repo = false;
				repoCount = 0;
			}
		}
	}
	/// <summary>
	/// Looks only in shirts. Returns true if any shirt with this ID has its set flag, and false for
	/// unknown IDs or IDs that belong to other lists.
	/// </summary>
	public bool IsPartOfSet(int shirtID){
		foreach(ClothingItem c in shirts){
			if(shirtID == c.itemID){
				if(c.set){
					return true;
				}
			}
		}
		
		return false;
	}
	/// <summary>
	/// Same check inside the list for subCat. VanitySets, or any value not listed, leaves the list
	/// empty, so the result is false.
	/// </summary>
	public bool IsPartOfSet(int shirtID, SubCat subCat){

		List<ClothingItem> lst = new List<ClothingItem>();
		if(subCat == SubCat.Bodywear){
			lst = shirts;
		}else if(subCat == SubCat.Headwear){
			lst = hats;
		}else if(subCat == SubCat.Facewear){
			lst = eyewear;
		}else if(subCat == SubCat.Neckwear){
			lst = neckwear;
		}else if(subCat == SubCat.Frontwear){
			lst = frontwear;
		}else if(subCat == SubCat.Backwear){
			lst = backwear;
		}

		foreach(ClothingItem c in lst){
			if(shirtID == c.itemID){
				if(c.set){
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Handler for a category button. It leaves the picker, stops any preview, plays one of two
	/// swish sounds at about even odds, maps the button's GameObject name to a SubCat and rebuilds
	/// the menu. The button named "Eyewear" maps to Facewear, and a name not in the chain leaves
	/// submenu unchanged, so the last category is rebuilt.
	/// </summary>
	public void MoveIndicator(GameObject obj) {

		onIndexScreen = false;

		
		// Outside "CoreGame" this needs plantedTree to have been set by OnEnable.
		if(Application.loadedLevelName == "CoreGame") {
			NGUITools.AddChild(obj, RoomController.FX_ButtonPress);
			tController.UnPreview();
		}else {
			plantedTree.UnPreview();
		}
			// Random.Range with floats includes both ends; values above 0.5 play the right swish
			// and the rest play the left one.
			pManager.PlayAudio( Random.Range(0f, 1f) > 0.5f ? pManager.sfx_swishRight : pManager.sfx_swishLeft );
		if(obj.name == "Bodywear") {
			submenu = SubCat.Bodywear;
		}else if(obj.name == "Eyewear") {
			submenu = SubCat.Facewear;
		}else if(obj.name == "Headwear") {
			submenu = SubCat.Headwear;
		}else if(obj.name == "Neckwear") {
			submenu = SubCat.Neckwear;
		}else if(obj.name == "Frontwear") {
			submenu = SubCat.Frontwear;
		}else if(obj.name == "Backwear") {
			submenu = SubCat.Backwear;
		}else if(obj.name == "VanitySets") {
			submenu = SubCat.VanitySets;
		}
		repo = true;
		// Parents the indicator to the pressed button and centres it there.
		selectionIndicator.transform.parent = obj.transform;
		selectionIndicator.transform.localPosition = Vector3.zero;

		GenerateShopMenu();
		// From here on, the Android back action returns to the category picker instead of closing
		// the shop.
		PlayerDataController.AndroidBackMethod = delegate(){
			OpenMainMenu();
		};
	}

	/// <summary>
	/// Linear search that returns the first object carrying a ShopItemController whose uniqueID
	/// matches, including inactive objects. Returns null when nothing matches or the list is empty,
	/// and objects without the component are skipped.
	/// </summary>
	public GameObject ShopItemWithIDInList(List<GameObject> itemsList, int idToCheck){

		foreach(GameObject go in itemsList) {

			if(go.GetComponent<ShopItemController>() && go.GetComponent<ShopItemController>().uniqueID == idToCheck){
				return go;
			}

		}

		return null;

	}

	/// <summary>
	/// Returns the first ClothingItem whose itemID matches, or null.
	/// </summary>
	public ClothingItem ClothingItemWithIDInClothes(List<ClothingItem> clothesList, int idToCheck){

		foreach(ClothingItem c in clothesList) {

			if(c.itemID == idToCheck){
				return c;
			}
		}

		return null;

	}

	/// <summary>
	/// Source list of the open category (setwear for VanitySets). The colour table and the
	/// per-colour stock totals look items up here. It is null during a rebuild until a branch
	/// assigns it.
	/// </summary>
	List<ClothingItem> listOfCurrentType;

	/// <summary>
	/// Entries of the main table, owned by this class: GenerateShopMenu destroys and clears them
	/// before each rebuild.
	/// </summary>
	List<GameObject> currentItems;

	PlayerDataController pManager;
	TreeAnimationController tController;
	/// <summary>
	/// Entry clicked last; purchase, unlock and wear/remove all act on it.
	/// </summary>
	public ShopItemController currentItem;
	/// <summary>
	/// Entry currently shown as worn in the open category, or null. Purchasing and wearing return
	/// it to stock before replacing it. GenerateShopMenu resets it and then finds it again while
	/// building.
	/// </summary>
	ShopItemController prevItem;

	public List<ClothingItem> shirts;
	public List<ClothingItem> eyewear;
	public List<ClothingItem> hats;
	public List<ClothingItem> neckwear;
	public List<ClothingItem> frontwear;
	public List<ClothingItem> backwear;
	/// <summary>
	/// The items array of each set lists the IDs it equips, and items[0] stands for the whole set
	/// in the stock, ownership and lock checks.
	/// </summary>
	public List<ClothingItem> setwear;

	/// <summary>
	/// Rebuilds the main table for submenu. It switches back from the colour table, destroys the
	/// old entries, runs the branch for the open category, and finally shows either the category
	/// picker or the entries. The six category branches share one pattern, described on the
	/// Bodywear branch; VanitySets differs.
	/// </summary>
	public void GenerateShopMenu() {

		scroll.gameObject.SetActive(true);
		scrollColors.gameObject.SetActive(false);

		backButtonMain.SetActive(false);
		backButtonColors.SetActive(false);
		inColorMenu = false;
		prevItem = null;
		
		toUnequip = true;
		currentItemLabel.text = string.Empty;

		if(currentItems == null) currentItems = new List<GameObject>();
		
		// Fetched again on every build, so a build that runs before Start still has both
		// references.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();

		// Destroy takes effect at the end of the frame. Clear below drops the references at once,
		// so the code that follows only sees the new entries.
		for(int i = 0; i < currentItems.Count; i ++) {

			Destroy(currentItems[i].gameObject);

		}

		// Hides the buy and unlock panels, because nothing is selected after a rebuild.
		selectedItem.SetActive(false);
		lockedItemBtn.SetActive(false);
		lockedItemIcon.gameObject.SetActive(false);
		lockedItemDescription.gameObject.SetActive(false);

		currentItems.Clear();

		listOfCurrentType = null;

		if(submenu == SubCat.Bodywear) {

			if(pManager.percentSaleClosetShirts != 0f) {

				saleTag.SetActive(true);

			}else {

				saleTag.SetActive(false);

			}

			// A sale fraction of 0.2 gives a sale of 0.8, so a shirt priced 250 shows 200.
			sale = 1f - pManager.percentSaleClosetShirts;

			shopTitle.text = Localization.Get("vanityCatShirts");

			listOfCurrentType = shirts;	
			// ID of the default-colour entry to mark as worn when the worn shirt is a colour
			// variant; -1 means there is none.
			int tIndex = -1;

			// Maps a default-colour ID to the summed stock of its other variants. The sums are
			// applied after the loop because in the sorted list a variant can come before its
			// default entry.
			Dictionary<int, int> changeQuant = new Dictionary<int, int>();
			changeQuant.Clear();

			for(int i = 0; i < shirts.Count; i++) {
				// Hidden IDs get no entry at all.
				if(pManager.idsOfHiddenVanityItems.Contains(listOfCurrentType[i].itemID)){continue;}

				// Set pieces only appear under VanitySets.
				if(listOfCurrentType[i].set){continue;}

				// A variant that is not its own default adds its stock to the default's total. For
				// example, variants with stock 1 and 2 under the default 140 give changeQuant[140]
				// = 3.
				if(listOfCurrentType[i].colorName != ColorChoice.none){
					if(listOfCurrentType[i].defaultColorID != listOfCurrentType[i].itemID){

						if(changeQuant.ContainsKey(listOfCurrentType[i].defaultColorID)){
							changeQuant[listOfCurrentType[i].defaultColorID] = changeQuant[listOfCurrentType[i].defaultColorID] + pManager.GetQuantity(listOfCurrentType[i]);
						}else{
							changeQuant.Add(listOfCurrentType[i].defaultColorID, pManager.GetQuantity(listOfCurrentType[i]));
						}
					}
				}

				// Each shown item gets a new entry under table. The entry copies the
				// ClothingItem's fields, so later clicks work from the entry without going back to
				// the lists.
				GameObject newPart = Instantiate(item) as GameObject;
				newPart.transform.parent = table.transform;
				newPart.name = shirts[i].sortValue + shirts[i].itemName;
				newPart.transform.localScale = new Vector3(1f, 1f, 1f);
				newPart.GetComponent<ShopItemController>().itemName = shirts[i].itemName;			
				newPart.GetComponent<ShopItemController>().quantityTxt.text = pManager.GetQuantity(shirts[i]).ToString();
				// Discounted price rounded to a whole coin: 199 × 0.75 = 149.25, which shows 149.
				newPart.GetComponent<ShopItemController>().price = Mathf.RoundToInt(shirts[i].price * sale);
				newPart.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + shirts[i].itemIconAtlasName);
				newPart.GetComponent<ShopItemController>().icon.spriteName = shirts[i].itemIconSpriteName;
				newPart.GetComponent<ShopItemController>().color = (int)shirts[i].colorName;
				// Tints the icon by using the colour enum's numeric value as an index into
				// ColorList.getColor.
				newPart.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)shirts[i].colorName];
				newPart.GetComponent<ShopItemController>().set = shirts[i].set;
				// Index in the shirts list, not in currentItems.
				newPart.GetComponent<ShopItemController>().index = i;
				newPart.GetComponent<ShopItemController>().itemType = ItemTypes.Clothes;
				newPart.GetComponent<ShopItemController>().uniqueID = shirts[i].itemID;
				newPart.GetComponent<ShopItemController>().spriteName = shirts[i].itemSpriteName;
				newPart.GetComponent<ShopItemController>().spriteAtlasName = shirts[i].itemAtlasName;
				newPart.SetActive(true);

				// Of a coloured item, only the default-colour entry stays visible, with the
				// more-colours tag. The other variants are built but hidden here and only show up
				// in the colour table.
				newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(false);

				if(shirts[i].colorName != ColorChoice.none){
					if(shirts[i].defaultColorID != shirts[i].itemID){
						newPart.SetActive(false);
					}else{
						newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(true);
					}
				}

				currentItems.Add(newPart);

				// An entry is locked when the planted level is below levelLock and the item has
				// not been unlocked with coins. A shirt with levelLock 4 at planted level 2 shows
				// ":L4" followed by the localized locked text.
				if(pManager.GetPlantedLevel() < shirts[i].levelLock && !pManager.IsUnlocked(shirts[i].itemID, ItemTypes.Clothes)) {

					newPart.GetComponent<ShopItemController>().priceTxt.text = ":L" + shirts[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
					newPart.GetComponent<ShopItemController>().locked = true;
					newPart.GetComponent<ShopItemController>().lockLevel = shirts[i].levelLock;
				}
				else {
					// Only owned items can be found as worn. The worn slot is read from pManager
					// in "CoreGame" and from plantedTree in "MyGrove".
					if(pManager.IsOwned(shirts[i].itemID, ItemTypes.Clothes)) {
						if(Application.loadedLevelName == "CoreGame"){
							if(pManager.bodyWearID == shirts[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								// A worn variant also marks its default entry, through tIndex,
								// because the variant's own entry is hidden in this table.
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}else if(Application.loadedLevelName == "MyGrove") {
							if(plantedTree.bodywearID == shirts[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}
						newPart.GetComponent<ShopItemController>().owned = true;
					}
					// Unlocked entries show the discounted price whether they are owned or not.
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":C " + newPart.GetComponent<ShopItemController>().price.ToString();
					newPart.GetComponent<ShopItemController>().locked = false;
				}

				// Checked on every pass with the same result: the remove button shows whenever the
				// body slot holds an ID above 0. When the list is empty the button keeps its
				// earlier state.
				if(Application.loadedLevelName == "CoreGame") {
					if(pManager.bodyWearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}else if(Application.loadedLevelName == "MyGrove") {
					if(plantedTree.bodywearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}
			}

			// Marks the default entry of the worn variant found in the loop.
			if(tIndex != -1){
				ShopItemWithIDInList(currentItems, tIndex).GetComponent<ShopItemController>().equippedIndicator.SetActive(true);
			}
			// Adds each variant total to the number already shown on the default entry. Defaults
			// that got no entry, because they were hidden or skipped, are passed over.
			foreach(KeyValuePair<int, int> items in changeQuant){
				if(ShopItemWithIDInList(currentItems, items.Key) != null){
					int itemQuantity = 0;
					// The current quantity is read back from the label text, and text that does
					// not parse counts as 0.
					int.TryParse(ShopItemWithIDInList(currentItems, items.Key).GetComponent<ShopItemController>().quantityTxt.text, out itemQuantity);
					ShopItemWithIDInList(currentItems, items.Key).GetComponent<ShopItemController>().quantityTxt.text = (itemQuantity + items.Value).ToString();
				}
			}



		}else if(submenu == SubCat.Facewear) {

			if(pManager.percentSaleClosetEyewear != 0f) {

				saleTag.SetActive(true);

			}else {

				saleTag.SetActive(false);

			}

			// Same steps as Bodywear, using eyewear and the face slot.
			sale = 1f - pManager.percentSaleClosetEyewear;
			
			print("generate facewear");
			shopTitle.text = Localization.Get("vanityCatEyewear");
			
			listOfCurrentType = eyewear;	

			int tIndex = -1;

			// Collected and applied after the loop, for the same ordering reason as in Bodywear.
			Dictionary<int, int> changeQuant = new Dictionary<int, int>();
			changeQuant.Clear();
			
			for(int i = 0; i < eyewear.Count; i++) {
				if(pManager.idsOfHiddenVanityItems.Contains(listOfCurrentType[i].itemID)) {continue;}

				if(listOfCurrentType[i].set){continue;}
				if(listOfCurrentType[i].colorName != ColorChoice.none){
					if(listOfCurrentType[i].defaultColorID != listOfCurrentType[i].itemID){

						if(changeQuant.ContainsKey(listOfCurrentType[i].defaultColorID)){
							changeQuant[listOfCurrentType[i].defaultColorID] = changeQuant[listOfCurrentType[i].defaultColorID] + pManager.GetQuantity(listOfCurrentType[i]);
						}else{
							changeQuant.Add(listOfCurrentType[i].defaultColorID, pManager.GetQuantity(listOfCurrentType[i]));
						}
					}
				}


				GameObject newPart = Instantiate(item) as GameObject;
				newPart.transform.parent = table.transform;
				newPart.name = eyewear[i].sortValue + eyewear[i].itemName;
				newPart.transform.localScale = new Vector3(1f, 1f, 1f);
				newPart.GetComponent<ShopItemController>().itemName = eyewear[i].itemName;			
				newPart.GetComponent<ShopItemController>().quantityTxt.text = pManager.GetQuantity(eyewear[i]).ToString();
				newPart.GetComponent<ShopItemController>().price = Mathf.RoundToInt(eyewear[i].price * sale);
				newPart.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + eyewear[i].itemIconAtlasName);
				newPart.GetComponent<ShopItemController>().icon.spriteName = eyewear[i].itemIconSpriteName;
				newPart.GetComponent<ShopItemController>().color = (int)eyewear[i].colorName;
				newPart.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)eyewear[i].colorName];
				newPart.GetComponent<ShopItemController>().set = eyewear[i].set;
				newPart.GetComponent<ShopItemController>().index = i;
				newPart.GetComponent<ShopItemController>().itemType = ItemTypes.Clothes;
				newPart.GetComponent<ShopItemController>().uniqueID = eyewear[i].itemID;
				newPart.GetComponent<ShopItemController>().spriteName = eyewear[i].itemSpriteName;
				newPart.GetComponent<ShopItemController>().spriteAtlasName = eyewear[i].itemAtlasName;
				newPart.SetActive(true);

				newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(false);

				if(eyewear[i].colorName != ColorChoice.none){
					if(eyewear[i].defaultColorID != eyewear[i].itemID){
						newPart.SetActive(false);
					}else{
						newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(true);
					}
				}

				currentItems.Add(newPart);
				
				if(pManager.GetPlantedLevel() < eyewear[i].levelLock && !pManager.IsUnlocked(eyewear[i].itemID, ItemTypes.Clothes)) {
					
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":L" + eyewear[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
					newPart.GetComponent<ShopItemController>().locked = true;
					newPart.GetComponent<ShopItemController>().lockLevel = eyewear[i].levelLock;
				}
				else {
					if(pManager.IsOwned(eyewear[i].itemID, ItemTypes.Clothes)) {
						if(Application.loadedLevelName == "CoreGame"){
							if(pManager.faceWearID == eyewear[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}else if(Application.loadedLevelName == "MyGrove") {
							if(plantedTree.facewearID == eyewear[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}
						newPart.GetComponent<ShopItemController>().owned = true;
					}
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":C " + newPart.GetComponent<ShopItemController>().price.ToString();
					newPart.GetComponent<ShopItemController>().locked = false;
				}
				
				if(Application.loadedLevelName == "CoreGame") {
					if(pManager.faceWearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}else if(Application.loadedLevelName == "MyGrove") {
					if(plantedTree.facewearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}
			}

			if(tIndex != -1){
				ShopItemWithIDInList(currentItems, tIndex).GetComponent<ShopItemController>().equippedIndicator.SetActive(true);
			}
			// Adds the variant totals onto their default entries, as in Bodywear.
			foreach(KeyValuePair<int, int> items in changeQuant){
				if(ShopItemWithIDInList(currentItems, items.Key) != null){
					int itemQuantity = 0;
					int.TryParse(ShopItemWithIDInList(currentItems, items.Key).GetComponent<ShopItemController>().quantityTxt.text, out itemQuantity);
					ShopItemWithIDInList(currentItems, items.Key).GetComponent<ShopItemController>().quantityTxt.text = (itemQuantity + items.Value).ToString();
				}
			}


			
		}else if(submenu == SubCat.Headwear) {

			if(pManager.percentSaleClosetHats != 0f) {

				saleTag.SetActive(true);

			}else {

				saleTag.SetActive(false);

			}

			// Same per-item steps as Bodywear, using hats and the head slot, but without the
			// changeQuant pass.
			sale = 1f - pManager.percentSaleClosetHats;
			
			print("generate headwear");
			shopTitle.text = Localization.Get("vanityCatHats");
			
			listOfCurrentType = hats;	
			int tIndex = -1;
			
			for(int i = 0; i < hats.Count; i++) {
				if(pManager.idsOfHiddenVanityItems.Contains(listOfCurrentType[i].itemID)) {continue;}

				if(listOfCurrentType[i].set){continue;}
				if(listOfCurrentType[i].colorName != ColorChoice.none){
					if(listOfCurrentType[i].defaultColorID != listOfCurrentType[i].itemID){
						// Variant stock goes straight into the default entry's label. This happens
						// only when the default entry was built earlier in this loop, so a variant
						// sorted before its default adds nothing.
						if(ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID) != null){
							int itemQuantity = 0;
							int.TryParse(ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID).GetComponent<ShopItemController>().quantityTxt.text, out itemQuantity);
							ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID).GetComponent<ShopItemController>().quantityTxt.text = (itemQuantity + pManager.GetQuantity(listOfCurrentType[i])).ToString();
						}
					}
				}

				GameObject newPart = Instantiate(item) as GameObject;
				newPart.transform.parent = table.transform;
				newPart.name = hats[i].sortValue + hats[i].itemName;
				newPart.transform.localScale = new Vector3(1f, 1f, 1f);
				newPart.GetComponent<ShopItemController>().itemName = hats[i].itemName;			
				newPart.GetComponent<ShopItemController>().quantityTxt.text = pManager.GetQuantity(hats[i]).ToString();
				newPart.GetComponent<ShopItemController>().price = Mathf.RoundToInt(hats[i].price * sale);
				newPart.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + hats[i].itemIconAtlasName);
				newPart.GetComponent<ShopItemController>().icon.spriteName = hats[i].itemIconSpriteName;
				newPart.GetComponent<ShopItemController>().color = (int)hats[i].colorName;
				newPart.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)hats[i].colorName];
				newPart.GetComponent<ShopItemController>().set = hats[i].set;
				newPart.GetComponent<ShopItemController>().index = i;
				newPart.GetComponent<ShopItemController>().itemType = ItemTypes.Clothes;
				newPart.GetComponent<ShopItemController>().uniqueID = hats[i].itemID;
				newPart.GetComponent<ShopItemController>().spriteName = hats[i].itemSpriteName;
				newPart.GetComponent<ShopItemController>().spriteAtlasName = hats[i].itemAtlasName;
				newPart.SetActive(true);

				newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(false);

				if(hats[i].colorName != ColorChoice.none){
					if(hats[i].defaultColorID != hats[i].itemID){
						newPart.SetActive(false);
					}else{
						newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(true);
					}
				}

				currentItems.Add(newPart);
				
				if(pManager.GetPlantedLevel() < hats[i].levelLock && !pManager.IsUnlocked(hats[i].itemID, ItemTypes.Clothes)) {
					
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":L" + hats[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
					newPart.GetComponent<ShopItemController>().locked = true;
					newPart.GetComponent<ShopItemController>().lockLevel = hats[i].levelLock;
				}
				else {
					if(pManager.IsOwned(hats[i].itemID, ItemTypes.Clothes)) {
						if(Application.loadedLevelName == "CoreGame"){
							if(pManager.headWearID == hats[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								if(prevItem == null){
									Debug.Log ("1prevItem null");
								}else{
									Debug.Log ("1prevItem " + prevItem.name);
								}
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}else if(Application.loadedLevelName == "MyGrove") {
							if(plantedTree.headwearID == hats[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}
						newPart.GetComponent<ShopItemController>().owned = true;
					}
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":C " + newPart.GetComponent<ShopItemController>().price.ToString();
					newPart.GetComponent<ShopItemController>().locked = false;
				}
				
				if(Application.loadedLevelName == "CoreGame") {
					if(pManager.headWearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}else if(Application.loadedLevelName == "MyGrove") {
					if(plantedTree.headwearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}
			}
			// Marks the default entry of a worn hat variant.
			if(tIndex != -1){
				ShopItemWithIDInList(currentItems, tIndex).GetComponent<ShopItemController>().equippedIndicator.SetActive(true);
			}
			
			
		}else if(submenu == SubCat.Neckwear) {

			if(pManager.percentSaleClosetNeckwear != 0f) {

				saleTag.SetActive(true);

			}else {

				saleTag.SetActive(false);

			}

			// Same steps as Headwear, using neckwear and the neck slot.
			sale = 1f - pManager.percentSaleClosetNeckwear;
			
			shopTitle.text = Localization.Get("vanityCatNeckwear");
			
			listOfCurrentType = neckwear;	
			int tIndex = -1;
			for(int i = 0; i < neckwear.Count; i++) {
				if(pManager.idsOfHiddenVanityItems.Contains(listOfCurrentType[i].itemID)) {continue;}

				if(listOfCurrentType[i].set){continue;}
				if(listOfCurrentType[i].colorName != ColorChoice.none){
					if(listOfCurrentType[i].defaultColorID != listOfCurrentType[i].itemID){
						// Adds stock only to a default entry already built, as in Headwear.
						if(ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID) != null){
							int itemQuantity = 0;
							int.TryParse(ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID).GetComponent<ShopItemController>().quantityTxt.text, out itemQuantity);
							ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID).GetComponent<ShopItemController>().quantityTxt.text = (itemQuantity + pManager.GetQuantity(listOfCurrentType[i])).ToString();
						}
					}
				}

				GameObject newPart = Instantiate(item) as GameObject;
				newPart.transform.parent = table.transform;
				newPart.name = neckwear[i].sortValue + neckwear[i].itemName;
				newPart.transform.localScale = new Vector3(1f, 1f, 1f);
				newPart.GetComponent<ShopItemController>().itemName = neckwear[i].itemName;			
				newPart.GetComponent<ShopItemController>().quantityTxt.text = pManager.GetQuantity(neckwear[i]).ToString();
				newPart.GetComponent<ShopItemController>().price = Mathf.RoundToInt(neckwear[i].price * sale);
				newPart.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + neckwear[i].itemIconAtlasName);
				newPart.GetComponent<ShopItemController>().icon.spriteName = neckwear[i].itemIconSpriteName;
				newPart.GetComponent<ShopItemController>().color = (int)neckwear[i].colorName;
				newPart.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)neckwear[i].colorName];
				newPart.GetComponent<ShopItemController>().set = neckwear[i].set;
				newPart.GetComponent<ShopItemController>().index = i;
				newPart.GetComponent<ShopItemController>().itemType = ItemTypes.Clothes;
				newPart.GetComponent<ShopItemController>().uniqueID = neckwear[i].itemID;
				newPart.GetComponent<ShopItemController>().spriteName = neckwear[i].itemSpriteName;
				newPart.GetComponent<ShopItemController>().spriteAtlasName = neckwear[i].itemAtlasName;
				newPart.SetActive(true);

				newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(false);

				if(neckwear[i].colorName != ColorChoice.none){
					if(neckwear[i].defaultColorID != neckwear[i].itemID){
						newPart.SetActive(false);
					}else{
						newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(true);
					}
				}

				currentItems.Add(newPart);
				
				if(pManager.GetPlantedLevel() < neckwear[i].levelLock && !pManager.IsUnlocked(neckwear[i].itemID, ItemTypes.Clothes)) {
					
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":L" + neckwear[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
					newPart.GetComponent<ShopItemController>().locked = true;
					newPart.GetComponent<ShopItemController>().lockLevel = neckwear[i].levelLock;
				}
				else {
					if(pManager.IsOwned(neckwear[i].itemID, ItemTypes.Clothes)) {
						if(Application.loadedLevelName == "CoreGame"){
							if(pManager.neckWearID == neckwear[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}else if(Application.loadedLevelName == "MyGrove") {
							if(plantedTree.neckwearID == neckwear[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}
						newPart.GetComponent<ShopItemController>().owned = true;
					}
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":C " + newPart.GetComponent<ShopItemController>().price.ToString();
					newPart.GetComponent<ShopItemController>().locked = false;
				}
				
				if(Application.loadedLevelName == "CoreGame") {
					if(pManager.neckWearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}else if(Application.loadedLevelName == "MyGrove") {
					if(plantedTree.neckwearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}
			}

			if(tIndex != -1){
				ShopItemWithIDInList(currentItems, tIndex).GetComponent<ShopItemController>().equippedIndicator.SetActive(true);
			}
			
		}else if(submenu == SubCat.Frontwear) {

			if(pManager.percentSaleClosetHanditems != 0f) {

				saleTag.SetActive(true);

			}else {

				saleTag.SetActive(false);

			}

			// Hand items: the sale fraction is percentSaleClosetHanditems, the list is frontwear
			// and the slot is frontWearID.
			sale = 1f - pManager.percentSaleClosetHanditems;
			
			print("generate frontwear");
			shopTitle.text = Localization.Get("vanityCatHandItems");
			
			listOfCurrentType = frontwear;	
			int tIndex = -1;
			for(int i = 0; i < frontwear.Count; i++) {
				if(pManager.idsOfHiddenVanityItems.Contains(listOfCurrentType[i].itemID)) {continue;}

				if(listOfCurrentType[i].set){continue;}
				if(listOfCurrentType[i].colorName != ColorChoice.none){
					if(listOfCurrentType[i].defaultColorID != listOfCurrentType[i].itemID){
						// Adds stock only to a default entry already built, as in Headwear.
						if(ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID) != null){
							int itemQuantity = 0;
							int.TryParse(ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID).GetComponent<ShopItemController>().quantityTxt.text, out itemQuantity);
							ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID).GetComponent<ShopItemController>().quantityTxt.text = (itemQuantity + pManager.GetQuantity(listOfCurrentType[i])).ToString();
						}
					}
				}

				GameObject newPart = Instantiate(item) as GameObject;
				newPart.transform.parent = table.transform;
				newPart.name = frontwear[i].sortValue + frontwear[i].itemName;
				newPart.transform.localScale = new Vector3(1f, 1f, 1f);
				newPart.GetComponent<ShopItemController>().itemName = frontwear[i].itemName;			
				newPart.GetComponent<ShopItemController>().quantityTxt.text = pManager.GetQuantity(frontwear[i]).ToString();
				newPart.GetComponent<ShopItemController>().price = Mathf.RoundToInt(frontwear[i].price * sale);
				newPart.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + frontwear[i].itemIconAtlasName);
				newPart.GetComponent<ShopItemController>().icon.spriteName = frontwear[i].itemIconSpriteName;
				newPart.GetComponent<ShopItemController>().color = (int)frontwear[i].colorName;
				newPart.GetComponent<ShopItemController>().set = frontwear[i].set;
				newPart.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)frontwear[i].colorName];
				newPart.GetComponent<ShopItemController>().index = i;
				newPart.GetComponent<ShopItemController>().itemType = ItemTypes.Clothes;
				newPart.GetComponent<ShopItemController>().uniqueID = frontwear[i].itemID;
				newPart.GetComponent<ShopItemController>().spriteName = frontwear[i].itemSpriteName;
				newPart.GetComponent<ShopItemController>().spriteAtlasName = frontwear[i].itemAtlasName;
				newPart.SetActive(true);

				newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(false);

				if(frontwear[i].colorName != ColorChoice.none){
					if(frontwear[i].defaultColorID != frontwear[i].itemID){
						newPart.SetActive(false);
					}else{
						newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(true);
					}
				}

				currentItems.Add(newPart);
				
				if(pManager.GetPlantedLevel() < frontwear[i].levelLock && !pManager.IsUnlocked(frontwear[i].itemID, ItemTypes.Clothes)) {
					
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":L" + frontwear[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
					newPart.GetComponent<ShopItemController>().locked = true;
					newPart.GetComponent<ShopItemController>().lockLevel = frontwear[i].levelLock;
				}
				else {
					if(pManager.IsOwned(frontwear[i].itemID, ItemTypes.Clothes)) {
						if(Application.loadedLevelName == "CoreGame"){
							if(pManager.frontWearID == frontwear[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}else if(Application.loadedLevelName == "MyGrove") {
							if(plantedTree.frontwearID == frontwear[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}
						newPart.GetComponent<ShopItemController>().owned = true;
					}
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":C " + newPart.GetComponent<ShopItemController>().price.ToString();
					newPart.GetComponent<ShopItemController>().locked = false;
				}
				
				if(Application.loadedLevelName == "CoreGame") {
					if(pManager.frontWearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}else if(Application.loadedLevelName == "MyGrove") {
					if(plantedTree.frontwearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}
			}
			
			if(tIndex != -1){
				ShopItemWithIDInList(currentItems, tIndex).GetComponent<ShopItemController>().equippedIndicator.SetActive(true);
			}
			
		}else if(submenu == SubCat.Backwear) {

			if(pManager.percentSaleClosetBackitems != 0f) {

				saleTag.SetActive(true);

			}else {

				saleTag.SetActive(false);

			}

			// Same steps as Headwear, using backwear and the back slot.
			sale = 1f - pManager.percentSaleClosetBackitems;

			shopTitle.text = Localization.Get("vanityCatBackItems");

			
			listOfCurrentType = backwear;
			int tIndex = -1;
			for(int i = 0; i < backwear.Count; i++) {
				if(pManager.idsOfHiddenVanityItems.Contains(listOfCurrentType[i].itemID)) {continue;}

				if(listOfCurrentType[i].set){continue;}
				if(listOfCurrentType[i].colorName != ColorChoice.none){
					if(listOfCurrentType[i].defaultColorID != listOfCurrentType[i].itemID){
						// Adds stock only to a default entry already built, as in Headwear.
						if(ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID) != null){
							int itemQuantity = 0;
							int.TryParse(ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID).GetComponent<ShopItemController>().quantityTxt.text, out itemQuantity);
							ShopItemWithIDInList(currentItems, listOfCurrentType[i].defaultColorID).GetComponent<ShopItemController>().quantityTxt.text = (itemQuantity + pManager.GetQuantity(listOfCurrentType[i])).ToString();
						}
					}
				}

				GameObject newPart = Instantiate(item) as GameObject;
				newPart.transform.parent = table.transform;
				newPart.name = backwear[i].sortValue + backwear[i].itemName;
				newPart.transform.localScale = new Vector3(1f, 1f, 1f);
				newPart.GetComponent<ShopItemController>().itemName = backwear[i].itemName;			
				newPart.GetComponent<ShopItemController>().quantityTxt.text = pManager.GetQuantity(backwear[i]).ToString();
				newPart.GetComponent<ShopItemController>().price = Mathf.RoundToInt(backwear[i].price * sale);
				newPart.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + backwear[i].itemIconAtlasName);
				newPart.GetComponent<ShopItemController>().icon.spriteName = backwear[i].itemIconSpriteName;
				newPart.GetComponent<ShopItemController>().color = (int)backwear[i].colorName;
				newPart.GetComponent<ShopItemController>().set = backwear[i].set;
				newPart.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)backwear[i].colorName];
				newPart.GetComponent<ShopItemController>().index = i;
				newPart.GetComponent<ShopItemController>().itemType = ItemTypes.Clothes;
				newPart.GetComponent<ShopItemController>().uniqueID = backwear[i].itemID;
				newPart.GetComponent<ShopItemController>().spriteName = backwear[i].itemSpriteName;
				newPart.GetComponent<ShopItemController>().spriteAtlasName = backwear[i].itemAtlasName;
				newPart.SetActive(true);

				newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(false);

				if(backwear[i].colorName != ColorChoice.none){
					if(backwear[i].defaultColorID != backwear[i].itemID){
						newPart.SetActive(false);
					}else{
						newPart.GetComponent<ShopItemController>().moreColorsTag.SetActive(true);
					}
				}

				currentItems.Add(newPart);
				
				if(pManager.GetPlantedLevel() < backwear[i].levelLock && !pManager.IsUnlocked(backwear[i].itemID, ItemTypes.Clothes)) {
					
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":L" + backwear[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
					newPart.GetComponent<ShopItemController>().locked = true;
					newPart.GetComponent<ShopItemController>().lockLevel = backwear[i].levelLock;
				}
				else {
					if(pManager.IsOwned(backwear[i].itemID, ItemTypes.Clothes)) {
						if(Application.loadedLevelName == "CoreGame"){
							if(pManager.backWearID == backwear[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}else if(Application.loadedLevelName == "MyGrove") {
							if(plantedTree.backwearID == backwear[i].itemID) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								if(prevItem.color != 0){
									tIndex = ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID;
								}
								prevItem.equippedIndicator.SetActive(true);
							}
						}
						newPart.GetComponent<ShopItemController>().owned = true;
					}
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":C " + newPart.GetComponent<ShopItemController>().price.ToString();
					newPart.GetComponent<ShopItemController>().locked = false;
				}
				
				if(Application.loadedLevelName == "CoreGame") {
					if(pManager.backWearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}else if(Application.loadedLevelName == "MyGrove") {
					if(plantedTree.backwearID > 0) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}
			}
			
			if(tIndex != -1){
				ShopItemWithIDInList(currentItems, tIndex).GetComponent<ShopItemController>().equippedIndicator.SetActive(true);
			}
			
			
		}else if(submenu == SubCat.VanitySets) {

			// Sets are not filtered by the hidden list and have no colour handling. Stock,
			// ownership, lock and worn checks all use items[0] and the body slot, while setitems
			// carries every ID for preview and equip.
			shopTitle.text = Localization.Get("vanityCatSetItems");
			
			listOfCurrentType = setwear;	
			// Nothing assigns tIndex in this branch, so the block after the loop does not run.
			int tIndex = -1;
			for(int i = 0; i < setwear.Count; i++) {
				
				GameObject newPart = Instantiate(item) as GameObject;
				newPart.transform.parent = table.transform;
				newPart.name = setwear[i].sortValue + setwear[i].itemName;
				newPart.transform.localScale = new Vector3(1f, 1f, 1f);
				newPart.GetComponent<ShopItemController>().itemName = setwear[i].itemName;			
				// A set's shown quantity is the stock of its first item.
				newPart.GetComponent<ShopItemController>().quantityTxt.text = pManager.GetQuantity(setwear[i].items[0], ItemTypes.Clothes).ToString();
				newPart.GetComponent<ShopItemController>().price = Mathf.RoundToInt(setwear[i].price * sale);
				newPart.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + setwear[i].itemIconAtlasName);
				newPart.GetComponent<ShopItemController>().icon.spriteName = setwear[i].itemIconSpriteName;
				newPart.GetComponent<ShopItemController>().color = (int)setwear[i].colorName;
				newPart.GetComponent<ShopItemController>().set = true;
				newPart.GetComponent<ShopItemController>().setitems = setwear[i].items;
				newPart.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)setwear[i].colorName];
				newPart.GetComponent<ShopItemController>().index = i;
				newPart.GetComponent<ShopItemController>().itemType = ItemTypes.Clothes;
				// items[0] becomes the entry's ID, so clicks and stock changes for the set use
				// that item's ID.
				newPart.GetComponent<ShopItemController>().uniqueID = setwear[i].items[0];
				newPart.GetComponent<ShopItemController>().spriteName = setwear[i].itemSpriteName;
				newPart.GetComponent<ShopItemController>().spriteAtlasName = setwear[i].itemAtlasName;
				newPart.SetActive(true);
				
				currentItems.Add(newPart);
				
				if(pManager.GetPlantedLevel() < setwear[i].levelLock && !pManager.IsUnlocked(setwear[i].items[0], ItemTypes.Clothes)) {
					
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":L" + setwear[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
					newPart.GetComponent<ShopItemController>().locked = true;
					newPart.GetComponent<ShopItemController>().lockLevel = setwear[i].levelLock;
				}
				else {
					if(pManager.IsOwned(setwear[i].items[0], ItemTypes.Clothes)) {
						if(Application.loadedLevelName == "CoreGame"){
							if(pManager.bodyWearID == setwear[i].items[0]) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								prevItem.equippedIndicator.SetActive(true);
							}
						}else if(Application.loadedLevelName == "MyGrove") {
							if(plantedTree.bodywearID == setwear[i].items[0]) {
								prevItem = newPart.GetComponent<ShopItemController>();
								currentItemLabel.text = Localization.Get(prevItem.itemName);
								prevItem.equippedIndicator.SetActive(true);
							}
						}
						newPart.GetComponent<ShopItemController>().owned = true;
					}
					newPart.GetComponent<ShopItemController>().priceTxt.text = ":C " + newPart.GetComponent<ShopItemController>().price.ToString();
					newPart.GetComponent<ShopItemController>().locked = false;
				}
				
				// Compares the body slot with each set's first ID in turn, so after the loop the
				// button state reflects only the last set in setwear.
				if(Application.loadedLevelName == "CoreGame") {
					if(pManager.bodyWearID == setwear[i].items[0]) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}else if(Application.loadedLevelName == "MyGrove") {
					if(plantedTree.bodywearID == setwear[i].items[0]) {
						unequipper.SetActive(true);
						unequipperLabel.text = Localization.Get("buttonRemove");
					}else {
						unequipper.SetActive(false);
					}
				}
			}
			
			if(tIndex != -1){
				ShopItemWithIDInList(currentItems, tIndex).GetComponent<ShopItemController>().equippedIndicator.SetActive(true);
			}
			
			
		}
		// On the picker, all freshly built entries and the remove button are hidden and the shop
		// title replaces the category title.
		if(onIndexScreen) {
			foreach(GameObject go in currentItems) {
				go.SetActive(false);
			}
			unequipper.SetActive(false);
			categoryMenu.SetActive(true);
			shopTitle.text = Localization.Get("room_sycamoreSunroom_shop");
			foreach(GameObject go in itemsToHideInCategories) {
				go.SetActive(false);
			}
		}else {
			categoryMenu.SetActive(false);
			foreach(GameObject go in itemsToHideInCategories) {
				go.SetActive(true);
			}
		}
		// Asks the UITable to lay out its new children on its next update.
		table.GetComponent<UITable>().repositionNow = true;
	}

	/// <summary>
	/// Returns to the category picker and rebuilds. The Android back action then closes the shop
	/// screen through the room controller.
	/// </summary>
	public void OpenMainMenu() {
		onIndexScreen = true;
		GenerateShopMenu();
		PlayerDataController.AndroidBackMethod = delegate(){
			pManager.rController.unLoadMenuScreen();
		};
	}
	
	/// <summary>
	/// Selection handler for entries in either table. A locked entry shows the unlock panel with
	/// its coin cost and previews the item. An unlocked entry shows its price and the wear/remove
	/// button and previews the item; for a coloured item it also opens the colour table and then
	/// selects the worn variant there.
	/// </summary>
	public void ItemClicked(GameObject shopItem) {

		currentItem = shopItem.GetComponent<ShopItemController>();
		currentItemLabel.text = Localization.Get(shopItem.GetComponent<ShopItemController>().itemName);

		if(currentItem.locked) {
			unequipper.SetActive(false);
			selectedItem.SetActive(false);
			lockedItemBtn.SetActive(true);
			// The unlock cost is 500 coins per lock level, so lockLevel 3 costs 1500, the same
			// amount UnlockItem charges.
			lockedItemBtnLabel.GetComponent<UILabel>().text = ":C " + (currentItem.lockLevel * 500).ToString();
			selectedItemIndex = currentItem.index;

			lockedItemIcon.text = ":L" + currentItem.lockLevel.ToString();
			lockedItemIcon.gameObject.SetActive(true);

			string toPrint;
			string theWord;
			// The singular word is used only for level 1.
			if(currentItem.lockLevel == 1) {
				 theWord = Localization.Get("grove_tree");
			}else {
				 theWord = Localization.Get("grove_trees");
			}

			toPrint = Localization.Get("popUp_itemLocked_plant") + currentItem.lockLevel + " " + theWord + Localization.Get("popUp_itemLocked_buy")+ " :C " + (currentItem.lockLevel * 500).ToString() + ".";

			lockedItemDescription.text = toPrint;
			lockedItemDescription.gameObject.SetActive(true);

			if(Application.loadedLevelName == "CoreGame"){

				// A single item previews in the open category's slot. A set clears any preview,
				// hides all bones, then previews each of its IDs.
				if(!currentItem.set){

					tController.Preview(currentItem.uniqueID, submenu);

				}else{
					tController.UnPreview();
					tController.HideAllBones();
					foreach(int id in currentItem.setitems){
						tController.Preview(id);
					}
				}
			}else{
				print("Clicked item");
				if(!currentItem.set){
					plantedTree.Preview(currentItem.uniqueID, submenu);
				}else{
					plantedTree.UnPreview();
					plantedTree.HideAllBones();
					foreach(int id in currentItem.setitems){
						plantedTree.Preview(id);
					}
				}
			}

		}else {
			pManager.PlayAudio(pManager.sfx_button_equip);
			// The button-press effect needs a child named "BuyMe" and only plays in "CoreGame".
			if(shopItem.transform.Find("BuyMe") && Application.loadedLevelName == "CoreGame") {
				NGUITools.AddChild(shopItem.transform.Find("BuyMe").gameObject, RoomController.FX_ButtonPress_Rectangle);
			}
			lockedItemBtn.SetActive(false);
			lockedItemIcon.gameObject.SetActive(false);
			lockedItemDescription.gameObject.SetActive(false);
			selectedItem.SetActive(true);
			selectedItemPrice.GetComponent<UILabel>().text = ":C " + currentItem.price;
			selectedItemIndex = currentItem.index;
			unequipper.SetActive(true);

			if(Application.loadedLevelName == "CoreGame"){
				// If the clicked ID is in any worn slot, the button removes it. Otherwise it wears
				// the item when at least one is in stock, and it is hidden when none is.
				if(currentItem.uniqueID == pManager.bodyWearID || currentItem.uniqueID == pManager.faceWearID ||
				   currentItem.uniqueID == pManager.headWearID || currentItem.uniqueID == pManager.neckWearID || 
				   currentItem.uniqueID == pManager.frontWearID || currentItem.uniqueID == pManager.backWearID) {
					unequipperLabel.text = Localization.Get("buttonRemove");
					toUnequip = true;
				}else{
					if(pManager.GetQuantity(currentItem.uniqueID, currentItem.itemType) > 0) {
						unequipperLabel.text = Localization.Get("buttonWear");
						toUnequip = false;
					}else {
						unequipper.SetActive(false);
					}
				}
			}else{
				if(currentItem.uniqueID == plantedTree.bodywearID || currentItem.uniqueID == plantedTree.facewearID ||
				   currentItem.uniqueID == plantedTree.headwearID || currentItem.uniqueID == plantedTree.neckwearID || 
				   currentItem.uniqueID == plantedTree.frontwearID || currentItem.uniqueID == plantedTree.backwearID) {
					unequipperLabel.text = Localization.Get("buttonRemove");
					toUnequip = true;
				}else{
					if(pManager.GetQuantity(currentItem.uniqueID, currentItem.itemType) > 0) {
						unequipperLabel.text = Localization.Get("buttonWear");
						toUnequip = false;
					}else {
						unequipper.SetActive(false);
					}
				}
			}
			
			if(Application.loadedLevelName == "CoreGame") {

				if(!currentItem.set){

					tController.Preview(currentItem.uniqueID, submenu);

				}else{
					tController.UnPreview();
					tController.HideAllBones();
					foreach(int id in currentItem.setitems){
						tController.Preview(id);
					}
				}
			}else{
				print("Clicked item");
				if(!currentItem.set){
					plantedTree.Preview(currentItem.uniqueID, submenu);
				}else{
					plantedTree.UnPreview();
					plantedTree.HideAllBones();
					foreach(int id in currentItem.setitems){
						plantedTree.Preview(id);
					}
				}
			}

			if(prevItem == null){
				Debug.Log ("2prevItem null");
			}else{
				Debug.Log ("2prevItem " + prevItem.name);
			}

			// Opens the colour table only when it is not already open. The nested ItemClicked call
			// below finds inColorMenu true and stops at this check, which ends the recursion.
			if(currentItem.color != 0 && !inColorMenu){

				scroll.gameObject.SetActive(false);
				scrollColors.gameObject.SetActive(true);

				backButtonMain.SetActive(false);
				backButtonColors.SetActive(true);
				inColorMenu = true;

				if(currentItemsColors == null) currentItemsColors = new List<GameObject>();
				// The old colour entry that prevItem points to is only hidden, because prevItem
				// still references it; all other old variant entries are destroyed.
				for(int i = 0; i < currentItemsColors.Count; i ++) {
					if(prevItem != null){
						if(prevItem.gameObject == currentItemsColors[i].gameObject){
							currentItemsColors[i].gameObject.SetActive(false);
						}else{
							Destroy(currentItemsColors[i].gameObject);
						}
					}else{
						Destroy(currentItemsColors[i].gameObject);
					}
				}
				if(prevItem == null){
					Debug.Log ("3prevItem null");
				}else{
					Debug.Log ("3prevItem " + prevItem.name);
				}
				currentItemsColors.Clear();
				GameObject tPrevItem = null;
				// Every item whose defaultColorID equals the clicked ID gets a variant entry, the
				// default item included, since its defaultColorID is its own ID. A default with
				// two variants pointing to it therefore gives three entries.
				for(int i = 0; i < listOfCurrentType.Count; i++) {
					if(listOfCurrentType[i].defaultColorID == currentItem.uniqueID) {
						GameObject newPart = Instantiate(itemColor) as GameObject;
						newPart.transform.parent = tableColors.transform;
						newPart.name = listOfCurrentType[i].sortValue + listOfCurrentType[i].itemName;
						newPart.transform.localScale = new Vector3(1f, 1f, 1f);
						newPart.GetComponent<ShopItemController>().itemName = listOfCurrentType[i].itemName;			
						newPart.GetComponent<ShopItemController>().quantityTxt.text = pManager.GetQuantity(listOfCurrentType[i]).ToString();
						// Prices use the sale factor left by the open category's build.
						newPart.GetComponent<ShopItemController>().price = Mathf.RoundToInt(listOfCurrentType[i].price * sale);
						newPart.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + listOfCurrentType[i].itemIconAtlasName);
						newPart.GetComponent<ShopItemController>().icon.spriteName = listOfCurrentType[i].itemIconSpriteName;
						newPart.GetComponent<ShopItemController>().color = (int)listOfCurrentType[i].colorName;
						newPart.GetComponent<ShopItemController>().icon.color = ColorList.getColor[(int)listOfCurrentType[i].colorName];
						newPart.GetComponent<ShopItemController>().index = i;
						newPart.GetComponent<ShopItemController>().itemType = ItemTypes.Clothes;
						newPart.GetComponent<ShopItemController>().uniqueID = listOfCurrentType[i].itemID;
						newPart.GetComponent<ShopItemController>().spriteName = listOfCurrentType[i].itemSpriteName;
						newPart.GetComponent<ShopItemController>().spriteAtlasName = listOfCurrentType[i].itemAtlasName;
						newPart.SetActive(true);
						
						// Any worn slot counts here, not only the open category's. A match becomes
						// both prevItem and tPrevItem, and a later match replaces an earlier one.
						if(pManager.IsOwned(listOfCurrentType[i].itemID, ItemTypes.Clothes)) {
							if(Application.loadedLevelName == "CoreGame"){
								if(listOfCurrentType[i].itemID == pManager.bodyWearID ||
								   listOfCurrentType[i].itemID == pManager.faceWearID ||
								   listOfCurrentType[i].itemID == pManager.headWearID ||
								   listOfCurrentType[i].itemID == pManager.neckWearID ||
								   listOfCurrentType[i].itemID == pManager.frontWearID ||
								   listOfCurrentType[i].itemID == pManager.backWearID) {
									prevItem = newPart.GetComponent<ShopItemController>();
									if(prevItem == null){
										Debug.Log ("4prevItem null");
									}else{
										Debug.Log ("4prevItem " + prevItem.name);
									}
									tPrevItem = newPart;
									prevItem.equippedIndicator.SetActive(true);
								}
							}else{
								if(listOfCurrentType[i].itemID == plantedTree.bodywearID ||
								   listOfCurrentType[i].itemID == plantedTree.facewearID ||
								   listOfCurrentType[i].itemID == plantedTree.headwearID ||
								   listOfCurrentType[i].itemID == plantedTree.neckwearID ||
								   listOfCurrentType[i].itemID == plantedTree.frontwearID ||
								   listOfCurrentType[i].itemID == plantedTree.backwearID) {
									prevItem = newPart.GetComponent<ShopItemController>();
									tPrevItem = newPart;
									prevItem.equippedIndicator.SetActive(true);
								}
							}
							newPart.GetComponent<ShopItemController>().owned = true;
						}
						// Variant entries are always built unlocked, with the discounted price.
						newPart.GetComponent<ShopItemController>().priceTxt.text = ":C " + Mathf.RoundToInt(listOfCurrentType[i].price * sale).ToString();
						newPart.GetComponent<ShopItemController>().locked = false;
						currentItemsColors.Add(newPart);
						
						// Remove shows when the slot of the open category holds an ID above 0.
						if(Application.loadedLevelName == "CoreGame") {
							if(pManager.bodyWearID > 0 && submenu == SubCat.Bodywear ||
							   pManager.faceWearID > 0 && submenu == SubCat.Facewear ||
							   pManager.headWearID > 0 && submenu == SubCat.Headwear ||
							   pManager.neckWearID > 0 && submenu == SubCat.Neckwear ||
							   pManager.frontWearID > 0 && submenu == SubCat.Frontwear ||
							   pManager.backWearID > 0 && submenu == SubCat.Backwear) {
								unequipper.SetActive(true);
								unequipperLabel.text = Localization.Get("buttonRemove");
							}else {
								unequipper.SetActive(false);
							}
						}else {
							if(plantedTree.bodywearID > 0 && submenu == SubCat.Bodywear ||
							   plantedTree.facewearID > 0 && submenu == SubCat.Facewear ||
							   plantedTree.headwearID > 0 && submenu == SubCat.Headwear ||
							   plantedTree.neckwearID > 0 && submenu == SubCat.Neckwear ||
							   plantedTree.frontwearID > 0 && submenu == SubCat.Frontwear ||
							   plantedTree.backwearID > 0 && submenu == SubCat.Backwear) {
								unequipper.SetActive(true);
								unequipperLabel.text = Localization.Get("buttonRemove");
							}else {
								unequipper.SetActive(false);
							}
						}
					}
				}
				
				// Selects the worn variant so that the panel and button describe it. inColorMenu
				// is already true, so this call does not rebuild the table.
				if(tPrevItem != null) {
					ItemClicked(tPrevItem);
				}
				// Lays out the variant entries on the table's next update.
				tableColors.GetComponent<UITable>().repositionNow = true;
			}

		}
	}

	/// <summary>
	/// True while the colour-variant table is shown in place of the main table.
	/// </summary>
	bool inColorMenu = false;

	/// <summary>
	/// Back button of the colour table. It swaps the tables back without rebuilding, so the variant
	/// entries stay until the colour table is opened again and they are destroyed.
	/// </summary>
	public void ReturnToMainShirts() {
		if(inColorMenu) {
			scroll.gameObject.SetActive(true);
			scrollColors.gameObject.SetActive(false);

			backButtonMain.SetActive(true);
			backButtonColors.SetActive(false);
			inColorMenu = false;
		}
	}

	
	/// <summary>
	/// Buys currentItem when the coins cover its discounted price, then puts it on. Stock follows
	/// one rule across this class: wearing takes one unit out with RemoveItem, and taking an item
	/// off puts one back with AddItem. Coins are deducted after equipping.
	/// </summary>
	public void ItemPurchased() {
		
		if(pManager.GetCoins() >= currentItem.price) {

			int toAdd = 0;

			// The bought unit is added and then taken out again right below, unless this ID is
			// already worn in some slot; in that case stock grows by one.
			pManager.AddItem(currentItem);
			currentItem.owned = true;

			if(Application.loadedLevelName == "CoreGame") {
				NGUITools.AddChild(GameObject.Find("GoldVFX"), RoomController.FX_UseCoins);
				if(currentItem.uniqueID != pManager.bodyWearID &&
				   currentItem.uniqueID != pManager.faceWearID &&
				   currentItem.uniqueID != pManager.headWearID &&
				   currentItem.uniqueID != pManager.neckWearID &&
				   currentItem.uniqueID != pManager.frontWearID &&
				   currentItem.uniqueID != pManager.backWearID){
					pManager.RemoveItem(currentItem.uniqueID, ItemTypes.Clothes);
				}

				tController.UnPreview();

				// Before a set goes on, the item in every worn slot goes back to stock, because
				// UnequipAll below clears those slots.
				if(currentItem.set){
					ReturnItemsToInventory();
					Debug.Log ("Return all items to inventory!");
				}

				// When the worn shirt belongs to a set and no entry is tracked as worn, that shirt
				// goes back to stock once for each set that lists it.
				if(IsPartOfSet(pManager.bodyWearID) && prevItem == null){

					foreach(ClothingItem c in setwear){
						foreach(int i in c.items){
							if(i == pManager.bodyWearID){
								foreach(ClothingItem cShirt in shirts){
									if(i == cShirt.itemID){
										pManager.AddItem(cShirt);
									}
								}
								string debugString = "SET QUANTITY IS : ";
								int q = pManager.GetQuantity(c.itemID,c.itemType);
								Debug.Log(debugString + q.ToString());
							}
						}
					}

				}
				


				// A single item replaces only its own slot; a set clears all slots and then equips
				// each of its IDs.
				if(!currentItem.set){

					tController.Equip(currentItem.uniqueID, submenu);

				}else{
					tController.UnequipAll();

					foreach(int id in currentItem.setitems){
						tController.Equip(id);
					}
				}
			}else{
				
				if(currentItem.uniqueID != plantedTree.bodywearID &&
				   currentItem.uniqueID != plantedTree.facewearID &&
				   currentItem.uniqueID != plantedTree.headwearID &&
				   currentItem.uniqueID != plantedTree.neckwearID &&
				   currentItem.uniqueID != plantedTree.frontwearID &&
				   currentItem.uniqueID != plantedTree.backwearID){
					pManager.RemoveItem(currentItem.uniqueID, ItemTypes.Clothes);
				}

				plantedTree.UnPreview();

				if(currentItem.set){
					ReturnItemsToInventory();
					Debug.Log ("Return all items to inventory!");
				}
				
				if(IsPartOfSet(plantedTree.bodywearID) && prevItem == null){
					
					foreach(ClothingItem c in setwear){
						foreach(int i in c.items){
							if(i == plantedTree.bodywearID){
								foreach(ClothingItem cShirt in shirts){
									if(i == cShirt.itemID){
										pManager.AddItem(cShirt);
									}
								}
								string debugString = "SET QUANTITY IS : ";
								int q = pManager.GetQuantity(c.itemID,c.itemType);
								Debug.Log(debugString + q.ToString());
							}
						}
					}
					
				}

				if(!currentItem.set){
					
					plantedTree.Equip(currentItem.uniqueID, submenu);
					
				}else{
					plantedTree.UnequipAll();
					
					foreach(int id in currentItem.setitems){
						plantedTree.Equip(id);
					}
				}
			}

			// Reports the purchase with the item name to the Swrve analytics service.
			SwrveComponent.Instance.SDK.NamedEvent("itempurchase.closet" ,new Dictionary<string, string>() {
				{"itemname", currentItem.itemName}
			});

			pManager.PlayAudio(pManager.sfx_purchase);

			// Deducts the discounted price stored on the entry.
			pManager.SetCoins(pManager.GetCoins() - currentItem.price );
			SwrveComponent.Instance.SDK.Purchase("clothes." + submenu.ToString() + "." + currentItem.itemName, "Coins", currentItem.price, 1);


			// The previously worn entry, if it is a different one, goes back to stock and loses
			// its worn mark.
			if(prevItem != null && prevItem != currentItem) {
				pManager.AddItem(prevItem);
				if(prevItem.color != 0){
					toAdd = 0;
					// Recomputes the total shown on the default entry as the stock summed over all
					// colour IDs. For each ColorChoice value other than none the ID is
					// defaultColorID + value - 1, so with default 210 the values 1 to 3 read IDs
					// 210, 211 and 212.
					foreach(ColorChoice cC in System.Enum.GetValues(typeof(ColorChoice))){
						if(cC == ColorChoice.none){
							continue;
						}else{
							toAdd += pManager.GetQuantity(ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID + (int)cC - 1, prevItem.itemType);
						}
					}

					// Writes the total onto the default entry in the main table, where variant
					// totals are shown.
					ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().quantityTxt.text = toAdd.ToString();
					ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().equippedIndicator.SetActive(false);
				}
				// The entry's own count now includes the unit just returned.
				prevItem.quantityTxt.text = pManager.GetQuantity(prevItem.uniqueID,prevItem.itemType).ToString();
				prevItem.equippedIndicator.SetActive(false);
			}

			currentItem.equippedIndicator.SetActive(true);
			// Same total, recomputed for the bought item's default entry, which is also marked
			// worn.
			if(currentItem.color != 0){
				toAdd = 0;
				foreach(ColorChoice cC in System.Enum.GetValues(typeof(ColorChoice))){
					if(cC == ColorChoice.none){
						continue;
					}else{
						toAdd += pManager.GetQuantity(ClothingItemWithIDInClothes(listOfCurrentType, currentItem.uniqueID).defaultColorID + (int)cC - 1, currentItem.itemType);
					}
				}
				ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, currentItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().quantityTxt.text = toAdd.ToString();
				ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, currentItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().equippedIndicator.SetActive(true);
			}

			selectedItem.SetActive(true);
			
			unequipper.SetActive(true);
			// Shows the stock left after the bought unit was put on.
			currentItem.quantityTxt.text = pManager.GetQuantity(currentItem.uniqueID,currentItem.itemType).ToString();
			unequipperLabel.text = Localization.Get("buttonRemove");

			toUnequip = true;
		
			
			// The bought entry becomes the worn one for the next purchase or wear/remove.
			prevItem = currentItem;
			if(prevItem == null){
				Debug.Log ("5prevItem null");
			}else{
				Debug.Log ("5prevItem " + prevItem.name);
			}
		}
		else {
			// Not enough coins: "CoreGame" queues the no-coins popup, and other scenes open the
			// grove's coin purchase.
			if(Application.loadedLevelName == "CoreGame"){
				pManager.AddToPopupsQueue(delegate { GameObject.Find("Popup").GetComponent<PopupController>().NoCoins(); });
			}else{
				GameObject.Find("TheGrove").GetComponent<GroveController>().ShowCoinPurchase();
			}
		}
	}
	/// <summary>
	/// Action of the wear/remove button, chosen by toUnequip. Removing clears the slot, or each set
	/// piece's slot, returns prevItem to stock and leaves nothing tracked as worn. Wearing repeats
	/// ItemPurchased's equip steps without coins, then takes one unit of currentItem from stock.
	/// </summary>
	public void EquipOrUnequip() {
		
		if(toUnequip) {
			pManager.PlayAudio(pManager.sfx_button_selection);

			if(Application.loadedLevelName == "CoreGame") {

				if(!currentItem.set){

					tController.Unequip(submenu);

				}else{
					foreach(int id in currentItem.setitems){
						// The slot of each set ID is looked up with GetSubmenu.
						tController.Unequip(tController.GetSubmenu(id));
					}
				}
			}else{

				if(!currentItem.set){
					
					plantedTree.Unequip(submenu);
					
				}else{
					foreach(int id in currentItem.setitems){
						plantedTree.Unequip(plantedTree.GetSubmenu(id));
					}
				}

			}

			// The removed item goes back to stock and its labels are refreshed below.
			pManager.AddItem(prevItem);
			if(prevItem != null){
				if(prevItem.color != 0){
					int toAdd = 0;
					foreach(ColorChoice cC in System.Enum.GetValues(typeof(ColorChoice))){
						if(cC == ColorChoice.none){
							continue;
						}else{
							toAdd += pManager.GetQuantity(ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID + (int)cC - 1, prevItem.itemType);
						}
					}
					
					// Refreshes the default entry's total after the return and clears its worn
					// mark.
					ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().quantityTxt.text = toAdd.ToString();
					ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().equippedIndicator.SetActive(false);
				}
				prevItem.quantityTxt.text = pManager.GetQuantity(prevItem.uniqueID,prevItem.itemType).ToString();
				prevItem.equippedIndicator.SetActive(false);

				currentItemLabel.text = string.Empty;
			}
			// After removal, the same button now wears the selection.
			unequipperLabel.text = Localization.Get("buttonWear");
			toUnequip = false;

			if(currentItem == null){
				unequipper.SetActive(false);
			}
			// Nothing is tracked as worn after a removal.
			prevItem = null;
			if(prevItem == null){
				Debug.Log ("6prevItem null");
			}else{
				Debug.Log ("6prevItem " + prevItem.name);
			}
		}else {
			// Same preview clearing, set handling and equip order as ItemPurchased.
			if(Application.loadedLevelName == "CoreGame") {
				tController.UnPreview();

				if(currentItem.set){
					ReturnItemsToInventory();
					Debug.Log ("Return all items to inventory!");
				}
				
				if(IsPartOfSet(pManager.bodyWearID) && prevItem == null){
					
					foreach(ClothingItem c in setwear){
						foreach(int i in c.items){
							if(i == pManager.bodyWearID){
								foreach(ClothingItem cShirt in shirts){
									if(i == cShirt.itemID){
										pManager.AddItem(cShirt);
									}
								}
								string debugString = "SET QUANTITY IS : ";
								int q = pManager.GetQuantity(c.itemID,c.itemType);
								Debug.Log(debugString + q.ToString());
							}
						}
					}
					
				}


				if(!currentItem.set){

					tController.Equip(currentItem.uniqueID, submenu);

				}else{
					tController.UnequipAll();

					foreach(int id in currentItem.setitems){
						tController.Equip(id);
					}
				}
			}else {
				plantedTree.UnPreview();

				if(currentItem.set){
					ReturnItemsToInventory();
					Debug.Log ("Return all items to inventory!");
				}
				
				if(IsPartOfSet(plantedTree.bodywearID) && prevItem == null){
					
					foreach(ClothingItem c in setwear){
						foreach(int i in c.items){
							if(i == plantedTree.bodywearID){
								foreach(ClothingItem cShirt in shirts){
									if(i == cShirt.itemID){
										pManager.AddItem(cShirt);
									}
								}
								string debugString = "SET QUANTITY IS : ";
								int q = pManager.GetQuantity(c.itemID,c.itemType);
								Debug.Log(debugString + q.ToString());
							}
						}
					}
					
				}

				if(!currentItem.set){
					
					plantedTree.Equip(currentItem.uniqueID, submenu);
					
				}else{
					plantedTree.UnequipAll();
					
					foreach(int id in currentItem.setitems){
						plantedTree.Equip(id);
					}
				}
			}
			
			
			// The entry that was worn before goes back to stock, as in ItemPurchased.
			if(prevItem != null && prevItem != currentItem) {
				pManager.AddItem(prevItem);
				if(prevItem.color != 0){
					int toAdd = 0;
					foreach(ColorChoice cC in System.Enum.GetValues(typeof(ColorChoice))){
						if(cC == ColorChoice.none){
							continue;
						}else{
							toAdd += pManager.GetQuantity(ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID + (int)cC - 1, prevItem.itemType);
						}
					}
					
					ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().quantityTxt.text = toAdd.ToString();
					ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, prevItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().equippedIndicator.SetActive(false);
				}
				prevItem.quantityTxt.text = pManager.GetQuantity(prevItem.uniqueID,prevItem.itemType).ToString();
				prevItem.equippedIndicator.SetActive(false);
			}
			
			// Wearing takes one unit of the item out of stock.
			pManager.RemoveItem(currentItem.uniqueID, ItemTypes.Clothes);

			currentItemLabel.text = Localization.Get(currentItem.itemName);


			// Recomputes the default entry's total with the same colour-ID sum as ItemPurchased
			// and marks that entry worn.
			if(currentItem.color != 0){

				int toAdd = 0;
				foreach(ColorChoice cC in System.Enum.GetValues(typeof(ColorChoice))){
					if(cC == ColorChoice.none){
						continue;
					}else{
						toAdd += pManager.GetQuantity(ClothingItemWithIDInClothes(listOfCurrentType, currentItem.uniqueID).defaultColorID + (int)cC - 1, currentItem.itemType);
					}
				}

				ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, currentItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().quantityTxt.text = toAdd.ToString();
				ShopItemWithIDInList(currentItems, ClothingItemWithIDInClothes(listOfCurrentType, currentItem.uniqueID).defaultColorID).GetComponent<ShopItemController>().equippedIndicator.SetActive(true);
			}

			currentItem.equippedIndicator.SetActive(true);
			// Shows the stock left after the unit was put on.
			currentItem.quantityTxt.text = pManager.GetQuantity(currentItem.uniqueID,currentItem.itemType).ToString();
			unequipperLabel.text = Localization.Get("buttonRemove");
			toUnequip = true;
			
			// The worn entry is remembered for the next wear/remove or purchase.
			prevItem = currentItem;
			if(prevItem == null){
				Debug.Log ("7prevItem null");
			}else{
				Debug.Log ("7prevItem " + prevItem.name);
			}
		}
	}

	/// <summary>
	/// Adds one unit back to stock for each slot that holds an item, looking only in that slot's
	/// own list. Outside "CoreGame" it reads plantedTree's slots.
	/// </summary>
	public void ReturnItemsToInventory(){

		// Slots are read from pManager in "CoreGame" and from plantedTree elsewhere; an ID of 0 or
		// below means the slot is empty.
		bool inCoreGame = Application.loadedLevelName == "CoreGame";
		int bodyID = inCoreGame ? pManager.bodyWearID : plantedTree.bodywearID;
		int headID = inCoreGame ? pManager.headWearID : plantedTree.headwearID;
		int faceID = inCoreGame ? pManager.faceWearID : plantedTree.facewearID;
		int neckID = inCoreGame ? pManager.neckWearID : plantedTree.neckwearID;
		int frontID = inCoreGame ? pManager.frontWearID : plantedTree.frontwearID;
		int backID = inCoreGame ? pManager.backWearID : plantedTree.backwearID;

		if(bodyID > 0){
			// Each matching item in the list is added, so an ID that appears twice would be
			// returned twice, and an ID found in no list adds nothing.
			foreach(ClothingItem cBody in shirts){
				if(cBody.itemID == bodyID){
					pManager.AddItem(cBody);
				}
			}
		}
		if(headID > 0){
			foreach(ClothingItem cBody in hats){
				if(cBody.itemID == headID){
					pManager.AddItem(cBody);
				}
			}
		}
		if(faceID > 0){
			foreach(ClothingItem cBody in eyewear){
				if(cBody.itemID == faceID){
					pManager.AddItem(cBody);
				}
			}
		}
		if(neckID > 0){
			foreach(ClothingItem cBody in neckwear){
				if(cBody.itemID == neckID){
					pManager.AddItem(cBody);
				}
			}
		}
		if(frontID > 0){
			foreach(ClothingItem cBody in frontwear){
				if(cBody.itemID == frontID){
					pManager.AddItem(cBody);
				}
			}
		}
		if(backID > 0){
			foreach(ClothingItem cBody in backwear){
				if(cBody.itemID == backID){
					pManager.AddItem(cBody);
				}
			}
		}
	}

	/// <summary>
	/// Buys an early unlock for the locked currentItem at 500 coins per lock level, so lockLevel 2
	/// costs 1000. On success it marks the matching main-table entries unlocked, shows their normal
	/// price and switches the panel from unlock to buy. With too few coins it shows the no-coins
	/// popup at once in "CoreGame", without the queue, or the grove coin purchase elsewhere.
	/// </summary>
	public void UnlockItem() {
		
		if(pManager.GetCoins() >= currentItem.lockLevel * 500) {
			
			pManager.PlayAudio(pManager.sfx_purchase);

			pManager.SetCoins(pManager.GetCoins() - currentItem.lockLevel * 500 );
			SwrveComponent.Instance.SDK.Purchase("unlock.clothes." + submenu.ToString() + "." + currentItem.itemName, "Coins", currentItem.price, 1);

			// Records the unlock so that later builds pass the IsUnlocked check.
			pManager.UnlockItem(currentItem);

			// Only entries in the main table are updated; colour-table entries are always built
			// unlocked anyway.
			for(int i = 0; i < currentItems.Count; i++) {
				if(currentItem.uniqueID == currentItems[i].GetComponent<ShopItemController>().uniqueID) {
					currentItems[i].GetComponent<ShopItemController>().priceTxt.text = ":C " + currentItems[i].GetComponent<ShopItemController>().price.ToString();
					currentItems[i].GetComponent<ShopItemController>().locked = false;
					currentItem.locked = false;

					if(Application.loadedLevelName == "CoreGame"){
						tController.Preview(currentItem.uniqueID, submenu);
					}else{
						plantedTree.Preview(currentItem.uniqueID, submenu);

					}
					lockedItemBtn.SetActive(false);
					lockedItemIcon.gameObject.SetActive(false);
					lockedItemDescription.gameObject.SetActive(false);
					selectedItem.SetActive(true);
					selectedItemPrice.GetComponent<UILabel>().text = ":C " + currentItem.price;
					selectedItemIndex = currentItem.index;
					// The wear/remove button stays hidden until the item is clicked again or
					// bought.
					unequipper.SetActive(false);
				}
			}
		}
		else {

			if(Application.loadedLevelName == "CoreGame"){
				GameObject.Find("Popup").GetComponent<PopupController>().NoCoins();
			}else{
				GameObject.Find("TheGrove").GetComponent<GroveController>().ShowCoinPurchase();
			}

		}
	}

	/// <summary>
	/// Returns a new ShopItemController that describes a random item from the list for sub. It is
	/// not attached to any entry in the tables.
	/// </summary>
	public ShopItemController GetRandomVanityItem(SubCat sub){

		List<ClothingItem> toToSearch = new List<ClothingItem>();

		// VanitySets, or any value not listed, leaves the list empty.
		switch (sub){
		case SubCat.Backwear:
			toToSearch = backwear;
			break;
		case SubCat.Frontwear:
			toToSearch = frontwear;
			break;
		case SubCat.Neckwear:
			toToSearch = neckwear;
			break;
		case SubCat.Bodywear:
			toToSearch = shirts;
			break;
		case SubCat.Facewear:
			toToSearch = eyewear;
			break;
		case SubCat.Headwear:
			toToSearch = hats;
			break;
		}

		// Integer Random.Range leaves out the upper bound, so with 5 items rand runs from 0 to 4.
		// The list must not be empty, or the indexing below throws.
		int rand = Random.Range(0,toToSearch.Count);

		// type is set to an empty string; the other fields are copied from the ClothingItem at
		// rand.
		return new ShopItemController(){
			
			itemType = toToSearch[rand].itemType,
			itemName = toToSearch[rand].itemName,
			spriteName = toToSearch[rand].itemSpriteName,
			spriteAtlasName = toToSearch[rand].itemAtlasName,
			iconSpriteName = toToSearch[rand].itemIconSpriteName,
			iconAtlasName = toToSearch[rand].itemIconAtlasName,
			uniqueID = toToSearch[rand].itemID,
			love = toToSearch[rand].love,
			food = toToSearch[rand].food,
			water = toToSearch[rand].water,
			sun = toToSearch[rand].sun,
			levelUp = toToSearch[rand].levelUp,
			phaseUp = toToSearch[rand].phaseUp,
			color = (int)toToSearch[rand].colorName,
			type = string.Empty
		};
	}
}
