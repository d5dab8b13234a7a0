/*
 * Runs one modal popup whose title, description and two button labels are filled by opener methods
 * such as NoEnergy, ItemLocked or NoCoins. Each opener lays out the labels through a Set overload,
 * makes the panel visible with Show, then records a trigger string. ItemLocked and MiniGameLocked
 * also keep the item, shop or minigame they concern. The two button handlers close the popup with
 * Hide and then act on that trigger, so an opener must run before a button is pressed.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupController : MonoBehaviour {
	public RoomController rController;

	public GameObject purchaseGoldMenu;
	public UILabel title, descriptionNoIcon, descriptionIcon, action1, action2NoIcon, action2Icon;
	public UIButton button1, button2;
	public UISprite icon, buttonIcon;
	/// <summary>
	/// Holds one of NOENERGY, RATEMEPLEASE, POTIONREWARDFROMAD, ITEMLOCKED, MINIGAMELOCKED or
	/// NOCOINS, or null after a plain message. It is kept after Hide, so the last value stays until
	/// another opener runs.
	/// </summary>
	private string trigger;
	/// <summary>
	/// Each ItemLocked overload stores only its own shop here; the other shop fields keep whatever
	/// an earlier call left. OnClick2 picks one by the locked item's type.
	/// </summary>
	private ShopMenuController clothesShop;
	private BallShopController ballShop;
	private PotionShopController potionShop;
	private BathShopController bathShop;
	private KitchenShopController kitchenShop;
	/// <summary>
	/// The item from the last ItemLocked call; its lockLevel times 500 is the unlock price, read
	/// again in OnClick2.
	/// </summary>
	private ShopItemController lockedItem;
	private SproutShopController sproutlingShop;
	/// <summary>
	/// Read from CryptoPlayerPrefs under the minigame name plus "LevelLock"; the unlock price is
	/// this times 500, and OnClick2 writes 0 back after paying.
	/// </summary>
	private int miniGameLockLevel;
	private string miniGame;
	public GameObject shopCam, treeMenuCam, shadow;
	private PlayerDataController pManager;
	private TreeAnimationController tController;
	private UIPanel panel;

	void Start () {
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
		// The panel starts fully transparent; Show and Hide switch it by alpha rather than by
		// deactivating the object.
		panel = GetComponent<UIPanel>();
		panel.alpha = 0;
	}
	
	public void Hide(){
		pManager.PlayAudio(pManager.sfx_button_close);
		panel.alpha = 0;
		// The reward popup turns both buttons off; they come back for the next opener.
		button1.gameObject.SetActive(true);
		button2.gameObject.SetActive(true);
		// In CoreGame the shadow fades out and the shop camera that Show turned off comes back; in
		// other scenes the tree menu camera is turned back on.
		if(Application.loadedLevelName == "CoreGame"){
			shadow.GetComponent<TweenAlpha>().PlayReverse();
			shopCam.SetActive(true);
			// Android back goes to the menu beneath if one is open, and is cleared otherwise.
			if(pManager.rController.GetCurrentMenu() != null)
			{
				PlayerDataController.AndroidBackMethod = () =>
				{
					pManager.rController.unLoadMenuScreen();
				};
			}
			else
			{
				PlayerDataController.AndroidBackMethod = null;
			}
		}
		else{
			treeMenuCam.SetActive(true);
		}
		// Started on every Hide, including the one at the start of each button handler.
		StartCoroutine(pManager.HideAndShowNextInQueue());

	}
	/// <summary>
	/// Leaves trigger alone; each opener assigns it right after this call.
	/// </summary>
	public void Show(){
		pManager.PlayAudio(pManager.sfx_menuDrop);
		panel.alpha = 1;
		if(Application.loadedLevelName == "CoreGame"){
			shadow.GetComponent<TweenAlpha>().PlayForward();
			shopCam.SetActive(false);
		}
		else{
			treeMenuCam.SetActive(false);
		}

		// While the popup is up, Android back closes it like a button would, but without the
		// button's action.
		PlayerDataController.AndroidBackMethod = () =>
		{
			Hide();
		};
	}
	/// <summary>
	/// Shows a plain message under whatever title and button labels were last set. Unlike Show(),
	/// it fades the shadow in and turns off the shop camera in every scene.
	/// </summary>
	public void Show(string message){
		pManager.PlayAudio(pManager.sfx_menuDrop);
		// The plain description may have been turned off by an icon layout.
		descriptionIcon.gameObject.SetActive(false);
		icon.gameObject.SetActive(false);
		descriptionNoIcon.gameObject.SetActive(true);
		descriptionNoIcon.text = message;
		// A plain message has no action, so neither button repeats the last opener's.
		trigger = null;
		panel.alpha = 1;
		shadow.GetComponent<TweenAlpha>().PlayForward();
		shopCam.SetActive(false);
		
		PlayerDataController.AndroidBackMethod = () =>
		{
			Hide();
		};
	}

	public void NoEnergy(){
		// OnClick1 then goes to the lab and its shop, OnClick2 to the bedroom to charge with the
		// sun.
		Set (Localization.Get ("popUp_energy_title"), Localization.Get ("popUp_energy_description"), "Lab", "Sunroom");
		Show ();
		trigger = "NOENERGY";
	}
	/// <summary>
	/// Icon layout with the plain second label and no button icon; OnClick1 only closes, OnClick2
	/// opens the store page.
	/// </summary>
	public void RateAppPlease(){
		action2Icon.gameObject.SetActive(false);
		descriptionIcon.gameObject.SetActive(true);
		action2NoIcon.gameObject.SetActive(true);
		descriptionNoIcon.gameObject.SetActive(false);
		icon.gameObject.SetActive(true);
		buttonIcon.gameObject.SetActive(false);
		title.text = Localization.Get ("popUp_rateMe_title");
		descriptionIcon.text = Localization.Get ("popUp_rateMe_description");
		action1.text = Localization.Get ("buttonNotNow");
		action2NoIcon.text = Localization.Get ("buttonRateNow");
		Show ();
		trigger = "RATEMEPLEASE";
	}
	public void ShowRewardPotion(ShopItemController rewardedPotion){
		// Both buttons are turned off, so this popup can only be closed with Android back; Hide
		// turns them back on.
		button1.gameObject.SetActive(false);
		button2.gameObject.SetActive(false);
		action2Icon.gameObject.SetActive(false);
		descriptionIcon.gameObject.SetActive(true);
		action2NoIcon.gameObject.SetActive(true);
		descriptionNoIcon.gameObject.SetActive(false);
		icon.gameObject.SetActive(true);
		buttonIcon.gameObject.SetActive(false);
		// The atlas is loaded from Resources under "Atlas/" plus the item's atlas name.
		icon.atlas = Resources.Load<UIAtlas>("Atlas/"+rewardedPotion.spriteAtlasName);
		icon.spriteName = rewardedPotion.spriteName;
		title.text = Localization.Get ("popUp_potionEarned_title");
		descriptionIcon.text = Localization.Get ("popUp_potionEarned_description") + rewardedPotion.itemName + "!";
		Show ();
		trigger = "POTIONREWARDFROMAD";
	}
	public void ItemLocked(ShopItemController item, ShopMenuController shop){
		clothesShop = shop;
		lockedItem = item;
		string s;
		// The singular word is used only for lockLevel 1. With lockLevel 2 the text shows 2, the
		// plural word and a price of 1000.
		if (lockedItem.lockLevel == 1)
			s = " " + Localization.Get ("grove_tree");
		else
			s = " " + Localization.Get ("grove_trees");
		Set (Localization.Get ("popUp_itemLocked_title"),
		     Localization.Get ("popUp_itemLocked_plant") + lockedItem.lockLevel + "\n" +
		     s + Localization.Get ("popUp_itemLocked_buy") + lockedItem.lockLevel * 500 + " " + Localization.Get ("coinShop_coins"),
		     Localization.Get ("buttonWait"), ":C " + lockedItem.lockLevel * 500);
		Show ();
		trigger = "ITEMLOCKED";
	}
	/// <summary>
	/// Same as the clothes overload, with the toy text and the ball shop stored.
	/// </summary>
	public void ItemLocked(ShopItemController item, BallShopController shop){
		ballShop = shop;
		lockedItem = item;
		string s;
		if (lockedItem.lockLevel == 1)
			s = " " + Localization.Get ("grove_tree");
		else
			s = " " + Localization.Get ("grove_trees");
		Set (Localization.Get ("popUp_itemLocked_title"),
		     Localization.Get ("popUp_itemLocked_toyDescription") + lockedItem.lockLevel + "\n" +
		     s + Localization.Get ("popUp_itemLocked_buy") + lockedItem.lockLevel * 500 + " " + Localization.Get ("coinShop_coins"),
		     Localization.Get ("buttonWait"), ":C " + lockedItem.lockLevel * 500);
		Show ();
		trigger = "ITEMLOCKED";
	}
	/// <summary>
	/// Same as the clothes overload, with the sproutling text and the sproutling shop stored.
	/// </summary>
	public void ItemLocked(ShopItemController item, SproutShopController shop){
		sproutlingShop = shop;
		lockedItem = item;
		string s;
		if (lockedItem.lockLevel == 1)
			s = " " + Localization.Get ("grove_tree");
		else
			s = " " + Localization.Get ("grove_trees");
		Set (Localization.Get ("popUp_itemLocked_title"),
		     Localization.Get ("popUp_itemLocked_sproutlingDescription") + lockedItem.lockLevel + "\n" +
		     s + Localization.Get ("popUp_itemLocked_buy") + lockedItem.lockLevel * 500 + " " + Localization.Get ("coinShop_coins"),
		     Localization.Get ("buttonWait"), ":C " + lockedItem.lockLevel * 500);
		Show ();
		trigger = "ITEMLOCKED";
	}
	public void ItemLocked(ShopItemController item, PotionShopController shop){
		potionShop = shop;
		lockedItem = item;
		string s;
		if (lockedItem.lockLevel == 1)
			s = " " + Localization.Get ("grove_tree");
		else
			s = " " + Localization.Get ("grove_trees");
		Set (Localization.Get ("popUp_itemLocked_title"),
		     Localization.Get ("popUp_itemLocked_plant") + lockedItem.lockLevel + "\n" +
		     s + Localization.Get ("popUp_itemLocked_buy") + lockedItem.lockLevel * 500 + " " + Localization.Get ("coinShop_coins"),
		     Localization.Get ("buttonWait"), ":C " + lockedItem.lockLevel * 500);
		Show ();
		trigger = "ITEMLOCKED";
	}
	public void ItemLocked(ShopItemController item, BathShopController shop){
		bathShop = shop;
		lockedItem = item;
		string s;
		if (lockedItem.lockLevel == 1)
			s = " " + Localization.Get ("grove_tree");
		else
			s = " " + Localization.Get ("grove_trees");
		Set (Localization.Get ("popUp_itemLocked_title"),
		     Localization.Get ("popUp_itemLocked_plant") + lockedItem.lockLevel + "\n" +
		     s + Localization.Get ("popUp_itemLocked_buy") + lockedItem.lockLevel * 500 + " " + Localization.Get ("coinShop_coins"),
		     Localization.Get ("buttonWait"),
		     ":C " + lockedItem.lockLevel * 500);
		Show ();
		trigger = "ITEMLOCKED";
	}
	public void ItemLocked(ShopItemController item, KitchenShopController shop){
		kitchenShop = shop;
		lockedItem = item;
		string s;
		if (lockedItem.lockLevel == 1)
			s = " " + Localization.Get ("grove_tree");
		else
			s = " " + Localization.Get ("grove_trees");
		Set (Localization.Get ("popUp_itemLocked_title"),
		     Localization.Get ("popUp_itemLocked_plant") + lockedItem.lockLevel + "\n" +
		     s + Localization.Get ("popUp_itemLocked_buy") + lockedItem.lockLevel * 500 + " " + Localization.Get ("coinShop_coins"),
		     Localization.Get ("buttonWait"), ":C " + lockedItem.lockLevel * 500);
		Show ();
		trigger = "ITEMLOCKED";
	}
	public void MiniGameLocked(string minigame){
		miniGameLockLevel = CryptoPlayerPrefs.GetInt(minigame + "LevelLock");
		miniGame = minigame;
		string s;
		// Unlike the item texts, the tree word here ends with a period and the coin word has its
		// own key.
		if (miniGameLockLevel == 1)
			s = " " + Localization.Get ("grove_tree") + ".";
		else
			s = " " + Localization.Get ("grove_trees") + ".";
		Set (Localization.Get ("popUp_gameLocked_title"),
		     Localization.Get ("popUp_gameLocked_unlock") + miniGameLockLevel + s
		     + Localization.Get ("popUp_gameLocked_buy") + miniGameLockLevel * 500 + Localization.Get ("popUp_gameLocked_coins"),
		     Localization.Get ("buttonWait"), ":C " + miniGameLockLevel * 500);
		Show ();
		trigger = "MINIGAMELOCKED";
	}
	public void NoCoins(){
		// OnClick1 then goes to the game room, OnClick2 to the coin purchase menu.
		Set (Localization.Get ("popUp_notEnoughCoins_title"), Localization.Get ("popUp_notEnoughCoins_description"), Localization.Get ("buttonPlayGames"), ":C " + Localization.Get ("buttonCoinShop"));
		Show ();
		trigger = "NOCOINS";
	}
	

	/// <summary>
	/// Hides first, then acts on the trigger; triggers other than NOENERGY and NOCOINS only close
	/// the popup.
	/// </summary>
	public void OnClick1(){
		pManager.PlayAudio(pManager.sfx_button_okay);
		Hide();
		if(trigger == "NOENERGY"){
			rController.LoadRoomByName("Lab");
			rController.LoadMenuScreen(GameObject.Find("Shop Lab"));
		}
		else if(trigger == "NOCOINS")
			rController.LoadRoomByName("GameRoom");

	}
	/// <summary>
	/// Plays no button sound of its own. Hide runs before trigger is read, and trigger survives
	/// Hide, so the branch still sees the opener's value.
	/// </summary>
	public void OnClick2(){
		Hide ();
		if(trigger == "NOENERGY"){
			rController.LoadRoomByName("Bedroom");
			rController.Charge(rController.sun);
		}
		else if(trigger == "ITEMLOCKED")
		{
			// With lockLevel 3 and 1600 coins, 1500 is taken and 100 remain.
			if(pManager.GetCoins() >= lockedItem.lockLevel * 500)
			{
				pManager.PlayAudio(pManager.sfx_purchase);
				pManager.SetCoins(pManager.GetCoins() - (lockedItem.lockLevel * 500));
				// UnlockItem records the unlock for every type; the branches below refresh only
				// the matching shop and report the unlock with a per-shop name prefix. Potions
				// only regenerate their menu, and types without a branch stop here.
				pManager.UnlockItem(lockedItem);
				if(lockedItem.itemType == ItemTypes.Balls)
				{
					ballShop.Unlock(lockedItem);
					SwrveComponent.Instance.SDK.Purchase("unlock.toy."+lockedItem.name,"Coins", lockedItem.price, 1);
				}
				else if(lockedItem.itemType == ItemTypes.Potions)
				{
					potionShop.GenerateShopMenu();
				}
				else if(lockedItem.itemType == ItemTypes.Clippers || lockedItem.itemType == ItemTypes.WaterSpouts)
				{
					bathShop.Unlock(lockedItem);
					SwrveComponent.Instance.SDK.Purchase("unlock.bath."+lockedItem.name,"Coins", lockedItem.price, 1);
				}
				else if(lockedItem.itemType == ItemTypes.Foods)
				{
					kitchenShop.Unlock(lockedItem);
					SwrveComponent.Instance.SDK.Purchase("unlock.kitchen."+lockedItem.name,"Coins", lockedItem.price, 1);
				}
				else if(lockedItem.itemType == ItemTypes.Sproutlings)
				{
					sproutlingShop.Unlock(lockedItem);
					SwrveComponent.Instance.SDK.Purchase("unlock.sproutlings."+lockedItem.name,"Coins", lockedItem.price, 1);
				}
			}
			else
			{
				// Short of coins, CoreGame reopens this popup as NOCOINS; other scenes open the
				// grove's coin purchase.
				if(Application.loadedLevelName == "CoreGame"){
					NoCoins();
				}
				else
					UnityEngine.GameObject.Find("TheGrove").GetComponent<GroveController>().ShowCoinPurchase();
			}
		}
		else if(trigger == "NOCOINS")
		{
			if(Application.loadedLevelName == "CoreGame"){
				// CoreGame opens the gold purchase menu through the room controller; other scenes
				// use the grove's coin purchase.
				rController.CoinMenuFromPopup();
				rController.LoadMenuScreen(purchaseGoldMenu);
			}
			else
				UnityEngine.GameObject.Find("TheGrove").GetComponent<GroveController>().ShowCoinPurchase();
		}
		else if(trigger == "MINIGAMELOCKED")
		{
			if(pManager.GetCoins() >= miniGameLockLevel*500)
			{
				SwrveComponent.Instance.SDK.NamedEvent ("minigame.unlock", new Dictionary<string, string>{
					{ "minigamename", miniGame }
				});
				pManager.SetCoins(pManager.GetCoins() - (miniGameLockLevel * 500));
				SwrveComponent.Instance.SDK.Purchase("unlock.minigame."+miniGame, "Coins", miniGameLockLevel* 500, 1);
				CryptoPlayerPrefs.SetInt(miniGame + "LevelLock", 0);
				// GameObject.Find only finds active objects, so the minigame menu must be active;
				// toggling it fires OnDisable then OnEnable on its components.
				GameObject g = GameObject.Find("MiniGame Menu");
				g.SetActive(false);
				g.SetActive(true);
			}
			else
			{
				// Here NoCoins is used in every scene, unlike the item branch.
				NoCoins();
			}
		}
		else if(trigger == "RATEMEPLEASE")
		{
			// Opens the app's store page through a market URI.
			Application.OpenURL("market://details?id=com.TalmeRio.TreeStory");
		}

	}

	/// <summary>
	/// Text-only layout with the plain description and second label and no icons; every opener
	/// except RateAppPlease and ShowRewardPotion uses it.
	/// </summary>
	public void Set(string title, string description, string label1, string label2){
		action2Icon.gameObject.SetActive(false);
		descriptionIcon.gameObject.SetActive(false);
		action2NoIcon.gameObject.SetActive(true);
		descriptionNoIcon.gameObject.SetActive(true);
		icon.gameObject.SetActive(false);
		buttonIcon.gameObject.SetActive(false);
		this.title.text = title;
		descriptionNoIcon.text = description;
		action1.text = label1;
		action2NoIcon.text = label2;
	}
	/// <summary>
	/// Plain description beside the button icon and the iconed second label; the large icon stays
	/// hidden.
	/// </summary>
	public void Set(string title, string description, string icon1, string label1, string label2, string icon2){
		action2Icon.gameObject.SetActive(true);
		descriptionNoIcon.gameObject.SetActive(true);
		descriptionIcon.gameObject.SetActive(false);
		action2NoIcon.gameObject.SetActive(false);
		icon.gameObject.SetActive(false);
		buttonIcon.gameObject.SetActive(true);
		this.title.text = title;
		descriptionNoIcon.text = description;
		action1.text = label1;
		action2Icon.text = label2;
	}
	/// <summary>
	/// Shows the large icon, iconed description and button icon; the icon's sprite is left as last
	/// set.
	/// </summary>
	public void Set(string title, string description, string label1, string label2, string icon2){
		action2Icon.gameObject.SetActive(true);
		descriptionIcon.gameObject.SetActive(true);
		action2NoIcon.gameObject.SetActive(false);
		descriptionNoIcon.gameObject.SetActive(false);
		icon.gameObject.SetActive(true);
		buttonIcon.gameObject.SetActive(true);
		this.title.text = title;
		descriptionIcon.text = description;
		action1.text = label1;
		action2Icon.text = label2;
	}
}
