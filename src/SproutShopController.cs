/*
 * Builds the sproutling shop list and handles buying and selecting sproutlings. Start can override
 * catalogue prices from an XML file in persistent storage. GenerateShopMenu then builds one row
 * per entry in sproutlings, applies the sale discount and marks each row as level-locked, owned,
 * selected or for sale. Unity runs OnEnable before Start, so the first build uses unmodified
 * prices, and Start rebuilds only when the file exists. Update resets the scroll view a few frames
 * after each rebuild and keeps the selected row's countdown current. ItemClicked moves the
 * selection, charges coins and switches the player's current sproutling.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class SproutShopController : MonoBehaviour
{
	/// <summary>
	/// Starts with a slash because it is appended directly to Application.persistentDataPath.
	/// </summary>
	private string fileName = "/ShopUpdates.xml";
	private PlayerDataController pManager;
	public GameObject grid;
	public GameObject item;
	public GameObject itemSelectIndicator;
	private List<GameObject> currentItems;
	public UIScrollView scroll;
	public List<InventoryItemBase> sproutlings;
	public GroveSproutlingController sproutling;
	public GameObject saleTag;
	
	/// <summary>
	/// Row of the sproutling in use: Update writes its timer text, and ItemClicked restores the
	/// previous value when a click is refused.
	/// </summary>
	private ShopItemController currentItem;
	
	/// <summary>
	/// Set by GenerateShopMenu; Update counts frames in repoCount and resets the scroll view once
	/// the count passes 3, on the fourth frame.
	/// </summary>
	private bool repo = false;
	private int repoCount = 0;

	// Use this for initialization
	void Start ()
	{
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		
		if(currentItems == null)
			currentItems = new List<GameObject>();

		// The tag shows whenever any discount is set; GenerateShopMenu applies the same fraction
		// to each price.
		if (pManager.percentSaleShopSproutlings != 0f) {
			saleTag.SetActive (true);
		} else {
			saleTag.SetActive (false);
		}

		if(File.Exists(Application.persistentDataPath+fileName))
		{
			string fileString = File.ReadAllText(Application.persistentDataPath+fileName);
			XmlDocument doc = new XmlDocument();
			// With no resolver, external resources referenced by the file are not fetched while
			// loading.
			doc.XmlResolver = null;
			doc.Load(new StringReader(fileString));
			// Expects a root element named shopupdates whose sproutlingitem children carry id and
			// price attributes.
			XmlNodeList nodes = doc.SelectNodes("shopupdates/sproutlingitem");
			
			foreach(XmlNode node in nodes)
			{
				foreach(InventoryItemBase item in sproutlings)
				{
					// Every catalogue entry with a matching itemID takes the price, so the last
					// node wins for duplicate ids. A missing attribute, or a value that is not a
					// 16-bit integer, throws here and ends Start early.
					if(System.Convert.ToInt16(node.Attributes["id"].Value) == item.itemID)
					{
						item.price = System.Convert.ToInt16(node.Attributes["price"].Value);
					}
				}
			}
			// Rebuilds so the rows show the prices just loaded; without the file the rows built in
			// OnEnable stay as they are.
			GenerateShopMenu();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The delay lets the grid reposition requested at the end of GenerateShopMenu happen
		// before the scroll view is reset.
		if(repo)
		{
			repoCount++;
			
			if(repoCount > 3)
			{
				scroll.ResetPosition();
				repo = false;
				repoCount = 0;
			}
		}
		
		if(currentItem!=null && currentItem.Timer.activeSelf)
		{
			// Partial minutes round up: with 1h 4m 10s left the text reads "1hr 5min", and with
			// 30s left it reads "0hr 1min". Only the Hours component is used, so whole days are
			// not shown.
			int min = sproutling.timeRemaining.Seconds > 0 ? sproutling.timeRemaining.Minutes + 1 : sproutling.timeRemaining.Minutes;
			currentItem.TimerTxt.text = Localization.Get("buttonNext") + ":\n"+sproutling.timeRemaining.Hours + "hr " + min + "min";
			if(sproutling.timeRemaining.TotalSeconds <= 0)
				currentItem.TimerTxt.text = Localization.Get("buttonPrizeReady");
		}
	}
	
	void OnEnable()
	{
		GenerateShopMenu();
	}
	
	public void GenerateShopMenu()
	{
		// Moves the indicator off any old row first, so destroying the rows below does not destroy
		// it with them.
		itemSelectIndicator.transform.parent = transform;
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();

		if(currentItems == null)
			currentItems = new List<GameObject>();

		//Destroy existing items
		for(int i = 0; i<currentItems.Count; i++)
		{
			Destroy(currentItems[i].gameObject);
		}
		
		currentItems.Clear();

		//Generate new items
		for(int i = 0; i<sproutlings.Count; i++)
		{
			GameObject newItem = Instantiate(item) as GameObject;
			newItem.transform.parent = grid.transform;
			newItem.name = sproutlings[i].itemName;
			newItem.GetComponent<ShopItemController>().itemName = sproutlings[i].itemName;
			newItem.GetComponent<ShopItemController>().titleTxt.text = Localization.Get(sproutlings[i].itemName);
			newItem.GetComponent<ShopItemController>().duration = sproutlings[i].duration;
			// percentSaleShopSproutlings is a fraction: at 0.25 a price of 90 becomes 67.5, which
			// RoundToInt turns into 68.
			float saleMultiplier = 1f - pManager.percentSaleShopSproutlings;
			newItem.GetComponent<ShopItemController>().price = Mathf.RoundToInt(sproutlings[i].price * saleMultiplier);
			newItem.transform.localScale = new Vector3(1,1,1);
			// The icon is first sized to its sprite's native pixels and then held to that aspect
			// ratio by width, so setting the width to 93 scales the height to match.
			newItem.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/"+sproutlings[i].itemAtlasName);
			newItem.GetComponent<ShopItemController>().icon.spriteName = sproutlings[i].itemSpriteName;
			newItem.GetComponent<ShopItemController>().icon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			newItem.GetComponent<ShopItemController>().icon.MakePixelPerfect();
			newItem.GetComponent<ShopItemController>().icon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			newItem.GetComponent<ShopItemController>().icon.width = 93;
			newItem.GetComponent<ShopItemController>().index = i;
			newItem.GetComponent<ShopItemController>().itemType = ItemTypes.Sproutlings;
			newItem.GetComponent<ShopItemController>().uniqueID = sproutlings[i].itemID;
			newItem.GetComponent<ShopItemController>().spriteName = sproutlings[i].itemSpriteName;
			newItem.GetComponent<ShopItemController>().spriteAtlasName = sproutlings[i].itemAtlasName;
			newItem.GetComponent<ShopItemController>().descriptionTxt.text = Localization.Get(sproutlings[i].description);
			newItem.SetActive(true);

			// A row is locked only while the planted level is below levelLock and the item has not
			// been unlocked separately.
			if(pManager.GetPlantedLevel() < sproutlings[i].levelLock && !pManager.IsUnlocked(sproutlings[i].itemID, ItemTypes.Sproutlings))
			{
				newItem.GetComponent<ShopItemController>().priceTxt.text = ":L" + sproutlings[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
				newItem.GetComponent<ShopItemController>().locked = true;
				newItem.GetComponent<ShopItemController>().lockLevel = sproutlings[i].levelLock;
			}
			else if(pManager.IsOwned(sproutlings[i].itemID, ItemTypes.Sproutlings))
			{
				// The row of the sproutling in use becomes currentItem, hides its button, shows
				// its timer and carries the selection indicator.
				if(pManager.currentSproutling == sproutlings[i].itemID)
				{
					currentItem = newItem.GetComponent<ShopItemController>();
					newItem.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonSelected");
					newItem.GetComponent<ShopItemController>().button.gameObject.SetActive(false);
					newItem.GetComponent<ShopItemController>().Timer.SetActive(true);
					itemSelectIndicator.transform.parent = newItem.transform;
					itemSelectIndicator.transform.localPosition = Vector3.zero;
					itemSelectIndicator.SetActive(true);
				}
				else
				{
					newItem.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
				}
				newItem.GetComponent<ShopItemController>().owned = true;
			}
			else
			{
				newItem.GetComponent<ShopItemController>().priceTxt.text = ":C " + newItem.GetComponent<ShopItemController>().price.ToString();
				newItem.GetComponent<ShopItemController>().locked = false;
			}
			
			currentItems.Add(newItem);
		}
		
		grid.GetComponent<UIGrid>().Reposition();
		grid.GetComponent<UIGrid>().repositionNow = true;
		repo = true;
	}
	
	/// <summary>
	/// Clears the lock on each row whose uniqueID matches the given item and shows its price, so
	/// the item can then be bought through ItemClicked.
	/// </summary>
	public void Unlock(ShopItemController item)
	{
		for(int i = 0; i<currentItems.Count; i++)
		{
			if(item.uniqueID == currentItems[i].GetComponent<ShopItemController>().uniqueID)
			{
				currentItems[i].GetComponent<ShopItemController>().priceTxt.text = ":C " + currentItems[i].GetComponent<ShopItemController>().price.ToString();
				currentItems[i].GetComponent<ShopItemController>().locked = false;
				// This also writes to the passed item itself, which may be a separate reference
				// from the matched row.
				item.locked = false;
			}
		}
	}
	
	/// <summary>
	/// Keeps the previous selection in selectedItem so it can be put back if the click is refused.
	/// A row already showing the selected label is ignored.
	/// </summary>
	public void ItemClicked(GameObject shopItem)
	{
		ShopItemController selectedItem = currentItem;
		currentItem = shopItem.GetComponent<ShopItemController>();	
		if(currentItem.priceTxt.text != Localization.Get("buttonSelected"))
		{
			if(!currentItem.locked)
			{
				if(!currentItem.owned)
				{
					if(pManager.GetCoins() >= currentItem.price)
					{
						pManager.PlayAudio(pManager.sfx_purchase);
						SwrveComponent.Instance.SDK.NamedEvent("itempurchase.sproutling", new Dictionary<string, string>() { { "itemname", currentItem.itemName } });
						pManager.SetCoins(pManager.GetCoins() - currentItem.price);
						SwrveComponent.Instance.SDK.Purchase("sproutlings." + currentItem.itemName, "Coins", currentItem.price, 1);
						pManager.AddItem(currentItem);
						// Turns the row of the sproutling in use back into a usable button before
						// the selection changes.
						foreach(GameObject item in currentItems)
						{
							if(item.GetComponent<ShopItemController>().uniqueID == pManager.currentSproutling)
							{
								item.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
								item.GetComponent<ShopItemController>().button.gameObject.SetActive(true);
								item.GetComponent<ShopItemController>().Timer.SetActive(false);
							}
						}
						// ClaimPrize runs while currentSproutling still names the old sproutling;
						// InitSproutling runs after it names the new one.
						sproutling.ClaimPrize();
						pManager.currentSproutling = currentItem.uniqueID;
						sproutling.InitSproutling();
						
						foreach(GameObject item in currentItems)
						{
							if(item.GetComponent<ShopItemController>().uniqueID == currentItem.uniqueID)
							{
								item.GetComponent<ShopItemController>().owned = true;
							}
						}
						
						currentItem.priceTxt.text = Localization.Get("buttonSelected");
						currentItem.button.gameObject.SetActive(false);
						currentItem.Timer.SetActive(true);
						itemSelectIndicator.transform.parent = currentItem.transform;
						itemSelectIndicator.transform.localPosition = Vector3.zero;
						itemSelectIndicator.SetActive(true);
					}
					else
					{
						// Without enough coins the previous selection is restored, and the popup
						// is queued rather than shown at once.
						currentItem = selectedItem;
						pManager.AddToPopupsQueue(delegate() {
							GameObject.Find("Popup").GetComponent<PopupController>().NoCoins();
						});
					}
				}
				else
				{
					// An owned item gets the same switch as a purchased one, without charging
					// coins.
					foreach(GameObject item in currentItems)
					{
						if(item.GetComponent<ShopItemController>().uniqueID == pManager.currentSproutling)
						{
							item.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
							item.GetComponent<ShopItemController>().button.gameObject.SetActive(true);
							item.GetComponent<ShopItemController>().Timer.SetActive(false);
						}
					}
					sproutling.ClaimPrize();
					pManager.currentSproutling = currentItem.uniqueID;
					sproutling.InitSproutling();
					
					currentItem.priceTxt.text = Localization.Get("buttonSelected");
					currentItem.button.gameObject.SetActive(false);
					currentItem.Timer.SetActive(true);
					itemSelectIndicator.transform.parent = currentItem.transform;
					itemSelectIndicator.transform.localPosition = Vector3.zero;
					itemSelectIndicator.SetActive(true);

					SwrveComponent.Instance.SDK.NamedEvent("select_sproutling", new Dictionary<string, string>() { { "sproutlingname", currentItem.itemName } });
				}
			}
			else
			{
				// The locked row is captured before currentItem is restored, because the queued
				// popup runs later and still needs it.
				ShopItemController lockedItem = currentItem;
				currentItem = selectedItem;
				pManager.AddToPopupsQueue(delegate() {
					GameObject.Find("Popup").GetComponent<PopupController>().ItemLocked(lockedItem, GetComponent<SproutShopController>());
				});
			}
		}
	}
}
