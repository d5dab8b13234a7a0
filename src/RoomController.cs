/*
 * Runs the main tree-care scene. In Awake it links the tree and player-data objects and restores
 * sun charging after a relaunch. Rooms in roomList are changed by sliding the outgoing and
 * incoming room objects sideways by the screen width. Menus open one at a time through
 * LoadMenuScreen and unLoadMenuScreen, which share currentMenu, the shadow matte and the Android
 * back delegate. A tutorial step stored under FirstTimeStep decides which buttons and arrows are
 * live, and step 9 unlocks everything through AllInstructionsFinished. At startup the class also
 * downloads data files into persistentDataPath or falls back to bundled copies, grants pushed
 * rewards, and starts minigames by spending a ticket or sun energy before loading their scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class RoomController : MonoBehaviour {

	/// <summary>
	/// Coin display that the shop and coin-purchase branches of LoadMenuScreen activate and tween
	/// in; unLoadMenuScreen resets its tween and hides it again.
	/// </summary>
	public GameObject coinVis;
	public UILabel coinVisLabel;
	public GameObject SettingDropdown;
	public GameObject playerDataManager;
	public GameObject shopBathroom;
	public GameObject shopLab;
	public GameObject shopBedroom;
	public GameObject shopGameRoom;
	public GameObject shopKitchen;
	public GameObject miniGameLauncher;
	public GameObject achievementMenu;
	public GameObject z3Menu;
	public UILabel roomTitle;
	/// <summary>
	/// Room navigation order. currentRoomNumber indexes this array and wraps at both ends. Each
	/// entry's name is matched against "Kitchen", "Lab", "Bathroom" and "Hall" in ProcessRoomExit
	/// and by LoadRoomByName, and its roomTitle is used by the title flash.
	/// </summary>
	public RoomsObj[] roomList;
	public UIButton forestButton1;
	public UIButton forestButton2;
	public GameObject sun;
	public GameObject iapMenu;
	public GameObject tutorialMenu;
	public GameObject miniGameMenu;
	public GameObject shopCam;
	public GameObject infoCam;
	public GameObject ballController;
	public GameObject shadowMatte;
	public GameObject popupShadow;
	public GameObject sunshine;
	public GameObject consumeBoxFood;
	public GameObject consumeBoxPotion;
	/// <summary>
	/// These shear and shop widgets are not used directly here; Awake passes them to the tree
	/// controller.
	/// </summary>
	public UIButton sheers;
	public UIButton shop;
	public UISprite sheers2;
	public UIButton sheerCatIcon;
	public UISprite sheerIcon;
	/// <summary>
	/// Room arrows. The tutorial hides or pulses them at specific steps, and EnableArrows or
	/// AllInstructionsFinished brings both back.
	/// </summary>
	public GameObject next;
	public GameObject prev;
	public UIToggle muteUIToggle;
	public GameObject FoodItem;
	public GameObject PotionItem;
	public GameObject WaterSpout;
	public GameObject Pruner;
	public ShopMenuController vanityShop;
	public GameObject myForestScroller;
	public GameObject tickerGO;
	public UILabel playBtnLabel;
	public Camera screenShotCam;
	public GameObject BGPanel;
	public GameObject photoProps;
	public UISprite flashSprite;
	public UILabel photoTreeName;



    /// <summary>
    /// Widgets the tutorial locks, pulses or hides step by step. AllInstructionsFinished re-enables
    /// all of them once FirstTimeStep reaches 9.
    /// </summary>
    public UIButton[] new_ToolsAndShears;
    public GameObject new_WateringCan;
    public GameObject new_WateringCanGhost;
    public GameObject new_FoodShop;
    /// <summary>
    /// Tutorial hint objects. The delayed ghost coroutines set these to null after their one check,
    /// so later closings of the kitchen or lab shop no longer schedule them.
    /// </summary>
    public GameObject triggerFoodGhost;
    public GameObject triggerPotionGhost;
    public UIButton new_ClothesShop;
    public UIButton[] new_GameRoomButton;
    public GameObject[] new_GameRoomObject;
    public GameObject new_Joystick;
    public GameObject new_PotionsShop;
    public UIButton[] new_GroveObject;
    public GameObject new_GroveCamera;
    public GameObject[] new_btnShare;
    public GameObject[] new_HUDmeterButton;
    public UIButton new_SettingsButton;
    public GameObject m_promoBorder;
    public GameObject m_promoCollisionBlocker;

	/// <summary>
	/// Gates NextRoom, PrevRoom and their NoFX variants. LoadRoom and LoadRoomByName do not check
	/// it.
	/// </summary>
	public bool canChangeRooms = true;

	//background switching
	public UI2DSprite background;
	/// <summary>
	/// Fallback backgrounds, used by Awake when the matching sprite on pManager.myABM is null.
	/// </summary>
	public Sprite elmBg;
	public Sprite pineBg;
	public Sprite magnoliaBg;
	public Sprite eucalyptusBg;
	public Sprite cherryBg;
	public Sprite balsamBg;
	public Sprite jacarandaBg;
	public Sprite japaneseMapleBg;
	public Sprite dogwoodBg;
	public Sprite tulipBg;

	private int count;
	private GameObject pool;
	private PlayerDataController pManager;
	private TreeAnimationController tController;
	/// <summary>
	/// Index into roomList for the room on screen. It is read from pManager in Start, and
	/// SetRoomSwap writes it back after each change.
	/// </summary>
	private int currentRoomNumber;
	/// <summary>
	/// Mirrors whether SettingDropdown is active, so SetRoomSwap knows to close it.
	/// </summary>
	private bool settingDropdownOn;
	/// <summary>
	/// The single open menu, or null. The swipe check in Update only acts while this is null, and
	/// the Z3 network menu is never stored here.
	/// </summary>
	private GameObject currentMenu;
	/// <summary>
	/// currentRoomObj is the room shown now; newRoomObj is the room being slid in during
	/// SetRoomSwap, which becomes current immediately.
	/// </summary>
	private GameObject currentRoomObj;
	private GameObject newRoomObj;
	/// <summary>
	/// Scene name built as "Minigame" plus the minigame object's name when its launcher opens;
	/// PlayMiniGame loads this scene.
	/// </summary>
	private string minigameSceneName;
	/// <summary>
	/// True while the sun is charging. Only Charge toggles it, and Update uses it to add a bonus
	/// every 6 seconds.
	/// </summary>
	private bool charging;
	private float sunChargeTimer;
	/// <summary>
	/// Set to "HUD" or "POPUP" from coinMenuFromHud whenever the coin purchase menu opens.
	/// </summary>
	private string sendMethod;
	private Z3Manager m_Z3Manager;
	private Z3PromoManager m_promoManager;

	/// <summary>
	/// Set by TestInternetAndDoStuff before it starts any download coroutine, so each download
	/// reads the result of the ping.
	/// </summary>
	bool isInternetConnected;

	[Header("Time Boosts")]
	public UILabel timeBoostsOutsideLabel;
	public GameObject timeBoostsVideoBtn;
	public UILabel timeBoostsCountLabel;
	public GameObject timeBoostsCheckmark;

	private bool m_isIAPPending;
	private string m_pendingIAP;

	/// <summary>
	/// Starts true. LoadMiniGame and LoadMiniGameByName clear it while a minigame launcher is open.
	/// Moving from the launcher back to the MiniGame Menu sets it again, and the tutorial step 5/6
	/// handling only runs while it is true.
	/// </summary>
	private bool passGameStep = true;

	/// <summary>
	/// Starts true so no room change can begin before Start finishes, where it is cleared. Every
	/// room swap sets it again, and TweenComplete or TweenCompleteNoHide clears it, so only one
	/// slide runs at a time.
	/// </summary>
	public bool tweening = true;

	/// <summary>
	/// Chosen by CoinMenuFromHud or CoinMenuFromPopup before the coin purchase menu opens, and
	/// turned into sendMethod there.
	/// </summary>
	private bool coinMenuFromHud = true;

	/// <summary>
	/// Screen position and time of the last mouse-down, used by Update to measure the swipe speed
	/// on release.
	/// </summary>
	Vector3 pressPos;
	float swipeTime;

	/// <summary>
	/// Armed on each mouse-down. The NoFX room changes disarm it, so one press can trigger at most
	/// one swipe.
	/// </summary>
	bool swipeReady = true;

	private CoreGameMusic m_coreGameMusic;

	/// <summary>
	/// Ad-view counters kept in sync with the CryptoPlayerPrefs keys of the same names. Start loads
	/// them, and OnAdFinished increments the time-token one.
	/// </summary>
	public static int adswatched_timetoken;
	public static int adswatched_potion;
	public static int adswatched_minigame;

	/// <summary>
	/// Each downloadable data file has a remote URL and the name of a bundled Resources text asset.
	/// The bundled copy is used when offline or when the download fails. Either copy is written to
	/// the matching LocalPath below.
	/// </summary>
	private string treeFactsURL = "https://s3.amazonaws.com/bundle.example/treeFacts.xml";
	private string treeFactsOffline = "treeFactsOffline";
	private string treeFactsSpanishURL = "https://s3.amazonaws.com/bundle.example/treeFactsSpanish.xml";
	private string treeFactsSpanishOffline = "treeFactsSpanishOffline";
	private string treeFactsPortugueseURL = "https://s3.amazonaws.com/bundle.example/treeFactsPortuguese.xml";
	private string treeFactsPortugueseOffline = "treeFactsPortugueseOffline";
	private string minigameValuesURL = "http://web.example/Files/XML/minigameValues.xml";
	private string minigameValuesOffline = "minigameValuesOffline";
	private string quizDataURL = "https://s3.amazonaws.com/bundle.example/quizData.csv";
	private string quizDataOffline = "quizDataOffline";
	private string quizDataSpanishURL = "https://s3.amazonaws.com/bundle.example/quizDataSpanish.csv";
	private string quizDataSpanishOffline = "quizDataSpanishOffline";
	private string quizDataPortugueseURL = "https://s3.amazonaws.com/bundle.example/quizDataPortuguese.csv";
	private string quizDataPortugueseOffline = "quizDataPortugueseOffline";
	private string tsTweetsURL = "http://web.example/Files/XML/tsTweets.xml";
	private string tsTweetsOffline = "tsTweetsOffline";

	/// <summary>
	/// Destination files under persistentDataPath, filled in by Awake. They are static so other
	/// scripts can read them without a reference to this component.
	/// </summary>
	public static string treeFactsLocalPath;
	public static string treeFactsSpanishLocalPath;
	public static string treeFactsPortugueseLocalPath;
	public static string minigameValuesLocalPath;
	public static string quizDataLocalPath;
	public static string quizDataSpanishLocalPath;
	public static string quizDataPortugueseLocalPath;
	public static string tsTweetsLocalPath;

	public SharePhotoPopupController cameraSPController;
	public SharePhotoPopupController plantingSPController;
	/// <summary>
	/// One ambient effect entry per tree type. Start disables all of them and re-enables the first
	/// one whose tType matches the current tree.
	/// </summary>
	public List<RoomAmbientVFX> ambientVfxList;

	/// <summary>
	/// Runs before Start. It must set the local paths and find PlayerDataManager, Tree, Z3Connector
	/// and CoreGameMusic by name; Start and the download coroutines depend on all of them.
	/// </summary>
	void Awake(){
		treeFactsLocalPath = (Application.persistentDataPath + "/treeFacts.xml");
		treeFactsSpanishLocalPath = (Application.persistentDataPath + "/treeFactsSpanish.xml");
		treeFactsPortugueseLocalPath = (Application.persistentDataPath + "/treeFactsPortuguese.xml");
		minigameValuesLocalPath = (Application.persistentDataPath + "/minigameValues.xml");
		tsTweetsLocalPath = (Application.persistentDataPath + "/tsTweets.xml");
		quizDataLocalPath = (Application.persistentDataPath + "/quizData.csv");
		quizDataSpanishLocalPath = (Application.persistentDataPath + "/quizDataSpanish.csv");
		quizDataPortugueseLocalPath = (Application.persistentDataPath + "/quizDataPortuguese.csv");

		//Might have already loaded player data manager prefab earlier in LoadingScreen scene
		if (!GameObject.Find("PlayerDataManager")) {
			GameObject pObj = Instantiate(playerDataManager, Vector3.zero, Quaternion.identity) as GameObject;
			pObj.name = "PlayerDataManager";
			this.transform.parent = pObj.transform;
		}
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		pManager.rController = this;
		// Requires a scene object named "Tree" with a TreeAnimationController and a BoxCollider.
		// The collider is turned on here, then switched off and on as menus open and close.
		tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
		tController.GetComponent<BoxCollider>().enabled = true;
		tController.rooms = this.GetComponent<RoomController>();
		tController.inGame = true;
		tController.ball = ballController;
		tController.sunshine = sunshine;
		tController.consumeBoxFood = consumeBoxFood;
		tController.consumeBoxPotion = consumeBoxPotion;
		tController.sheers = this.sheers;
		tController.sheers2 = this.sheers2;
		tController.sheerCatIcon = this.sheerCatIcon;
		tController.sheerIcon = this.sheerIcon;
		tController.shop = this.shop;
		// The tree is handed the HUD objects it drives, then told which growth phase to display
		// from the saved data.
		tController.SetTreePhase(pManager.GetTreePhase());


		//getting and setting the correct background
		if ( pManager.GetTreeType() == TreeType.Pine){
			if(pManager.myABM.bg_pine != null){ 
				this.background.sprite2D = pManager.myABM.bg_pine;
			}
			else{
				this.background.sprite2D = pineBg;
			}
		}		
		else if (pManager.GetTreeType() == TreeType.Magnolia){
			if(pManager.myABM.bg_magnolia != null){
				this.background.sprite2D = pManager.myABM.bg_magnolia;
			}
			else{
				this.background.sprite2D = magnoliaBg;
			}
		}		
		else if (pManager.GetTreeType() == TreeType.Eucalyptus){
			if(pManager.myABM.bg_eucalyptus != null){
				this.background.sprite2D = pManager.myABM.bg_eucalyptus;
			}
			else{
				this.background.sprite2D = eucalyptusBg;
			}
		}		
		else if (pManager.GetTreeType() == TreeType.Cherry){
			if(pManager.myABM.bg_cherry != null){
				this.background.sprite2D = pManager.myABM.bg_cherry;
			}
			else{
				this.background.sprite2D = cherryBg;
			}
		}		
		else if (pManager.GetTreeType() == TreeType.Balsam){
			if(pManager.myABM.bg_balsam != null){
				this.background.sprite2D = pManager.myABM.bg_balsam;
			}
			else{
				this.background.sprite2D = balsamBg;
			}
		}		
		else if (pManager.GetTreeType() == TreeType.Jacaranda){
			if(pManager.myABM.bg_jacaranda != null){ 
				this.background.sprite2D = pManager.myABM.bg_jacaranda;
			}
			else{
				this.background.sprite2D = jacarandaBg;
			}
		}		
		else if (pManager.GetTreeType() == TreeType.JapaneseMaple){
			if(pManager.myABM.bg_japaneseMaple != null){ 
				this.background.sprite2D = pManager.myABM.bg_japaneseMaple;
			}
			else{
				this.background.sprite2D = japaneseMapleBg;
			}
		}		
		else if (pManager.GetTreeType() == TreeType.Dogwood){
			if(pManager.myABM.bg_dogwood != null){ 
				this.background.sprite2D = pManager.myABM.bg_dogwood;
			}
			else{
				this.background.sprite2D = dogwoodBg;
			}
		}		
		else if (pManager.GetTreeType() == TreeType.Tulip){
			if(pManager.myABM.bg_tulip != null){ 
				this.background.sprite2D = pManager.myABM.bg_tulip;
			}
			else{
				this.background.sprite2D = tulipBg;
			}
		}		

		//getting charge time if returning from background
		if (CryptoPlayerPrefs.HasKey("TimeOnExitSun")&&CryptoPlayerPrefs.GetString("Charging")=="True"){
			if(!IsCharging()){
				Charge(sun);
				pManager.SetCurrentRoom(2); //set to sun room
			}
			// The stamp was written with DateTime.Now.ToString() and is read back with
			// DateTime.Parse, both using the current culture's format.
			var tFixUp = DateTime.Now.Subtract(DateTime.Parse(CryptoPlayerPrefs.GetString("TimeOnExitSun")));
			pManager.SetSunLevel(pManager.GetSunLevel() + Mathf.Abs((float)tFixUp.TotalMinutes * pManager.sunChargeRate));
			print("SUNCHARGE increased sun by " + Mathf.Abs((float)tFixUp.TotalMinutes * pManager.sunChargeRate) + " for " + tFixUp.TotalMinutes + " minutes.");
			// Resetting the bonus timer and re-stamping the time stops OnApplicationPause or a
			// later launch from crediting the same interval twice.
			sunChargeTimer = 0f;
			CryptoPlayerPrefs.SetString("TimeOnExitSun", DateTime.Now.ToString());
		}

		//trying to check net connection
		StartCoroutine(TestInternetAndDoStuff());
		AudioListener.volume = 1f;
		Debug.Log("Ending loading resources");


		// Both managers must live on an object named Z3Connector. Registering this object as the
		// menu and login listener directs their callbacks here.
		m_promoManager = GameObject.Find ("Z3Connector").GetComponent<Z3PromoManager> ();
		m_Z3Manager = GameObject.Find ("Z3Connector").GetComponent<Z3Manager> ();
		m_Z3Manager.mainMenuListener = this.gameObject;
		m_Z3Manager.loginListener = this.gameObject;
		m_Z3Manager.autoLoginListener = this.gameObject;
		m_coreGameMusic = GameObject.Find ("CoreGameMusic").GetComponent<CoreGameMusic> ();

		// Effect flags replayed when the MiniGame Menu closes: 0 plays level up, 1 plays coin
		// collect, 2 plays the love meter increase. Awake reallocates the array every time, so
		// flags set before this scene loads are lost. Start sets index 2 after a minigame.
		playVFX = new bool[3];
		for (int i = 0; i < 3; i++)
			playVFX [i] = false;
	}

	public void SetTreePosition(){
		tController.SetTreePosition();
	}

	public void EnableArrows() {
		next.SetActive(true);
		prev.SetActive(true);
	}

	/// <summary>
	/// On pause, the charging state is saved, plus a time stamp if charging. On resume with that
	/// state saved, charging is restarted if it was off, and the time away is credited at
	/// sunChargeRate per minute. For example, 10 minutes at a rate of 2 adds 20.
	/// </summary>
	void OnApplicationPause(bool paused){
		if(paused) {
			if (IsCharging()){
				CryptoPlayerPrefs.SetString("Charging", "True");
				CryptoPlayerPrefs.SetString("TimeOnExitSun", DateTime.Now.ToString());
			}
			else{
				CryptoPlayerPrefs.SetString("Charging", "False");
			}
		}
		else if(!paused && CryptoPlayerPrefs.HasKey("TimeOnExitSun")&&CryptoPlayerPrefs.GetString("Charging")=="True"){
			if(!IsCharging()){
				Charge(sun);
				tController.StartCharging();
			}
			// Formatting now and parsing it back drops the sub-second part, so both sides of the
			// subtraction have the same precision as the stored stamp.
			var tCurDate = DateTime.Now.ToString();
			var tFixUp = DateTime.Parse(tCurDate).Subtract(DateTime.Parse(CryptoPlayerPrefs.GetString("TimeOnExitSun")));
			print(DateTime.Parse(tCurDate).TimeOfDay + " - " + DateTime.Parse(CryptoPlayerPrefs.GetString("TimeOnExitSun")).TimeOfDay);
			pManager.SetSunLevel(pManager.GetSunLevel() + Mathf.Abs((float)tFixUp.TotalMinutes * pManager.sunChargeRate));
			print("SUNCHARGE increased sun by " + Mathf.Abs((float)tFixUp.TotalMinutes * pManager.sunChargeRate) + " for " + tFixUp.TotalMinutes + " minutes.");
			// Zeroing the timer and re-stamping prevent Awake from crediting the same span again
			// on the next launch.
			sunChargeTimer = 0f;
			CryptoPlayerPrefs.SetString("TimeOnExitSun", DateTime.Now.ToString());
		}
	}
	/// <summary>
	/// Quitting writes the dated stamp that Awake later parses on the next launch.
	/// </summary>
	void OnApplicationQuit(){
		// The stamp is written even when not charging; Awake only uses it when Charging is also
		// "True".
		CryptoPlayerPrefs.SetString("TimeOnExitSun", DateTime.Now.ToString());
		if (IsCharging()){
			CryptoPlayerPrefs.SetString("Charging", "True");
		}
		else{
			CryptoPlayerPrefs.SetString("Charging", "False");
		}
	}

    /// <summary>
    /// Instruction images for each minigame. The launcher shows the one named "Img_" plus the
    /// minigame name and hides all the rest.
    /// </summary>
    public GameObject[] minigameInstructionImg;
	/// <summary>
	/// Counts minigame launches through LoadMiniGame but stops at 3. Its only use is to show the
	/// time-boost tutorial on the third launch.
	/// </summary>
	public static int timesMinigamePlayed;

	/// <summary>
	/// Finishes scene setup after Awake. It restores the room, runs first-play and tutorial gating,
	/// applies minigame rewards on return, merges pending coins, sends analytics, grants pushed
	/// rewards and picks the ambient effect.
	/// </summary>
	void Start () {
		Physics.gravity = PlayerDataController.superOriginalGravity;
		Application.targetFrameRate = 60;

		pManager.coinLabel = coinVisLabel;
		// A player with no saved name gets fresh tree data, and the tree object is destroyed.
		// SeedPlanting is marked and the player is sent to the MyGrove scene. UI Root is moved
		// under PlayerDataManager's parent before the tree is destroyed.
		if (pManager.GetName() == String.Empty) {
			pManager.NewTreeData();
			GameObject.Find("UI Root").transform.parent = pManager.transform.parent;
			CryptoPlayerPrefs.SetInt("bugCount",0);
			Destroy(pManager.tController.gameObject);
			CryptoPlayerPrefs.SetString("SeedPlanting","True");
			pManager.NewTreeData();                        
			pManager.SaveTreeData();
			GameObject.Find("UI Root").transform.parent = pManager.transform.parent;
			pManager.tController.inGame = false;
			CryptoPlayerPrefs.SetInt("bugCount",0);
			pManager.tController.RemoveAllBugs();
			Destroy(pManager.tController.gameObject);
			Application.LoadLevel ("MyGrove");
		}

		// Restores the saved room and plays its slide-in tween.
		currentRoomNumber = pManager.GetCurrentRoom();
		currentRoomObj = roomList[currentRoomNumber].roomObj;
		currentRoomObj.SetActive(true);
		currentRoomObj.GetComponent<TweenPosition>().PlayForward();
		muteUIToggle.value = pManager.isAudioOn;
		SetCorrectAudio();


		// A seedling cannot use the shears category: its button is disabled and its icon is dimmed
		// to 25% grey. Older trees prime the bathroom shop instead.
		if(pManager.GetTreePhase()==TreePhase.Seedling){
			sheerCatIcon.isEnabled = false;
			sheerIcon.color = new Color(0.25f,0.25f,0.25f,1f);
		}
		else{
			shopBathroom.GetComponent<BathShopController>().SetStartup();
		}
		// Creates the launch counter on first run, so later GetInt calls read a stored value.
		if (!CryptoPlayerPrefs.HasKey("timesMinigamePlayed")) {
			timesMinigamePlayed = 0;
			CryptoPlayerPrefs.SetInt("timesMinigamePlayed", 0);
		} else {
			timesMinigamePlayed = CryptoPlayerPrefs.GetInt("timesMinigamePlayed");
		}

		pManager.lastPassiveAdCheckpoint = DateTime.Now;
		timeBoostsVideoBtn.SetActive(false);

		passGameStep = true;

		EnableArrows();
		new_WateringCanGhost.SetActive(false);

		#region "ADDING ADSWATCHED"
		// Creates each ad counter at 0 if missing, so the analytics update and the static fields
		// below read defined values.
		if (!CryptoPlayerPrefs.HasKey("adswatched_timetoken")) {
			CryptoPlayerPrefs.SetInt("adswatched_timetoken", 0);
		}
		if (!CryptoPlayerPrefs.HasKey("adswatched_potion")) {
			CryptoPlayerPrefs.SetInt("adswatched_potion", 0);
		}
		if (!CryptoPlayerPrefs.HasKey("adswatched_minigame")) {
			CryptoPlayerPrefs.SetInt("adswatched_minigame", 0);
		}
		#endregion

		#region "FTUE"
		// First run only: grants 500 starting coins and queues the how-to popup. It then disables
		// swiping, sets tutorial step 0 and pulses the watering can, while tools, HUD meters,
		// settings and both arrows are locked.
		if (!CryptoPlayerPrefs.HasKey("FirstPlay")) {

			CryptoPlayerPrefs.SetString("FirstPlay", "False");

			pManager.AddCoins(500);
			pManager.AddToPopupsQueue(() => {
				GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowStartup();
			});

			PlayerDataController.swipeEnabled = false;

			//tutorial instructions
			CryptoPlayerPrefs.SetInt("FirstTimeStep",0);
			new_WateringCan.GetComponent<TweenScale>().enabled = true;

			foreach (UIButton obj in new_ToolsAndShears)
				obj.isEnabled = false;

			foreach (GameObject obj in new_HUDmeterButton)
				obj.SetActive(false);
			new_SettingsButton.enabled = false;

			prev.SetActive(false);
			next.SetActive(false);

		}
		else
		{
			//Players without a tutorial step skip the tutorial
			if (!CryptoPlayerPrefs.HasKey("FirstTimeStep"))
			{
				AllInstructionsFinished();
			}

			//Show a tutorial for first upgrade to second phase if they've never played it before
			if (!CryptoPlayerPrefs.HasKey("FirstSaplingPlay") && pManager.GetTreePhase() == TreePhase.Sapling) {
				CryptoPlayerPrefs.SetString("FirstSaplingPlay", "False");
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("UpgradePopup").GetComponent<HowToPlayPopupController>().Show(2f);
				});
				pManager.PlayAudio(pManager.sfx_achievement);
			}
		}

		//Tutorial already completed, enable the full game.
		if (CryptoPlayerPrefs.GetInt("FirstTimeStep") == 9) 
		{
			AllInstructionsFinished();
		}
		#endregion
		GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>().PlayBGMusic();

		// The tree gets the vanity shop's clothing lists before CheckVanityEquips, so it can
		// resolve the items it has equipped.
		tController.bodyWears = vanityShop.shirts;
		tController.faceWears = vanityShop.eyewear;
		tController.headWears = vanityShop.hats;
		tController.neckWears = vanityShop.neckwear;
		tController.frontWears = vanityShop.frontwear;
		tController.backWears = vanityShop.backwear;
		tController.CheckVanityEquips();

		// The loading panel is dismissed here only when the tree reports it has finished loading.
		if(tController.treeLoaded) {
			UnloadLoader();
		}

		// Returning from a minigame: the flag is cleared, miniGameReward is added to the love
		// level, and the love effect is flagged. Any challenge named for the minigame is then
		// checked against its score.
		if(pManager.inMiniGame) {
			pManager.inMiniGame =  false;
			pManager.SetLoveLevel(pManager.GetLoveLevel()+pManager.miniGameReward);
			playVFX[2] = true;
			SetTreePosition();
			EnableArrows();
			GameObject.Find("LoadingPanel").GetComponent<UIPanel>().alpha = 0;

			if (pManager.ChallengeMinigameName != null){
				ChallengeController challengeController = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
				StartCoroutine(challengeController.CheckMinigameChallenge(pManager.ChallengeMinigameName, pManager.ChallengeMinigameScore));
			}

			#region "FTUE"
			// At tutorial step 5 or 6 the step is pinned to 6, the game room and HUD are locked,
			// and the next arrow pulses. Otherwise the MiniGame Menu reopens if there is enough
			// sun or more energy was requested.
			if (passGameStep) {
				if (CryptoPlayerPrefs.GetInt("FirstTimeStep") == 5 || CryptoPlayerPrefs.GetInt("FirstTimeStep") == 6) {
					CryptoPlayerPrefs.SetInt("FirstTimeStep", 6);

					prev.SetActive(false);
					foreach (UIButton obj in new_GameRoomButton)
						obj.isEnabled = false;

					foreach (GameObject obj in new_GameRoomObject)
						obj.SetActive(false);

					foreach (GameObject obj in new_HUDmeterButton)
						obj.SetActive(false);
					new_SettingsButton.enabled = false;


					next.GetComponent<TweenScale>().enabled = true;
					next.SetActive(true);
					new_Joystick.GetComponent<TweenScale>().enabled = false;
				}
				else {
					if (passGameStep) {
						if ((pManager.GetSunLevel() >= pManager.miniGameCost) || pManager.wantsEnergyForMinigame)
						{
							LoadMenuScreen(miniGameMenu);
							pManager.wantsEnergyForMinigame = false;
						}
					}
				}
			}
			#endregion
		}
		else {
			//Analytics - Launch
			SwrveSDK SDK = SwrveComponent.Instance.SDK;
			string eName = "gameflow.coregame";
			Dictionary<string, string> eValues = new Dictionary<string, string>();
			eValues.Add("timefromlaunch", Time.realtimeSinceStartup.ToString());
			SDK.NamedEvent(eName, eValues);
		}

		// Coins waiting under the "Coins" key are added unless the player is at level 3 or 7, and
		// the key is zeroed either way. For example, 120 waiting coins at level 4 are added, but
		// at level 3 they are dropped.
		if(pManager.GetLevel()!=3&&pManager.GetLevel()!=7) {
			pManager.AddCoins(CryptoPlayerPrefs.GetInt("Coins"));
		}
		CryptoPlayerPrefs.SetInt("Coins",0);
		// From here room changes are allowed, and the IAP state starts clear.
		tweening = false;
		m_isIAPPending = false;
		m_pendingIAP = String.Empty;
		pManager.SetCheckLevelUp(true);
		tController.WelcomeBack();

		// Pushes the player's ad counts, forest size, tree species and Z3ID to the analytics SDK
		// as user properties; "null" is sent when no Z3ID is stored.
		SwrveSDK SDK2 = SwrveComponent.Instance.SDK;
		Dictionary<string, string> uValues = new Dictionary<string, string>();
		uValues.Add("adswatched_timetoken", CryptoPlayerPrefs.GetInt("adswatched_timetoken", 0).ToString());
		uValues.Add("adswatched_potion", CryptoPlayerPrefs.GetInt("adswatched_potion", 0).ToString());
		uValues.Add("adswatched_minigame", CryptoPlayerPrefs.GetInt("adswatched_minigame", 0).ToString());
		uValues.Add("treesplanted_total", pManager.numTreesInMyForest.ToString());
		uValues.Add("treespecies_selected", pManager.GetTreeType().ToString());
		uValues.Add("Z3ID", CryptoPlayerPrefs.GetString("Z3ID", "null"));
		SDK2.UserUpdate(uValues);

		adswatched_timetoken = CryptoPlayerPrefs.GetInt("adswatched_timetoken", 0);
		adswatched_potion = CryptoPlayerPrefs.GetInt("adswatched_potion", 0);
		adswatched_minigame = CryptoPlayerPrefs.GetInt("adswatched_minigame", 0);

		pManager.quitPopup = GameObject.Find("QuitPopup").GetComponent<QuitPopupController>();

		// The Android back button closes the open menu if there is one; otherwise it does nothing
		// here.
		if (GetCurrentMenu()!=null) {
			PlayerDataController.AndroidBackMethod = delegate() {
				unLoadMenuScreen();
			}; 
		} else {
			PlayerDataController.AndroidBackMethod = null;
		}
			
		// Rewards delivered by push. Each pushed value is granted once, then reset (time boosts to
		// 0, items to -1) so a later Start does not grant it again. Items are looked up by ID in
		// the matching shop lists; an ID that matches nothing is still cleared.
		if (Z3SwrvePushManager.pushedTimeboosts>0){
			AddTimeBoost(Z3SwrvePushManager.pushedTimeboosts);
			string tempTimeboosts = Z3SwrvePushManager.pushedTimeboosts.ToString();
			pManager.AddToPopupsQueue(() => {
				GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show("NewUI", "minigameToken", ColorChoice.Original, tempTimeboosts+" "+Localization.Get("dailyRewardBoostTokens"));
			});
			Z3SwrvePushManager.pushedTimeboosts = 0;
		}
		// The pushed vanity ID is searched across the six clothing lists in order, and the first
		// match wins.
		if (Z3SwrvePushManager.pushedVanityItem!=-1){
			ShopMenuController tempVanityObj = shopBedroom.GetComponent<ShopMenuController>();
			InventoryItemBase finalPushedItem = null;
			List<List<ClothingItem>> tempClothesList = new List<List<ClothingItem>>() {
				tempVanityObj.shirts,
				tempVanityObj.eyewear,
				tempVanityObj.hats,
				tempVanityObj.neckwear,
				tempVanityObj.frontwear,
				tempVanityObj.backwear
			};
			foreach (List<ClothingItem> finalClothingList in tempClothesList)
			{
				finalPushedItem = tempVanityObj.ClothingItemWithIDInClothes(finalClothingList, Z3SwrvePushManager.pushedVanityItem);
				if(finalPushedItem!=null)
					break;
			}
			
			if (finalPushedItem!=null){
				PushPayloadPopupController PPPCObj = GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>();
				pManager.AddToPopupsQueue(() => {
					PPPCObj.Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
				});
				// The popup image is nudged 20 units down before the queued popup shows the item.
				PPPCObj.image.transform.localPosition += new Vector3(0, -20f, 0);
				pManager.AddItem(finalPushedItem);
			}
			Z3SwrvePushManager.pushedVanityItem = -1;
		}
		if (Z3SwrvePushManager.pushedWateringCan!=-1){
			BathShopController tempBathObj = shopBathroom.GetComponent<BathShopController>();
			InventoryItemBase finalPushedItem = null;
			finalPushedItem = ItemWithIDInList(tempBathObj.waterSpouts, Z3SwrvePushManager.pushedWateringCan);

			if (finalPushedItem!=null){
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
				});
				pManager.AddItem(finalPushedItem);
			}
			Z3SwrvePushManager.pushedWateringCan = -1;
		}
		if (Z3SwrvePushManager.pushedShears!=-1){
			BathShopController tempBathObj = shopBathroom.GetComponent<BathShopController>();
			InventoryItemBase finalPushedItem = null;
			finalPushedItem = ItemWithIDInList(tempBathObj.clippers, Z3SwrvePushManager.pushedShears);

			if (finalPushedItem!=null){
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
				});
				pManager.AddItem(finalPushedItem);
			}
			Z3SwrvePushManager.pushedShears = -1;
		}
		if (Z3SwrvePushManager.pushedFood!=-1){
			KitchenShopController tempKitchenObj = shopKitchen.GetComponent<KitchenShopController>();
			InventoryItemBase finalPushedItem = null;
			List<List<InventoryItemBase>> tempItemsList = new List<List<InventoryItemBase>>() {
				tempKitchenObj.breakfast,
				tempKitchenObj.meals,
				tempKitchenObj.fruits,
				tempKitchenObj.vegetables,
				tempKitchenObj.drinks,
				tempKitchenObj.desserts
			};
			foreach (List<InventoryItemBase> finalItemsList in tempItemsList)
			{
				finalPushedItem = ItemWithIDInList(finalItemsList, Z3SwrvePushManager.pushedFood);
				if(finalPushedItem!=null)
					break;
			}

			if (finalPushedItem!=null){
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
				});
				pManager.AddItem(finalPushedItem);
			}
			Z3SwrvePushManager.pushedFood = -1;
		}
		if (Z3SwrvePushManager.pushedPotion!=-1){
			PotionShopController tempPotionObj = shopLab.GetComponent<PotionShopController>();
			InventoryItemBase finalPushedItem = null;
			finalPushedItem = ItemWithIDInList(tempPotionObj.potions, Z3SwrvePushManager.pushedPotion);

			if (finalPushedItem!=null){
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
				});
				pManager.AddItem(finalPushedItem);
			}
			Z3SwrvePushManager.pushedPotion = -1;
		}
		if (Z3SwrvePushManager.pushedPlush!=-1) {
			BallShopController tempBallObj = shopGameRoom.GetComponent<BallShopController>();
			InventoryItemBase finalPushedItem = null;
			finalPushedItem = ItemWithIDInList(tempBallObj.balls, Z3SwrvePushManager.pushedPlush);

			if (finalPushedItem!=null){
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show(finalPushedItem.itemIconAtlasName, finalPushedItem.itemIconSpriteName, finalPushedItem.colorName, Localization.Get(finalPushedItem.itemName));
				});
				pManager.AddItem(finalPushedItem);
			}
			Z3SwrvePushManager.pushedPlush = -1;
		}


		//Setup tree specific vfx
		foreach (var vfxObj in ambientVfxList) {
			vfxObj.vfxGO.SetActive(false);
		}
		RoomAmbientVFX selectedVFX = ambientVfxList.Find((RoomAmbientVFX ambVFX) => ambVFX.tType == pManager.GetTreeType());
		if (selectedVFX != null) {
			selectedVFX.vfxGO.SetActive(true);
		}
	}

	/// <summary>
	/// Linear search that returns the first item with a matching itemID, or null when nothing
	/// matches or the list is empty.
	/// </summary>
	public InventoryItemBase ItemWithIDInList(List<InventoryItemBase> itemsList, int idToCheck){
		foreach (InventoryItemBase item in itemsList){
			if (item.itemID == idToCheck){
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Fetches one file with the same headers as the data downloads and writes it to TEST.xml in
	/// persistentDataPath. On an error it only logs.
	/// </summary>
	public IEnumerator TestDownload(){
		Debug.Log("Starting TEST XML download...");
		string url = "http://203.0.113.10/api/v1/configuration";
		
		//headers
		Dictionary<string,string> headerinfo = new Dictionary<string,string>();
		headerinfo["Accept"] = "application/xml";
		headerinfo["Content-type"] = "application/json";
		
		WWW testWWW = new WWW(url, null, headerinfo);
		yield return testWWW;
		print("tree facts text = " + testWWW.text);
		
		if (testWWW.error != null)
		{
			Debug.LogError("Error downloading TEST xml: " + testWWW.error);
		}
		else
		{
			if (testWWW.isDone)
			{
				File.WriteAllBytes(Application.persistentDataPath + "/TEST.xml", testWWW.bytes);
				Debug.Log("File written to " + Application.persistentDataPath + "/TEST.xml");
			}
		}
		yield break;
	}

	/// <summary>
	/// Pings a page with a random query value, so a cached answer is not reused. Any error counts
	/// as offline. The eight data downloads start only after that, so each sees the final
	/// isInternetConnected.
	/// </summary>
	public IEnumerator TestInternetAndDoStuff() {
		Debug.Log("TestInternetAndDoStuff");
		WWW pingwww = new WWW("http://web.example/tp/pingResponse.html?t="+UnityEngine.Random.Range(0,99999));
		yield return pingwww;
		if (pingwww.error == null) {
			isInternetConnected = true;
			Debug.Log("Connected to the internet!");
		}
		else {
			isInternetConnected = false;
			Debug.Log("Not connected to the internet!");
		}

		//trying to download files
		StartCoroutine(DownloadTreeFacts());
		StartCoroutine(DownloadTreeFactsSpanish());
		StartCoroutine(DownloadTreeFactsPortuguese());
		StartCoroutine(DownloadMinigameValues());
		StartCoroutine(DownloadTsTweets());
		StartCoroutine(DownloadQuizData());
		StartCoroutine(DownloadQuizDataSpanish());
		StartCoroutine(DownloadQuizDataPortuguese());
	}

	/// <summary>
	/// Readies the scene once the tree is loaded: positions it, checks bugs and water levels, runs
	/// the player-data startup check, hides the loading panel and loads the meter-loss effect into
	/// its static slot.
	/// </summary>
	public void UnloadLoader() {
		print("unload the LoadingPanel");
		SetTreePosition();
		tController.CheckBugGenerator();
		tController.waterLevel = string.Empty;
		tController.CheckWaterLevels();
		pManager.StartupCheck();
        
		if (GameObject.Find("LoadingPanel")) {
            GameObject.Find("LoadingPanel").GetComponent<UIPanel>().alpha = 0.0f;
        }
        
		FX_MeterLoss = (GameObject)Resources.Load("FX/FX_MeterLoss_2");


    }

	public void OnMOTDClose(String info){
	}
	public void LoadTutorial() {
		LoadMenuScreen(tutorialMenu);
	}
	
	// Update is called once per frame
	void Update () {
		if (PlayerDataController.swipeEnabled) {//If player is currently allowed to move between rooms, check for taps/swipes
			//Mouse down
			if (Input.GetMouseButtonDown (0)) {
				if (!pManager.GetMouseAttached ()) {
					pressPos = Input.mousePosition;
					swipeReady = true;
					swipeTime = Time.time;
				}
			}

			//Mouse up
			if (Input.GetMouseButtonUp (0)) {
				// A release counts as a swipe only if all of these hold: the press was armed, no
				// menu is open, the pointer moved more than 42 pixels over more than 0.1 seconds,
				// and both the shadow matte and the popup shadow are fully transparent.
				if (swipeReady && currentMenu == null && Vector3.Distance (Input.mousePosition, pressPos) > 42 && (Time.time - swipeTime > 0.1f) && shadowMatte.GetComponent<UISprite> ().alpha == 0f && popupShadow.GetComponent<UISprite> ().alpha == 0f) {        
					// Horizontal speed in pixels per second. For example, 300 pixels to the right
					// in 0.25 seconds gives 1200, which is over 800 and goes to the previous room.
					// The same distance in 0.5 seconds gives 600, which is ignored. Leftward
					// swipes are negative and go to the next room.
					float swipeValue = (Input.mousePosition.x - pressPos.x) / (Time.time - swipeTime);
					print ("SWIPE VALUE : " + swipeValue);

					//HUGE flick
					if (swipeValue > 800f) {
						if (!tController.IsTickling()) {
							PrevRoomNoFX ();
						}
					}
						
					//HUGE flick
					if (swipeValue < -800f) {
						if (!tController.IsTickling()) {
							NextRoomNoFX ();
						}
					}
				}
			}
		}


		// While charging, every full 6 seconds adds a tenth of sunChargeRate. At a rate of 0.5
		// that is 0.05 per 6 seconds. The timer is zeroed whenever charging stops, so partial
		// intervals are lost.
		if(IsCharging()){
			sunChargeTimer += Time.deltaTime;
			if (sunChargeTimer >= 6f){
				//if charging for 6 seconds then bonus
				pManager.SetSunLevel(pManager.GetSunLevel() + (pManager.sunChargeRate/10f));
				sunChargeTimer = 0f;
			}
		}
		else{
			sunChargeTimer = 0f;
		}
	}

	/// <summary>
	/// After the delay, the food hint is shown only if the tutorial is still at step 1 and the hint
	/// is not already active. The reference is then cleared, so this runs once.
	/// </summary>
	IEnumerator StartFoodGhost(float delay){
		yield return new WaitForSeconds(delay);
		if((!triggerFoodGhost.activeSelf)&&(CryptoPlayerPrefs.GetInt("FirstTimeStep")==1)){
			triggerFoodGhost.SetActive(true);
		}
		triggerFoodGhost = null;
	}

	/// <summary>
	/// Same pattern as the food hint, but for the potion hint at tutorial step 6.
	/// </summary>
	IEnumerator StartPotionGhost(float delay){
		yield return new WaitForSeconds(delay);
		if((!triggerPotionGhost.activeSelf)&&(CryptoPlayerPrefs.GetInt("FirstTimeStep")==6)){
			triggerPotionGhost.SetActive(true);
		}
		triggerPotionGhost = null;
	}

	/// <summary>
	/// Closes the open menu: it hides the coin display, fades the shadow matte and makes the tree
	/// clickable again. It runs any menu-specific cleanup, then tweens the menu from y -55 to -1500
	/// and clears currentMenu. The back-button delegate is cleared even when no menu was open.
	/// </summary>
	public void unLoadMenuScreen() {
		if(currentMenu!=null) {
			coinVis.GetComponent<TweenPosition>().ResetToBeginning();
			coinVis.SetActive(false);
			pManager.PlayAudio(pManager.sfx_button_close);
			shadowMatte.GetComponent<TweenAlpha>().PlayReverse();
			tController.GetComponent<BoxCollider>().enabled = true;
			// Closing the bedroom shop ends the clothing preview and moves the shop camera to y
			// 2000. Opening the shop put it at -376.
			if(currentMenu.name == "Shop Bedroom") {
				tController.UnPreview();
				shopCam.transform.localPosition = new Vector3(shopCam.transform.localPosition.x , 2000.0f , shopCam.transform.localPosition.z);
			}
			else if(currentMenu.name == "Shop Kitchen") {
				// Closing the kitchen or lab shop schedules the matching tutorial hint 4 seconds
				// later, as long as the hint has not run yet.
				if(triggerFoodGhost!=null){
					StartCoroutine(StartFoodGhost(4f));
				}
			}
			else if(currentMenu.name == "Shop Lab") {
				if(triggerPotionGhost!=null){
					StartCoroutine(StartPotionGhost(4f));
				}
			}
			else if(currentMenu.name == "TreeInfo") {
				// Slides the info camera back from x -280 to -1500, the reverse of what
				// LoadMenuScreen does when TreeInfo opens.
				infoCam.GetComponent<TweenPosition>().to.x = -1500.0f;
				infoCam.GetComponent<TweenPosition>().from.x = -280.0f;
				infoCam.GetComponent<TweenPosition>().ResetToBeginning();
				infoCam.GetComponent<TweenPosition>().PlayForward();
			}
			else if (currentMenu.name == "MiniGame Menu") {
				// Plays each effect flagged in playVFX and clears its flag, so each effect plays
				// once per flag.
				if (playVFX[0]) {
					NGUITools.AddChild(GameObject.Find("LevelStarMeter").transform.FindChild("BlueMeter").gameObject, FX_Level_Up);
					playVFX[0] = false;
				}
				if (playVFX[1]) {
					NGUITools.AddChild(GameObject.Find("GoldVFX"), FX_CoinCollect);
					playVFX[1] = false;
				}
				if (playVFX[2]) {
					NGUITools.AddChild(GameObject.Find("LoveMeter"), FX_MeterIncrease_Love);
					playVFX[2] = false;
				}
				
				// Same tutorial step 5/6 lockdown as in Start, applied when the MiniGame Menu
				// closes.
				if (passGameStep) {
					if (CryptoPlayerPrefs.GetInt("FirstTimeStep") == 5 || CryptoPlayerPrefs.GetInt("FirstTimeStep") == 6) {
						CryptoPlayerPrefs.SetInt("FirstTimeStep", 6);
						
						prev.SetActive(false);
						foreach (UIButton obj in new_GameRoomButton)
							obj.isEnabled = false;
						
						foreach (GameObject obj in new_GameRoomObject)
							obj.SetActive(false);

						foreach (GameObject obj in new_HUDmeterButton)
							obj.SetActive(false);
						new_SettingsButton.enabled = false;


						next.GetComponent<TweenScale>().enabled = true;
						next.SetActive(true);
						new_Joystick.GetComponent<TweenScale>().enabled = false;
					}
				}
			}

			float yOff = (currentMenu.GetComponent<UIWidget>().localSize.y+300.0f);
			// The menu stays active so its exit tween can play. The tween is reset to its start
			// and plays from its from position.
			currentMenu.SetActive(true);
			currentMenu.GetComponent<TweenPosition>().to.y = -1500f;
			currentMenu.GetComponent<TweenPosition>().from.y = -55f;
			currentMenu.GetComponent<TweenPosition>().enabled = true;
			currentMenu.GetComponent<TweenPosition>().ResetToBeginning();
			currentMenu = null;
		}
		PlayerDataController.AndroidBackMethod = null;
	}

	private void OnZ3LoginComplete(string info) {
	}

	private IEnumerator DelayedZ3MainMenu() {
		//Need this delay for game to finish switching back to UI camera before bringing up GARNEBEX menu
		yield return new WaitForSeconds(0.1f);

		m_Z3Manager.mainMenuListener = this.gameObject;	// reset this listener incase it's not
		DisableSettingDropdown();
		shadowMatte.GetComponent<TweenAlpha>().PlayForward();
		m_Z3Manager.Z3MainMenu();
	}

	/// <summary>
	/// If auto-login did not sign the player in, an interactive login is started instead.
	/// </summary>
	private void OnZ3AutoLoginComplete(bool isLoggedIn) {
		if (!isLoggedIn) {
			m_Z3Manager.Z3Login ();
		}
	}

    public void OnMainMenuComplete(String info){
    }

	/// <summary>
	/// Opens a menu, closing any other one first. The Z3 network menu goes through the Z3 manager
	/// and is not stored in currentMenu. Every other menu drops in from above the screen and
	/// becomes currentMenu. Reopening the menu that is already current does nothing.
	/// </summary>
	public void LoadMenuScreen(GameObject menu) {
		if(ballController.activeSelf) {
			ballController.GetComponent<PlayBallController>().Detach();
		}
		pManager.PlayAudio(pManager.sfx_menuDrop);

		// The listeners are registered again before showing the menu. If the player is not logged
		// in, auto-login runs first, and OnZ3AutoLoginComplete continues from there.
		if(menu.name == "GARNEBEX Network Menu") {


			m_Z3Manager.autoLoginListener = this.gameObject;
			m_Z3Manager.loginListener = this.gameObject;
			m_Z3Manager.mainMenuListener = this.gameObject;
			if(m_Z3Manager.LoggedIn) {
				DisableSettingDropdown();
				shadowMatte.GetComponent<TweenAlpha>().PlayForward();
				Debug.Log("showing z3 menu");
				m_Z3Manager.Z3MainMenu();
			}
			else {
				Debug.Log("need to log in first before showing z3 menu");
				m_Z3Manager.Z3AutoLogin();
			}
			PlayerDataController.AndroidBackMethod = delegate() {
				OnZ3MainMenuClosed("Tree Story Android- native back-button pressed");
			}; 
		}
		else {
			bool didNotLoadMiniGameMenu = false;

			if (currentMenu != menu) {

				DisableSettingDropdown();
				// Going from the minigame launcher back to the MiniGame Menu restores
				// passGameStep, which the launcher had cleared.
				if(menu.name == "MiniGame Menu" && currentMenu && currentMenu.name == "MiniGame Launcher")
					passGameStep = true;
				// The previous menu is closed before this one's setup, and the tree's collider is
				// turned off so taps inside the menu do not reach the tree.
				unLoadMenuScreen();
				tController.GetComponent<BoxCollider>().enabled = false;


				//updating ypos so that click area doesnt interfere with buttons.
				float yOff = (menu.GetComponent<UIWidget>().localSize.y+300.0f);

				//Checking for room first to make sure coinVis tween plays properly.

				pManager.UpdateCoinLabel();

				// Bedroom shop: shows coins, rebuilds the shop from its index screen, and moves
				// the shop camera to y -376 to show the preview.
				if(menu.name == "Shop Bedroom") {
					//show the cam of the room
					coinVis.SetActive(true);
					coinVis.GetComponent<TweenPosition>().PlayForward();
					menu.GetComponent<ShopMenuController>().onIndexScreen = true;
					menu.GetComponent<ShopMenuController>().GenerateShopMenu();
					shopCam.transform.localPosition = new Vector3(shopCam.transform.localPosition.x , -376.0f , shopCam.transform.localPosition.z);
				}
				else if(menu.name == "TreeInfo") {
					//get tree info
					menu.GetComponent<TreeInfoController>().UpdateTreeInfo();
					infoCam.GetComponent<TweenPosition>().to.x = -280.0f;
					infoCam.GetComponent<TweenPosition>().from.x = -1500.0f;
					infoCam.GetComponent<TweenPosition>().ResetToBeginning();
					infoCam.GetComponent<TweenPosition>().PlayForward();
				}
				else if(menu.name == "Shop Gameroom") {
					coinVis.SetActive(true);
					coinVis.GetComponent<TweenPosition>().PlayForward();
					menu.GetComponent<BallShopController>().GenerateShopMenu();
					if(ballController.activeSelf) {
						ballController.GetComponent<PlayBallController>().Detach();
					}
				}
				else if(menu.name == "Shop Lab") {
					coinVis.SetActive(true);
					coinVis.GetComponent<TweenPosition>().PlayForward();
					menu.GetComponent<PotionShopController>().GenerateShopMenu();

					new_PotionsShop.transform.localScale = Vector3.one;
					new_PotionsShop.GetComponent<TweenScale>().enabled = false;
				}
				else if(menu.name == "Shop Bathroom") {
					coinVis.SetActive(true);
					coinVis.GetComponent<TweenPosition>().PlayForward();
					menu.GetComponent<BathShopController>().GenerateShopMenu();
				}
				else if(menu.name == "Shop Kitchen") {
					coinVis.SetActive(true);
					coinVis.GetComponent<TweenPosition>().PlayForward();
					menu.GetComponent<KitchenShopController>().GenerateShopMenu();

					new_FoodShop.transform.localScale = Vector3.one;
					new_FoodShop.GetComponent<TweenScale>().enabled = false;
				}
				else if(menu.name == "Achievements Menu") {
					menu.GetComponent<AchievementMenuController>().RefreshCurrent();
				}
				else if (menu.name == "CoinPurchaseInfo") {
					coinVis.SetActive(true);
					coinVis.GetComponent<TweenPosition>().PlayForward();
					if (coinMenuFromHud) {
						sendMethod = "HUD";
					} else {
						sendMethod = "POPUP";
					}
				}
				else if (menu.name == "MiniGame Menu") {
					if (CryptoPlayerPrefs.GetInt("MiniGameTickets") > 0) {
						menu.SetActive(false);
					}
					else if (pManager.GetSunLevel() >= pManager.miniGameCost) {
						menu.SetActive(false);
					}
					else {
						didNotLoadMiniGameMenu = true;
					}
					
					timeBoostsOutsideLabel.text = pManager.timeBoosts.ToString();
					
					// The time-boost video button is shown only when one of the two ad providers
					// reports an ad ready.
					if (Z3AdColonyManager.IsAdAvailable() || Z3UnityAdsManager.IsReady()) {
						timeBoostsVideoBtn.SetActive(true);
					} else {
						timeBoostsVideoBtn.SetActive(false);
					}
				}
				else if(menu.name =="Forest Menu"){
					myForestScroller.GetComponent<SetLayer>().StartCoroutine(myForestScroller.GetComponent<SetLayer>().setLayer());
					myForestScroller.GetComponent<MyForestController>().LoadCurrentTree();
				}



				// Final placement: the menu tweens from yOff to y -30, or -50 for TreeInfo. It
				// then becomes currentMenu, the shadow matte fades in, and the back button closes
				// it.
				if (!didNotLoadMiniGameMenu) {
					menu.SetActive(true);
					if(menu.name == "TreeInfo") {
						menu.GetComponent<TweenPosition>().to.y = -50f;
					}
					else {
						menu.GetComponent<TweenPosition>().to.y = -30f;
					}
					menu.GetComponent<TweenPosition>().to.x = 0f;
					menu.GetComponent<TweenPosition>().from.y = yOff;
					menu.GetComponent<TweenPosition>().from.x = 0f;
					menu.GetComponent<TweenPosition>().enabled = true;
					menu.GetComponent<TweenPosition>().ResetToBeginning();
					currentMenu = menu;
					shadowMatte.GetComponent<TweenAlpha>().PlayForward();
					PlayerDataController.AndroidBackMethod = delegate() {
						unLoadMenuScreen();
					}; 

					// The analytics event name is the menu name in lower case with spaces turned
					// into underscores, so "Shop Kitchen" sends "shop_kitchen_open".
					string eventStr = menu.name.ToLower();
					eventStr = eventStr.Replace(" ", "_");
					SwrveComponent.Instance.SDK.NamedEvent(eventStr + "_open");
				} else if (pManager.GetSunLevel() < pManager.miniGameCost) {
					pManager.AddToPopupsQueue(() => {
						GameObject.Find("EnergyPopup").GetComponent<EnergyPopupController>().Show();
					});
				}
			}
		}
    }
	
	/// <summary>
	/// Leaves for the MyGrove scene. The tree and any MyGroveData object are destroyed, and the
	/// loading panel is shown. The charging state is saved, with a time stamp when charging, so
	/// Awake can credit the time away later.
	/// </summary>
	public void LoadMyGrove() {
		Destroy(tController.gameObject);
		if (GameObject.Find("MyGroveData")){
			Destroy(GameObject.Find("MyGroveData").gameObject);
		}
        
		if (GameObject.Find("LoadingPanel")) {
			GameObject.Find("LoadingPanel").GetComponent<UIPanel>().alpha = 1.0f;
		}

		if(IsCharging()) {
			CryptoPlayerPrefs.SetString("Charging","True");
			CryptoPlayerPrefs.SetString("TimeOnExitSun",DateTime.Now.ToString());
		} else {
			CryptoPlayerPrefs.SetString("Charging","False");
		}
        
		Application.LoadLevel("MyGrove");
	}

	/// <summary>
	/// Does the same teardown and scene change as LoadMyGrove.
	/// </summary>
	public void CheckForestAction(GameObject menuGOTrue, GameObject menuGOFalse) {
		Destroy(tController.gameObject);
		if (GameObject.Find("MyGroveData")){
			Destroy(GameObject.Find("MyGroveData").gameObject);
		}

		if (GameObject.Find("LoadingPanel")) {
			GameObject.Find("LoadingPanel").GetComponent<UIPanel>().alpha = 1.0f;
		}
        
		if(IsCharging()) {
			CryptoPlayerPrefs.SetString("Charging","True");
			CryptoPlayerPrefs.SetString("TimeOnExitSun",DateTime.Now.ToString());
		} else {
			CryptoPlayerPrefs.SetString("Charging","False");
		}
		Application.LoadLevel("MyGrove");
	}

	/// <summary>
	/// Clothing shops are closed to seedlings; instead, the locked-clothes message is queued on
	/// menuGOFalse's popup.
	/// </summary>
	public void CheckVanityShopAction(GameObject menuGOTrue, GameObject menuGOFalse) {
		if(pManager.GetTreePhase() != TreePhase.Seedling) {
			LoadMenuScreen(menuGOTrue);
		}
		else {
			pManager.AddToPopupsQueue(() => {
				menuGOFalse.GetComponent<PopupController>().Show(Localization.Get("popUp_locked_clothes"));
			});
		}
	}

	#region External File Loaders

	/// <summary>
	/// Shared pattern for all downloads. When online, it waits for the end of the frame, requests
	/// the file and writes the bytes to the local path. A request error falls back to the bundled
	/// copy, and being offline copies the bundled file straight away.
	/// </summary>
	public IEnumerator DownloadTreeFacts(){
		if (isInternetConnected) {
			yield return new WaitForEndOfFrame();
			string url = treeFactsURL;
			
			//headers
			Dictionary<string, string> headerinfo = new Dictionary<string, string>();
			headerinfo ["Accept"] = "application/xml";
			headerinfo ["Content-type"] = "application/json";
			
			WWW treeFactsWWW = new WWW (url, null, headerinfo);
			yield return treeFactsWWW;
			
			if (treeFactsWWW.error != null) {
				Debug.LogError ("Error downloading treefacts.xml: " + treeFactsWWW.error);
				LoadOfflineTreeFacts ();
			} else {
				if (treeFactsWWW.isDone) {
					File.WriteAllBytes (treeFactsLocalPath, treeFactsWWW.bytes);
					Debug.Log ("File written to " + treeFactsLocalPath);
				}
			}
			yield break;
		}
		else {
			LoadOfflineTreeFacts();
		}
	}
	
	/// <summary>
	/// Parses the bundled text as XML and saves it to the local path. XmlDocument.Load throws on
	/// malformed text before File.CreateText runs, so a bad asset leaves the local file untouched.
	/// </summary>
	private void LoadOfflineTreeFacts(){
		TextAsset txt = (TextAsset)Resources.Load(treeFactsOffline, typeof(TextAsset));
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.Load(new StringReader(txt.text));
		StreamWriter writer = File.CreateText(treeFactsLocalPath);
		doc.Save(writer);
		writer.Close();
		
		Debug.Log ("File copied to "+treeFactsLocalPath+" from local treeFactsOffline.xml");
	}

	/// <summary>
	/// Spanish tree facts; follows the same online/offline steps as DownloadTreeFacts.
	/// </summary>
	public IEnumerator DownloadTreeFactsSpanish(){
		if (isInternetConnected) {
			yield return new WaitForEndOfFrame();
			string url = treeFactsSpanishURL;
			
			//headers
			Dictionary<string, string> headerinfo = new Dictionary<string, string>();
			headerinfo ["Accept"] = "application/xml";
			headerinfo ["Content-type"] = "application/json";
			
			WWW treeFactsWWW = new WWW (url, null, headerinfo);
			yield return treeFactsWWW;
			
			if (treeFactsWWW.error != null) {
				Debug.LogError ("Error downloading treefactsSpanish.xml: " + treeFactsWWW.error);
				LoadOfflineTreeFactsSpanish ();
			} else {
				if (treeFactsWWW.isDone) {
					File.WriteAllBytes (treeFactsSpanishLocalPath, treeFactsWWW.bytes);
					Debug.Log ("File written to " + treeFactsSpanishLocalPath);
				}
			}
			yield break;
		}
		else {
			LoadOfflineTreeFactsSpanish();
		}
	}

	/// <summary>
	/// Writes the bundled Spanish tree facts to their local path after XML parsing.
	/// </summary>
	private void LoadOfflineTreeFactsSpanish(){
		TextAsset txt = (TextAsset)Resources.Load(treeFactsSpanishOffline, typeof(TextAsset));
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.Load(new StringReader(txt.text));
		StreamWriter writer = File.CreateText(treeFactsSpanishLocalPath);
		doc.Save(writer);
		writer.Close();
		
		Debug.Log ("File copied to "+treeFactsSpanishLocalPath+" from local treeFactsSpanishOffline.xml");
	}

	/// <summary>
	/// Portuguese tree facts; follows the same online/offline steps as DownloadTreeFacts.
	/// </summary>
	public IEnumerator DownloadTreeFactsPortuguese(){
		if (isInternetConnected) {
			yield return new WaitForEndOfFrame();
			string url = treeFactsPortugueseURL;
			
			//headers
			Dictionary<string, string> headerinfo = new Dictionary<string, string>();
			headerinfo ["Accept"] = "application/xml";
			headerinfo ["Content-type"] = "application/json";
			
			WWW treeFactsWWW = new WWW (url, null, headerinfo);
			yield return treeFactsWWW;
			
			if (treeFactsWWW.error != null) {
				Debug.LogError ("Error downloading treefactsPortuguese.xml: " + treeFactsWWW.error);
				LoadOfflineTreeFactsPortuguese ();
			} else {
				if (treeFactsWWW.isDone) {
					File.WriteAllBytes (treeFactsPortugueseLocalPath, treeFactsWWW.bytes);
					Debug.Log ("File written to " + treeFactsPortugueseLocalPath);
				}
			}
			yield break;
		}
		else {
			LoadOfflineTreeFactsPortuguese();
		}
	}

	/// <summary>
	/// Writes the bundled Portuguese tree facts to their local path after XML parsing.
	/// </summary>
	private void LoadOfflineTreeFactsPortuguese(){
		TextAsset txt = (TextAsset)Resources.Load(treeFactsPortugueseOffline, typeof(TextAsset));
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.Load(new StringReader(txt.text));
		StreamWriter writer = File.CreateText(treeFactsPortugueseLocalPath);
		doc.Save(writer);
		writer.Close();
		
		Debug.Log ("File copied to "+treeFactsPortugueseLocalPath+" from local treeFactsPortugueseOffline.xml");
	}

	/// <summary>
	/// Minigame tuning values; follows the same online/offline steps as the tree facts.
	/// </summary>
	public IEnumerator DownloadMinigameValues(){
		if (isInternetConnected) {
			yield return new WaitForEndOfFrame();
			string url = minigameValuesURL;
			
			//headers
			Dictionary<string, string> headerinfo = new Dictionary<string, string>();
			headerinfo ["Accept"] = "application/xml";
			headerinfo ["Content-type"] = "application/json";
			
			WWW minigameValuesWWW = new WWW (url, null, headerinfo);
			yield return minigameValuesWWW;
			
			if (minigameValuesWWW.error != null) {
				Debug.LogError ("Error downloading minigameValues xml: " + minigameValuesWWW.error);
				LoadOfflineMinigameValues ();
			} else {
				if (minigameValuesWWW.isDone) {
					File.WriteAllBytes (minigameValuesLocalPath, minigameValuesWWW.bytes);
					Debug.Log ("File written to " + minigameValuesLocalPath);
				}
			}
			yield break;
		}
		else {
			LoadOfflineMinigameValues();
		}
	}
	
	/// <summary>
	/// Writes the bundled minigame values to their local path after XML parsing.
	/// </summary>
	private void LoadOfflineMinigameValues(){
		TextAsset txt = (TextAsset)Resources.Load(minigameValuesOffline, typeof(TextAsset));
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.Load(new StringReader(txt.text));
		StreamWriter writer = File.CreateText(minigameValuesLocalPath);
		doc.Save(writer);
		writer.Close();
		
		Debug.Log ("File copied to "+minigameValuesLocalPath+" from local minigameValuesOffline.xml");
	}

	/// <summary>
	/// Quiz data is CSV, so it asks for text/csv; the rest follows the shared download pattern.
	/// </summary>
	public IEnumerator DownloadQuizData(){
		if (isInternetConnected) {
			yield return new WaitForEndOfFrame();
			string url = quizDataURL;
			
			//headers
			Dictionary<string, string> headerinfo = new Dictionary<string, string>();
			headerinfo ["Accept"] = "text/csv";
			headerinfo ["Content-type"] = "text/csv";
			
			WWW quizDataWWW = new WWW (url, null, headerinfo);
			yield return quizDataWWW;
			
			if (quizDataWWW.error != null) {
				Debug.LogError ("Error downloading quizData xml: " + quizDataWWW.error);
				LoadOfflineQuizData ();
			} else {
				if (quizDataWWW.isDone) {
					File.WriteAllBytes (quizDataLocalPath, quizDataWWW.bytes);
					Debug.Log ("File written to " + quizDataLocalPath);
				}
			}
			yield break;
		}
		else {
			LoadOfflineQuizData();
		}
	}
	
	/// <summary>
	/// CSV is not parsed; the bundled text is written to the local path unchanged.
	/// </summary>
	private void LoadOfflineQuizData(){
		TextAsset txt = (TextAsset)Resources.Load(quizDataOffline, typeof(TextAsset));
		File.WriteAllText(quizDataLocalPath, txt.text);
		
		Debug.Log ("File copied to "+quizDataLocalPath+" from local quizDataOffline.xml");
	}

	/// <summary>
	/// Spanish quiz CSV; same steps as DownloadQuizData.
	/// </summary>
	public IEnumerator DownloadQuizDataSpanish(){
		if (isInternetConnected) {
			yield return new WaitForEndOfFrame();
			string url = quizDataSpanishURL;
			
			//headers
			Dictionary<string, string> headerinfo = new Dictionary<string, string>();
			headerinfo ["Accept"] = "text/csv";
			headerinfo ["Content-type"] = "text/csv";
			
			WWW quizDataWWW = new WWW (url, null, headerinfo);
			yield return quizDataWWW;
			
			if (quizDataWWW.error != null) {
				Debug.LogError ("Error downloading quizData xml: " + quizDataWWW.error);
				LoadOfflineQuizDataSpanish ();
			} else {
				if (quizDataWWW.isDone) {
					File.WriteAllBytes (quizDataSpanishLocalPath, quizDataWWW.bytes);
					Debug.Log ("File written to " + quizDataSpanishLocalPath);
				}
			}
			yield break;
		}
		else {
			LoadOfflineQuizDataSpanish();
		}
	}
	
	/// <summary>
	/// Copies the bundled Spanish quiz CSV text unchanged.
	/// </summary>
	private void LoadOfflineQuizDataSpanish(){
		TextAsset txt = (TextAsset)Resources.Load(quizDataSpanishOffline, typeof(TextAsset));
		File.WriteAllText(quizDataSpanishLocalPath, txt.text);
		
		Debug.Log ("File copied to "+quizDataSpanishLocalPath+" from local quizDataOffline.xml");
	}

	/// <summary>
	/// Portuguese quiz CSV; same steps as DownloadQuizData.
	/// </summary>
	public IEnumerator DownloadQuizDataPortuguese(){
		if (isInternetConnected) {
			yield return new WaitForEndOfFrame();
			string url = quizDataPortugueseURL;
			
			//headers
			Dictionary<string, string> headerinfo = new Dictionary<string, string>();
			headerinfo ["Accept"] = "text/csv";
			headerinfo ["Content-type"] = "text/csv";
			
			WWW quizDataWWW = new WWW (url, null, headerinfo);
			yield return quizDataWWW;
			
			if (quizDataWWW.error != null) {
				Debug.LogError ("Error downloading quizData xml: " + quizDataWWW.error);
				LoadOfflineQuizDataPortuguese ();
			} else {
				if (quizDataWWW.isDone) {
					File.WriteAllBytes (quizDataPortugueseLocalPath, quizDataWWW.bytes);
					Debug.Log ("File written to " + quizDataPortugueseLocalPath);
				}
			}
			yield break;
		}
		else {
			LoadOfflineQuizDataPortuguese();
		}
	}
	
	/// <summary>
	/// Copies the bundled Portuguese quiz CSV text unchanged.
	/// </summary>
	private void LoadOfflineQuizDataPortuguese(){
		TextAsset txt = (TextAsset)Resources.Load(quizDataPortugueseOffline, typeof(TextAsset));
		File.WriteAllText(quizDataPortugueseLocalPath, txt.text);
		
		Debug.Log ("File copied to "+quizDataPortugueseLocalPath+" from local quizDataOffline.xml");
	}

	/// <summary>
	/// Same steps as the other XML downloads. In addition, the social controller is told to reload
	/// its tweet formats after a successful write, or after the offline copy.
	/// </summary>
	public IEnumerator DownloadTsTweets(){
		if (isInternetConnected) {
			yield return new WaitForEndOfFrame();
			string url = tsTweetsURL;
			
			//headers
			Dictionary<string, string> headerinfo = new Dictionary<string, string>();
			headerinfo ["Accept"] = "application/xml";
			headerinfo ["Content-type"] = "application/json";
			
			WWW tsTweetsWWW = new WWW (url, null, headerinfo);
			yield return tsTweetsWWW;
			
			if (tsTweetsWWW.error != null) {
				Debug.LogError ("Error downloading tsTweets xml: " + tsTweetsWWW.error);
				LoadOfflineTsTweets ();
			} else {
				if (tsTweetsWWW.isDone) {
					File.WriteAllBytes (tsTweetsLocalPath, tsTweetsWWW.bytes);
					Debug.Log ("File written to " + tsTweetsLocalPath);
					StartCoroutine(pManager.m_socController.LoadTweetFormats());
				}
			}
			yield break;
		}
		else {
			LoadOfflineTsTweets();
		}
	}
	
	/// <summary>
	/// Writes the bundled tweet XML, then reloads the tweet formats so they match the new file.
	/// </summary>
	private void LoadOfflineTsTweets(){
		TextAsset txt = (TextAsset)Resources.Load(tsTweetsOffline, typeof(TextAsset));
		System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
		doc.Load(new StringReader(txt.text));
		StreamWriter writer = File.CreateText(tsTweetsLocalPath);
		doc.Save(writer);
		writer.Close();
		
		Debug.Log ("File copied to "+tsTweetsLocalPath+" from local tsTweetsOffline.xml");
		StartCoroutine(pManager.m_socController.LoadTweetFormats());
	}

	#endregion 


	/// <summary>
	/// Direction the content slides. Left brings the new room in from the right and is used for
	/// next or higher indices; Right brings it in from the left.
	/// </summary>
	private enum SwapDir {
		Left = 0,
		Right = 1
	}
	/// <summary>
	/// Slides to roomList[currentRoomNumber], so callers must set the index first. It closes the
	/// dropdown and any menu, releases the ball and turns charging off. The old room tweens out and
	/// the new one tweens in by the window width, and the new index is saved.
	/// </summary>
	private void SetRoomSwap(SwapDir dir) {
		if (settingDropdownOn) {
			DisableSettingDropdown();
		}
		if (currentMenu != null) {
			unLoadMenuScreen();
		}
		if(ballController.activeSelf) {
			ballController.GetComponent<PlayBallController>().Detach();
		}

		// Window width drives the slide distance. For 1280, Left moves the old room from 0 to
		// -1280 and brings the new one from 1280 to 0.
		float currWidth = GameObject.Find("UI Root").GetComponent<UIPanel>().GetWindowSize().x;


		// Changing rooms turns sun charging off through the Charge toggle. At tutorial step 4 this
		// also advances to step 5.
		if (charging) {
			Charge(sun);
		}

		newRoomObj = roomList[currentRoomNumber].roomObj;
		newRoomObj.SetActive(true);
		shopBathroom.GetComponent<BathShopController>().SetStartup();

		if (dir == SwapDir.Left) {
			pManager.PlayAudio(pManager.sfx_swishRight);
			currentRoomObj.GetComponent<TweenPosition>().to.x = -currWidth;
			currentRoomObj.GetComponent<TweenPosition>().from.x = 0.0f;
			currentRoomObj.GetComponent<TweenPosition>().ResetToBeginning();
			currentRoomObj.GetComponent<TweenPosition>().enabled = true;
			currentRoomObj.GetComponent<TweenPosition>().PlayForward();
            
			newRoomObj.GetComponent<TweenPosition>().from.x = currWidth;
			newRoomObj.GetComponent<TweenPosition>().to.x = 0.0f;
			newRoomObj.GetComponent<TweenPosition>().ResetToBeginning();
			newRoomObj.GetComponent<TweenPosition>().enabled = true;
			newRoomObj.GetComponent<TweenPosition>().PlayForward();
            
			// The new room becomes current right away. The old room stays active until its
			// tween-complete callback deactivates it.
			currentRoomObj = newRoomObj;
		}
		else {
			pManager.PlayAudio(pManager.sfx_swishLeft);
			currentRoomObj.GetComponent<TweenPosition>().to.x = currWidth;
			currentRoomObj.GetComponent<TweenPosition>().from.x = 0.0f;
			currentRoomObj.GetComponent<TweenPosition>().enabled = true;
			currentRoomObj.GetComponent<TweenPosition>().ResetToBeginning();
			currentRoomObj.GetComponent<TweenPosition>().PlayForward();
            
			newRoomObj.GetComponent<TweenPosition>().from.x = -currWidth;
			newRoomObj.GetComponent<TweenPosition>().to.x = 0.0f;		
			newRoomObj.GetComponent<TweenPosition>().enabled = true;
			newRoomObj.GetComponent<TweenPosition>().ResetToBeginning();
			newRoomObj.GetComponent<TweenPosition>().PlayForward();
            
			currentRoomObj = newRoomObj;
		}

		pManager.SetCurrentRoom(currentRoomNumber);		
	}


	//for swiping
	public void NextRoom(GameObject vfxTarget) {
		if (!tweening && canChangeRooms) {

			StopCoroutine("FlashRoomTitle");

			ProcessRoomExit();

			NGUITools.AddChild(vfxTarget, FX_ArrowPressRight);

			#region "FTUE"
			// Tutorial hand-offs when leaving forward. Step 1 pulses the food shop. Step 4 locks
			// clothes and pulses the sun. Step 5 locks the game room and pulses the joystick. Step
			// 6 sets hunger to 0.25, grants 299 coins and pulses the potion shop. Step 8 locks the
			// grove and pulses the camera. The step number itself is not changed here.
			if (CryptoPlayerPrefs.GetInt("FirstTimeStep")==1){
				next.transform.localScale = Vector3.one;
				next.GetComponent<TweenScale>().enabled = false;
				next.SetActive(false);
				new_FoodShop.GetComponent<TweenScale>().enabled = true;
			}
			else if (CryptoPlayerPrefs.GetInt("FirstTimeStep")==4){
				next.transform.localScale = Vector3.one;
				next.GetComponent<TweenScale>().enabled = false;
				next.SetActive(false);
				new_ClothesShop.isEnabled = false;
				sun.GetComponent<TweenScale>().enabled = true;
			}
			else if (CryptoPlayerPrefs.GetInt("FirstTimeStep")==5) {
				next.transform.localScale = Vector3.one;
				next.GetComponent<TweenScale>().enabled = false;
				next.SetActive(false);
				foreach (UIButton obj in new_GameRoomButton)
					obj.isEnabled = false;

				foreach (GameObject obj in new_GameRoomObject)
					obj.SetActive(false);
				new_Joystick.GetComponent<TweenScale>().enabled = true;
			}
			else if (CryptoPlayerPrefs.GetInt("FirstTimeStep")==6) {
				next.transform.localScale = Vector3.one;
				next.GetComponent<TweenScale>().enabled = false;
				next.SetActive(false);
				pManager.SetHungerLevel(0.25f);
				pManager.AddCoins(299);
				new_PotionsShop.GetComponent<TweenScale>().enabled = true;
			}
			else if (CryptoPlayerPrefs.GetInt("FirstTimeStep")==8) {
				next.transform.localScale = Vector3.one;
				next.GetComponent<TweenScale>().enabled = false;
				next.SetActive(false);
				foreach (UIButton obj in new_GroveObject)
					obj.isEnabled = false;
				new_GroveCamera.GetComponent<TweenScale>().enabled = true;
			}
			#endregion

			if (currentRoomNumber >= roomList.Length - 1) {
				currentRoomNumber = 0;
			}
			else {
				currentRoomNumber ++;
			}
			SetRoomSwap(SwapDir.Left);
			tweening = true;
		}
	}

	//for tutorial
	public void NextRoomNoFX() {
		if (!tweening && canChangeRooms) {
			
			ProcessRoomExit();
			if (currentRoomNumber >= roomList.Length - 1) {
				currentRoomNumber = 0;
			}
			else {
				currentRoomNumber ++;
			}
			SetRoomSwap(SwapDir.Left);
			tweening = true;

			swipeReady = false;
		}
	}

	//for arrow buttons
	public void PrevRoom(GameObject vfxTarget) {
		if (!tweening && canChangeRooms) {

			StopCoroutine("FlashRoomTitle");

			ProcessRoomExit();

			NGUITools.AddChild(vfxTarget, FX_ArrowPressLeft);

			if (currentRoomNumber <= 0) {
				currentRoomNumber = roomList.Length - 1;
			}
			else {
				currentRoomNumber --;
			}
			SetRoomSwap(SwapDir.Right);
			tweening = true;
		}
	}
	
	//for tutorial
	public void PrevRoomNoFX() {
		if (!tweening && canChangeRooms) {
			
			ProcessRoomExit();
			if (currentRoomNumber <= 0) {
				currentRoomNumber = roomList.Length - 1;
			}
			else {
				currentRoomNumber --;
			}
			SetRoomSwap(SwapDir.Right);
			tweening = true;

			swipeReady = false;
		}
	}

	/// <summary>
	/// Cleanup for the room at currentRoomNumber. Callers run it before changing the index, so it
	/// applies to the room being left. Held food and potions are dropped, attached tools are
	/// detached, and any microphone recording in the Hall is cancelled.
	/// </summary>
	public void ProcessRoomExit() {
		string room = roomList[currentRoomNumber].name;
		print("Going to Room: " + room);
		//next & prev - specialty room to toolbox
        if (room == "Kitchen") {
            if (FoodItem.activeSelf) {
                FoodItem.GetComponent<FoodItemController>().Detach();
            }
        }
		if (room == "Lab") {
			if (PotionItem.activeSelf) {
				PotionItem.GetComponent<PotionItemController>().Detach();
			}
		}
		if (room == "Bathroom") {
			//next & prev - toolbox to specialty room
			if (WaterSpout.GetComponent<ToolController>().IsAttached()) {
				WaterSpout.GetComponent<ToolController>().Detach();
			}
			
			if (Pruner.GetComponent<ToolController>().IsAttached()) {
				Pruner.GetComponent<ToolController>().DetachPruner();
			}
		}
		if (room == "Hall") {
		    GameObject.Find("MicManager").GetComponent<MicController>().CancelRecording();
		}
	}

	//Loading room callback
	public void LoadRoom(GameObject room, GameObject vfxTarget) {

		NGUITools.AddChild(vfxTarget, FX_ButtonPress_Square);

		int newRoomIndex = 0;
		print("Loading Room: " + room.name);
		for (int i = 0; i < roomList.Length; i++) {
			if (roomList[i].roomObj == room) {
				newRoomIndex = i;
			}
		}
		if (currentRoomNumber != newRoomIndex) {
			ProcessRoomExit();
			SwapDir dir;
			if (newRoomIndex > currentRoomNumber) {
				dir = SwapDir.Left;
			}
			else {
				dir = SwapDir.Right; 
			}
			currentRoomNumber = newRoomIndex;
			SetRoomSwap(dir);
			tweening = true;
		}
	}

	/// <summary>
	/// Jumps to the room whose name matches, with the same index rules as LoadRoom. It plays no
	/// effect and does not run ProcessRoomExit.
	/// </summary>
	public void LoadRoomByName(string room) {
		int newRoomIndex = 0;
		for (int i = 0; i < roomList.Length; i++) {
			if (roomList[i].name == room) {
				newRoomIndex = i;
			}
		}

		if (currentRoomNumber != newRoomIndex) {
			SwapDir dir;
			if (newRoomIndex > currentRoomNumber) {
				dir = SwapDir.Left;
			}
			else {
				dir = SwapDir.Right; 
			}
			currentRoomNumber = newRoomIndex;
			SetRoomSwap(dir);
			tweening = true;
		}
	}

	//drop down menu
	public void ToggleSettingDropdown() {
        pManager.PlayAudio(pManager.sfx_menuDrop);
        SettingDropdown.SetActive(!SettingDropdown.activeSelf);
		settingDropdownOn = SettingDropdown.activeSelf;
        if (settingDropdownOn) {
            unLoadMenuScreen();
        }
		NGUITools.AddChild(new_SettingsButton.gameObject, FX_ButtonPress_Circle);
	}

	public void DisableSettingDropdown() {
		SettingDropdown.SetActive(false);
		settingDropdownOn = false;
	}

	/// <summary>
	/// The press effect is created under the button, then moved to the button's grandparent.
	/// SetParent keeps its world position.
	/// </summary>
	public void SendFlurryEventForDropDown(GameObject g){
		GameObject vfx = NGUITools.AddChild(g, FX_ButtonPress_Circle);
		vfx.transform.SetParent(g.transform.parent.parent);
	}


	//Tree changing callback
	public void TweenComplete(GameObject sender) {
		tweening = false;
		if (currentRoomObj.name == "Bedroom") {//Sunshine Room
			if (!CryptoPlayerPrefs.HasKey("Bedroom")) {
				CryptoPlayerPrefs.SetInt("Bedroom", 1);
				print("ADDING SHOW BEDROOM");
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowBedroom();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.sycamoresunroom");
		} else if (currentRoomObj.name == "Kitchen") {//El Meatery
			if (!CryptoPlayerPrefs.HasKey("Kitchen")){
				CryptoPlayerPrefs.SetInt("Kitchen", 1);
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowKitchen();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.elmeatery");
		} else if(currentRoomObj.name == "GameRoom") {//Poplar Barkade
			if (!CryptoPlayerPrefs.HasKey("GameRoom")){
				CryptoPlayerPrefs.SetInt("GameRoom", 1);
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowGameRoom();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.poplarbarkade");
		} else if(currentRoomObj.name == "Lab") {//Nursery Lab
			if (!CryptoPlayerPrefs.HasKey("Lab")){
				CryptoPlayerPrefs.SetInt("Lab", 1);
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowLab();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.nurserylab");
		} else if(currentRoomObj.name == "Hall") {//Eco Grove
			if (!CryptoPlayerPrefs.HasKey("Hall")){
				CryptoPlayerPrefs.SetInt("Hall", 1);
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowHall();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.echogrove");
		} else if(currentRoomObj.name == "Bathroom") {//Laurel Loo
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.laurelloo");
		}
		// A sender that is no longer the room at currentRoomNumber is the one that slid out, so it
		// is deactivated.
		if (roomList[currentRoomNumber].roomObj != sender) {
			sender.SetActive(false);
		}

		// The flash is started by name, so the StopCoroutine calls with that name can cancel it.
		StopCoroutine("FlashRoomTitle");
		StartCoroutine("FlashRoomTitle");

		pManager.CheckForRatePrompt();
	}

	//Tree changing callback
	public void TweenCompleteNoHide(GameObject sender) 
	{
		tweening = false;
		if (currentRoomObj.name == "Bedroom") {//Sunshine Room
			if (!CryptoPlayerPrefs.HasKey("Bedroom")) {
				CryptoPlayerPrefs.SetInt("Bedroom", 1);
				print("ADDING SHOW BEDROOM");
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowBedroom();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.sycamoresunroom");
		} else if (currentRoomObj.name == "Kitchen") {//El Meatery
			if (!CryptoPlayerPrefs.HasKey("Kitchen")) {
				CryptoPlayerPrefs.SetInt("Kitchen", 1);
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowKitchen();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.elmeatery");
		} else if(currentRoomObj.name == "GameRoom") {//Poplar Barkade
			if (!CryptoPlayerPrefs.HasKey("GameRoom")) {
				CryptoPlayerPrefs.SetInt("GameRoom", 1);
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowGameRoom();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.poplarbarkade");
		} else if(currentRoomObj.name == "Lab") {//Nursery Lab
			if (!CryptoPlayerPrefs.HasKey("Lab")) {
				CryptoPlayerPrefs.SetInt("Lab", 1);
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowLab();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.nurserylab");
		} else if(currentRoomObj.name == "Hall") {//Eco Grove
			if (!CryptoPlayerPrefs.HasKey("Hall")) {
				CryptoPlayerPrefs.SetInt("Hall", 1);
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowHall();
				});
			}
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.echogrove");
		} else if(currentRoomObj.name == "Bathroom") {//Laurel Loo
			SwrveComponent.Instance.SDK.NamedEvent("nurtureroom.laurelloo");
		}
		
		StopCoroutine("FlashRoomTitle");
		StartCoroutine("FlashRoomTitle");
		
		pManager.CheckForRatePrompt();
	}
    
    /// <summary>
    /// Equipping only previews the cost: with 3 tokens the label shows 2. The token is taken in
    /// PlayMiniGame. Equipping needs at least one token, and unequipping restores the full count.
    /// </summary>
    public void ToggleTimeBoostTokenEquip() {
        if (!pManager.timeBoostEquipped) {
            if (pManager.timeBoosts >= 1) {
                pManager.timeBoostEquipped = true;
                timeBoostsCountLabel.text = (pManager.timeBoosts-1).ToString();
                timeBoostsCheckmark.SetActive(true);
            }
        }
        else {
            pManager.timeBoostEquipped = false;
            timeBoostsCountLabel.text = pManager.timeBoosts.ToString();
            timeBoostsCheckmark.SetActive(false);
        }
    }

	/// <summary>
	/// Uses the first ad provider that is ready. The video button is hidden whether or not an ad
	/// was shown.
	/// </summary>
	public void ShowAdForTimeBoost(){
		if (Z3AdColonyManager.IsAdAvailable()) {
			Z3AdColonyManager.PlayAVideo(OnAdFinished);
		}
		else if (Z3UnityAdsManager.IsReady ()) {
			Z3UnityAdsManager.ShowAd(OnUnityAdsFinished);
		}
        timeBoostsVideoBtn.SetActive(false);
	}

	/// <summary>
	/// This provider's completion callback carries no reward flag and is always treated as
	/// rewarded.
	/// </summary>
	public void OnUnityAdsFinished() {
		OnAdFinished(true);
	}

	/// <summary>
	/// A rewarded view resets the passive-ad checkpoint, increments and saves the ad counter,
	/// reports it to analytics and grants a random number of time boosts.
	/// </summary>
	public void OnAdFinished(bool isReward){
		if (isReward) {
			pManager.lastPassiveAdCheckpoint = DateTime.Now;
			adswatched_timetoken++;

			SwrveSDK SDK = SwrveComponent.Instance.SDK;
			Dictionary<string, string> uValues = new Dictionary<string, string>();
			uValues.Add("adswatched_timetoken", adswatched_timetoken.ToString());
			SDK.UserUpdate(uValues);
			CryptoPlayerPrefs.SetInt("adswatched_timetoken", adswatched_timetoken);

			AddTimeBoost(GetTimeBoostValueOfKey(ChooseRandomTimeBoostGift()));
		}
	}

    public void AddTimeBoost(int numberOfTimeboosts) {
        pManager.timeBoosts += numberOfTimeboosts;
        timeBoostsOutsideLabel.text = pManager.timeBoosts.ToString();
        timeBoostsCountLabel.text = pManager.timeBoosts.ToString();
    }

	/// <summary>
	/// Turns a gift index into a token amount: 0→1, 1→2, 2→3, 3→5, 4→10. Any other index also gives
	/// 10.
	/// </summary>
	public int GetTimeBoostValueOfKey(int x){
		switch(x){
		case 0:
			return 1;
		case 1:
			return 2;
		case 2:
			return 3;
		case 3:
			return 5;
		case 4:
			return 10;
		default:
			return 10;
		}
	}

	/// <summary>
	/// Weighted random pick over timeBoostsGiftWeights. With weights 50,30,15,4,1 the total is 100.
	/// A roll of 85 passes the running sums 50 and 80 and lands under 95, so index 2 is returned
	/// and becomes 3 tokens. An empty or all-zero array returns 0.
	/// </summary>
	public int ChooseRandomTimeBoostGift(){
		var totalWeight = 0f;
		
		//Tally up weights
		for (int i=0; i<pManager.timeBoostsGiftWeights.Length; i++) {
			totalWeight += pManager.timeBoostsGiftWeights[i];
		}
		
		float thisVar = UnityEngine.Random.Range(0f, totalWeight);
		
		for (var i=0; i<pManager.timeBoostsGiftWeights.Length; i++) {
			float weightSum = 0f;
			for (var k=0; k<=i; k++) {
				weightSum += pManager.timeBoostsGiftWeights[k];
			}
			if (thisVar < weightSum) {
				return i;
			}
		}
		return 0;
	}
    
    /// <summary>
    /// Opens the launcher for one minigame. The first three launches are counted, and the third
    /// queues the time-boost tutorial. The title, description, high score and instruction image are
    /// filled in, any equipped boost is cleared and passGameStep is turned off. The back button
    /// returns to the MiniGame Menu.
    /// </summary>
    public void LoadMiniGame(GameObject minigame, GameObject menu) {

		//Show the timeboosts tutorial on the third minigame.
		if (timesMinigamePlayed < 3) {
			if (timesMinigamePlayed == 2) {
				pManager.AddToPopupsQueue(() => {
					GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowTimeboosts();
				});
			}
			timesMinigamePlayed++;
			CryptoPlayerPrefs.SetInt("timesMinigamePlayed", timesMinigamePlayed);
		}

        UISprite thumb = menu.transform.FindChild("Thumb").GetComponent<UISprite>();
        minigameSceneName = "Minigame"+minigame.name;
        // High scores are read from the key made of the minigame name plus "HighScore"; a missing
        // key reads as 0.
        menu.transform.FindChild("HighScore").GetComponent<UILabel>().text = Localization.Get("miniGames_highScore")+": "+CryptoPlayerPrefs.GetInt(minigame.name+"HighScore").ToString();
        Debug.Log (minigame.name+"HighScore");
		SetMinigameData(minigame.name, thumb, menu);

        foreach (GameObject img in minigameInstructionImg)
        {
            if (img.name == ("Img_" + minigame.name))
            {
                img.SetActive(true);
            }
            else
            {
                img.SetActive(false);
            }
        }
        
		pManager.timeBoostEquipped = false;
		timeBoostsCountLabel.text = pManager.timeBoosts.ToString();
		timeBoostsCheckmark.SetActive(false);

		passGameStep = false;
		LoadMenuScreen(menu);

		PlayerDataController.AndroidBackMethod = delegate() {
			LoadMenuScreen(miniGameMenu);
		}; 
    }

	/// <summary>
	/// Same as LoadMiniGame without the launch count. The launcher opens only if there is a ticket
	/// or enough sun.
	/// </summary>
	public void LoadMiniGameByName(string minigame, GameObject menu) {

		UISprite thumb = menu.transform.FindChild("Thumb").GetComponent<UISprite>();
		minigameSceneName = "Minigame"+minigame;
		menu.transform.FindChild("HighScore").GetComponent<UILabel>().text = Localization.Get("miniGames_highScore")+": "+CryptoPlayerPrefs.GetInt(minigame+"HighScore").ToString();
		Debug.Log (minigame+"HighScore");
		SetMinigameData(minigame, thumb, menu);
		
        foreach (GameObject img in minigameInstructionImg)
        {
            if (img.name == ("Img_" + minigame))
            {
                img.SetActive(true);
            }
            else
            {
                img.SetActive(false);
            }
        }
		
		pManager.timeBoostEquipped = false;
		timeBoostsCountLabel.text = pManager.timeBoosts.ToString();
		timeBoostsCheckmark.SetActive(false);

		passGameStep = false;
		if(CryptoPlayerPrefs.GetInt("MiniGameTickets") > 0 || pManager.GetSunLevel() >= pManager.miniGameCost) {
			LoadMenuScreen(menu);
			PlayerDataController.AndroidBackMethod = delegate() {
				LoadMenuScreen(miniGameMenu);
			}; 
		}
	}

	/// <summary>
	/// Fills the launcher's Title and Description labels and the thumbnail sprite for a known
	/// minigame name. An unknown name leaves them as they were.
	/// </summary>
	public void SetMinigameData(string minigamename, UISprite mSprite, GameObject menu) {
        if (minigamename == "Connecttwo") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_seedLink");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_seedLink_description");
            mSprite.spriteName = "instructions-seedLink";
        }
		else if (minigamename == "Fire") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = "HOT HEADS";
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = "The forest is on fire! Tap and hold to put the fires out.";
            mSprite.spriteName = "instructions-hotHeads";
        }
		else if (minigamename == "Flowfree") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_growFree");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_growFree_description");
            mSprite.spriteName = "instructions-growFree";
        }
		else if (minigamename == "Goal") {
			menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_beetleball");
			menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_beetleball_description");
			mSprite.spriteName = "instructions-beetleball";
		}
		else if (minigamename == "Hoops") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_basketbird");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_basketbird_description");
            mSprite.spriteName = "instructions-basketbird";
        }
		else if (minigamename == "Matchtap") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_matchBird");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_matchBird_description");
            mSprite.spriteName = "instructions-matchaBird";
        }
		else if (minigamename == "Pipes") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_bambooBlockade");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_bambooBlockade_description");
            mSprite.spriteName = "instructions-bambooBlockade";
        }
		else if (minigamename == "Seedlingpopper") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_birdBurst");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_birdBurst_description");
            mSprite.spriteName = "instructions-birdBurst";
        }
		else if (minigamename == "Seedlingswap") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_swapBee");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_swapBee_description");
            mSprite.spriteName = "instructions-swapaBee";
        }
		else if (minigamename == "Skyhop") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_bunnyHop");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_bunnyHop_description");
            mSprite.spriteName = "instructions-bunnyHop";
        }
		else if (minigamename == "Water") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_thirstySeed");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_thirstySeed_description");
            mSprite.spriteName = "instructions-thirstySeed";
        }
		else if (minigamename == "Windmill") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_windyMill");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_windyMill_description");
            mSprite.spriteName = "instructions-windyMill";
        }
		else if (minigamename == "Beetleattack") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = "BEETLE BLITZ";
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = "Swipe the beetles away! Avoid the Ladybugs.";
            mSprite.spriteName = "instructions-beetleBlitz";
        }
		else if (minigamename == "Cloudpass") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_beeBooster");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_beeBooster_description");
            mSprite.spriteName = "instructions-beeBooster";
        }
		else if (minigamename == "Colortap") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_colorBunny");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_colorBunny_description");
            mSprite.spriteName = "instructions-bunnyColors";
        }
		else if (minigamename == "Jet") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_flappySeed");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_flappySeed_description");
            mSprite.spriteName = "instructions-flappySeed";
        }
		else if (minigamename == "Raindrop") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_dripDrop");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_dripDrop_description");
            mSprite.spriteName = "instructions-dripDrop";
        }
		else if (minigamename == "Pineball") {
            menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_pineBall");
            menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_pineBall_description");
            mSprite.spriteName = "instructions-dripDrop";
        }
		else if (minigamename == "Twenty48") {
			menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_twenty48");
			menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_twenty48_description");
			mSprite.spriteName = "instructions-windyMill";
		}
		else if (minigamename == "Quiz") {
			menu.transform.FindChild("Title").GetComponent<UILabel>().text = Localization.Get("miniGames_quiz");
			menu.transform.FindChild("Description").GetComponent<UILabel>().text = Localization.Get("miniGames_quiz_description");
			mSprite.spriteName = "instructions-windyMill";
		}
	}
    
    /// <summary>
    /// Pays for a minigame with a ticket first, otherwise with sun. For example, with cost 20 and
    /// sun 35, the sun drops to 15. Without either, the energy popup is queued. After paying, an
    /// equipped time boost is spent, the play button is disabled, and the tree is cleaned up and
    /// saved. inMiniGame is set so Start applies the reward on return.
    /// </summary>
    public void PlayMiniGame(GameObject playUIButtonComp) {
        bool canPlayMinigame = false;

        if (CryptoPlayerPrefs.GetInt("MiniGameTickets") > 0) {
            CryptoPlayerPrefs.SetInt("MiniGameTickets", CryptoPlayerPrefs.GetInt("MiniGameTickets")-1);
            canPlayMinigame = true;
        }
        else if (pManager.GetSunLevel() >= pManager.miniGameCost) {
            pManager.SetSunLevel(pManager.GetSunLevel()-pManager.miniGameCost);
            canPlayMinigame = true;
        }
        else {
			pManager.AddToPopupsQueue(() => {
				GameObject.Find("EnergyPopup").GetComponent<EnergyPopupController>().Show();
			});
        }

		if (canPlayMinigame) {
			pManager.PlayAudio(pManager.sfx_button_playMinigame);
			
			GameObject fx = NGUITools.AddChild(playUIButtonComp, FX_MinusEnergy);
			// The energy-loss effect is placed 92 units left of the button's centre.
			fx.transform.localPosition = fx.transform.localPosition + new Vector3(-92,0,0);

			playBtnLabel.text = Localization.Get("buttonLoading") + "...";

			if (pManager.timeBoostEquipped) {
				pManager.timeBoosts --;
				timeBoostsCountLabel.text = pManager.timeBoosts.ToString();
			}
			
			playUIButtonComp.GetComponent<UIButton>().enabled = false;
			
			// This controller is moved out from under PlayerDataManager before the scene change.
			this.transform.parent = pManager.transform.parent;
			tController.inGame = false;
			tController.RemoveAllBugs();
			tController.HideTrees();					// because they are child of bug generator
			pManager.SaveTreeData();
			pManager.inMiniGame = true;
			
			StartCoroutine(ActuallyStartMinigame(minigameSceneName));
		}
	}
	
	/// <summary>
	/// Waits one second, marks the minigame as played under the scene name plus "Played" (for
	/// example MinigameJetPlayed), then loads the scene.
	/// </summary>
	public IEnumerator ActuallyStartMinigame(string minigameName) {
		yield return new WaitForSeconds(1.0f);
		CryptoPlayerPrefs.SetInt ((minigameName + "Played"), 1);
		Application.LoadLevel(minigameName);
	}
	
	/// <summary>
	/// Time charging last began; reset each time Charge switches charging on.
	/// </summary>
	private DateTime sunPressStart = DateTime.Now;

	//Sun button
	public void Charge(GameObject button) {
		if (!charging) {						//sun is off , so turn on
			charging = true;
			CryptoPlayerPrefs.SetString("Charging","True");
			tController.StartCharging();
			
			//checking challenge for charging.
			ChallengeController challengeController = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
			StartCoroutine(challengeController.CheckSunChallenge());

			button.transform.Find("FX_SunPress").gameObject.SetActive(true);

			if (!m_coreGameMusic) {
				m_coreGameMusic = GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>();
			}
			m_coreGameMusic.SunMusicChange(true);
			
			//sun has been charged
			pManager.PlayAudio(pManager.sfx_swish);
			button.GetComponent<UIButton>().defaultColor = Color.white;
			button.GetComponent<UIButton>().hover = Color.white;
			button.GetComponent<UIButton>().pressed = Color.white;
			button.GetComponent<UIButton>().disabledColor = Color.white;
			button.GetComponent<UIButton>().UpdateColor(false);
			sunPressStart = DateTime.Now;
		}
		else if (charging) {		//sun if on , so turn off
			charging = false;
			CryptoPlayerPrefs.SetString("Charging","False");
			tController.StopCharging();
			
			button.transform.Find("FX_SunPress").gameObject.SetActive(false);
			if (!m_coreGameMusic) {
				m_coreGameMusic = GameObject.Find("CoreGameMusic").GetComponent<CoreGameMusic>();
			}
			m_coreGameMusic.SunMusicChange(false);
			
			pManager.PlayAudio(pManager.sfx_swish);
			button.GetComponent<UIButton>().ResetDefaultColor();
			button.GetComponent<UIButton>().hover = button.GetComponent<UIButton>().defaultColor;
			button.GetComponent<UIButton>().pressed = button.GetComponent<UIButton>().defaultColor;
			button.GetComponent<UIButton>().disabledColor = button.GetComponent<UIButton>().defaultColor;
			button.GetComponent<UIButton>().UpdateColor(false);

			#region "FTUE"
			// Turning charging off at tutorial step 4 advances to step 5 and moves the pulse from
			// the sun to the next arrow.
			if (CryptoPlayerPrefs.GetInt("FirstTimeStep")==4){
				CryptoPlayerPrefs.SetInt("FirstTimeStep",5);

				button.transform.localScale = Vector3.one;
				button.GetComponent<TweenScale>().enabled = false;

				next.SetActive(true);
				next.GetComponent<TweenScale>().enabled = true;
			}
			#endregion

			TimeSpan tFixUp = DateTime.Now.Subtract(sunPressStart);
		}
	}
    
	public void AddCoins(GameObject obj) {
	}
    
	void OnIAPResult(String info){
	}
    
    /// <summary>
    /// Full reset. It deletes all prefs and zeroes meters, experience, level and coins, and clears
    /// every inventory list, the minigame locks and the tree data. It marks seed planting and
    /// destroys both forest slots and the tree, then reloads the inventory and loads ForestSelect.
    /// ForestSlot1 and ForestSlot2 must exist in the scene.
    /// </summary>
    public void ResetAll() {
        CryptoPlayerPrefs.DeleteAll();
        pManager.SetSunLevel(0.0f);
        pManager.SetWaterLevel(0.0f);
        pManager.SetHungerLevel(0.0f);
        pManager.SetLoveLevel(0.0f);
        pManager.SetExp(0);
        pManager.clothes.Clear();
        pManager.potions.Clear();
        pManager.balls.Clear();
        pManager.clippers.Clear();
        pManager.waterSpouts.Clear();
        pManager.foods.Clear();
        pManager.InitMinigameLocks();
        tController.inGame = false;
        pManager.numTreesInMyForest = 0;
        pManager.SetLevel(0);
        pManager.SetCoins(0);
        pManager.ClearTreeData();
        CryptoPlayerPrefs.SetInt("TreesInMyForest",0);
        CryptoPlayerPrefs.SetString("SeedPlanting","True");
		GameObject.Find("UI Root").transform.parent = pManager.transform.parent;
		Destroy(GameObject.Find("ForestSlot1").gameObject);
		Destroy(GameObject.Find("ForestSlot2").gameObject);
		Destroy(pManager.tController.gameObject);
		StartCoroutine(pManager.LoadInventory());
        Application.LoadLevel("ForestSelect");
    }

    /// <summary>
    /// Zeroes all four meters, saves prefs, and rechecks water so the tree reflects the empty
    /// levels.
    /// </summary>
    public void ResetMeters() {
        pManager.SetSunLevel(0.0f);
        pManager.SetWaterLevel(0.0f);
        pManager.SetHungerLevel(0.0f);
        pManager.SetLoveLevel(0.0f);
		CryptoPlayerPrefs.Save();
		tController.CheckWaterLevels();
    }

    public bool IsCharging() {
        return charging;
    }
    
	public void LockForest(bool lockIt) {
	}

	/// <summary>
	/// Marks the next coin purchase menu as opened from the HUD; the popup variant below clears it.
	/// </summary>
	public void CoinMenuFromHud(){
		coinMenuFromHud = true;
	}

	public void CoinMenuFromPopup(){
		coinMenuFromHud = false;
	}

	/// <summary>
	/// The Z3 menu is not stored in currentMenu, so the shadow matte is faded here directly.
	/// unLoadMenuScreen then closes any regular menu and clears the back-button delegate.
	/// </summary>
	public void OnZ3MainMenuClosed(string info) {
		Debug.Log("Main Menu closed. Info = "+info);
		shadowMatte.GetComponent<TweenAlpha>().PlayReverse();
		unLoadMenuScreen();
	}

	/// <summary>
	/// Mutes or unmutes all audio through the global listener volume.
	/// </summary>
	public void SetCorrectAudio() {
		AudioListener.volume = pManager.isAudioOn ? 1f : 0f;
	}

	public void ToggleNotificationSetting(GameObject obj) {
		pManager.isNotificationOn = obj.GetComponent<UIToggle>().value;
	}

	public void ToggleVibrationSetting(GameObject obj) {
		pManager.isVibrationOn = obj.GetComponent<UIToggle>().value;
	}

	/// <summary>
	/// Applies the mute toggle only while the Settings Menu is the open menu.
	/// </summary>
	public void ToggleAudio() {
		if (currentMenu && currentMenu.name == "Settings Menu") {
			pManager.PlayAudio((UnityEngine.Random.Range(0,1) > 0.5f)?pManager.sfx_swishRight:pManager.sfx_swishLeft);
			pManager.isAudioOn = muteUIToggle.value;
			SetCorrectAudio();
		}
	}

	/// <summary>
	/// Grants 200000 coins in one call.
	/// </summary>
	public void GetMoney() {
		pManager.AddCoins(200000);
	}

	public GameObject GetCurrentMenu() {
		return currentMenu;
	}

	/// <summary>
	/// Shared effect prefab slots. UnloadLoader fills FX_MeterLoss from Resources, and the others
	/// are read here as prefabs for NGUITools.AddChild.
	/// </summary>
	public static GameObject FX_ButtonPress = null;
	public static GameObject FX_ButtonPress_Rectangle = null;
	public static GameObject FX_ArrowPressLeft = null;
	public static GameObject FX_ArrowPressRight = null;
	public static GameObject FX_ButtonPress_Square = null;
	public static GameObject FX_Level_Up = null;
	public static GameObject FX_UseCoins = null;
	public static GameObject FX_MeterFull_Energy = null;
	public static GameObject FX_MeterFull_Hunger = null;
	public static GameObject FX_MeterFull_Love = null;
	public static GameObject FX_MeterFull_Water = null;
	public static GameObject FX_MicrophonePress = null;
	public static GameObject FX_Coin_Sparkle = null;
	public static GameObject FX_Eat = null;
	public static GameObject FX_ArrowPressLeftSmall = null;
	public static GameObject FX_ArrowPressRightSmall = null;
	public static GameObject FX_MeterIncrease_Energy = null;
	public static GameObject FX_MeterIncrease_Hunger = null;
	public static GameObject FX_MeterIncrease_Love = null;
	public static GameObject FX_MeterIncrease_Water = null;
	public static GameObject FX_CoinCollect = null;
	public static GameObject FX_Level11_Celebration = null;
	public static GameObject FX_LevelUp_TreeRays = null;
	public static GameObject FX_Fireworks = null;
	public static GameObject FX_HappyHearts = null;
	public static GameObject FX_HungerPangs = null;
	public static GameObject FX_CoinPop = null;
	public static GameObject FX_PhaseUp_Generic = null;
	public static GameObject FX_Prune_CherryBlossom = null;
	public static GameObject FX_Prune_DarkGreen = null;
	public static GameObject FX_Prune_Elm = null;
	public static GameObject FX_Prune_Fir = null;
	public static GameObject FX_Prune_Magnolia = null;
	public static GameObject FX_Prune_Pine = null;
	public static GameObject FX_Prune_Purple = null;
	public static GameObject FX_Prune_Red = null;
	public static GameObject FX_Prune_White = null;
	public static GameObject FX_Prune_Yellow = null;
	public static GameObject FX_UICollectCoins = null;
	public static GameObject FX_PotionMagic = null;
	public static GameObject FX_ButtonPress_Circle = null;
	public static GameObject FX_MeterLoss = null;
	public static GameObject FX_MinusEnergy = null;

	/// <summary>
	/// Shares a phase-up or a planting depending on the calling button's tag. Only phase-up shares
	/// send an analytics event, and other tags do nothing.
	/// </summary>
	public void Room_ShareLevelupOrPlanting(GameObject callingButton) {
		switch (callingButton.tag) {
		case "Share_PhaseUp":
			pManager.m_socController.Share_GrowTreeToAge(pManager.treeType,pManager.treePhase);
			//Analytics - ShareLevelup
			SwrveSDK SDK = SwrveComponent.Instance.SDK;
			string eName = "share.levelup";
			Dictionary<string, string> eValues = new Dictionary<string, string>();
			eValues.Add("levelnumber", pManager.GetLevel().ToString());
			SDK.NamedEvent(eName, eValues);
			break;
		case "Share_Planting":
			pManager.m_socController.Share_TreePlanted(pManager.treeType, pManager.forestName);
			break;
		}
	}

	public static bool[] playVFX;

    /// <summary>
    /// Stops the camera button's tutorial pulse and resets the share trigger. It activates and then
    /// deactivates baseEditProps, running their OnEnable and OnDisable, before starting the capture
    /// coroutine.
    /// </summary>
    public void CapturePhoto() {
        new_GroveCamera.transform.localScale = Vector3.one;
        new_GroveCamera.GetComponent<TweenScale>().enabled = false;
		pManager.sharePhotoTrigger = 0;

		photoProps.GetComponent<SharePhotoPropsController>().baseEditProps.SetActive(true);

		photoProps.GetComponent<SharePhotoPropsController>().baseEditProps.SetActive(false);

		StartCoroutine(pManager.CaptureImage());
	}
    
    /// <summary>
    /// Ends the tutorial. The popup is queued only the first time step 9 is set. Swiping is then
    /// enabled along with every tutorial-locked widget, HUD meter, setting and arrow. PrunerBack
    /// stays enabled but its collider is switched off.
    /// </summary>
    public void AllInstructionsFinished() {
		if(CryptoPlayerPrefs.GetInt("FirstTimeStep")!=9) {
			CryptoPlayerPrefs.SetInt("FirstTimeStep", 9);
			pManager.AddToPopupsQueue(() => {
				GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowTutorialsFinished();
			});
		}

		PlayerDataController.swipeEnabled = true;

		foreach (UIButton obj in new_ToolsAndShears) {
			obj.isEnabled = true;
			if(obj.name=="PrunerBack") {
				obj.GetComponent<BoxCollider>().enabled = false;
			}
		}

		foreach (UIButton obj in new_GroveObject)
			obj.isEnabled = true;

		foreach (UIButton obj in new_GameRoomButton)
			obj.isEnabled = true;

		foreach (GameObject obj in new_GameRoomObject)
			obj.SetActive(true);

		new_ClothesShop.isEnabled = true;

		foreach (GameObject obj in new_HUDmeterButton)
			obj.SetActive(true);
		new_SettingsButton.enabled = true;


		next.transform.localScale = Vector3.one;
		next.GetComponent<TweenScale>().enabled = false;
		next.SetActive(true);
		prev.transform.localScale = Vector3.one;
		prev.SetActive(true);
	}

	/// <summary>
	/// Wraps just one step out of range: -1 becomes the last index and Length becomes 0. The title
	/// is then set fully opaque.
	/// </summary>
	private void BrightenRoomTitle (int roomnumber) {
		if (roomnumber < 0) {
			roomnumber = roomList.Length - 1;
		}
		if (roomnumber > roomList.Length-1) {
			roomnumber = 0;
		}
		roomList[roomnumber].roomTitle.color = new Color(1f,1f,1f,1f);
	}

	/// <summary>
	/// Shows the current room title and both neighbours at full opacity for 5 seconds of real time.
	/// Only the current title then fades, by 0.01 per frame, which takes about 100 frames, or
	/// roughly 1.7 seconds at 60 fps. The neighbours stay bright.
	/// </summary>
	public IEnumerator FlashRoomTitle() {
		BrightenRoomTitle(currentRoomNumber);
		BrightenRoomTitle(currentRoomNumber - 1);
		BrightenRoomTitle(currentRoomNumber + 1);
		float showTime = Time.realtimeSinceStartup + 5f;
		float curAlpha = 1f;
		while (Time.realtimeSinceStartup < showTime) {
				yield return null;
		}
		while (curAlpha > 0f) {
			roomList[currentRoomNumber].roomTitle.color = new Color(1f,1f,1f,curAlpha);
			curAlpha -= 0.01f;
			yield return null;
		}
	}

	/// <summary>
	/// Deactivating and reactivating the Lab or Kitchen room re-runs its components' OnDisable and
	/// OnEnable, which refreshes what they display. Other rooms are left alone.
	/// </summary>
	public void RefreshRoomScrollerText(){
		if (currentRoomObj.name == "Lab"){
			print("UPDATE LAB SCREEN");
			currentRoomObj.SetActive(false);
			currentRoomObj.SetActive(true);
		}
		else if (currentRoomObj.name == "Kitchen"){
			currentRoomObj.SetActive(false);
			currentRoomObj.SetActive(true);
		}
	}
}
