// What each scene holds (the engine's scene files): the objects the scripts find by name or type, the prefabs they instantiate and the inspector values they read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SmoothMoves;
using UnityEngine;

public static partial class Scenes
{
	// More scenes (the minigames) and more objects of the scenes below come from the other Scenes*.cs files.
	static partial void RegisterBoardMinigames(List<Action> scenes);
	static partial void RegisterArcadeMinigames(List<Action> scenes);
	static partial void RegisterPopperMinigame(List<Action> scenes);
	static partial void RegisterFireGoalHoopsMinigames(List<Action> scenes);
	static partial void LoaderMore(GameObject z3);
	static partial void MyGroveMore(GroveController g, GameObject ui);
	static partial void ForestSelectMore(SeedPlantingController s, GameObject root);
	static partial void CoreGameCare(RoomController r, GameObject root);
	static partial void CoreGameMenus(RoomController r, GameObject root);
	static partial void CoreGameCloset(RoomController r, GameObject root);
	static partial void UISceneLayout(MinigameUIController m, GameObject root);
	static partial void UISceneWaterMeterPanel(MinigameUIController m, GameObject root);

	public static void Register()
	{
		List<Action> scenes = new List<Action> { Loader, MyGrove, ForestSelect, CoreGame, UIScene };
		RegisterBoardMinigames(scenes);
		RegisterArcadeMinigames(scenes);
		RegisterPopperMinigame(scenes);
		RegisterFireGoalHoopsMinigames(scenes);
		foreach (Action b in scenes)
			EngineHost.RegisterScene(b.Method.Name, () => { made.Clear(); b(); Settle(); });
	}

	// ---- helpers ----
	static readonly List<GameObject> made = new List<GameObject>();

	static GameObject Go(string name, GameObject parent, params Type[] comps)
	{
		GameObject go = new GameObject(name);
		made.Add(go);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		foreach (Type t in comps) go.AddComponent(t);
		return go;
	}

	static T Add<T>(string name, GameObject parent, params Type[] more) where T : Component
	{
		GameObject go = Go(name, parent, more);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static readonly Type[] Widget = { typeof(UISprite), typeof(UIPanel), typeof(TweenAlpha), typeof(TweenPosition), typeof(TweenScale) };

	// A screen object: a widget on its panel, with the fade/slide/scale tweens the scripts play on it (still until played).
	static GameObject W(string name, GameObject parent, params Type[] more)
	{
		GameObject go = Go(name, parent, Widget);
		foreach (UITweener t in go.GetComponents<UITweener>()) t.enabled = false;
		foreach (Type t in more) go.AddComponent(t);
		return go;
	}

	static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel l = Add<UILabel>(name, parent, typeof(UILabel));
		l.text = text;
		return l;
	}

	static GameObject Button(string name, GameObject parent, string text, EventDelegate.Callback click)
	{
		GameObject go = W(name, parent, typeof(UIButton), typeof(BoxCollider));
		if (text != null) Label(name + "Label", go, text);
		if (click != null) go.GetComponent<UIButton>().onClick.Add(new EventDelegate(click));
		return go;
	}

	// An On Click or event-trigger entry: the method on its target, given these objects.
	static EventDelegate Call(MonoBehaviour target, string method, params GameObject[] args)
	{
		EventDelegate d = new EventDelegate(target, method);
		for (int i = 0; i < args.Length; i++) d.parameters[i].obj = args[i];
		return d;
	}

	// A button's On Click: a tap on the object calls the target's method with these objects (a button and a collider added where missing).
	static GameObject Click(GameObject go, MonoBehaviour target, string method, params GameObject[] args)
	{
		UIButton b = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
		if (go.GetComponent<Collider>() == null) go.AddComponent<BoxCollider>();
		b.onClick.Add(Call(target, method, args));
		return go;
	}

	static GameObject Prefab(GameObject go) { EngineHost.MakePrefab(go); return go; }

