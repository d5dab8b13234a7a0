/*
 * Runs the ball shop. Start overrides ball prices from an XML file in persistent storage.
 * GenerateShopMenu rebuilds one row per ball, each with a discounted price and a locked,
 * owned/selected or for-sale state. ItemClicked opens a popup, buys, or equips the tapped ball.
 * Equipping writes the ball's ID to pManager.currentBall, moves the shared itemSelectIndicator
 * onto that row and regenerates gameRoomBallList. Unlock reads currentItem, which ItemClicked
 * sets.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class BallShopController : MonoBehaviour 
{	
	public GameObject grid;
	public GameObject item;
	public GameObject itemSelectIndicator;
	public UIScrollView scroll;
	public GameObject saleTag;
	/// <summary>
	/// Source data for the rows; row index i in GenerateShopMenu is a ball's position in this list,
	/// and Start may overwrite each ball's price.
	/// </summary>
	public List<InventoryItemBase> balls;
	public ItemScroller gameRoomBallList;
	
	private PlayerDataController pManager;
	/// <summary>
	/// Rows built by the last GenerateShopMenu call; the next call destroys them all before
	/// building new ones.
	/// </summary>
	private List<GameObject> currentItems;
	/// <summary>
	/// Last clicked row, read later by Unlock and by the deferred popup lambdas.
	/// </summary>
	private ShopItemController currentItem;	
	/// <summary>
	/// Set after a rebuild so that Update resets the scroll view a few frames later, with repoCount
	/// counting those frames.
	/// </summary>
	private bool repo;
	private int repoCount;	
	private string fileName = "/ShopUpdates.xml";
	
	void Start()
	{
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		
		if (currentItems == null)
			currentItems = new List<GameObject>();
		
		//CHECK SALE
		if (pManager.percentSaleShopToys != 0f)
			saleTag.SetActive (true);
		else
			saleTag.SetActive (false);
		
		//INITIALIZE ITEM PRICES
		if (File.Exists(Application.persistentDataPath + fileName))
		{
			string text = File.ReadAllText(Application.persistentDataPath + fileName);
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.Load (new StringReader(text));
	
			// Each plushitem under the shopupdates root needs id and price attributes; both are
			// parsed as Int16, so a value outside -32768..32767 throws, and if two nodes share an
			// id the later one's price wins.
			XmlNodeList nodes = xmlDoc.SelectNodes ("shopupdates/plushitem");	
			foreach (XmlNode node in nodes)
			{
				foreach (InventoryItemBase ball in balls)
				{
					if (System.Convert.ToInt16(node.Attributes["id"].Value) == ball.itemID)
					{
						ball.price = System.Convert.ToInt16(node.Attributes["price"].Value);
					}
				}
			}
		}
	}
	
	void Update()
	{
		if (repo)
		{
			repoCount++;
			
			// repoCount reaches 4 on the fourth frame after repo is set, so the scroll reset
			// happens then and not in the frame of the rebuild.
			if (repoCount > 3)
			{
				scroll.ResetPosition();
				repo = false;
				repoCount = 0;
			}
		}
	}
	
	public void GenerateShopMenu()
	{
		// Moves the indicator back under this object before the old rows are destroyed, so it is
		// not destroyed along with the row it sat on.
		itemSelectIndicator.transform.parent = transform;
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		
		if (currentItems == null)
		{
			currentItems = new List<GameObject>();
		}
		
		for (int i=0; i < currentItems.Count; i++)
		{
			Destroy (currentItems[i].gameObject);
		}
		
		currentItems.Clear();
		
		for (int i=0; i < balls.Count; i++)
		{
			GameObject newItem = (GameObject)Instantiate(item);
			newItem.transform.parent = grid.transform;
			newItem.name = balls[i].itemName;
			newItem.GetComponent<ShopItemController>().titleTxt.text = Localization.Get(balls[i].itemName);
			// Example: percentSaleShopToys 0.25 and price 99 give 99 × 0.75 = 74.25, which rounds
			// to 74 coins; a sale of 0 leaves prices unchanged.
			float newPrice = 1 - pManager.percentSaleShopToys;
			newItem.GetComponent<ShopItemController>().price = Mathf.RoundToInt(balls[i].price * newPrice);
			newItem.transform.localScale = new Vector3(1f,1f,1f);
			newItem.GetComponent<ShopItemController>().icon.atlas = Resources.Load<UIAtlas>("Atlas/" + balls[i].itemAtlasName);
			newItem.GetComponent<ShopItemController>().icon.spriteName = balls[i].itemSpriteName;
			newItem.GetComponent<ShopItemController>().index = i;
			newItem.GetComponent<ShopItemController>().itemType = ItemTypes.Balls;
			newItem.GetComponent<ShopItemController>().uniqueID = balls[i].itemID;
			newItem.GetComponent<ShopItemController>().spriteName = balls[i].itemSpriteName;
			newItem.GetComponent<ShopItemController>().spriteAtlasName = balls[i].itemAtlasName;
			newItem.GetComponent<ShopItemController>().descriptionTxt.text = balls[i].description;
			newItem.SetActive(true);
			
			// The level lock is checked first, so a ball below the player's level that is not
			// unlocked shows as locked even if it is owned.
			if (pManager.GetPlantedLevel() < balls[i].levelLock && !pManager.IsUnlocked(balls[i].itemID,ItemTypes.Balls))
			{
				newItem.GetComponent<ShopItemController>().priceTxt.text = ":L" + balls[i].levelLock.ToString() + " " + Localization.Get("buttonLocked");
				newItem.GetComponent<ShopItemController>().locked = true;
				newItem.GetComponent<ShopItemController>().lockLevel = balls[i].levelLock;
			}
			else if (pManager.IsOwned(balls[i].itemID, ItemTypes.Balls))
			{
				// Only the row whose ID matches currentBall shows "Selected", hides its button and
				// takes the indicator.
				if (pManager.currentBall == balls[i].itemID)
				{
					newItem.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonSelected");
					newItem.GetComponent<ShopItemController>().button.gameObject.SetActive (false);
					itemSelectIndicator.transform.parent = newItem.transform;
					itemSelectIndicator.transform.localPosition = Vector3.zero;
					itemSelectIndicator.GetComponent<UISprite>().UpdateVisibility (true,true);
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
		
		// After the rows are laid out, repo makes Update reset the scroll position a few frames
		// later.
		grid.GetComponent<UIGrid>().Reposition();
		grid.GetComponent<UIGrid>().repositionNow = true;
		repo=true;
	}
	
	public void Unlock(ShopItemController item)
	{
		for (int i=0; i < currentItems.Count; i++)
		{
			if (item.uniqueID == currentItems[i].GetComponent<ShopItemController>().uniqueID)
			{
				currentItems[i].GetComponent<ShopItemController>().priceTxt.text = ":C " + currentItems[i].GetComponent<ShopItemController>().price.ToString();
				currentItems[i].GetComponent<ShopItemController>().locked = false;
				// Also clears the lock on currentItem, so Unlock expects ItemClicked to have set
				// currentItem before it runs.
				currentItem.locked=false;
			}
		}
	}
	
	public void ItemClicked(GameObject shopItem)
	{
		currentItem = shopItem.GetComponent<ShopItemController>();
		// The selected row is recognised by its displayed text, so clicking the ball already in
		// use does nothing.
		if (currentItem.priceTxt.text != Localization.Get("buttonSelected"))
			{
			if (currentItem.locked)
			{	
				// The popup is queued; the lambda reads the currentItem field when it runs, not
				// when it is queued.
				pManager.AddToPopupsQueue(()=>{
					GameObject.Find("Popup").GetComponent<PopupController>().ItemLocked(currentItem,this.GetComponent<BallShopController>());
				});
			}
			else if (!currentItem.owned) 
			{ //item IS NOT OWNED 
				// Having exactly the price is enough to buy.
				if (pManager.GetCoins() >= currentItem.price) 
				{
					NGUITools.AddChild(GameObject.Find("GoldVFX"), RoomController.FX_UseCoins);
					pManager.PlayAudio(pManager.sfx_purchase);
					if (shopItem.transform.Find("BuyMe")){
						NGUITools.AddChild(shopItem.transform.Find("BuyMe").gameObject, RoomController.FX_ButtonPress_Rectangle);
					}
                    SwrveComponent.Instance.SDK.NamedEvent("itempurchase.toy", new Dictionary<string, string>{{"itemname", currentItem.name}});
                    pManager.SetCoins(pManager.GetCoins() - currentItem.price);
                    SwrveComponent.Instance.SDK.Purchase("toy."+currentItem.name, "Coins", currentItem.price, 1);
					pManager.AddItem(currentItem);
					
					// The old ball's row is set back to "Use" before currentBall changes, because
					// this loop finds that row by the current value.
					foreach (GameObject item in currentItems)
					{
						if (item.GetComponent<ShopItemController>().uniqueID == pManager.currentBall)
						{
							item.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
							item.GetComponent<ShopItemController>().button.gameObject.SetActive(true);
						}
					}
					
					// A bought ball is equipped at once.
					pManager.currentBall = currentItem.uniqueID;
					
					foreach (GameObject item in currentItems)
					{
						if (item.GetComponent<ShopItemController>().uniqueID == currentItem.uniqueID)
						{
							item.GetComponent<ShopItemController>().owned = true;
						}
					}
					
					currentItem.priceTxt.text = Localization.Get("buttonSelected");
					currentItem.button.gameObject.SetActive(false);
					itemSelectIndicator.transform.parent = currentItem.transform;
					itemSelectIndicator.transform.localPosition = Vector3.zero;
				}
				else
				{
					pManager.AddToPopupsQueue(()=>{
						GameObject.Find("Popup").GetComponent<PopupController>().NoCoins();
					});
				}
			} 
			else 
			{//item IS OWNED
				// Same step as the purchase branch: reset the previously selected row before
				// currentBall is reassigned.
				foreach (GameObject item in currentItems)
				{
					if (item.GetComponent<ShopItemController>().uniqueID == pManager.currentBall)
					{
						item.GetComponent<ShopItemController>().priceTxt.text = Localization.Get("buttonUse");
						item.GetComponent<ShopItemController>().button.gameObject.SetActive(true);
					}
				}
				
				pManager.currentBall = currentItem.uniqueID;
				
				currentItem.priceTxt.text = Localization.Get("buttonSelected");
				currentItem.button.gameObject.SetActive(false);
				itemSelectIndicator.transform.parent = currentItem.transform;
				itemSelectIndicator.transform.localPosition = Vector3.zero;
			}
			
			// Runs after every click on a row that is not already selected, including locked and
			// not-enough-coins clicks.
			gameRoomBallList.GenerateList();
		}
	}
}
