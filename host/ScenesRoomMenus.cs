// The room's menus (achievements and challenges, minigames, forest, tree info, coins, energy, settings, tutorial): the objects and inspector values their jobs need.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// Minigame buttons, named as the scenes (Minigame<Name>) and their lock keys (<Name>LevelLock).
	static readonly string[] RmMinigames = { "Connecttwo", "Fire", "Flowfree", "Goal", "Hoops", "Matchtap", "Pipes", "Seedlingpopper", "Seedlingswap",
		"Skyhop", "Water", "Windmill", "Beetleattack", "Cloudpass", "Colortap", "Jet", "Raindrop", "Pineball", "Quiz", "Twenty48" };

	/// <summary>
	/// Searches root and every descendant, inactive ones included, and returns the first T whose
	/// object has exactly this name. Enumerable.First throws InvalidOperationException when nothing
	/// matches, so a renamed object fails here during setup. Each call walks the whole hierarchy
	/// again.
	/// </summary>
	static T RmFind<T>(GameObject root, string name) where T : Component
	{
		return root.GetComponentsInChildren<T>(true).First(c => c.name == name);
	}

	// A list inside a scroll view (the grid the code fills).
	static UIScrollView RmList(string name, GameObject parent)
	{
		GameObject go = Go(name, parent, typeof(UIScrollView), typeof(UIPanel));
		// The grid is a child named name + "Grid". Callers reach it through
		// GetComponentInChildren<UIGrid> on the returned scroll view. For example,
		// RmList("PopupScroll", popup) gives the grid PopupScrollGrid.
		Go(name + "Grid", go, typeof(UIGrid));
		return go.GetComponent<UIScrollView>();
	}

	/// <summary>
	/// Used for the forest scroller and for the tree-info panel. Each of them keeps the returned
	/// object as its campaignBanner.
	/// </summary>
	static GameObject RmBanner(string name, GameObject parent)
	{
		GameObject go = W(name, parent, typeof(ForestBannerController));
		Ui(go.GetComponent<ForestBannerController>());
		return go;
	}

	/// <summary>
	/// Wires the room's menus in one pass. Many objects are reached by name. Transform.Find looks
	/// only at root's direct children and gives null when the child is absent, which then throws on
	/// .gameObject or GetComponent. RmFind searches the whole subtree. Some steps need earlier
	/// ones: the settings menu is created before RmFind looks it up, and finalSharePopup is set
	/// before its buttons are wired.
	/// </summary>
	static partial void CoreGameMenus(RoomController r, GameObject root)
	{
		// achievements and the daily challenges
		GameObject am = r.achievementMenu;
		AchievementMenuController a = am.GetComponent<AchievementMenuController>();
		// GetComponentInChildren without includeInactive skips inactive objects. The grid under
		// completeScrollview must therefore be active at this point, or the field stays null.
		a.grid = a.completeScrollview.GetComponentInChildren<UIGrid>();
		Ui(a.item.GetComponent<AchievementItemController>());
		// One prefab serves as both lockedItem and completeItem. The controller and progress bar
		// set up just below therefore apply to both kinds of item.
		a.lockedItem = a.completeItem = Prefab(W("AchievementProgressItem", null, typeof(AchievementCompleteController)));
		Ui(a.lockedItem.GetComponent<AchievementCompleteController>());
		a.lockedItem.GetComponent<AchievementCompleteController>().progressBar = Add<UIProgressBar>("progressBar", a.lockedItem);
		// Six subcategory buttons go under the subcategory scroll view. Each one passes itself to
		// MoveIndicator, so the handler receives the button that was tapped.
		foreach (string n in new[] { "Tree", "Food", "Pruning", "Bugs", "Potions", "Games" })
		{
			GameObject sub = W(n, a.subcatScrollview.gameObject);
			W("Sprite", sub, typeof(UISprite));
			Click(sub, a, "MoveIndicator", sub);
		}
		GameObject item = a.item.GetComponent<AchievementItemController>().button.gameObject;
		// The argument is the item, not its button, so AwardAndRemove receives the whole entry.
		Click(item, a, "AwardAndRemove", a.item);
		// A direct child of root. The same object is stored as the menu's popup.
		GameObject popup = root.transform.Find("AchievementPopup").gameObject;
		a.popup = popup;
		AchievementPopupController ap = popup.GetComponent<AchievementPopupController>();
		ap.scrollview = RmList("PopupScroll", popup);
		ap.grid = ap.scrollview.GetComponentInChildren<UIGrid>();
		ap.item = Prefab(W("AchievementPopupItem", null, typeof(AchievementItemController)));
		Ui(ap.item.GetComponent<AchievementItemController>());
		// Wired the same way as the menu's own item: the handler gets the popup item prefab rather
		// than its button.
		Click(ap.item.GetComponent<AchievementItemController>().button.gameObject, ap, "AwardAndRemove", ap.item);
		// the end of the popup's fade sets whether level-ups may show
		TweenAlpha fade = popup.GetComponent<TweenAlpha>();
		// SetCheckLevelUp must take at least one parameter. EventDelegate sizes parameters from
		// the method it finds by name, so parameters[0] throws IndexOutOfRangeException otherwise.
		// If that parameter is a component type, Parameter.value turns the popup GameObject into
		// the component found on it.
		EventDelegate check = new EventDelegate(ap, "SetCheckLevelUp");
		check.parameters[0].obj = popup;
		// Added with List.Add directly, and oneShot stays false. It therefore runs each time the
		// popup's fade finishes, not only the first time.
		fade.onFinished.Add(check);
		ChallengeController c = am.GetComponent<ChallengeController>();
		// Builds one entry named Challenge<i> under the challenge scroll view. It is called for 1,
		// 2 and 3 to fill the three fixed slots.
		Func<int, AchievementItemController> challenge = i =>
		{
			AchievementItemController it = Add<AchievementItemController>("Challenge" + i, a.challengeScrollview.gameObject, Widget);
			Ui(it);
			return it;
		};
		c.challengeItem1 = challenge(1); c.challengeItem2 = challenge(2); c.challengeItem3 = challenge(3);

		// the forest in the room: the planted trees read from the save, shown in two slots
		Add<MyForestItemController>("MyGroveData", root).loadData = true;
		MyForestController f = r.myForestScroller.GetComponent<MyForestController>();
		Ui(f);
		f.campaignBanner = RmBanner("ForestBanner", r.myForestScroller);
		TreeInfoController ti = RmFind<TreeInfoController>(root, "TreeInfo");
		ti.campaignBanner = RmBanner("TreeInfoBanner", ti.gameObject);
		// Each arrow passes itself to its handler.
		Click(f.rightArrow, f, "NextTree", f.rightArrow); Click(f.leftArrow, f, "PrevTree", f.leftArrow);
		// the HUD's menu buttons, and the one that closes the open menu
		Click(W("AchievementsButton", root), r, "LoadMenuScreen", r.achievementMenu);
		Click(W("TreeInfoButton", root), r, "LoadMenuScreen", ti.gameObject);
		Click(r.forestButton1.gameObject, r, "LoadMenuScreen", r.myForestScroller);
		Click(W("GroveButton", root), r, "LoadMyGrove"); Click(W("ForestButton", root), r, "CheckForestAction");
		Click(Click(W("CoinButton", root), r, "CoinMenuFromHud"), r, "LoadMenuScreen", r.iapMenu);
		// The joystick button moves under the fourth room's object, so roomList needs at least
		// four entries. SetParent with worldPositionStays false keeps the button's local position,
		// rotation and scale values, so it sits at the same offset inside that room.
		Click(r.new_Joystick, r, "LoadMenuScreen", r.miniGameMenu).transform.SetParent(r.roomList[3].roomObj.transform, false);
		Click(W("CloseMenuButton", root), r, "unLoadMenuScreen");

		// minigame menu: one button per game with its lock cover; the launcher shows the chosen one
		foreach (string n in RmMinigames)
		{
			// There are twenty buttons, one per RmMinigames entry, each named as the entry. Adding
			// a name to the array adds its button here and its instruction image below.
			GameObject b = W(n, r.miniGameMenu, typeof(MiniGameLockController), typeof(UIButton), typeof(BoxCollider));
			MiniGameLockController l = b.GetComponent<MiniGameLockController>();
			l.LockCover = W("LockCover", b); l.newTag = W("NewTag", b); l.LockLabel = Label("LockLabel", l.LockCover);
			// LoadMiniGame receives the tapped button and the launcher. The lock cover's click
			// goes to UnlockMiniGame on that game's own lock controller.
			Click(b, r, "LoadMiniGame", b, r.miniGameLauncher);
			Click(l.LockCover, l, "UnlockMiniGame");
		}
		GameObject launcher = r.miniGameLauncher;
		W("Thumb", launcher);
		foreach (string n in new[] { "Title", "HighScore", "Description" }) Label(n, launcher);
		// The label is made under the PlayButton object. Its transform.parent is therefore that
		// button, which PlayMiniGame receives on the next line.
		r.playBtnLabel = Label("PlayLabel", Button("PlayButton", launcher, null, null), "Play");
		Click(r.playBtnLabel.transform.parent.gameObject, r, "PlayMiniGame", r.playBtnLabel.transform.parent.gameObject);
		Click(W("TimeBoostButton", launcher), r, "ToggleTimeBoostTokenEquip");
		Click(r.timeBoostsVideoBtn, r, "ShowAdForTimeBoost");
		// Entry i is "Img_" + RmMinigames[i]: entry 0 is Img_Connecttwo and entry 19 is
		// Img_Twenty48. The images follow the array's order, so reordering RmMinigames moves
		// buttons and images together.
		r.minigameInstructionImg = RmMinigames.Select(n => W("Img_" + n, launcher)).ToArray();

		// coins, game pass, out of energy
		GameObject pass = W("GamePassInfo", r.iapMenu, typeof(GamePassInfoController));
		// The game-pass panel lives in the coin menu. Its controller is also handed to the IAP
		// processor as gamePassPanel.
		Ui(pass.GetComponent<GamePassInfoController>());
		IAPProcessor iap = root.transform.Find("IAP").GetComponent<IAPProcessor>();
		iap.gamePassPanel = pass.GetComponent<GamePassInfoController>();
		EnergyPopupController energy = RmFind<EnergyPopupController>(root, "EnergyPopup");
		energy.coinMenu = r.iapMenu;
		// Every PopupController under root, inactive ones included, gets the coin menu as its
		// purchaseGoldMenu.
		foreach (PopupController p in root.GetComponentsInChildren<PopupController>(true)) p.purchaseGoldMenu = r.iapMenu;
		CoinPurchaseController cp = r.iapMenu.GetComponent<CoinPurchaseController>();
		// Each coin button passes itself to its own bundle request. The four pairings are fixed
		// here, so swapping a field or a method name changes which bundle that button asks for.
		Click(cp.button99, iap, "RequestIAPBundle2500", cp.button99); Click(cp.button199, iap, "RequestIAPBundle8000", cp.button199);
		Click(cp.button499, iap, "RequestIAPBundle30000", cp.button499); Click(cp.button1999, iap, "RequestIAPBundle200000", cp.button1999);
		Click(pass.GetComponent<GamePassInfoController>().gamePass, iap, "RequestIAPBundleGamePass", pass.GetComponent<GamePassInfoController>().gamePass);
		Click(W("EnergyButton", energy.gameObject), energy, "PurchaseOnlyEnergy");
		Click(W("AllMetersButton", energy.gameObject), energy, "PurchaseAllMeters");
		GameObject featured = W("GamePassButton", energy.gameObject);
		Click(featured, energy, "PurchaseFeaturedGamePass", featured);
		Click(W("CoinShopButton", energy.gameObject), energy, "OpenCoinShop");

		// settings, the how-to-play pages
		W("Settings Menu", root, typeof(SettingsController));
		SettingsController st = RmFind<SettingsController>(root, "Settings Menu");
		Ui(st);
		Click(r.new_SettingsButton.gameObject, r, "ToggleSettingDropdown");
		Click(W("SettingsButton", r.SettingDropdown), r, "LoadMenuScreen", st.gameObject);
		Click(W("HowToPlayButton", r.SettingDropdown), r, "LoadTutorial");
		Click(W("NetworkButton", r.SettingDropdown), r, "LoadMenuScreen", r.z3Menu);
		// Hidden only after its three buttons are added, so the dropdown starts closed.
		r.SettingDropdown.SetActive(false);
		Click(W("NextLanguage", st.gameObject), st, "SetupNextLanguage"); Click(W("PrevLanguage", st.gameObject), st, "SetupPrevLanguage");
		// The button sits on the settings menu, but ResetAll runs on the room controller.
		Click(W("ResetButton", st.gameObject), r, "ResetAll");
		EventDelegate vibrate = new EventDelegate(r, "ToggleVibrationSetting"), notify = new EventDelegate(r, "ToggleNotificationSetting");
		// Each handler gets its toggle's GameObject. When the handler's parameter is a component
		// type, Parameter.value passes the matching component found on that object.
		vibrate.parameters[0].obj = st.vibrateToggle.gameObject; notify.parameters[0].obj = st.notificationToggle.gameObject;
		st.vibrateToggle.onChange.Add(vibrate); st.notificationToggle.onChange.Add(notify);
		// No parameter is set, so any argument ToggleAudio declares arrives as null.
		r.muteUIToggle.onChange.Add(new EventDelegate(r, "ToggleAudio"));
		QuitPopupController quit = RmFind<QuitPopupController>(root, "QuitPopup");
		Click(W("QuitButton", quit.gameObject), quit, "QuitGame");
		r.tutorialMenu = W("HowToPlay Menu", root, typeof(HowToPlayMenuController));
		HowToPlayMenuController h = r.tutorialMenu.GetComponent<HowToPlayMenuController>();
		// Enumerable.Range(1, 4) yields 1 to 4. The screens array is therefore HowToPlayScreen1 to
		// HowToPlayScreen4, in that order.
		h.screens = Enumerable.Range(1, 4).Select(i => W("HowToPlayScreen" + i, r.tutorialMenu)).ToArray();
		// Only one indicator dot is made under the UIGrid, and it passes itself to GotoScreen.
		GameObject dots = Go("Dots", r.tutorialMenu, typeof(UIGrid));
		h.grid = dots.GetComponent<UIGrid>();
		h.indicatorDot = W("indicator", dots);
		Click(h.indicatorDot, h, "GotoScreen", h.indicatorDot);
		Ui(h);
		Click(h.nextArrow, h, "NextScreen"); Click(h.prevArrow, h, "PrevScreen");

		// the level and planting popups: their share buttons (switched on by tag), the planting letter and its steps
		GameObject share = W("ShareButton", root.transform.Find("LevelPopup").gameObject);
		// Setting a tag throws a UnityException unless the tag is defined in the project. The two
		// share buttons have the same name and handler, so the tag and the parent are what tell
		// the passed objects apart.
		share.tag = "Share_PhaseUp";
		Click(share, r, "Room_ShareLevelupOrPlanting", share);
		PlantingPopupController pp = RmFind<PlantingPopupController>(root, "PlantingPopup1");
		share = W("ShareButton", pp.gameObject);
		share.tag = "Share_Planting";
		Click(share, r, "Room_ShareLevelupOrPlanting", share);
		// The input writes into the popup's message label, so the typed letter is what that label
		// shows.
		Add<UIInput>("LetterInput", pp.gameObject, typeof(BoxCollider)).label = pp.message;
		Click(pp.firstTimer, pp, "HideFirstTimer");
		Click(W("WriteLetterButton", pp.gameObject), pp, "WriteLetter");
		Click(W("ToggleCamButton", pp.gameObject), pp, "ToggleCam");
		// Set before the next two calls use it. ScreenToShare runs on the share popup, while
		// SaveTree runs on the planting popup.
		pp.finalSharePopup = r.plantingSPController;
		Click(W("ShareButton", pp.finalSharePopup.gameObject), pp.finalSharePopup, "ScreenToShare");
		Click(W("SaveTreeButton", pp.finalSharePopup.gameObject), pp, "SaveTree");
	}
}