	// Every still-unset UI reference of a script (a GameObject or a widget field) gets its own widget object under the script's object.
	static void Ui(MonoBehaviour c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (f.IsLiteral || f.IsInitOnly || f.GetValue(c) as UnityEngine.Object != null) continue;
			Type t = f.FieldType;
			if (t == typeof(GameObject)) f.SetValue(c, W(f.Name, c.gameObject));
			else if (t.Namespace == null && (typeof(UIWidget).IsAssignableFrom(t) || t == typeof(UIPanel) || t == typeof(UIButton) || t == typeof(UIToggle)
				|| t == typeof(UISlider) || t == typeof(UIInput)))
				f.SetValue(c, W(f.Name, c.gameObject, t).GetComponent(t));
		}
	}

	// Unset references to the game's own scripts: the one such script in the scene, else a dormant (inactive) stand-in,
	// so that no extra manager, room or tree wakes up (most are assigned at run time).
	static void Settle()
	{
		Assembly game = typeof(SplashManager).Assembly;
		foreach (GameObject go in made)
			foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
				if (c != null && c.GetType().Assembly == game)
					foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
					{
						Type t = f.FieldType;
						if (t.Assembly != game || !typeof(MonoBehaviour).IsAssignableFrom(t) || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), true)
							|| f.GetValue(c) as UnityEngine.Object != null) continue;
						UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(t);
						if (all.Length == 1 && !EngineHost.IsPrefab(go)) { f.SetValue(c, all[0]); continue; }
						GameObject d = new GameObject(f.Name);
						d.SetActive(false);
						// a prefab can't hold the scene's room: the player data's stand-in is gone after the scene's first frame, until RoomController.Awake sets it
						if (c is PlayerDataController && f.Name == "rController") UnityEngine.Object.Destroy(d); else d.transform.SetParent(go.transform, false);
						f.SetValue(c, d.AddComponent(t));
					}
		made.Clear();
	}

	static Camera Cam(string name, GameObject parent = null, bool main = true)
	{
		GameObject go = Go(name, parent, typeof(Camera), typeof(UICamera));
		if (main) go.tag = "MainCamera";
		Camera cam = go.GetComponent<Camera>();
		cam.orthographic = true;
		return cam;
	}

	// The game's own pet tree (kept across scenes once started); only one may exist.
	static void Tree()
	{
		if (GameObject.Find("Tree") != null) return;
		GameObject go = Go("Tree", null, typeof(TreeAnimationController), typeof(BoxCollider));
		TreeAnimationController t = go.GetComponent<TreeAnimationController>();
		t.seedlingPrefab = TreePrefab("SeedAnim");
		t.saplingPrefab = TreePrefab("SapAnim");
		t.treelingPrefab = TreePrefab("TreeAnim");
		GameObject bug = Prefab(Go("Bug", null, typeof(BugController), typeof(BoxCollider)));
		t.bug = bug;
	}

	static GameObject TreePrefab(string name)
	{
		GameObject go = Go(name, null, typeof(BoneAnimation), typeof(Animation), typeof(TreeMaker), typeof(BoxCollider));
		go.tag = "Tree";
		return Prefab(go);
	}

	// The player's data (PlayerDataController + SocialController), handed to the fields that instantiate it when it does not exist yet.
	static GameObject PlayerDataPrefab()
	{
		GameObject go = Go("PlayerDataManager", null, typeof(PlayerDataController), typeof(SocialController), typeof(AudioSource));
		PlayerDataController p = go.GetComponent<PlayerDataController>();
		p.m_socController = go.GetComponent<SocialController>();
		string[] names = { "Elm", "Pine", "Magnolia", "Eucalyptus", "Cherry", "Jacaranda", "Balsam", "Japanese Maple", "Dogwood", "Tulip" };
		p.trees = Array.ConvertAll(names, n => new PlayerDataController.Trees { name = n });
		return Prefab(go);
	}

	static GameObject Popup<T>(string name, GameObject parent) where T : MonoBehaviour
	{
		GameObject go = W(name, parent, typeof(T));
		go.GetComponent<UIPanel>().alpha = 0f;
		go.GetComponent<TweenAlpha>().from = 0f;
		// the popup's close button: its Hide
		if (typeof(T).GetMethod("Hide", Type.EmptyTypes) != null) Button("CloseButton", go, null, null).GetComponent<UIButton>().onClick.Add(new EventDelegate(go.GetComponent<T>(), "Hide"));
		Ui(go.GetComponent<T>());
		if (go.GetComponent<T>() is PopupController pc)
		{ pc.button1.onClick.Add(new EventDelegate(pc.OnClick1)); pc.button2.onClick.Add(new EventDelegate(pc.OnClick2)); }
		return go;
	}

	// The achievements and daily-challenges menu (a menu that slides in, seen when open); a challenge's coin reward is challenges[id] (ids 0..181).
	static GameObject Achievements(GameObject parent)
	{
		GameObject go = W("Achievements Menu", parent, typeof(ChallengeController));
		Ui(go.GetComponent<ChallengeController>());
		go.GetComponent<ChallengeController>().challenges = Enumerable.Repeat(50, 182).ToArray();
		PopoutController popout = Add<PopoutController>("ChallengePopout", parent, Widget);
		Ui(popout);
		go.GetComponent<ChallengeController>().popout = popout;
		AchievementMenuController a = go.AddComponent<AchievementMenuController>();
		a.item = Prefab(W("AchievementItem", null, typeof(AchievementItemController)));
		foreach (string n in new[] { "subcatScrollview", "unlockedScrollview", "challengeScrollview", "lockedScrollview", "completeScrollview" })
			typeof(AchievementMenuController).GetField(n).SetValue(a, Go("Grid", Go(n, go, typeof(UIScrollView)), typeof(UIGrid)).transform.parent.GetComponent<UIScrollView>());
		Ui(a);
		// the tabs, and a tap on the challenge popout collects its reward
		Click(a.unlockedBtn.gameObject, a, "ShowUnlocked"); Click(a.lockedBtn.gameObject, a, "ShowLocked"); Click(a.completeBtn.gameObject, a, "ShowComplete");
		Click(popout.gameObject, popout, "GiveReward");
		return go;
	}

	// The shops' catalogues (inspector lists): one plain item of each kind, id 0 the starting one.
	static InventoryItemBase Item(int id, string name, ItemTypes type, SubCat sub, int price)
	{
		return new InventoryItemBase { itemID = id, itemName = name, itemType = type, subCat = sub, price = price, description = name, itemAtlasName = "NewUI",
			itemSpriteName = name, itemIconAtlasName = "NewUI", itemIconSpriteName = name, quantity = 1 };
	}

	static List<InventoryItemBase> Items(ItemTypes type, params string[] names)
	{
		List<InventoryItemBase> l = new List<InventoryItemBase>();
		for (int i = 0; i < names.Length; i++) l.Add(Item(i, names[i], type, SubCat.Breakfast, i == 0 ? 0 : 100 * i));
		return l;
	}

	static void Shops(RoomController r)
	{
		BathShopController b = r.shopBathroom.GetComponent<BathShopController>();
		b.waterSpouts = Items(ItemTypes.WaterSpouts, "Watering Can", "Golden Can");
		b.clippers = Items(ItemTypes.Clippers, "Shears", "Golden Shears", "Silver Shears");
		b.waterSpoutObj = r.WaterSpout; b.clipperObj = r.Pruner;
		b.clipperBackObj = W("PrunerBack", r.Pruner.transform.parent.gameObject, typeof(UIButton), typeof(BoxCollider));
		r.shopLab.GetComponent<PotionShopController>().potions = Items(ItemTypes.Potions, "Sun Potion", "Water Potion", "Food Potion", "Love Potion");
		r.shopGameRoom.GetComponent<BallShopController>().balls = Items(ItemTypes.Balls, "Ball", "Plush");
	}

	// ---- Loader: the splash, the login button, and what is kept for the whole run ----
	static void Loader()
	{
		GameObject z3 = Go("Z3Connector", null, typeof(Z3Manager), typeof(AssetBundleManager), typeof(AdExtras), typeof(TickerData), typeof(Z3PromoManager));
		UnityEngine.Object.DontDestroyOnLoad(z3);
		GameObject music = Go("CoreGameMusic", null, typeof(CoreGameMusic), typeof(AudioSource));
		CoreGameMusic cm = music.GetComponent<CoreGameMusic>();
		cm.coreGameAudio = music.GetComponent<AudioSource>();
		cm.defaultMusic = AudioClip.Create("DefaultMusic", 44100, 1, 44100, false); cm.sunMusic = AudioClip.Create("SunMusic", 44100, 1, 44100, false);
		SwrveSDK.CustomButtonListener = new Z3SwrveButtonListener();
		SwrveSDK.PushNotificationListener = new Z3SwrvePushManager();

		Cam("Main Camera");
		GameObject root = Go("Splash Root", null);
		SplashManager s = Add<SplashManager>("SplashManager", root);
		s.myABM = z3.GetComponent<AssetBundleManager>();
		s.logoScreen = W("LogoScreen", root);
		s.splashScreen = W("SplashScreen", root);
		s.loadingPanel = W("LoadingPanel", root, typeof(LoadingPanelController));
		s.loadingPanel.GetComponent<UIPanel>().alpha = 0f;
		s.downloadProgressBar = Add<UISlider>("DownloadProgressBar", s.loadingPanel);
		LoadingPanelController lp = s.loadingPanel.GetComponent<LoadingPanelController>();
		lp.progress = s.downloadProgressBar;
		lp.loadingText = Label("LoadingText", s.loadingPanel);
		s.m_Z3LoginButton = Button("Z3LoginButton", root, "Play!", s.OnZ3LoginButton);
		Z3Manager z = z3.GetComponent<Z3Manager>();
		z.loginListener = z.autoLoginListener = z.mainMenuListener = s.gameObject;
		// the promo's border and input blocker, hidden until a promo shows
		Z3PromoManager promo = z3.GetComponent<Z3PromoManager>();
		promo.m_border = W("PromoBorder", z3); Label("PromoLabel", promo.m_border, "promo");
		promo.m_collisionBlocker = W("PromoBlocker", z3, typeof(BoxCollider));
		promo.m_border.SetActive(false); promo.m_collisionBlocker.SetActive(false);
		LoaderMore(z3);
	}

	// ---- MyGrove: the grove, the new-plot seed carousel and naming ----
	static void MyGrove()
	{
		GameObject grove = Go("TheGrove", null, typeof(GroveController), typeof(CarouselController));
		grove.transform.localScale = Vector3.one * 2f / Screen.height; // as the room's root, seen by the main camera below
		GroveController g = grove.GetComponent<GroveController>();
		CarouselController car = grove.GetComponent<CarouselController>();
		g.playerDataManager = PlayerDataPrefab();
		Tree();
		Cam("Main Camera", grove).orthographicSize = 1f;
		GameObject ui = Go("UI", null);

		g.treeCam = Cam("TreeCam", null, false); g.fgCam = Cam("FgCam", null, false); g.mgCam = Cam("MgCam", null, false);
		foreach (Camera c in new[] { g.treeCam, g.fgCam, g.mgCam }) c.gameObject.AddComponent<GroveCamController>();
		g.menuCam = Cam("MenuCam", null, false); g.treeMenuCam = Cam("TreeMenuCam", null, false); g.screenShotCam = Cam("ScreenShotCam", null, false);
		g.treeMenuCam.gameObject.SetActive(false);

		g.myGrove = Add<MyForestItemController>("MyGroveData", grove);
		g.myGrove.loadData = true;
		g.HUD = W("HUD", ui, typeof(HudController));
		Ui(g.HUD.GetComponent<HudController>());
		g.sproutShopMenu = W("SproutShopMenu", ui);
		W("SproutShop", g.sproutShopMenu, typeof(SproutShopController));
		g.sproutShopMenu.SetActive(false);
		g.sproutling = W("Sproutling", ui, typeof(GroveSproutlingController), typeof(UIButton), typeof(BoxCollider));
		g.sproutling.GetComponent<BoxCollider>().enabled = false; // on only while its gift is due
		g.seedShop = W("SeedShop", ui, typeof(SeedShopController)); g.seedShop.SetActive(false);
		g.vanityShop = Add<ShopMenuController>("VanityShop", ui, Widget); g.vanityShop.gameObject.SetActive(false);
		g.groveTreeBanner = Add<ForestBannerController>("GroveTreeBanner", ui, Widget);
		g.selectBtn = Prefab(Button("SelectBtn", null, "VISIT", null));
		g.selectBtn.GetComponent<BoxCollider>().size = new Vector3(100, 40, 1);
		Click(g.selectBtn, g, "ShowMessageWith", g.selectBtn);
		g.treelingPrefab = TreePrefab("TreeAnim"); g.saplingPrefab = TreePrefab("SapAnim"); g.seedlingPrefab = TreePrefab("SeedAnim");

		// the seed carousel: the four base species, then the released ones
		GameObject carousel = Go("SeedCarousel", null);
		Func<string, BoneAnimation> seed = n => Add<BoneAnimation>(n, carousel, typeof(BoneAnimation), typeof(TweenPosition), typeof(TweenScale), typeof(BoxCollider));
		g.elmAnim = seed("ElmAnim"); g.pineAnim = seed("PineAnim"); g.magnoliaAnim = seed("MagAnim"); g.eucalyptusAnim = seed("EucalyptusAnim");
		car.Trees = new List<GameObject> { g.elmAnim.gameObject, g.pineAnim.gameObject, g.magnoliaAnim.gameObject, g.eucalyptusAnim.gameObject };
		g.cherryAnim = seed("CherryAnim"); g.jacarandaAnim = seed("JacarandaAnim"); g.balsamAnim = seed("BalsamAnim");
		g.japaneseMapleAnim = seed("JapaneseMapleAnim"); g.dogwoodAnim = seed("DogwoodAnim"); g.tulipAnim = seed("TulipAnim");
		car.cherry = g.cherryAnim.gameObject; car.jacaranda = g.jacarandaAnim.gameObject; car.balsam = g.balsamAnim.gameObject;
		car.japaneseMaple = g.japaneseMapleAnim.gameObject; car.dogwood = g.dogwoodAnim.gameObject; car.tulip = g.tulipAnim.gameObject;
		car.treeName = Label("SeedTypeName", carousel); car.treeDescription = Label("SeedTypeDescription", carousel);

		// naming the seed: the input, its label and the plant button
		g.nameSeedMenu = W("NameSeedMenu", ui);
		g.seedInput = Add<UIInput>("NameInput", g.nameSeedMenu, typeof(BoxCollider));
		g.seedName = Label("NameLabel", g.seedInput.gameObject);
		g.seedInput.label = g.seedName;
		GameObject plant = Button("PlantButton", g.nameSeedMenu, "Plant!", null);
		Click(plant, g, "ShowForestCampaigns", g.seedName.gameObject, plant.transform.Find("PlantButtonLabel").gameObject);
		g.selectPlot = Button("SelectPlot", ui, null, g.ShowSeedSelect);
		Ui(g); Ui(car);
		g.groveTreeInfoMenu.SetActive(false); g.messageObj.SetActive(false);

		Popup<QuitPopupController>("QuitPopup", ui);
		Achievements(ui);
		Popup<DailyRewardController>("DailyRewardPopup", ui);
		Popup<PopupController>("Popup", ui);
		Popup<PushPayloadPopupController>("PushPayloadPopup", ui);
		Popup<IAMRewardPopupController>("IAMRewardPopup", ui);
		Go("GameConfigData", null, typeof(GetGameConfigData));
		Go("ForestParser", null, typeof(ParserForests));
		MyGroveMore(g, ui);
	}

	// ---- ForestSelect: the birth certificate, then the seedling is made ----
	static void ForestSelect()
	{
		GameObject root = Go("ForestSelectRoot", null);
		SeedPlantingController s = Add<SeedPlantingController>("SeedPlanting", root);
		s.playerDataManager = PlayerDataPrefab();
		Tree();
		Cam("Main Camera");
		s.birthCertificate = W("BirthCertificate", root);
		s.nameLabel = Label("BirthCertificateName", s.birthCertificate);
		s.treeInfo = Label("BirthCertificateInfo", s.birthCertificate);
		s.bcTreeDescription = Label("BirthCertificateDescription", s.birthCertificate);
		s.birthCertificateNextBtn = Button("BirthCertificateNext", s.birthCertificate, "Next", s.MakeSeedling);
		s.birdMessageNextBtn = Button("BirdMessageNext", root, "Next", s.HideBirdMessage);
		Ui(s);
		Popup<QuitPopupController>("QuitPopup", root);
		GameObject list = W("ForestList", root, typeof(ForestListController), typeof(ParserForests));
		Ui(list.GetComponent<ForestListController>());
		ForestSelectMore(s, root);
	}

	// ---- CoreGame: the room ----
	static void CoreGame()
	{
		GameObject root = Go("UI Root", null, typeof(RoomController), typeof(UIPanel));
		// scaled as NGUI's UIRoot under a camera of orthographic size 1: a widget at UI pixel (x, y) is at screen point (width / 2 + x, height / 2 + y)
		root.transform.localScale = Vector3.one * 2f / Screen.height;
		RoomController r = root.GetComponent<RoomController>();
		r.playerDataManager = PlayerDataPrefab();
		Tree();
		Cam("Main Camera", root).orthographicSize = 1f;
		string[] rooms = { "Bedroom", "Bathroom", "Kitchen", "GameRoom", "Lab", "Hall" };
		r.roomList = Array.ConvertAll(rooms, n => new RoomsObj { name = n, roomObj = W(n == "GameRoom" ? "GameRoom" : n, root), roomTitle = Label(n + "Title", root, n) });
		foreach (RoomsObj o in r.roomList) o.roomObj.SetActive(false);

		r.coinVisLabel = Label("CoinLabel", W("CoinVis", root));
		r.coinVis = r.coinVisLabel.transform.parent.gameObject;
		GameObject hud = W("HUD", root, typeof(HudController));
		HudController h = hud.GetComponent<HudController>();
		h.coins = r.coinVisLabel;
		Ui(h);
		r.achievementMenu = Achievements(root);
		// the can and the shears are the Bathroom's
		r.WaterSpout = W("WaterSpout", r.roomList[1].roomObj, typeof(ToolController), typeof(UIButton), typeof(BoxCollider));
		r.Pruner = W("Pruner", r.roomList[1].roomObj, typeof(ToolController), typeof(UIButton), typeof(BoxCollider));
		r.shopBedroom = Popup<ShopMenuController>("Shop Bedroom", root);
		r.vanityShop = r.shopBedroom.GetComponent<ShopMenuController>();
		r.vanityShop.table = W("table", r.shopBedroom, typeof(UITable));
		r.shopBathroom = Popup<BathShopController>("Shop Bathroom", root);
		r.shopLab = Popup<PotionShopController>("Shop Lab", root);
		r.shopKitchen = Popup<KitchenShopController>("Shop Kitchen", root);
		r.shopGameRoom = Popup<BallShopController>("Shop Gameroom", root);
		Shops(r);
		r.miniGameMenu = W("MiniGame Menu", root);
		r.miniGameLauncher = W("MiniGame Launcher", root);
		r.z3Menu = W("GARNEBEX Network Menu", root);
		r.iapMenu = Popup<CoinPurchaseController>("CoinPurchaseInfo", root);
		Popup<TreeInfoController>("TreeInfo", root);
		// the menus LoadMenuScreen slides in are not faded out
		foreach (string n in new[] { "Shop Bedroom", "Shop Bathroom", "Shop Lab", "Shop Kitchen", "Shop Gameroom", "CoinPurchaseInfo", "TreeInfo" })
			root.transform.Find(n).GetComponent<UIPanel>().alpha = 1f;
		r.myForestScroller = W("Forest Menu", root, typeof(MyForestController), typeof(SetLayer));
		r.myForestScroller.GetComponent<SetLayer>().layerToSet = 12; // the layer the forest menu's objects are moved to
		r.new_WateringCan = r.WaterSpout;
		foreach (string n in new[] { "Wall", "RightWall", "LeftWall", "TopWall" }) Go(n, r.roomList[3].roomObj, typeof(BoxCollider));
		foreach (string n in new[] { "GoldVFX", "GoldCount", "LoveMeter", "ForestSlot1", "ForestSlot2" }) W(n, root);
		W("BlueMeter", W("LevelStarMeter", root));
		W("LoadingPanel", root);
		// the food and potion hints are set only at run time, by the tutorial's steps (ItemScroller): the scene holds none, so the loader's placeholder is gone after the first frame
		UnityEngine.Object.Destroy(r.triggerFoodGhost = new GameObject("triggerFoodGhost"));
		UnityEngine.Object.Destroy(r.triggerPotionGhost = new GameObject("triggerPotionGhost"));
		Ui(r);

		foreach (string n in new[] { "Popup", "PopupMessage", "BugPopup" }) Popup<PopupController>(n, root);
		Popup<QuitPopupController>("QuitPopup", root);
		HowToPlayPopupController hp = Popup<HowToPlayPopupController>("HowToPlayPopup", root).GetComponent<HowToPlayPopupController>();
		Click(W("OkButton", hp.image_Startup), hp, "HideAndShowBathroom");
		Popup<HowToPlayPopupController>("UpgradePopup", root);
		LevelPopupController lp = Popup<LevelPopupController>("LevelPopup", root).GetComponent<LevelPopupController>();
		lp.campaignBanner.AddComponent<ForestBannerController>(); Click(lp.okButton, lp, "Hide");
		Popup<PlantingPopupController>("PlantingPopup1", root);
		r.cameraSPController = Popup<SharePhotoPopupController>("SharePhotoPopup", root).GetComponent<SharePhotoPopupController>();
		r.plantingSPController = Popup<SharePhotoPopupController>("PlantingSharePopup", root).GetComponent<SharePhotoPopupController>();
		Popup<EnergyPopupController>("EnergyPopup", root);
		Go("IAP", root, typeof(IAPProcessor));
		Popup<AchievementPopupController>("AchievementPopup", root);
		for (int i = 1; i <= 3; i++) Popup<TreePlantedMsgPopupController>("TreePlantedMessage" + i, root);
		Popup<PushPayloadPopupController>("PushPayloadPopup", root);
		Popup<IAMRewardPopupController>("IAMRewardPopup", root);
		Go("MicManager", root, typeof(MicController), typeof(AudioSource));
		CoreGameCare(r, root);
		CoreGameMenus(r, root);
		CoreGameCloset(r, root);
	}

	// ---- UIScene: the minigame HUD, pause and results (loaded with every minigame) ----
	static void UIScene()
	{
		GameObject root = Go("UIRoot (Minigame)", null);
		Cam("Camera", root, false);
		MinigameUIController m = Add<MinigameUIController>("MinigameUI", root);
		m.HUD_NotificationCoinTemplate = W("HUD_NotificationCoinTemplate", m.gameObject);
		W("CoinSprite", m.HUD_NotificationCoinTemplate);
		m.Fade = Add<WidgetFade>("Fade", m.gameObject, Widget);
		m.Results_CoinsLabel = Add<UILabel>("Results_CoinsLabel", m.gameObject, typeof(CoinsCounter));
		Ui(m);
		UISceneLayout(m, root);
		UISceneWaterMeterPanel(m, root);
	}
}
