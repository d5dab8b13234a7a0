// The grove's and forest select's further scene objects: shops, prompts, menus and the prefabs their scripts instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// A GameObject field of a script that the code reads a label from gets a label object of that name.
	static void LabelFields(MonoBehaviour c, GameObject parent, params string[] fields)
	{
		// Each name is looked up by reflection as a field on the script's runtime type. Label(f,
		// parent) makes a label with the same name, and its GameObject is stored in that field.
		// GetField returns null for a name with no public field, so SetValue then throws. A field
		// whose type cannot hold a GameObject makes SetValue throw as well.
		foreach (string f in fields) c.GetType().GetField(f).SetValue(c, Label(f, parent).gameObject);
	}

	/// <summary>
	/// Passing false to SetParent keeps each child's local position, rotation and scale, so the
	/// values the children already had now apply relative to the new parent. Children are appended
	/// in argument order.
	/// </summary>
	static void Under(GameObject parent, params Component[] cs) { foreach (Component c in cs) c.transform.SetParent(parent.transform, false); }

	// A shop row (ShopItemController) with the widgets the shops fill in.
	static GameObject ShopRow(string name)
	{
		// The row is built with no parent and only becomes the returned prefab at the end. Callers
		// keep the returned object, not this go.
		GameObject go = W(name, null, typeof(ShopItemController), typeof(UIButton), typeof(BoxCollider));
		ShopItemController s = go.GetComponent<ShopItemController>();
		s.icon = Add<UISprite>("Icon", go, typeof(UISprite));
		// The button is named "BuyButton" because the shops look it up later with
		// transform.Find("BuyButton").
		s.button = Add<UIButton>("BuyButton", go, typeof(UIButton), typeof(BoxCollider));
		s.titleTxt = Label("Title", go); s.priceTxt = Label("Price", go); s.descriptionTxt = Label("Description", go); s.quantityTxt = Label("Quantity", go);
		// The timer label is parented to Timer, so deactivating Timer hides the label with it.
		s.Timer = W("Timer", go); s.TimerTxt = Label("TimerText", s.Timer); s.Timer.SetActive(false);
		s.equippedIndicator = W("Equipped", go); s.equippedIndicator.SetActive(false);
		s.moreColorsTag = W("MoreColors", go);
		return Prefab(go);
	}

	/// <summary>
	/// Most derived fields reuse the arguments. The id becomes defaultColorID and, as a string,
	/// sortValue (101 gives "101"). The name doubles as the description. The atlas and sprite serve
	/// for both the item and its icon.
	/// </summary>
	static ClothingItem Cloth(int id, string name, SubCat sub, string sprite, int price, int lockLevel = 0)
	{
		return new ClothingItem { itemID = id, itemName = name, itemType = ItemTypes.Clothes, subCat = sub, price = price, levelLock = lockLevel, description = name, colorName = ColorChoice.Original, defaultColorID = id,
			itemAtlasName = "VanityAtlas", itemSpriteName = sprite, itemIconAtlasName = "VanityAtlas", itemIconSpriteName = sprite, sortValue = id.ToString(), quantity = 1 };
	}

	// The closet on a planted grove tree: a plain catalogue, ids by category hundreds as the code reads them.
	static void Closet(ShopMenuController v)
	{
		GameObject go = v.gameObject;
		v.shopTitle = Label("ShopTitle", go); v.currentItemLabel = Label("CurrentItem", go); v.unequipperLabel = Label("UnequipperLabel", go);
		v.lockedItemIcon = Label("LockedIcon", go); v.lockedItemDescription = Label("LockedDescription", go);
		// These two fields are set through LabelFields by name, so the strings must match the
		// ShopMenuController field names exactly.
		LabelFields(v, go, "selectedItemPrice", "lockedItemBtnLabel");
		// the lists inside the scroll views that show and hide them
		v.scroll = Add<UIScrollView>("Scroll", go); v.scrollColors = Add<UIScrollView>("ScrollColors", go);
		// Each table is created inside its scroll view's GameObject.
		v.table = W("Table", v.scroll.gameObject, typeof(UITable)); v.tableColors = W("TableColors", v.scrollColors.gameObject, typeof(UITable));
		v.item = ShopRow("ClosetItem"); v.itemColor = ShopRow("ClosetColor");
		v.categoryMenu = W("Categories", go);
		// These seven buttons are the only children of the new Categories object, so the loop
		// further down gives MoveIndicator to exactly these seven, each with itself as the
		// argument.
		foreach (string c in new[] { "Bodywear", "Eyewear", "Headwear", "Neckwear", "Frontwear", "Backwear", "VanitySets" }) W(c, v.categoryMenu, typeof(UIButton), typeof(BoxCollider));
		// The two hoodie entries sit at indices 3 and 4, and the next statement addresses them by
		// those indices. Reordering this list breaks that. The Tuxedo is the only shirt with a
		// level lock (3).
		v.shirts = new List<ClothingItem> { Cloth(101, "Tshirt", SubCat.Bodywear, "shirt1", 100), Cloth(102, "Sweater", SubCat.Bodywear, "shirt2", 300), Cloth(103, "Tuxedo", SubCat.Bodywear, "shirt3", 900, 3),
			Cloth(104, "Hoodie", SubCat.Bodywear, "shirt4", 200), Cloth(105, "Hoodie", SubCat.Bodywear, "shirt4", 200) };
		// the hoodie comes in gray and brown: the gray one's tile opens the colour table
		v.shirts[3].colorName = ColorChoice.Gray; v.shirts[4].colorName = ColorChoice.Brown; v.shirts[4].defaultColorID = 104;
		v.eyewear = new List<ClothingItem> { Cloth(201, "Glasses", SubCat.Facewear, "glasses1", 150) };
		v.neckwear = new List<ClothingItem> { Cloth(401, "Scarf", SubCat.Neckwear, "scarf2", 120) };
		v.backwear = new List<ClothingItem> { Cloth(501, "Cape", SubCat.Backwear, "cape1", 200) };
		v.frontwear = new List<ClothingItem> { Cloth(601, "Balloon", SubCat.Frontwear, "balloon1", 80) };
		v.hats = new List<ClothingItem> { Cloth(701, "Cap", SubCat.Headwear, "hat1", 90) };
		// The list is empty but not null, so code reading setwear gets zero items rather than a
		// null list.
		v.setwear = new List<ClothingItem>();
		Ui(v);
		// This method never assigns selectedItem, lockedItemBtn, unequipper or the back buttons,
		// yet it uses them from here on. They must already be set once Ui(v) has run.
		v.selectedItem.SetActive(false); v.lockedItemBtn.SetActive(false);
		// its On Click lists: a row's buy button picks the row, the tabs, buy, wear or remove, unlock early
		Click(v.item.transform.Find("BuyButton").gameObject, v, "ItemClicked", v.item);
		foreach (Transform c in v.categoryMenu.transform) Click(c.gameObject, v, "MoveIndicator", c.gameObject);
		Click(v.selectedItem, v, "ItemPurchased");
		Click(v.unequipper, v, "EquipOrUnequip");
		Click(v.lockedItemBtn, v, "UnlockItem");
		// back to the categories (shown in a category's list), back from the colour table
		v.itemsToHideInCategories = new List<GameObject> { v.backButtonMain };
		Click(v.backButtonMain, v, "OpenMainMenu");
		Click(v.backButtonColors, v, "ReturnToMainShirts");
	}

	/// <summary>
	/// Builds a stock of one food per kind. The caller hands it to both the daily reward and the
	/// sproutling.
	/// </summary>
	static KitchenShopController Kitchen(GameObject parent)
	{
		KitchenShopController k = Add<KitchenShopController>("KitchenStock", parent);
		// Each call builds a new one-item list with price 50. The ids step by hundreds per
		// subcategory: 0 for breakfast, 100 for meals, up to 500 for desserts.
		Func<int, string, SubCat, List<InventoryItemBase>> food = (id, n, c) => new List<InventoryItemBase> { Item(id, n, ItemTypes.Foods, c, 50) };
		k.breakfast = food(0, "Pancakes", SubCat.Breakfast); k.meals = food(100, "Soup", SubCat.Meals); k.fruits = food(200, "Apple", SubCat.Fruits);
		k.vegetables = food(300, "Carrot", SubCat.Vegetables); k.drinks = food(400, "Juice", SubCat.Drinks); k.desserts = food(500, "Cookie", SubCat.Desserts);
		return k;
	}

	static partial void MyGroveMore(GroveController g, GameObject ui)
	{
		// the HUD's level meter and coin count, where a challenge's reward shows
		W("BlueMeter", W("LevelStarMeter", ui)); W("GoldCount", ui);
		// labels and prompts sit inside the menus that show them; menus and prompts start hidden
		Under(g.groveTreeInfoMenu, g.groveTreeName, g.groveTreeDob, g.groveTreeBanner);
		// The play label's text is set here to "PLAY".
		Under(g.returnGrove, g.returnGroveTxt); Under(g.playBtn, g.playBtnTxt); g.playBtnTxt.text = "PLAY"; Under(g.loadingPanel, g.loadingTxt);
		Under(g.messageObj, g.messageTitleTxt, g.messageDescriptionTxt); Under(g.photoProps, g.photoTreeName);
		// Renaming works by putting a UIInput on the tree-name label itself. Every change calls
		// g.UpdateTreeName.
		UIInput rename = g.groveTreeName.gameObject.AddComponent<UIInput>();
		rename.label = g.groveTreeName;
		rename.onChange.Add(new EventDelegate(g.UpdateTreeName));
		// returnGrove and playBtn received their labels just above, so hiding them here hides
		// those labels too.
		foreach (GameObject go in new[] { g.renameMessagePopup, g.reclotheMessagePopup, g.confirmClotheMessagePopup, g.IAPMenu, g.seedSelectMenu, g.SettingDropdown,
			g.SettingMenu, g.shadowMatte, g.socialPopup, g.selectSeedMessage, g.selectPlotMessage, g.returnGrove, g.playBtn })
			go.SetActive(false);
		g.muteUIToggle = Add<UIToggle>("MuteToggle", g.SettingDropdown, typeof(UIToggle), typeof(BoxCollider));
		// The value is set before the ToggleAudio delegate is added, so that delegate is not yet a
		// listener when the value changes.
		g.muteUIToggle.value = true;
		g.muteUIToggle.onChange.Add(new EventDelegate(g, "ToggleAudio"));
		UIToggle vibration = Add<UIToggle>("VibrationToggle", g.SettingDropdown, typeof(UIToggle), typeof(BoxCollider));
		vibration.value = true;
		EventDelegate vibrate = new EventDelegate(g, "ToggleVibrationSetting");
		// The delegate names ToggleVibrationSetting by string, and its first parameter is bound to
		// the toggle's GameObject. This only works if that method takes at least one parameter.
		vibrate.parameters[0].obj = vibration.gameObject;
		vibration.onChange.Add(vibrate);
		SettingsController set = g.SettingMenu.AddComponent<SettingsController>();
		set.languageName = Label("LanguageName", g.SettingMenu);
		set.notificationToggle = Add<UIToggle>("NotificationToggle", g.SettingMenu, typeof(UIToggle));
		set.vibrateToggle = Add<UIToggle>("SettingsVibrateToggle", g.SettingMenu, typeof(UIToggle));
		Click(W("SettingsButton", g.HUD), g, "ToggleSettingDropdown");
		Click(W("SettingsMenuButton", g.SettingDropdown), g, "ShowSettingMenu");
		Click(W("NetworkButton", g.SettingDropdown), g, "ShowZ3Menu");
		// The language buttons target the SettingsController, not the grove controller.
		Click(W("LanguageNext", g.SettingMenu), set, "SetupNextLanguage");
		Click(W("LanguagePrev", g.SettingMenu), set, "SetupPrevLanguage");
		Click(W("SettingsClose", g.SettingMenu), set, "CloseMenu");

		// the grove's buttons: play, the seed carousel and naming, a grove tree's menu and its prompts
		CarouselController car = g.GetComponent<CarouselController>();
		Click(g.playBtn, g, "ReturnToGame");
		Click(W("PrevSeed", g.seedSelectMenu), car, "PrevSeed");
		Click(W("NextSeed", g.seedSelectMenu), car, "NextSeed");
		Click(W("SelectSeed", g.seedSelectMenu), car, "SelectSeed");
		// Car.Trees and the six named species are joined. Each seed object's click calls
		// SeedSelector with itself, and an object in both sets is registered twice.
		foreach (GameObject seed in car.Trees.Concat(new[] { car.cherry, car.jacaranda, car.balsam, car.japaneseMaple, car.dogwood, car.tulip }))
			Click(seed, g, "SeedSelector", seed);
		Click(W("NameSeedBack", g.nameSeedMenu), g, "HideNameSeedMenu");
		Click(W("RenameButton", g.groveTreeInfoMenu), g, "ShowRenamePrompt");
		Click(W("RedressButton", g.groveTreeInfoMenu), g, "ShowReclothePrompt");
		Click(W("BringBackButton", g.groveTreeInfoMenu), g, "ReturnToGameWith");
		Click(W("PhotoButton", g.groveTreeInfoMenu), g, "CapturePhotoInGrove");
		Click(W("CloseTreeMenu", g.groveTreeInfoMenu), g, "CloseGroveTreeMenu");
		Click(W("CloseMessage", g.messageObj), g, "CloseMessage");
		Click(W("RenameYes", g.renameMessagePopup), g, "ProcessRenaming");
		Click(W("RenameNo", g.renameMessagePopup), g, "HideRenamePrompt");
		Click(W("RedressYes", g.reclotheMessagePopup), g, "ProcessReclothing");
		Click(W("RedressNo", g.reclotheMessagePopup), g, "HideReclothePrompt");
		// Click returns the button's GameObject. Its UIButton then gets two more handlers, so one
		// tap runs SaveVanityItems, then HideConfirmClothePrompt, then HideVanityShop, in list
		// order.
		GameObject yes = Click(W("ConfirmYes", g.confirmClotheMessagePopup), g, "SaveVanityItems");
		yes.GetComponent<UIButton>().onClick.Add(new EventDelegate(g, "HideConfirmClothePrompt"));
		yes.GetComponent<UIButton>().onClick.Add(new EventDelegate(g, "HideVanityShop"));
		Click(W("ConfirmNo", g.confirmClotheMessagePopup), g, "HideConfirmClothePromptCheckingShopState");

		// the closet on the planted tree, and the stock the gifts draw from
		Closet(g.vanityShop);
		// This must come after Closet, because lockedItemBtnLabel is assigned inside Closet
		// through LabelFields.
		Under(g.vanityShop.lockedItemBtn, g.vanityShop.lockedItemBtnLabel.transform);
		Click(W("VanityDone", g.vanityShop.gameObject), g, "ShowConfirmClothePrompt");
		// The stock object is inactive. Unity does not run Awake or Update on its scripts until it
		// is activated. The controllers here are read for their lists by the daily reward and the
		// sproutling.
		GameObject stock = Go("GiftStock", ui); stock.SetActive(false);
		KitchenShopController kitchen = Kitchen(stock);
		PotionShopController potions = Add<PotionShopController>("PotionStock", stock);
		potions.potions = Items(ItemTypes.Potions, "Sun Potion", "Water Potion", "Food Potion", "Love Potion");
		BathShopController bath = Add<BathShopController>("BathStock", stock);
		bath.waterSpouts = Items(ItemTypes.WaterSpouts, "Watering Can", "Golden Can");
		bath.clippers = Items(ItemTypes.Clippers, "Shears", "Golden Shears");
		// GameObject.Find returns only active objects. If none is named DailyRewardPopup, the
		// GetComponent call throws.
		DailyRewardController daily = GameObject.Find("DailyRewardPopup").GetComponent<DailyRewardController>();
		daily.vShopController = g.vanityShop.gameObject; daily.fShopController = kitchen.gameObject;
		daily.pShopController = potions.gameObject; daily.bathShopController = bath.gameObject;

		// the sproutling shop and the sproutling's timed gift (ids as GroveSproutlingController.ClaimPrize reads them, hours to wait)
		SproutShopController shop = g.sproutShopMenu.GetComponentInChildren<SproutShopController>(true);
		string[] kinds = { "SproutVeggie", "SproutSweet", "SproutTokens", "SproutCoins", "SproutPotion", "SproutBreakfast", "SproutSuper" };
		shop.sproutlings = new List<InventoryItemBase>();
		for (int i = 0; i < kinds.Length; i++)
		{
			// For index i: id = i+1, price = 200+100i, wait = 4+2i, and a level lock of 0 below
			// i=4, else i−2. For example, SproutPotion (i=4) gets id 5, price 600, wait 12 and
			// lock 2; SproutSuper (i=6) gets id 7, price 800, wait 16 and lock 4.
			InventoryItemBase s = Item(i + 1, kinds[i], ItemTypes.Sproutlings, SubCat.Breakfast, 200 + 100 * i);
			s.duration = 4 + 2 * i; s.levelLock = i < 4 ? 0 : i - 2;
			shop.sproutlings.Add(s);
		}
		shop.item = ShopRow("SproutItem");
		shop.grid = W("SproutGrid", shop.gameObject, typeof(UIGrid));
		shop.itemSelectIndicator = W("SproutSelected", shop.gameObject);
		shop.saleTag = W("SproutSale", shop.gameObject);
		GroveSproutlingController sprout = g.sproutling.GetComponent<GroveSproutlingController>();
		// The shop and the sproutling reference each other, so either side can reach the other.
		shop.sproutling = sprout; sprout.sproutShop = shop;
		Click(shop.item.transform.Find("BuyButton").gameObject, shop, "ItemClicked", shop.item);
		Click(g.sproutShopBtn, g, "ShowSproutShop");
		Click(W("SproutShopClose", g.sproutShopMenu), g, "HideSproutShop");
		Click(g.sproutling, sprout, "ClaimPrize");
		sprout.fShopController = kitchen; sprout.pShopController = potions;
		sprout.rewardObject = W("SproutReward", ui); sprout.rewardObject.SetActive(false);
		sprout.rewardParticles = Add<ParticleSystem>("SproutParticles", ui, typeof(ParticleSystem));

		// the achievements menu, the grove photo and its share popup
		g.achievementMenu = GameObject.Find("Achievements Menu");
		Click(g.achievementBtn, g, "ShowAchievementsMenu");
		Click(W("AchievementsClose", g.achievementMenu), g, "HideAchievementsMenu");
		// as the room's: the collect button, the tiers' list items, the subcategory tabs, the three challenges
		AchievementMenuController a = g.achievementMenu.GetComponent<AchievementMenuController>();
		a.grid = a.completeScrollview.GetComponentInChildren<UIGrid>();
		Ui(a.item.GetComponent<AchievementItemController>());
		Click(a.item.GetComponent<AchievementItemController>().button.gameObject, a, "AwardAndRemove", a.item);
		// The locked item and the complete item are the same prefab object.
		a.lockedItem = a.completeItem = Prefab(W("AchievementProgressItem", null, typeof(AchievementCompleteController)));
		Ui(a.lockedItem.GetComponent<AchievementCompleteController>());
		a.lockedItem.GetComponent<AchievementCompleteController>().progressBar = Add<UIProgressBar>("progressBar", a.lockedItem);
		foreach (string n in new[] { "Tree", "Food", "Pruning", "Bugs", "Potions", "Games" })
		{ GameObject sub = W(n, a.subcatScrollview.gameObject); W("Sprite", sub, typeof(UISprite)); Click(sub, a, "MoveIndicator", sub); }
		ChallengeController ch = g.achievementMenu.GetComponent<ChallengeController>();
		// The three challenge items Challenge1 to Challenge3 are created under the challenge
		// scroll view and each passed through Ui before use.
		Func<int, AchievementItemController> challenge = i => { AchievementItemController it = Add<AchievementItemController>("Challenge" + i, a.challengeScrollview.gameObject, Widget); Ui(it); return it; };
		ch.challengeItem1 = challenge(1); ch.challengeItem2 = challenge(2); ch.challengeItem3 = challenge(3);
		SharePhotoPopupController share = Popup<SharePhotoPopupController>("SharePhotoPopup", ui).GetComponent<SharePhotoPopupController>();
		share.secondPhotoMenu.SetActive(false);
		SharePhotoButtons(share);
		Ui(g.photoProps.AddComponent<SharePhotoPropsController>());
		g.photoProps.SetActive(false); g.BGPanel.SetActive(false); g.flashSprite.gameObject.SetActive(false);

		// coin packs and species through the store; the tree news panel
		CoinPurchaseController coins = g.IAPMenu.AddComponent<CoinPurchaseController>();
		// The four price-title fields are filled by name, so these strings must match
		// CoinPurchaseController's fields.
		LabelFields(coins, g.IAPMenu, "title99", "title199", "title499", "title1999");
		Ui(coins);
		IAPProcessor iap = Go("IAP", ui, typeof(IAPProcessor)).GetComponent<IAPProcessor>();
		Click(W("CoinsButton", g.HUD), g, "ShowCoinPurchase");
		foreach (string pack in new[] { "2500", "8000", "30000", "200000", "GamePass" })
		{
			GameObject b = W("Buy" + pack, g.IAPMenu);
			// The handler name is built by concatenation: "Buy2500" is wired to
			// "RequestIAPBundle2500" with the button as its argument. A pack string and its
			// IAPProcessor method must stay in step.
			Click(b, iap, "RequestIAPBundle" + pack, b);
		}
		Click(W("RestorePurchases", g.IAPMenu), iap, "RestorePurchases");
		Click(W("CoinsClose", g.IAPMenu), g, "HideCoinPurchase");
		SeedShopController seeds = g.seedShop.GetComponent<SeedShopController>();
		seeds.Grid = Add<UIGrid>("SeedGrid", g.seedShop, typeof(UIGrid));
		Ui(seeds);
		// each row's buy button, its price label on the button
		string[] buys = { "UnlockEucalyptus", "UnlockJacaranda", "UnlockBalsam", "UnlockJapaneseMaple", "UnlockDogwood", "UnlockTulip", "2SeedPacket", "3SeedPacket", "6SeedPacket" };
		GameObject[] rows = { seeds.EucalyptusItem, seeds.JacarandaItem, seeds.BalsamItem, seeds.JapaneseMapleItem, seeds.DogwoodItem, seeds.TulipItem, seeds.TwoSeedPacket, seeds.ThreeSeedPacket, seeds.SixSeedPacket };
		UILabel[] prices = { seeds.EucalyptusPrice, seeds.JacarandaPrice, seeds.BalsamPrice, seeds.JapaneseMaplePrice, seeds.DogwoodPrice, seeds.TulipPrice, seeds.TwoSeedPrice, seeds.ThreeSeedPrice, seeds.SixSeedPrice };
		// The three arrays are parallel and indexed together, so rows and prices need at least as
		// many entries as buys. For example, i=6 makes Buy2SeedPacket under TwoSeedPacket, calls
		// RequestIAPBundle2SeedPacket, and moves TwoSeedPrice onto that button.
		for (int i = 0; i < buys.Length; i++)
		{
			GameObject b = W("Buy" + buys[i], rows[i]);
			Click(b, iap, "RequestIAPBundle" + buys[i], b);
			Under(b, prices[i]);
		}
		Click(W("SeedShopClose", g.seedShop), g, "HideEucalyptusUnlock");
		Click(W("CherryClose", g.socialPopup), g, "HideCherryUnlock");
		// The news object is moved into a new NewsButtons holder under the HUD, keeping its local
		// transform.
		g.MOTD.transform.SetParent(W("NewsButtons", g.HUD).transform, false);
		MOTDController news = g.MOTD.AddComponent<MOTDController>();
		MOTD page = g.MOTD.AddComponent<MOTD>();
		Ui(news); Ui(page);
		Click(g.MOTD, news, "ShowMOTD");
		Click(W("NewsClose", page.m_motdBorder), page, "CloseMOTD");
		// rewardVisuals, m_motdBorder and m_collisionBlocker are not assigned in this method, so
		// they must be set once Ui has run on both scripts.
		news.rewardVisuals.SetActive(false); page.m_motdBorder.SetActive(false); page.m_collisionBlocker.SetActive(false);
	}

	static partial void ForestSelectMore(SeedPlantingController s, GameObject root)
	{
		// The first ForestListController under the root receives the grid and the item prefab.
		ForestListController list = root.GetComponentInChildren<ForestListController>();
		list.grid = Add<UIGrid>("ForestGrid", list.gameObject, typeof(UIGrid));
		GameObject item = W("ForestItem", null, typeof(ForestItemObj), typeof(UIButton), typeof(BoxCollider));
		ForestItemObj f = item.GetComponent<ForestItemObj>();
		f.forestNameObj = Label("ForestName", item); f.forestLocationObj = Label("ForestLocation", item); f.forestGoalObj = Label("ForestGoal", item);
		f.forestMeterObj = Add<UISlider>("ForestMeter", item, typeof(UISlider));
		f.forestBanner = Add<UISprite>("ForestBanner", item, typeof(UISprite), typeof(UIButton));
		f.completedObj = W("Completed", item); f.featuredObj = W("Featured", item); f.commEventObj = W("CommunityEvent", item);
		foreach (GameObject go in new[] { f.completedObj, f.featuredObj, f.commEventObj }) go.SetActive(false);
		// One item tap runs three listeners in order: LoadForestInfo on the list, ShowForestInfo
		// on the seed planting controller, then the fade's PlayForward. Prefab(item) is called
		// only after all three are attached.
		Click(item, list, "LoadForestInfo", item);
		Click(item, s, "ShowForestInfo", item);
		// the forest info fades in on an item's tap, out on its close
		s.forestInfo.GetComponent<UIPanel>().alpha = s.forestInfo.GetComponent<TweenAlpha>().from = 0f;
		Click(item, s.forestInfo.GetComponent<TweenAlpha>(), "PlayForward");
		list.forestItem = Prefab(item);
		Click(list.map_BarArrow, list, "ToggleMap");
		Click(W("ForestInfoClose", s.forestInfo), s, "CloseForestInfo");
		list.map_BackBlocker.SetActive(false);
		CampaignPinController pin = Add<CampaignPinController>("CampaignPin", root);
		pin.labelBG = W("PinLabelBG", pin.gameObject);
		pin.label = Label("PinLabel", pin.labelBG, "Campaign");
		Click(pin.gameObject, pin, "ToggleLabel");
		// labels under the widgets that hide them; the buttons that list the forests and show the bird's message
		Under(s.birdMessage, s.birdMessageNextBtn.transform);
		// The forest info labels and meter are placed inside forestInfo so they fade and close
		// with it.
		Under(s.forestInfo, list.forestInfoName, list.infoLocation, list.infoDescription, list.infoMeter);
		Click(W("ForestListButton", list.map_BottomBar), list, "LoadForestList");
		Click(W("BirdButton", root), s, "ShowBirdMessage");
		s.birdMessage.SetActive(false); s.forestInfoWebPanel.SetActive(false);
	}
}
