using UnityEngine;
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using ZKWCryptoPlayerPrefs;

/// <summary>
/// Other controllers reach this component through its public fields and getters. Awake marks its
/// GameObject DontDestroyOnLoad, so the same instance and its field values survive scene loads,
/// such as the load of ForestSelect in Reload.
/// </summary>
public class PlayerDataController : MonoBehaviour {

    public string ImageFeedURL;

    public bool sale2500;
    public bool sale8000;
    public bool sale30000;
    public bool sale200000;
    public bool saleEucalyptus;
    public bool saleJacaranda;
    public bool saleBalsam;
    public bool saleJapaneseMaple;
    public bool saleDogwood;
    public bool saleTulip;
    public bool sale2SeedPacket;
    public bool sale3SeedPacket;
    public bool sale6SeedPacket;
    
    public bool show2SeedPacket;
    public bool show3SeedPacket;
    public bool show6SeedPacket;
    public bool showBalsam;
    public bool showCherry;
    public bool showJacaranda;
    public bool showDogwood;
    public bool showJapaneseMaple;
    public bool showTulip;
    
    public bool cherryUnlock;
    
    /// <summary>
    /// Serializable so Unity shows the trees array in the inspector. UpdateSeedlingArt finds
    /// entries by their name text, for example "Japanese Maple" with a space, and swaps in
    /// seedlingIcon from the asset bundle manager.
    /// </summary>
    [System.Serializable]
    public class Trees
    {
        public string name;
        public Sprite seedlingIcon;
    }

	// items
	public List<ItemData> clothes;
	public List<ItemData> gardenTools;
	/// <summary>
	/// This list and the clothes, balls, sproutlings, clippers, waterSpouts and foods lists are
	/// replaced by LoadInventory from the save file and merged back by SaveInventory. Entries are
	/// matched by itemID; potions, foods and clothes also carry a quantity.
	/// </summary>
	public List<ItemData> potions;
	public List<ItemData> balls;
	public List<ItemData> sproutlings;
    public List<ItemData> clippers;
	public List<ItemData> waterSpouts;
    public List<ItemData> foods;

    /// <summary>
    /// Optional label; UpdateCoinLabel skips the refresh when this is null, so coins still change
    /// without a UI bound.
    /// </summary>
    public UILabel coinLabel;
    /// <summary>
    /// Filled in the inspector; UpdateSeedlingArt only replaces an entry's seedlingIcon when the
    /// asset bundle manager has a non-null image for that name.
    /// </summary>
    public Trees[] trees;

    // SPs //

    public List<ForestItem> forests;
    public List<PlantedTree> myForest;

    /// <summary>
    /// Number of trees planted so far, saved as the myforestcount tag. SaveTreeToMyForest
    /// increments it and uses the new value as the planted tree's id. AddMeters picks its XP
    /// multiplier from it for 0, 1 or 2 trees; higher counts get no extra multiplier.
    /// </summary>
    public int numTreesInMyForest;
    public int actualForestCount;
    public string treeForestLetter;

    // SFX //
    public SFX sfx_tree_chomp;
    /// <summary>
    /// Each SFX is played through PlayAudio, which reads its clip and volume, so every field used
    /// there must be assigned in the inspector.
    /// </summary>
    public SFX sfx_tree_gulp;
    public SFX sfx_tree_refuse;
    public SFX sfx_coin;
    public SFX sfx_coin_2;
    public SFX sfx_tree_giggle;
    public SFX sfx_swish;
    public SFX sfx_swishLeft;
    public SFX sfx_swishRight;
    public SFX sfx_purchase;
    public SFX sfx_tree_hearts;
    public SFX sfx_meter_full;
    public SFX sfx_achievement;
    public SFX sfx_levelup;
    public SFX sfx_hungry;
    public SFX sfx_menuDrop;
    public SFX sfx_button_okay;
    public SFX sfx_button_close;
    public SFX sfx_button_equip;
    public SFX sfx_button_selection;
    public SFX sfx_button_playMinigame;
    public SFX sfx_cameraSnap;

    // variables
    public int bodyWearID;
    /// <summary>
    /// Worn item ids per slot, saved in the profile. MakeSeedling, NewTreeData and ClearForNewTree
    /// reset them to 0. LoadInventory reads them to give a legacy clothes entry that is being worn
    /// a quantity of 0.
    /// </summary>
    public int headWearID;
    public int faceWearID;
    public int neckWearID;
    public int frontWearID;
    public int backWearID;
    public int currentBall;
    public int currentSproutling;
    public int currentPotion;
    public int currentFood;
    public int waterSpout;
		public int clipper;

    /// <summary>
    /// Assigned in Start by finding the object named Tree. Many methods call into it without a null
    /// check, so they need Start to have run in a scene that has that object.
    /// </summary>
    public TreeAnimationController tController;
    public RoomController rController;
    public GroveController gController;

    public string MinigameAchievement;

    /// <summary>
    /// Private so that changes go through SetCoins or AddCoins, which refresh coinLabel.
    /// LoadTreeData writes it directly from the save and when it adds pushed debug coins.
    /// </summary>
    private int coins;

    /// <summary>
    /// Lifetime counts of consumed potions, raised by ConsumedPotion and stored under their own
    /// prefs keys by SaveConsumeCounts("Potions").
    /// </summary>
    public int lovePotionCount;
    public int sunPotionCount;
    public int foodPotionCount;
    public int waterPotionCount;

    /// <summary>
    /// Per-sub-category tallies of how often each food was eaten. InitFoodLists and
    /// InitKitchenItems build them, LoadConsumeCounts fills the counts from prefs, and
    /// CheckFoodAchievements reads them.
    /// </summary>
    public List<FoodItemList> mealCount;
    public List<FoodItemList> breakfastCount;
    public List<FoodItemList> fruitCount;
    public List<FoodItemList> veggieCount;
    public List<FoodItemList> drinkCount;
    public List<FoodItemList> dessertCount;

    /// <summary>
    /// XP toward the next level. It is reset to 0 at every level or phase change, and any excess
    /// over the threshold is not carried over.
    /// </summary>
    public int experience;
    /// <summary>
    /// Saved as their integer enum values and cast back on load, so reordering either enum would
    /// change what old saves load as.
    /// </summary>
    public TreeType treeType;
    public TreePhase treePhase;

    /// <summary>
    /// Running totals for achievements, saved both in the profile XML and under RemoveBugCount and
    /// PruneCount in prefs.
    /// </summary>
    public int removeBugCount;
    public int pruneCount;

    /// <summary>
    /// XP needed to leave a level, indexed by level % 10 with 0 mapped to 10, so only indices 1 to
    /// 10 are ever read. Level 4 needs 150 and level 5 needs 200. Level 13 maps to index 3 and
    /// needs 100.
    /// </summary>
    public int[] expMaxPerLevel = new int[] {
        0, 25, 50, 100, 150, 200, 250, 300, 350, 400, 500, 500
    };
    /// <summary>
    /// The four care meters, kept in the range 0 to 1 by their setters. The food meter is stored in
    /// hunger and saved under the food tag.
    /// </summary>
    private float sunshine;
    private float hunger;
    private float love;
    private float water;

    public float XPMiniGameRate = 40;
    public float XPAchievementsRate = 20;
    /// <summary>
    /// Multiplies the total meter gain in AddMeters. With 15, a gain of 0.2 across meters is worth
    /// 3 XP before the tree-count multiplier.
    /// </summary>
    public float XPNurtureRate = 15;

    /// <summary>
    /// Room index kept only in memory; NewTreeData and ClearTreeData reset it to 0.
    /// </summary>
    private int currentRoom;
    /// <summary>
    /// Starts at 1 and is overwritten by the saved level during LoadTreeData.
    /// </summary>
    private int level = 1;
    public int forestID;
    public string forestName;
    public string ChallengeMinigameName;
    public int ChallengeMinigameScore;

    public bool inMiniGame;

    public bool PlatformOn = true;
    /// <summary>
    /// Seconds since the last Decay call. Update adds frame time to it, and Decay sets it back to
    /// 0.
    /// </summary>
    private float timer;
    public int coinStart;
    public int lifetimeMiniGameCoins;

    public string AdButtonTitle = "WIN COINS";
    public string AdButtonSubTitle = "WATCH ADS, WE'LL PLANT TREES!";

    public string motdFile = string.Empty;
    /// <summary>
    /// Birth date of the current tree. The profile stores it as a long date string, so the time of
    /// day is lost on a save and reload.
    /// </summary>
    private System.DateTime dob = System.DateTime.Now;

    /// <summary>
    /// Shared decrypted save document. Every OpenSaveData call replaces it, so a reference taken
    /// earlier, for example from GetSaveXml, no longer points at the document later saves use.
    /// </summary>
    public XmlDocument xmlDoc = new XmlDocument();
    private string saveDataFilename = "savedata.xml";

    public string treeName = string.Empty;
    /// <summary>
    /// Set and read only through SetMouseAttached and GetMouseAttached.
    /// </summary>
    private bool mouseAttached;

    /// <summary>
    /// loadingData and loadingInventory make SaveTreeData return at once while the load coroutines
    /// are filling fields, so a save cannot write half-loaded values over the file. savingData is
    /// true from the start of SaveTreeData until SaveInventory finishes.
    /// </summary>
    public bool loadingData = false;
    public bool loadingInventory = false;
    public bool savingData = false;

    public bool isVibrationOn;
    public bool isNotificationOn;
    /// <summary>
    /// Saved in the profile. SaveTreeData appends the timeboosts tag when an older save lacks it.
    /// </summary>
    public int timeBoosts;
    /// <summary>
    /// Reset to false in Awake. SaveTreeToMyForest chooses between two leaderboard ids by this
    /// flag.
    /// </summary>
    public bool paid = false;

	public bool timeBoostEquipped;
	
	public SocialController m_socController;

    public Texture2D _tempScreenshot;
    /// <summary>
    /// The rate prompt is offered when enough time has passed since this date or enough launches
    /// have been counted. Both values live in prefs across launches.
    /// </summary>
    private DateTime lastRatePromptDate;
    private int numberOfLaunchesTowardsRatePrompt;
    public bool wantsEnergyForMinigame = false;

    public float[] potionShopGiftWeights;
    public float[] timeBoostsGiftWeights;
    
    /// <summary>
    /// Seconds between online decay ticks in Update.
    /// </summary>
    private float decayInterval = 60.0F;
	/// <summary>
	/// Online, each tick subtracts decayRate percent points from each meter. Across a pause or a
	/// closed app, the loss is elapsed minutes times decayRate times decayRateMult, so with 1 and 5
	/// an hour away removes 300 points, which empties every meter.
	/// </summary>
	public float decayRate = 1f;
	public float decayRateMult = 5f;
	public float miniGameCost = 0.1f;
	public float miniGameReward = 0.1f;
	/// <summary>
	/// Meter values that MakeSeedling and MakeTreeling give a new tree: loveStart to love,
	/// foodStart to hunger, waterStart to water, energyStart to sun.
	/// </summary>
	public float loveStart = 0.25f;
	public float foodStart = 0.25f;
	public float energyStart = 0.25f;
	public float waterStart = 0.25f;

    /// <summary>
    /// XP multipliers in AddMeters for a player with zero, one or two planted trees.
    /// </summary>
    public float ZeroTreeMult = 1f;
    public float OneTreeMult = 1f;
    public float TwoTreeMult = 1f;

	public int day1Award = 30;
	public int day2Award = 60;
	public int day4Award = 150;

	/// <summary>
	/// Gate for CheckLevelUp. It is cleared after each level up, so no second level up can happen
	/// until SetCheckLevelUp(true) opens it again.
	/// </summary>
	private bool checkLevelUp = true;

    public float sunChargeRate = 2f;
    public int sharePhotoTrigger = 0;
    public System.DateTime lastPassiveAdCheckpoint;
    public int passiveAdsShownCount = 0;
    /// <summary>
    /// 1440 minutes is 24 hours. The rate prompt waits for this or for launchesToWaitForRatePrompt
    /// launches, whichever comes first.
    /// </summary>
    private int minutesToWaitForRatePrompt = 1440;
    private int launchesToWaitForRatePrompt = 5;
    public int delayForPassiveAd = 120;

    public bool isAudioOn = true;
    public int featuredGamePass = 99;
    public string gamePass99 = "off";
    public string gamePass199 = "off";
    public string gamePass499 = "off";
    public string gamePass1999 = "off";

    public AssetBundleManager myABM;
    public SproutShopController shopSproutlings;

    public delegate void AndroidBackType();
    public static bool swipeEnabled = true;
    /// <summary>
    /// Screens can assign this static handler to take over the Android back key. When it is null,
    /// the back key opens the quit popup.
    /// </summary>
    public static AndroidBackType AndroidBackMethod;
    public QuitPopupController quitPopup;

	public List<int> idsOfHiddenVanityItems;

    // original physics values for rigidbody minigames
    public static Vector3 superOriginalGravity;
    /// <summary>
    /// Values from Start, kept in statics so minigames that change gravity or the fixed timestep
    /// can restore the launch values.
    /// </summary>
    public static float superOriginalFixedDelta;
    public static AudioClip recordedClip;

    // android plugin
    private AndroidJavaClass TSPluginClass;
    /// <summary>
    /// Android plugin activity set in Start when a Java activity exists. PostCameraRoll_TreeScreen
    /// and ts_ShareImage call into it.
    /// </summary>
    private AndroidJavaObject currentAndroidActivity;
	
// universal backbutton functionality
	public delegate void MyFunction();
    /// <summary>
    /// Pending popups. The head of the queue is the popup currently shown, and the entries behind
    /// it wait their turn.
    /// </summary>
    public Queue<MyFunction> queuedPopups = new Queue<MyFunction>();
	
	/// <summary>
	/// Runs before any Start. It keeps this object alive across scenes and finds the
	/// AssetBundleManager on the Z3Connector object. It seeds TimeOnExit on first run so later code
	/// always has a time to parse, and loads the FX prefabs into RoomController statics that the
	/// VFX helpers read.
	/// </summary>
	void Awake() {
		
		DontDestroyOnLoad(gameObject);
        myABM = GameObject.Find("Z3Connector").GetComponent<AssetBundleManager>();
        
		// First run only: a stamp of now means the first offline-decay check finds almost no
		// elapsed time.
		if(!CryptoPlayerPrefs.HasKey("TimeOnExit")) {
			CryptoPlayerPrefs.SetString("TimeOnExit", System.DateTime.Now.ToString());
		}

		// Cleared on every launch; nothing in this class sets it to true.
		paid = false;

		// weights
		potionShopGiftWeights = new float[] { 0.23f, 0.23f, 0.29f, 0.12f, 0.10f, 0.03f };
		timeBoostsGiftWeights = new float[] { 0.31f, 0.29f, 0.25f, 0.10f, 0.5f };
        
		// prefabs
		RoomController.FX_ButtonPress = (GameObject)Resources.Load("FX/FX_ButtonPress");
		// Resources.Load returns null for a path that is not found, and the cast then stores null.
		// These statics are shared by every user of RoomController.
		RoomController.FX_ButtonPress_Rectangle = (GameObject)Resources.Load("FX/FX_ButtonPress_Rectangle");
		RoomController.FX_ArrowPressLeft = (GameObject)Resources.Load("FX/FX_ArrowPressLeft");
		RoomController.FX_ArrowPressRight = (GameObject)Resources.Load("FX/FX_ArrowPressRight");
		RoomController.FX_ButtonPress_Square = (GameObject)Resources.Load("FX/FX_ButtonPress_Square");
		RoomController.FX_Level_Up = (GameObject)Resources.Load("FX/FX_Level_Up");
		RoomController.FX_UseCoins = (GameObject)Resources.Load("FX/FX_UseCoins");
		RoomController.FX_MeterFull_Energy = (GameObject)Resources.Load("FX/FX_MeterFull_Energy");
		RoomController.FX_MeterFull_Hunger = (GameObject)Resources.Load("FX/FX_MeterFull_Hunger");
		RoomController.FX_MeterFull_Love = (GameObject)Resources.Load("FX/FX_MeterFull_Love");
		RoomController.FX_MeterFull_Water = (GameObject)Resources.Load("FX/FX_MeterFull_Water");
		RoomController.FX_MicrophonePress = (GameObject)Resources.Load("FX/FX_MicrophonePress");
		RoomController.FX_Coin_Sparkle = (GameObject)Resources.Load("FX/FX_Coin_Sparkle");
		RoomController.FX_Eat = (GameObject)Resources.Load("FX/FX_Eat");
		// The loaded prefab asset is deactivated, so objects instantiated from it start inactive.
		RoomController.FX_Eat.SetActive(false);
		RoomController.FX_ArrowPressLeftSmall = (GameObject)Resources.Load("FX/FX_ArrowPressLeftSmall");
		RoomController.FX_ArrowPressRightSmall = (GameObject)Resources.Load("FX/FX_ArrowPressRightSmall");
		RoomController.FX_MeterIncrease_Energy = (GameObject)Resources.Load("FX/FX_MeterIncrease_Energy");
		RoomController.FX_MeterIncrease_Hunger = (GameObject)Resources.Load("FX/FX_MeterIncrease_Hunger");
		RoomController.FX_MeterIncrease_Love = (GameObject)Resources.Load("FX/FX_MeterIncrease_Love");
		RoomController.FX_MeterIncrease_Water = (GameObject)Resources.Load("FX/FX_MeterIncrease_Water");
		RoomController.FX_CoinCollect = (GameObject)Resources.Load("FX/FX_CoinCollect");
		RoomController.FX_Level11_Celebration = (GameObject)Resources.Load("FX/FX_Level11_Celebration");
		RoomController.FX_LevelUp_TreeRays = (GameObject)Resources.Load("FX/FX_LevelUp_TreeRays");
		RoomController.FX_Fireworks = (GameObject)Resources.Load("FX/FX_Fireworks");
		RoomController.FX_HappyHearts = (GameObject)Resources.Load("FX/FX_HappyHearts");
		RoomController.FX_HungerPangs = (GameObject)Resources.Load("FX/FX_HungerPangs");
		RoomController.FX_CoinPop = (GameObject)Resources.Load("FX/FX_CoinPop");
		RoomController.FX_MinusEnergy = (GameObject)Resources.Load("FX/FX_MinusEnergy");
		RoomController.FX_PhaseUp_Generic = (GameObject)Resources.Load("FX/FX_PhaseUp_Generic");
		RoomController.FX_UICollectCoins = (GameObject)Resources.Load("FX/FX_UICollectCoins");
		RoomController.FX_Prune_CherryBlossom = (GameObject)Resources.Load("FX/FX_Prune_CherryBlossom");
        RoomController.FX_Prune_DarkGreen = (GameObject)Resources.Load("FX/FX_Prune_DarkGreen");
        RoomController.FX_Prune_Elm = (GameObject)Resources.Load("FX/FX_Prune_Elm");
        RoomController.FX_Prune_Fir = (GameObject)Resources.Load("FX/FX_Prune_Fir");
        RoomController.FX_Prune_Magnolia = (GameObject)Resources.Load("FX/FX_Prune_Magnolia");
        RoomController.FX_Prune_Pine = (GameObject)Resources.Load("FX/FX_Prune_Pine");
        RoomController.FX_Prune_Purple = (GameObject)Resources.Load("FX/FX_Prune_Purple");
        RoomController.FX_Prune_Red = (GameObject)Resources.Load("FX/FX_Prune_Red");
        RoomController.FX_Prune_White = (GameObject)Resources.Load("FX/FX_Prune_White");
        RoomController.FX_Prune_Yellow = (GameObject)Resources.Load("FX/FX_Prune_Yellow");
        RoomController.FX_PotionMagic = (GameObject)Resources.Load("FX/FX_PotionMagic");	
        RoomController.FX_ButtonPress_Circle = (GameObject)Resources.Load("FX/FX_ButtonPress_Circle");
	}
	
	
	// save everything on app pause/quit //
	private void OnApplicationPause(bool paused) {
		
		// On pause, stamps TimeOnExit, saves and schedules two local notifications. On resume,
		// decays the meters by the time spent away and may refresh the forest list.
		if(paused) {
			// Pause events within two seconds of a scene load are ignored, which keeps a load-time
			// focus change from stamping or saving before data is in.
			if(Time.timeSinceLevelLoad > 2) {
				// The stamp is taken before saving, so it records when the player left even if
				// SaveTreeData returns early during a load.
				CryptoPlayerPrefs.SetString("TimeOnExit", System.DateTime.Now.ToString());
				print("set timeOnExit as " + System.DateTime.Now);
				// SaveTreeData returns at once while loadingData or loadingInventory is set, so a
				// pause during loading saves nothing.
				SaveTreeData();
				
				// Schedule Notifications for before going to paused
				// Example: "I'm hungry!"
				string s1;
				// Random.Range with int bounds excludes the upper one and gives 0 to 5. Values 4
				// and 5 both reach the last message, so it is chosen twice as often as each of the
				// others.
				int randomNotification = UnityEngine.Random.Range(0, 6);
				if(randomNotification == 0)
					s1 = "I’m hungry! Come feed me!";
				else if(randomNotification == 1)
					s1 = "Yawn I’m so sleepy! Can you turn on the sun to give me energy?";
				else if(randomNotification == 2)
					s1 = "Gross, I’m covered in bugs! Please help me get rid of them!";
				else if(randomNotification == 3)
					s1 = "I’m thirsty. Please water me so I don’t dry up!";
				else
					s1 = "I’m bored… can we do something fun together?";
				
				// Example: "Come Plant More REAL Trees!"
				string s2;
				// Gives 0 or 1 for two equally likely return messages.
				int randomNotification2 = UnityEngine.Random.Range(0, 2);
				if(randomNotification2 == 0)
					s2 = "Come back and plant more REAL trees!";
				else
					s2 = "I miss you! Come back and play.";
				
				// after the fullest meter empties
				float loveMax = Mathf.Max(love, hunger, sunshine, water);
				// The delay handed on is (fullest meter / (decayRate * decayRateMult)) * 60. With
				// default rates, a fullest meter of 0.5 gives 0.5 / 5 * 60 = 6.
				double minutesForLoveMax = ((loveMax / (decayRate*decayRateMult)) * 60);
				// 86400 is added on top, and ScheduleTSNotification treats the total as seconds
				// from now.
				ScheduleTSNotification(s1, minutesForLoveMax + 86400); // plus one day

				// after 3 days
				ScheduleTSNotification(s2, 259200); // 3 days

				
			}
		} else {
				
            // Same two-second guard as the pause branch.
            if(Time.timeSinceLevelLoad > 2) {
				// Elapsed time since the stored stamp. The stamp is parsed with the current
				// culture, which is the same one that wrote it with ToString.
				TimeSpan ts3 = DateTime.Now - DateTime.Parse(CryptoPlayerPrefs.GetString("TimeOnExit"));
				if(CryptoPlayerPrefs.HasKey("TimeOnExit")) {
					// With default rates, 30 minutes away gives 30 * 5 = 150, and Decay removes
					// 1.5 from every meter, which the setters clamp to 0. Abs keeps a clock set
					// backwards from raising the meters.
					Decay(Mathf.Abs((float)ts3.TotalMinutes * (decayRate*decayRateMult)));
					print("Decay meters by: " + Mathf.Abs((float)ts3.TotalMinutes * (decayRate*decayRateMult)) + " for " + ts3.TotalMinutes + " minutes.");
					// The stamp is renewed so that a later pause and resume does not decay the
					// same span twice.
					CryptoPlayerPrefs.SetString("TimeOnExit", System.DateTime.Now.ToString());
				}

				// Forest campaigns are only re-read when the app was away for an hour or more.
				if(ts3.TotalHours >= 1) {
					StartCoroutine(UpdateForestList());
					print("Updating forest data.");
				}
			}
		}
	}

	// This function is called when quitting the application.
  	private void OnApplicationQuit() {
		// Saves first, then stamps the exit time that LoadTreeData and the resume branch use for
		// offline decay on the next launch.
		SaveTreeData();
		CryptoPlayerPrefs.SetString("TimeOnExit", System.DateTime.Now.ToString());
  	}

	// Use this for initialization
	void Start () {

		// original gravity for rigidbody mgs
		superOriginalGravity = Physics.gravity;
		// Captured once at launch, before any minigame changes them.
		superOriginalFixedDelta = Time.fixedDeltaTime;

		// get plugin class
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// Reads the current activity from Unity's Java player class. It is null outside Android,
		// and then the plugin is not set up.
		AndroidJavaObject context = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		// The using block disposes the plugin class reference when it ends. The activity object
		// returned by instance is kept in currentAndroidActivity for later calls.
		if(context != null) // android only //
		using (TSPluginClass = new AndroidJavaClass("com.zzzplugins.tsplugin.TSPluginActivity"))
		{
			if(TSPluginClass != null) {
				// The plugin gets the Unity activity first, before its instance is fetched.
				TSPluginClass.CallStatic("setContext", context);
				currentAndroidActivity = TSPluginClass.CallStatic<AndroidJavaObject>("instance");
			}
		}				
		
		// check Achivements.xml filecheck
		string file = Application.persistentDataPath;
		string[] files = Directory.GetFiles(file);
		// A legacy achievements.xml in the data folder is renamed to achievements.txt, so the XML
		// name is no longer present on later launches.
		if (File.Exists(file + "/achievements.xml"))
        {
            File.Move(file + "/achievements.xml", file + "/achievements.txt");
        }

		// check savedata.xml filecheck
		if(File.Exists(file + "/" + "savedata.xml")) {
			string fileData = File.ReadAllText(file + "/" + "savedata.xml");
			fileData = decryptData(fileData);
		}
		
		// Minigame XP waiting for AddMinigameXP is cleared on every launch, so XP left pending
		// when the app closed is dropped.
		CryptoPlayerPrefs.SetInt("MinigameXP", 0);
		// Writes default lock values only for keys that are not present yet.
		InitMinigameLocks();
		
		// The coroutine runs up to its first yield now; the profile is read in later frames, so
		// fields such as coins and level still hold their defaults when Start returns.
		StartCoroutine(LoadTreeData()); // load data from file.
		// Profile parsing happens after LoadTreeData's first yield, so a saved ballID later
		// replaces this 0.
		currentBall = 0; 
		
		timer = 0.0F;
		// Hands the tree controller a reference back to this component so it can read and change
		// player data.
		tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
		tController.pManager = this.GetComponent<PlayerDataController>();



        // rate function //
        if(!CryptoPlayerPrefs.HasKey("lastRatePromptDate")) {
            // First launch: the rate-prompt clock starts now and is stored as text.
            lastRatePromptDate = System.DateTime.Now;
            CryptoPlayerPrefs.SetString("lastRatePromptDate", lastRatePromptDate.ToString());
        }
        else {
            lastRatePromptDate = System.DateTime.Parse(CryptoPlayerPrefs.GetString("lastRatePromptDate"));
        }

        if(!CryptoPlayerPrefs.HasKey("numberOfLaunchesTowardsRatePrompt")) {
            numberOfLaunchesTowardsRatePrompt = 1;
            CryptoPlayerPrefs.SetInt("numberOfLaunchesTowardsRatePrompt", numberOfLaunchesTowardsRatePrompt);
        }
        else {
            // Every launch after the first adds one to the stored counter, which
            // CheckForRatePrompt compares against launchesToWaitForRatePrompt.
            numberOfLaunchesTowardsRatePrompt = CryptoPlayerPrefs.GetInt("numberOfLaunchesTowardsRatePrompt");
            numberOfLaunchesTowardsRatePrompt++;
            CryptoPlayerPrefs.SetInt("numberOfLaunchesTowardsRatePrompt", numberOfLaunchesTowardsRatePrompt);
        }
        
        
        // Static hook so the remote-config button listener can reach this component.
        Z3SwrveButtonListener.pManager = this;
        
		// init sale variables //
		Swrve.ResourceManager.SwrveResourceManager rm = SwrveComponent.Instance.SDK.ResourceManager;

		// Shared output for the parses below. A failed parse leaves the matching sale field
		// unchanged.
		float percentFloat;

		// Each sale attribute is read as text with "0" as default and divided by 100, so "25"
		// becomes 0.25 and a missing attribute becomes 0.
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "closet.backitems", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleClosetBackitems = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "closet.eyewear", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleClosetEyewear = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "closet.handitems", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleClosetHanditems = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "closet.hats", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleClosetHats = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "closet.neckwear", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleClosetNeckwear = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "closet.sets", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleClosetSets = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "closet.shirts", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleClosetShirts = percentFloat;
		}
		
		

		// Shop categories use the same conversion as the closet ones above.
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "shop.bath", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleShopBath = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "shop.food", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleShopFood = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "shop.lab", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleShopLab = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "shop.sproutlings", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleShopSproutlings = percentFloat;
		}
		
		if(float.TryParse(rm.GetResourceAttribute<string>("sales", "shop.toys", "0"), out percentFloat)) {
			percentFloat = percentFloat/100f;
			percentSaleShopToys = percentFloat;
		}
	}

        #region Alert Popups
    /// <summary>
    /// Queues the rate popup when more than 1440 minutes have passed since lastRatePromptDate, or
    /// when the launch counter has reached 5. It then restarts both the clock and the counter and
    /// stores them, so the prompt stays away for another day or five launches.
    /// </summary>
    public void CheckForRatePrompt() {
        TimeSpan ts4 = DateTime.Now.Subtract(lastRatePromptDate);
        if((ts4.TotalMinutes > minutesToWaitForRatePrompt) || (numberOfLaunchesTowardsRatePrompt >= launchesToWaitForRatePrompt)) {
             AddToPopupsQueue(delegate() {
				GameObject.Find("Popup").GetComponent<PopupController>().RateAppPlease();
			});
            lastRatePromptDate = System.DateTime.Now;
            // The counter is set to 0, and Start adds one per launch, so five further launches
            // reach the threshold again.
            numberOfLaunchesTowardsRatePrompt = 0;
            
            CryptoPlayerPrefs.SetInt("numberOfLaunchesTowardsRatePrompt", numberOfLaunchesTowardsRatePrompt);
            CryptoPlayerPrefs.SetString("lastRatePromptDate", lastRatePromptDate.ToString());
        }
    }
        
// popups in queue functions
	public void AddToPopupsQueue(MyFunction popupFunction) 
	{
		// The popup is only run at once when it became the head, which means the queue was empty.
		// Example: with one popup showing, two more calls leave Count at 3 and show nothing new
		// until HideAndShowNextInQueue advances the queue.
		queuedPopups.Enqueue(popupFunction);
		
		if(queuedPopups.Count == 1)
		{ 
			queuedPopups.Peek()(); // show oldest popup
		}
		Debug.Log("Showing popup#" + queuedPopups.Count + " IMMEDIATELY at: " + System.DateTime.Now.ToLongTimeString());			
	}
	
	/// <summary>
	/// Removes the head, waits one second and then runs the new head, if there is one. With an
	/// empty queue it does nothing, so calling it twice for one popup would also drop the next one
	/// unseen.
	/// </summary>
	public IEnumerator HideAndShowNextInQueue() 
	{
		if(queuedPopups.Count > 0) // if theres a current one
		{ 
			// The popup being closed is still the head, so removing it first makes the next
			// waiting entry the new head.
			queuedPopups.Dequeue(); 	// toss current front of the line
			
			yield return new WaitForSeconds(1f);
			
			// The queue can change during the one-second wait, so it is checked again before Peek,
			// which throws on an empty queue.
			if(queuedPopups.Count > 0) { // should be what was second in line but is now first
				queuedPopups.Peek()();
			}
			Debug.Log("Showing popup#" + queuedPopups.Count + " at: " + System.DateTime.Now.ToLongTimeString());
			
		}
	}
	
	public void ClearPopupsQueue() 
	{
		// Drops every queued entry without running any of them, including the head.
		queuedPopups.Clear();
	}
	
#endregion

    /// <summary>
    /// Counts frame time and calls Decay(decayRate) once timer passes decayInterval. Decay resets
    /// timer, so with default values every meter loses 0.01 about once a minute while the app runs.
    /// </summary>
    void Update() {
        timer += Time.deltaTime;
        if(timer > decayInterval) {
            Decay(decayRate);
        }

        // Unity reports the Android back button as KeyCode.Escape.
        if(Input.GetKeyDown(KeyCode.Escape)) { // android
            CallAndroidBackMethod();
            Debug.Log("GetKeyDown");
        }
    }
    
    /// <summary>
    /// A screen-specific handler wins over the quit popup, so screens that set AndroidBackMethod
    /// need to clear it again when they close for back to reach the quit popup.
    /// </summary>
    private void CallAndroidBackMethod() {
        if(AndroidBackMethod != null) {
            AndroidBackMethod();
            Debug.Log("AndroidBackMethod");
        }
        else {
            Debug.Log("quitPopup");
            ShowQuitPopup();
        }
    }
    
    private void ShowQuitPopup() {
        // Scenes without a quit popup simply ignore the back key.
        if(quitPopup != null) {
            quitPopup.Show();
            Debug.Log("quitPopup");
        }
    }



    // TREE STORY //
    public void LoadSeedling() {
        // Either value of SeedPlanting leads to the same two calls: build the character for the
        // saved phase, then apply the saved tree type.
        if(CryptoPlayerPrefs.GetString("SeedPlanting") == "False") {
            tController.CreateCharacter(GetTreePhase());
            tController.SetTreeType(GetTreeType());
        }
        else {
            tController.CreateCharacter(GetTreePhase());
            tController.SetTreeType(GetTreeType());
        }
    }

    /// <summary>
    /// Writes each minigame's default lock value only when its key is missing, so values changed on
    /// this device survive relaunches. Keep the defaults equal to those in ResetMinigameLevelLocks
    /// so a reset restores the same state a fresh install gets.
    /// </summary>
    public void InitMinigameLocks() {
		// device play limit overrides //
		if(!CryptoPlayerPrefs.HasKey("SeedlingpopperLevelLock")) {
			CryptoPlayerPrefs.SetInt("SeedlingpopperLevelLock", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("HoopsLevelLock")) {
			CryptoPlayerPrefs.SetInt("HoopsLevelLock", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("LinghopLevelLock")) {
			CryptoPlayerPrefs.SetInt("LinghopLevelLock", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("ConnecttwoLevelLock")) {
			CryptoPlayerPrefs.SetInt("ConnecttwoLevelLock", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("SeedlingswapLevelLock")) {
			CryptoPlayerPrefs.SetInt("SeedlingswapLevelLock", 0);
		}
		if(!CryptoPlayerPrefs.HasKey("PipesLevelLock")) {
			CryptoPlayerPrefs.SetInt("PipesLevelLock", 1);
		}
		if(!CryptoPlayerPrefs.HasKey("GoalLevelLock")) {
			CryptoPlayerPrefs.SetInt("GoalLevelLock", 1);
		}
        if(!CryptoPlayerPrefs.HasKey("WaterLevelLock")) {
			CryptoPlayerPrefs.SetInt("WaterLevelLock", 1);
		}
        if(!CryptoPlayerPrefs.HasKey("PineballLevelLock")) {
			CryptoPlayerPrefs.SetInt("PineballLevelLock", 2);
		}
        if(!CryptoPlayerPrefs.HasKey("FlowfreeLevelLock")) {
			CryptoPlayerPrefs.SetInt("FlowfreeLevelLock", 2);
		}
        if(!CryptoPlayerPrefs.HasKey("WindmillLevelLock")) {
			CryptoPlayerPrefs.SetInt("WindmillLevelLock", 2);
		}
        if(!CryptoPlayerPrefs.HasKey("MatchtapLevelLock")) {
			CryptoPlayerPrefs.SetInt("MatchtapLevelLock", 2);
		}
        if(!CryptoPlayerPrefs.HasKey("QuizLevelLock")) {
			CryptoPlayerPrefs.SetInt("QuizLevelLock", 3);
		}
        if(!CryptoPlayerPrefs.HasKey("FireLevelLock")) {
			CryptoPlayerPrefs.SetInt("FireLevelLock", 3);
		}
        if(!CryptoPlayerPrefs.HasKey("BeetleattackLevelLock")) {
			CryptoPlayerPrefs.SetInt("BeetleattackLevelLock", 3);
		}
        if(!CryptoPlayerPrefs.HasKey("CloudpassLevelLock")) {
			CryptoPlayerPrefs.SetInt("CloudpassLevelLock", 4);
		}
        if(!CryptoPlayerPrefs.HasKey("ColortapLevelLock")) {
			CryptoPlayerPrefs.SetInt("ColortapLevelLock", 3);
		}
        if(!CryptoPlayerPrefs.HasKey("JetLevelLock")) {
			CryptoPlayerPrefs.SetInt("JetLevelLock", 3);
		}
        if(!CryptoPlayerPrefs.HasKey("RaindropLevelLock")) {
			CryptoPlayerPrefs.SetInt("RaindropLevelLock", 3);
		}
        if(!CryptoPlayerPrefs.HasKey("Twenty48LevelLock")) {
			CryptoPlayerPrefs.SetInt("Twenty48LevelLock", 4);
		}
    }
    
    /// <summary>
    /// Overwrites every lock key with the same defaults that InitMinigameLocks writes on a fresh
    /// install, discarding values changed on this device.
    /// </summary>
    public void ResetMinigameLevelLocks() {
		CryptoPlayerPrefs.SetInt("SeedlingpopperLevelLock", 0);
		CryptoPlayerPrefs.SetInt("HoopsLevelLock", 0);
		CryptoPlayerPrefs.SetInt("LinghopLevelLock", 0);
		CryptoPlayerPrefs.SetInt("ConnecttwoLevelLock", 0);
		CryptoPlayerPrefs.SetInt("SeedlingswapLevelLock", 0);
		CryptoPlayerPrefs.SetInt("PipesLevelLock", 1);
		CryptoPlayerPrefs.SetInt("GoalLevelLock", 1);
        CryptoPlayerPrefs.SetInt("WaterLevelLock", 1);
        CryptoPlayerPrefs.SetInt("PineballLevelLock", 2);
        CryptoPlayerPrefs.SetInt("FlowfreeLevelLock", 2);
        CryptoPlayerPrefs.SetInt("WindmillLevelLock", 2);
        CryptoPlayerPrefs.SetInt("MatchtapLevelLock", 2);
        CryptoPlayerPrefs.SetInt("QuizLevelLock", 3);
        CryptoPlayerPrefs.SetInt("FireLevelLock", 3);
        CryptoPlayerPrefs.SetInt("BeetleattackLevelLock", 3);
        CryptoPlayerPrefs.SetInt("CloudpassLevelLock", 4);
        CryptoPlayerPrefs.SetInt("ColortapLevelLock", 3);
        CryptoPlayerPrefs.SetInt("JetLevelLock", 3);
        CryptoPlayerPrefs.SetInt("RaindropLevelLock", 3);
        CryptoPlayerPrefs.SetInt("Twenty48LevelLock", 4);
	}
    
    /// <summary>
    /// Replaces all six food tallies with new empty lists. InitKitchenItems adds to them, so this
    /// has to run first, and running it again discards counts loaded earlier.
    /// </summary>
    public void InitFoodLists() {
        breakfastCount = new List<FoodItemList>();
        mealCount = new List<FoodItemList>();
        fruitCount = new List<FoodItemList>();
        veggieCount = new List<FoodItemList>();
        drinkCount = new List<FoodItemList>();
        dessertCount = new List<FoodItemList>();
    }

    /// <summary>
    /// Copies the name, id and consume count of each kitchen item into the tally for its sub
    /// category. Items with any other sub category are skipped, and calling this twice without
    /// InitFoodLists adds every item twice.
    /// </summary>
    public void InitKitchenItems(List<InventoryItemBase> items) {
        foreach (InventoryItemBase item in items) {
            FoodItemList newFoodItem = new FoodItemList();
            newFoodItem.name = item.itemName;
            newFoodItem.itemID = item.itemID;
            newFoodItem.consumeCount = item.consumeCount;

            if(item.subCat == SubCat.Breakfast) {
                breakfastCount.Add(newFoodItem);
            }
            else if(item.subCat == SubCat.Meals) {
                mealCount.Add(newFoodItem);
            }
            else if(item.subCat == SubCat.Drinks) {
                drinkCount.Add(newFoodItem);
            }
            else if(item.subCat == SubCat.Fruits) {
                fruitCount.Add(newFoodItem);
            }
            else if(item.subCat == SubCat.Vegetables) {
                veggieCount.Add(newFoodItem);
            }
            else if(item.subCat == SubCat.Desserts) {
                dessertCount.Add(newFoodItem);
            }
        }
    }
    
    /// <summary>
    /// Overwrites each tally's consumeCount from prefs, using a category prefix plus itemID as the
    /// key, such as BreakfastItem12 or mealItem12. The prefixes, including the capital B of the
    /// breakfast one, must match SaveConsumeCounts. The four potion counters are loaded as well.
    /// </summary>
    public void LoadConsumeCounts() {
        for (int i = 0; i < breakfastCount.Count; i++) {
            breakfastCount[i].consumeCount = CryptoPlayerPrefs.GetInt("BreakfastItem" + breakfastCount[i].itemID);
        }

        for (int i = 0; i < mealCount.Count; i++) {
            mealCount[i].consumeCount = CryptoPlayerPrefs.GetInt("mealItem" + mealCount[i].itemID);
        }

        for (int i = 0; i < drinkCount.Count; i++) {
            drinkCount[i].consumeCount = CryptoPlayerPrefs.GetInt("drinkItem" + drinkCount[i].itemID);
        }

        for (int i = 0; i < fruitCount.Count; i++) {
            fruitCount[i].consumeCount = CryptoPlayerPrefs.GetInt("fruitItem" + fruitCount[i].itemID);
        }

        for (int i = 0; i < veggieCount.Count; i++) {
            veggieCount[i].consumeCount = CryptoPlayerPrefs.GetInt("veggieItem" + veggieCount[i].itemID);
        }

        for (int i = 0; i < dessertCount.Count; i++) {
            dessertCount[i].consumeCount = CryptoPlayerPrefs.GetInt("dessertItem" + dessertCount[i].itemID);
        }

        sunPotionCount = CryptoPlayerPrefs.GetInt("sunPotionCount");
        lovePotionCount = CryptoPlayerPrefs.GetInt("lovePotionCount");
        foodPotionCount = CryptoPlayerPrefs.GetInt("foodPotionCount");
        waterPotionCount = CryptoPlayerPrefs.GetInt("waterPotionCount");
    }

    /// <summary>
    /// The type must be one of the strings AddItem(InventoryItemBase) stores in ItemData.type:
    /// Breakfast, Meal, Drink, Fruit, Veggie or Dessert. Any other string saves nothing.
    /// </summary>
    public void SaveConsumeCounts(string type, FoodItemList item) {
        if(type == "Breakfast") {
            CryptoPlayerPrefs.SetInt("BreakfastItem" + item.itemID, item.consumeCount);
        }

        if(type == "Meal") {
            CryptoPlayerPrefs.SetInt("mealItem" + item.itemID, item.consumeCount);
        }

        if(type == "Drink") {
            CryptoPlayerPrefs.SetInt("drinkItem" + item.itemID, item.consumeCount);
        }

        if(type == "Fruit") {
            CryptoPlayerPrefs.SetInt("fruitItem" + item.itemID, item.consumeCount);
        }

        if(type == "Veggie") {
            CryptoPlayerPrefs.SetInt("veggieItem" + item.itemID, item.consumeCount);
        }

        if(type == "Dessert") {
            CryptoPlayerPrefs.SetInt("dessertItem" + item.itemID, item.consumeCount);
        }
    }

    /// <summary>
    /// Only "Potions" is recognized, and it writes all four potion counters at once.
    /// </summary>
    public void SaveConsumeCounts(string type) {
        if(type == "Potions") {
            CryptoPlayerPrefs.SetInt("sunPotionCount", sunPotionCount);
            CryptoPlayerPrefs.SetInt("lovePotionCount", lovePotionCount);
            CryptoPlayerPrefs.SetInt("foodPotionCount", foodPotionCount);
            CryptoPlayerPrefs.SetInt("waterPotionCount", waterPotionCount);
        }
    }
    
    /// <summary>
    /// Counts one removed bug, spawns a coin through the tree controller, stores the total and lets
    /// the Achievements Menu check its bug thresholds. GameObject.Find returns null when that menu
    /// is absent, and the next call then throws.
    /// </summary>
    public void AddBugRemoval() {
        removeBugCount++;
        tController.GenerateCoin();
 				CryptoPlayerPrefs.SetInt("RemoveBugCount", removeBugCount);

        GameObject.Find("Achievements Menu").GetComponent<AchievementMenuController>().CheckBugAchievements(removeBugCount);
    }
    
    /// <summary>
    /// Same pattern as AddBugRemoval for pruning, without spawning a coin.
    /// </summary>
    public void AddPruneCount() {
        pruneCount++;
				CryptoPlayerPrefs.SetInt("PruneCount", pruneCount);

        GameObject.Find("Achievements Menu").GetComponent<AchievementMenuController>().CheckPruneAchievements(pruneCount);
    }

    /// <summary>
    /// Appends to the in-memory forest list. UpdateForestList later replaces the whole list with
    /// remote campaigns, so entries added here are dropped then.
    /// </summary>
    public void AddForest(ForestItem forest)
    {
        // add a new forest
        forests.Add(forest);
    }
    
    /// <summary>
    /// Starts a fresh tree: clears bugs, uses now as the birth date, resets level to 1, XP and
    /// every worn slot to 0, sets the Seedling phase and the start meters, then saves. The XML part
    /// of the save is skipped while a load flag is set.
    /// </summary>
    public void MakeSeedling()
    {
        print("Make Seedling!");
        tController.RemoveAllBugs();
        dob = System.DateTime.Now;
        CryptoPlayerPrefs.SetString("dob", System.DateTime.Now.ToLongDateString());
        level = 1;
        experience = 0;
        bodyWearID = 0;
        headWearID = 0;
        faceWearID = 0;
        neckWearID = 0;
        backWearID = 0;
        frontWearID = 0;

        SetTreePhase(TreePhase.Seedling);
        tController.SetTreeType(GetTreeType());

        SetHungerLevel(foodStart);
        SetLoveLevel(loveStart);
        SetWaterLevel(waterStart);
        SetSunLevel(energyStart);

        SaveTreeData();
    }

	/// <summary>
	/// Moves the tree to the Treeling phase: level rises by one rather than being set, XP and
	/// meters go back to their start values, worn items are kept, and the state is saved.
	/// </summary>
	public void MakeTreeling(System.DateTime birthday)
    {
        print("Make Treeling");
        tController.RemoveAllBugs();
        dob = birthday;
        CryptoPlayerPrefs.SetString("dob", System.DateTime.Now.ToLongDateString());
        level++;
        experience = 0;

        SetTreePhase(TreePhase.Treeling);
        tController.SetTreeType(GetTreeType());

        SetHungerLevel(foodStart);
        SetLoveLevel(loveStart);
        SetWaterLevel(waterStart);
        SetSunLevel(energyStart);

        SaveTreeData();
    }
    
    /// <summary>
    /// Coroutine started from Start. loadingData stays true until the profile and offline decay
    /// have been applied, which keeps SaveTreeData from writing default field values over the file
    /// in the meantime.
    /// </summary>
    public IEnumerator LoadTreeData()
    {
		loadingData = true;

        print("Loading Tree Data");
        // With no save yet, the bundled base XML from Resources is encrypted and written as the
        // new save, and the SaveData pref marks that it exists.
        if(!File.Exists(getPath() + saveDataFilename))
        {
            TextAsset textAsset = (TextAsset)Resources.Load("gamedata/savedataBase", typeof(TextAsset));
            XmlDocument xmlTemp = new XmlDocument();
            xmlTemp.Load(new StringReader(textAsset.text));

            string fileData = encryptData(xmlTemp.OuterXml);
            File.WriteAllText(getPath() + saveDataFilename, fileData);
            Debug.Log("File copied to " + saveDataFilename + " from local savedataBase.xml");

            CryptoPlayerPrefs.SetInt("SaveData", 1);
        }

		// A zero-second wait still resumes on a later frame, so Start finishes before the file is
		// read.
		yield return new WaitForSeconds(0f);

        // Loads xmlDoc, which LoadInventory later reads again without reopening the file.
        OpenSaveData();
        XmlNodeList profileList = xmlDoc.GetElementsByTagName("profile");

        // LOAD PROFILE //
        foreach(XmlNode profileInfo in profileList)
        {
            // Each child of every profile element is matched by name. Unknown names are ignored,
            // and tags that are absent leave the field at its current value.
            XmlNodeList profileContent = profileInfo.ChildNodes;
            
            foreach(XmlNode profileItem in profileContent)
            {
                if(profileItem.Name == "treename")
                {
                    treeName = profileItem.InnerText;
                }
                
                else if(profileItem.Name == "xp")
                {
                    // Convert.ToInt16 accepts -32768 to 32767. A larger stored value throws
                    // OverflowException and non-numeric text throws FormatException, which ends
                    // the coroutine with loadingData still true.
                    experience = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "level")
                {
                    level = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "treephase")
                {
                    treePhase = (TreePhase)Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "treetype")
                {
                    treeType = (TreeType)Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "dob")
                {
                     // TryParse sets dob to DateTime.MinValue when the text does not parse, rather
                     // than keeping the previous value.
                     DateTime.TryParse(profileItem.InnerText, out dob);
                }
                
                else if(profileItem.Name == "coins")
                {
                    // Coins use Int32, unlike the Int16 fields around them, so balances above
                    // 32767 load.
                    coins = Convert.ToInt32(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "lifetimecoins")
                {
                    lifetimeMiniGameCoins = Convert.ToInt32(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "sun")
                {
                    // float.ToString in SaveTreeData and Single.Parse here both use the current
                    // culture, so a value written under one decimal separator parses under the
                    // same one.
                    sunshine = System.Single.Parse(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "water")
                {
                    water = System.Single.Parse(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "food")
                {
                    hunger = System.Single.Parse(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "love")
                {
                    love = System.Single.Parse(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "removebugcount")
                {
                    removeBugCount = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "prunecount")
                {
                    pruneCount = Convert.ToInt16(profileItem.InnerText);
                }

                else if(profileItem.Name == "bodywearID")
                {
                    bodyWearID = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "headwearID")
                {
                    headWearID = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "facewearID")
                {
                    faceWearID = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "neckwearID")
                {
                    neckWearID = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "frontwearID")
                {
                    frontWearID = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "backwearID")
                {
                    backWearID = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "ballID")
                {
                    currentBall = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "sproutID")
                {
                    currentSproutling = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "potionID")
                {
                    currentPotion = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "foodID")
                {
                    currentFood = Convert.ToInt16(profileItem.InnerText);
                }
                
                else if(profileItem.Name == "waterspoutID")
                {
                    waterSpout = Convert.ToInt16(profileItem.InnerText);
                }
								else if (profileItem.Name == "clipperID")
								{
										clipper = Convert.ToInt16 (profileItem.InnerText);
								}
                else if(profileItem.Name == "forestID") // Load Saved Forest ID
                {
                    forestID = Convert.ToInt16(profileItem.InnerText);
                }
                else if(profileItem.Name == "myforestcount")
                {
                    numTreesInMyForest = Convert.ToInt16(profileItem.InnerText);
                }
                else if(profileItem.Name == "forestname")
                {
                    forestName = profileItem.InnerText;
                }
                
				
				else if(profileItem.Name == "notifications")
				{
					// bool.ToString writes "True" or "False", so only an exact "True" turns these
					// settings on.
					isNotificationOn = (profileItem.InnerText == "True");
				}
                else if(profileItem.Name == "vibration")
				{
					isVibrationOn = (profileItem.InnerText == "True");
				}
                
                else if(profileItem.Name == "timeboosts")
                {
                    // Older saves may not have this tag; TryParse leaves 0 for unparsable text,
                    // and SaveTreeData adds the tag when it is absent.
                    int.TryParse(profileItem.InnerText, out timeBoosts);
                }
				
				// One frame per profile field spreads the parse over many frames, which is why
				// other code must wait for loadingData to clear.
				yield return new WaitForSeconds(0f);
            }
        }

		
		///////////////////////
		// OFFLINE DECAY app //
		///////////////////////
        if(CryptoPlayerPrefs.HasKey("TimeOnExit")) {
            // Same offline-decay formula as the resume branch of OnApplicationPause. The stamp is
            // renewed right after, so that span is not applied again.
            TimeSpan ts3 = DateTime.Now - DateTime.Parse(CryptoPlayerPrefs.GetString("TimeOnExit"));
            Decay(Mathf.Abs((float)ts3.TotalMinutes * (decayRate*decayRateMult)));
            CryptoPlayerPrefs.SetString("TimeOnExit", System.DateTime.Now.ToString());
        }

		yield return new WaitForSeconds(0f);

		// Cleared before LoadInventory starts, which lets LoadInventory delete the temporary file
		// when it finishes.
		loadingData = false;

		// load inventory (moved from connect) //
		StartCoroutine(LoadInventory());
		
		
		// give push debug coins //
		int debugCoins = Z3SwrvePushManager.pushedDebugCoins;
		// Debug coins are added straight to the field, without a label refresh or currency event,
		// and the static is zeroed so they are granted once.
		coins += debugCoins;
		Z3SwrvePushManager.pushedDebugCoins = 0;
		
		// Pushed coins go through AddCoins, which updates the label and reports currency, and are
		// announced with a queued popup.
		if(Z3SwrvePushManager.pushedCoins > 0) {
			AddCoins(Z3SwrvePushManager.pushedCoins);
			// The amount is copied to a local because pushedCoins is zeroed below, before the
			// popup delegate may run.
			string tempCoins = Z3SwrvePushManager.pushedCoins.ToString();

			// popup //
			AddToPopupsQueue(delegate() { // NGUIify push payload popup //
				GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show("NewUI", "tut_poplarBarkade-coins", ColorChoice.Original, tempCoins + " " + Localization.Get("coinShop_coins"));
			});

			Z3SwrvePushManager.pushedCoins = 0;
		}
	}
	
	/// <summary>
	/// A pushedSproutling of -1 means nothing was pushed. It looks up the pushed id among the
	/// sproutling shop's items, queues a popup for it and adds it with AddItem, which also saves
	/// the sproutling inventory. The id is cleared even when the shop reference is missing, so each
	/// push is handled at most once.
	/// </summary>
	public void CheckForPushedSproutlings() {
		// check for pushed potions AFTER shop has been initialized //
		if(Z3SwrvePushManager.pushedSproutling != -1) {
			if(shopSproutlings != null) {
				SproutShopController sc = shopSproutlings;
				InventoryItemBase finalPushedItem = null;
				foreach(InventoryItemBase i in sc.sproutlings) {
					if(i.itemID == Z3SwrvePushManager.pushedSproutling) {
						finalPushedItem = i;
						break;
					}
				}
				
				// definitely have a match //
				if(finalPushedItem != null) {
					AddToPopupsQueue(delegate() { // NGUIify push payload popup //
						GameObject.Find("PushPayloadPopup").GetComponent<PushPayloadPopupController>().Show(
							finalPushedItem.itemIconAtlasName,
							finalPushedItem.itemIconSpriteName,
							finalPushedItem.colorName,
							Localization.Get(finalPushedItem.itemName)
							);
					});
					
					AddItem(finalPushedItem);
				}
			}
			else {
				Debug.LogWarning("Could not find sproutlings shop.");
			}
			
			Z3SwrvePushManager.pushedSproutling = -1;
		}
	}

    public void OpenSaveData()
    {
        // Same file name as saveDataFilename.
        string filename = "savedata.xml";
        string fileData = File.ReadAllText(getPath() + filename);
        // decryptData throws on a save that is not valid Base64 or does not decrypt, and xmlDoc is
        // then left as it was.
        fileData = decryptData(fileData);
        // The decrypted XML is written in plain text to tmp_savedata.xml and stays there until
        // RemoveTempSaveData deletes it, so every open is followed by RemoveTempSaveData once the
        // caller is done.
        File.WriteAllText(getPath() + "tmp_savedata.xml", fileData);

        xmlDoc = new XmlDocument();
        // A null resolver stops the parser from fetching external DTDs or entities named in the
        // file.
        xmlDoc.XmlResolver = null;
        xmlDoc.Load(getPath() + "tmp_savedata.xml");
    }
    
    /// <summary>
    /// Opens the save again, replacing xmlDoc, and returns it. The temporary file is left for the
    /// caller to remove.
    /// </summary>
    public XmlDocument GetSaveXml()
    {
        OpenSaveData();
        return xmlDoc;
    }

    /// <summary>
    /// Writes the encrypted xmlDoc over the save file. It does not delete the temporary file;
    /// RemoveTempSaveData does that.
    /// </summary>
    public void CloseSaveData()
    {
        string fileData = encryptData(xmlDoc.OuterXml);
        File.WriteAllText(getPath() + saveDataFilename, fileData);
    }

    public void RemoveTempSaveData()
    {
        File.Delete(getPath() + "tmp_savedata.xml");
    }

    /// <summary>
    /// Encrypts UTF-8 text with Rijndael at the library's default 128-bit block size, which is AES,
    /// using a 32-byte key from a fixed literal (AES-256), ECB mode and PKCS7 padding. decryptData
    /// must use the same key, mode and padding to read the result.
    /// </summary>
    public string encryptData(string toEncrypt)
    {
        byte[] key = Encoding.UTF8.GetBytes("12345678901234567890123456789012");

        byte[] toEncryptArray = Encoding.UTF8.GetBytes(toEncrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = key;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        // Base64 turns the cipher bytes into text that File.WriteAllText can store.
        return System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
    }

    /// <summary>
    /// Reverses encryptData: Base64 decode, decrypt, strip PKCS7 padding and decode UTF-8. Text
    /// that is not Base64 throws FormatException, and data encrypted differently normally fails the
    /// padding check with CryptographicException.
    /// </summary>
    public string decryptData(string toDecrypt)
    {
        byte[] key = Encoding.UTF8.GetBytes("12345678901234567890123456789012");

        byte[] toEncryptArray = System.Convert.FromBase64String(toDecrypt);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = key;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateDecryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

        return Encoding.UTF8.GetString(resultArray);
    }
    
    private string getPath() {
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Coroutine used after one-shot VFX. The null check covers an object already destroyed by
    /// other code, since a destroyed Unity object compares equal to null.
    /// </summary>
    public IEnumerator WaitAndDestroyTempVFX(float ttl, GameObject goToDestroy) {
        yield return new WaitForSeconds(ttl);
        
        if(goToDestroy != null) {
            Destroy(goToDestroy);
        }
    }

    #region SAVE/LOAD
    // STARTUP CHECK //
    public void StartupCheck() {
        // Re-applies level milestones at startup. At level 10 or more it fills all meters, clears
        // bugs and queues the planting popup with a celebration VFX. At level 3 or 7 with the
        // phase not yet changed, it resets XP, queues the level popup and prepares the next phase.
        if(GetLevel() >= 10) { // and has not seen prompt yet
            tController.RemoveAllBugs();
            // Order of arguments is sun, water, hunger, love; all four are set to full.
            SetMeters(1f, 1f, 1f, 1f);
            
            // plant popup //
            AddToPopupsQueue(delegate() {
                GameObject.Find("PlantingPopup1").GetComponent<PlantingPopupController>().Show(3f);
            });
            
            // celebration vfx //
            GameObject goToRemove = tController.PlayTreeVFX(RoomController.FX_Level11_Celebration, 4f, 8f, Vector3.one);
			// The celebration object is destroyed after 3.8 seconds.
			StartCoroutine(WaitAndDestroyTempVFX (3.8f, goToRemove));
        }
        
        else if(GetLevel() == 3 && GetTreePhase() != TreePhase.Sapling) {
            experience = 0;
            CryptoPlayerPrefs.SetInt("Experience", experience);
            // The upgrade popup shows once per install; the FirstSaplingPlay key records that it
            // was shown.
            if(!CryptoPlayerPrefs.HasKey("FirstSaplingPlay")) {
                CryptoPlayerPrefs.SetString("FirstSaplingPlay", "False");
                Debug.Log("show upgrade popup");

                // unLoadMenuScreen is only called in the CoreGame scene, where rController is
                // expected to be set.
                if(Application.loadedLevelName == "CoreGame")
                    rController.unLoadMenuScreen();

                AddToPopupsQueue(delegate() {
                    GameObject.Find("UpgradePopup").GetComponent<HowToPlayPopupController>().Show();
                });
            }
            
            if(Application.loadedLevelName == "CoreGame")
                rController.unLoadMenuScreen();
            
            AddToPopupsQueue(delegate() {
                GameObject.Find("LevelPopup").GetComponent<LevelPopupController>().Show(1f);
            });
            PlayAudio(sfx_levelup);
            tController.PrepNextPhase();
        }
        else if (GetLevel() == 7 && GetTreePhase() != TreePhase.Treeling) {
            experience = 0;
            CryptoPlayerPrefs.SetInt("Experience", experience);
            if(Application.loadedLevelName == "CoreGame")
                rController.unLoadMenuScreen();
                
            AddToPopupsQueue(delegate() {
                GameObject.Find("LevelPopup").GetComponent<LevelPopupController>().Show(1.5f);
            });
            PlayAudio(sfx_levelup);
            tController.PrepNextPhase();
        }
    }
    
    /// <summary>
    /// Writes profile fields into the profile element by path and then calls SaveInventory, which
    /// opens and rewrites the file again and clears savingData. Every tag other than sproutID and
    /// timeboosts must already be present: SelectSingleNode returns null for a missing one and the
    /// next assignment throws. Those two are appended when absent.
    /// </summary>
    public void SaveTreeData()
    {
		// Skipped entirely while either load coroutine is running, including the SaveInventory
		// call at the end.
		if(loadingData || loadingInventory)
			return;

		print("Saving Tree Data *************************************");
		print("Saved to: " + Application.persistentDataPath);

		// Set here and cleared only at the end of SaveInventory.
		savingData = true;

        OpenSaveData();


        // Save Profile
        XmlNode profileNode = xmlDoc.SelectSingleNode("player/profile/treename");
        profileNode.InnerText = treeName;

        profileNode = xmlDoc.SelectSingleNode("player/profile/xp");
        profileNode.InnerText = experience.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/level");
        profileNode.InnerText = level.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/treephase");
        // Enums are saved as their integer values, matching the Int16 casts in LoadTreeData.
        profileNode.InnerText = ((int)treePhase).ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/treetype");
        profileNode.InnerText = ((int)treeType).ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/dob");
        // Only the long date is stored, so the time of day in dob is lost on a save and reload.
        profileNode.InnerText = dob.ToLongDateString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/coins");
        profileNode.InnerText = coins.ToString();
        
        profileNode = xmlDoc.SelectSingleNode("player/profile/lifetimecoins");
        profileNode.InnerText = lifetimeMiniGameCoins.ToString();
        

        profileNode = xmlDoc.SelectSingleNode("player/profile/sun");
        profileNode.InnerText = sunshine.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/water");
        profileNode.InnerText = water.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/love");
        profileNode.InnerText = love.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/food");
        profileNode.InnerText = hunger.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/removebugcount");
        profileNode.InnerText = removeBugCount.ToString();
        
        profileNode = xmlDoc.SelectSingleNode("player/profile/prunecount");
        profileNode.InnerText = pruneCount.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/bodywearID");
        profileNode.InnerText = bodyWearID.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/headwearID");
        profileNode.InnerText = headWearID.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/facewearID");
        profileNode.InnerText = faceWearID.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/neckwearID");
        profileNode.InnerText = neckWearID.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/frontwearID");
        profileNode.InnerText = frontWearID.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/backwearID");
        profileNode.InnerText = backWearID.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/ballID");
        profileNode.InnerText = currentBall.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/sproutID");
        // Saves made before sproutID existed get the tag appended to the profile element.
        if (profileNode != null)
        profileNode.InnerText = currentSproutling.ToString();
        else
        {
            profileNode = xmlDoc.SelectSingleNode("player/profile");
            XmlElement newtag = xmlDoc.CreateElement("sproutID");
            newtag.InnerText = currentSproutling.ToString();
            profileNode.AppendChild(newtag);
        }

        profileNode = xmlDoc.SelectSingleNode("player/profile/potionID");
        profileNode.InnerText = currentPotion.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/foodID");
        profileNode.InnerText = currentFood.ToString();

        profileNode = xmlDoc.SelectSingleNode("player/profile/waterspoutID");
        profileNode.InnerText = waterSpout.ToString();
				profileNode = xmlDoc.SelectSingleNode("player/profile/clipperID");
				profileNode.InnerText = clipper.ToString();
						profileNode = xmlDoc.SelectSingleNode("player/profile/forestID");
						profileNode.InnerText = forestID.ToString();
						profileNode = xmlDoc.SelectSingleNode("player/profile/myforestcount");
						profileNode.InnerText = numTreesInMyForest.ToString();
						profileNode = xmlDoc.SelectSingleNode("player/profile/forestname");
						profileNode.InnerText = forestName.ToString();
		
		profileNode = xmlDoc.SelectSingleNode("player/profile/notifications");
		profileNode.InnerText = isNotificationOn.ToString();
        profileNode = xmlDoc.SelectSingleNode("player/profile/vibration");
		profileNode.InnerText = isVibrationOn.ToString();
		
        // Same append-if-absent handling as sproutID, for saves made before timeboosts existed.
        if(xmlDoc.SelectSingleNode("player/profile/timeboosts") != null) {
            profileNode = xmlDoc.SelectSingleNode("player/profile/timeboosts");
            profileNode.InnerText = timeBoosts.ToString();
        } else {
            profileNode = xmlDoc.SelectSingleNode("player/profile");
            XmlElement newTag = xmlDoc.CreateElement("timeboosts");
            newTag.InnerText = timeBoosts.ToString();
            profileNode.AppendChild(newTag);
        }

        // Encrypt and write, then delete the plain temporary file, before SaveInventory repeats
        // the cycle.
        CloseSaveData();
        RemoveTempSaveData();

		SaveInventory();
	}


	/// <summary>
	/// Decrypts the file again, merges every in-memory item list into the inventory element, then
	/// encrypts and deletes the temporary file. For each item, nodes with the same id attribute are
	/// updated; if none match, a new node is appended. Saved nodes with no matching item in memory
	/// are left in the file.
	/// </summary>
	public void SaveInventory()
    {
		// save to xml data
		OpenSaveData();

		// clothes
		XmlNode inventoryNode = xmlDoc.SelectSingleNode("player/inventory");
		
		// update previously saved items
		XmlNodeList itemList = xmlDoc.SelectNodes("player/inventory/clothesitems");
		// Each item scans every saved node of its kind, so the cost grows with items times saved
		// nodes.
		foreach(ItemData box in clothes) {
			bool hasItem = false;
			if(itemList != null) { 
				foreach(XmlNode node in itemList){
					// Ids are compared as text: itemID.ToString() against the id attribute.
					if(node.Attributes["id"].Value == box.itemID.ToString())
					{
						node.Attributes["owned"].Value = box.owned.ToString();
						node.Attributes["unlocked"].Value = box.unlocked.ToString();

						// Clothes nodes written before quantities existed get a quantity attribute
						// added here.
						if(node.Attributes["quantity"] != null) { // exists in save file already //
							node.Attributes["quantity"].Value = box.quantity.ToString();
						} else {
							XmlAttribute quantityAttribute = xmlDoc.CreateAttribute("quantity");
							quantityAttribute.Value = box.quantity.ToString();
							node.Attributes.Append(quantityAttribute);
						}

						hasItem = true;
					}
				}
			}
			
			// Items not yet in the file are appended as new nodes carrying every attribute that
			// LoadInventory reads for their kind.
			if(!hasItem) {
				XmlElement gitem_node = xmlDoc.CreateElement("clothesitems");
				gitem_node.SetAttribute("id", box.itemID.ToString());
				gitem_node.SetAttribute("type", box.type);
				gitem_node.SetAttribute("owned", box.owned.ToString());
				gitem_node.SetAttribute("unlocked", box.unlocked.ToString());
				gitem_node.SetAttribute("quantity", box.quantity.ToString());
				inventoryNode.AppendChild(gitem_node);
			}
		}
		
		// update previously saved items
		itemList = xmlDoc.SelectNodes("player/inventory/ballitems");
		// Balls, sproutlings, clippers and water spouts store only owned and unlocked; their
		// quantity is not saved.
		foreach(ItemData ball in balls) {
			bool hasItem = false;
			foreach(XmlNode node in itemList){
				if(node.Attributes["id"].Value == ball.itemID.ToString())
				{
					node.Attributes["owned"].Value = ball.owned.ToString();
					node.Attributes["unlocked"].Value = ball.unlocked.ToString();
					hasItem = true;
				}
			}
			
			if(!hasItem) {
				XmlElement gitem_node = xmlDoc.CreateElement("ballitems");
				gitem_node.SetAttribute("id", ball.itemID.ToString());
				gitem_node.SetAttribute("owned", ball.owned.ToString());
				gitem_node.SetAttribute("unlocked", ball.unlocked.ToString());
				inventoryNode.AppendChild(gitem_node);
			}
		}
		
		// update previously saved items
		itemList = xmlDoc.SelectNodes("player/inventory/sproutlingitems");
		foreach(ItemData sproutling in sproutlings) {
			bool hasItem = false;
			foreach(XmlNode node in itemList){
				if(node.Attributes["id"].Value == sproutling.itemID.ToString())
				{
					node.Attributes["owned"].Value = sproutling.owned.ToString();
					node.Attributes["unlocked"].Value = sproutling.unlocked.ToString();
					hasItem = true;
				}
			}
			
			if(!hasItem) {
				XmlElement gitem_node = xmlDoc.CreateElement("sproutlingitems");
				gitem_node.SetAttribute("id", sproutling.itemID.ToString());
				gitem_node.SetAttribute("owned", sproutling.owned.ToString());
				gitem_node.SetAttribute("unlocked", sproutling.unlocked.ToString());

				inventoryNode.AppendChild(gitem_node);
			}
		}
		
		// update previously saved items
		itemList = xmlDoc.SelectNodes("player/inventory/clipperitems");
		foreach(ItemData clipper in clippers) {
			bool hasItem = false;
			foreach(XmlNode node in itemList){
				if(node.Attributes["id"].Value == clipper.itemID.ToString())
				{
					node.Attributes["owned"].Value = clipper.owned.ToString();
					node.Attributes["unlocked"].Value = clipper.unlocked.ToString();
					hasItem = true;
				}
			}
			
			if(!hasItem) {
				XmlElement gitem_node = xmlDoc.CreateElement("clipperitems");
				gitem_node.SetAttribute("id", clipper.itemID.ToString());
				gitem_node.SetAttribute("owned", clipper.owned.ToString());
				gitem_node.SetAttribute("unlocked", clipper.unlocked.ToString());

				inventoryNode.AppendChild(gitem_node);
			}
		}
		
		// update previously saved items
		itemList = xmlDoc.SelectNodes("player/inventory/waterspoutitems");
		foreach(ItemData waterspout in waterSpouts) {
			bool hasItem = false;
			foreach(XmlNode node in itemList){
				if(node.Attributes["id"].Value == waterspout.itemID.ToString())
				{
					node.Attributes["owned"].Value = waterspout.owned.ToString();
					node.Attributes["unlocked"].Value = waterspout.unlocked.ToString();
					hasItem = true;
				}
			}
			
			if(!hasItem) {
				XmlElement gitem_node = xmlDoc.CreateElement("waterspoutitems");
				gitem_node.SetAttribute("id", waterspout.itemID.ToString());
				gitem_node.SetAttribute("owned", waterspout.owned.ToString());
				gitem_node.SetAttribute("unlocked", waterspout.unlocked.ToString());

				inventoryNode.AppendChild(gitem_node);
			}
		}
		
		// update previously saved items
		itemList = xmlDoc.SelectNodes("player/inventory/potionitems");
		foreach(ItemData potion in potions) {
			bool hasItem = false;
			foreach(XmlNode node in itemList){
				if(node.Attributes["id"].Value == potion.itemID.ToString())
				{
					// Potions store only quantity. A potion at 0 is still written, and
					// LoadInventory drops it on the next load.
					node.Attributes["quantity"].Value = potion.quantity.ToString();
					hasItem = true;
				}
			}
			
			if(!hasItem) {
				XmlElement gitem_node = xmlDoc.CreateElement("potionitems");
				gitem_node.SetAttribute("id", potion.itemID.ToString());
				gitem_node.SetAttribute("quantity", potion.quantity.ToString());

				inventoryNode.AppendChild(gitem_node);
			}
		}

		// foods
		itemList = xmlDoc.SelectNodes("player/inventory/fooditems");
		foreach(ItemData food in foods) {
			bool hasItem = false;
			foreach(XmlNode node in itemList){
				// Foods store quantity and unlocked; owned is not written, and LoadInventory does
				// not read it for foods.
				if(node.Attributes["id"].Value == food.itemID.ToString())
				{
					node.Attributes["quantity"].Value = food.quantity.ToString();
					node.Attributes["unlocked"].Value = food.unlocked.ToString();
					hasItem = true;
				}
			}
			
			if(!hasItem) {
				XmlElement gitem_node = xmlDoc.CreateElement("fooditems");
				gitem_node.SetAttribute("id", food.itemID.ToString());
				gitem_node.SetAttribute("type", food.type);
				gitem_node.SetAttribute("quantity", food.quantity.ToString());
				gitem_node.SetAttribute("unlocked", food.unlocked.ToString());
				
				inventoryNode.AppendChild(gitem_node);
			}
		}
		
		CloseSaveData();
		RemoveTempSaveData();
		
		// Ends the window opened in SaveTreeData.
		savingData = false;
	}

	/// <summary>
	/// Same merge as SaveInventory() for one category only. It leaves savingData alone, and an
	/// itemType without a branch rewrites the file unchanged.
	/// </summary>
	public void SaveInventory(ItemTypes itemType) {
		// save inventory data of one item type

		OpenSaveData();
		
		XmlNode inventoryNode = xmlDoc.SelectSingleNode("player/inventory");

		if(itemType == ItemTypes.Clothes) {
			// update previously saved items
			XmlNodeList itemList = xmlDoc.SelectNodes("player/inventory/clothesitems");
			foreach(ItemData box in clothes) {
				bool hasItem = false;
				foreach(XmlNode node in itemList){
					if(node.Attributes["id"].Value == box.itemID.ToString())
					{
						node.Attributes["owned"].Value = box.owned.ToString();
						node.Attributes["unlocked"].Value = box.unlocked.ToString();
						if(node.Attributes["quantity"] != null) { // exists in save file already //
							node.Attributes["quantity"].Value = box.quantity.ToString();
						} else {
							XmlAttribute quantityAttribute = xmlDoc.CreateAttribute("quantity");
							quantityAttribute.Value = box.quantity.ToString();
							node.Attributes.Append(quantityAttribute);
						}
						hasItem = true;
					}
				}
				
				if(!hasItem) {
					XmlElement gitem_node = xmlDoc.CreateElement("clothesitems");
					gitem_node.SetAttribute("id", box.itemID.ToString());
					gitem_node.SetAttribute("type", box.type);
					gitem_node.SetAttribute("owned", box.owned.ToString());
					gitem_node.SetAttribute("unlocked", box.unlocked.ToString());
					gitem_node.SetAttribute("quantity", box.quantity.ToString());
					inventoryNode.AppendChild(gitem_node);
				}
			}
		}
		else if(itemType == ItemTypes.Balls) {
			// update previously saved items
			XmlNodeList itemList = xmlDoc.SelectNodes("player/inventory/ballitems");
			foreach(ItemData ball in balls) {
				bool hasItem = false;
				foreach(XmlNode node in itemList){
					if(node.Attributes["id"].Value == ball.itemID.ToString())
					{
						node.Attributes["owned"].Value = ball.owned.ToString();
						node.Attributes["unlocked"].Value = ball.unlocked.ToString();
						hasItem = true;
					}
				}
				
				if(!hasItem) {
					XmlElement gitem_node = xmlDoc.CreateElement("ballitems");
					gitem_node.SetAttribute("id", ball.itemID.ToString());
					gitem_node.SetAttribute("owned", ball.owned.ToString());
					gitem_node.SetAttribute("unlocked", ball.unlocked.ToString());
					inventoryNode.AppendChild(gitem_node);
				}
			}
		}
		else if(itemType == ItemTypes.Sproutlings) {
			// update previously saved items
			XmlNodeList itemList = xmlDoc.SelectNodes("player/inventory/sproutlingitems");
			foreach(ItemData sproutling in sproutlings) {
				bool hasItem = false;
				foreach(XmlNode node in itemList){
					if(node.Attributes["id"].Value == sproutling.itemID.ToString())
					{
						node.Attributes["owned"].Value = sproutling.owned.ToString();
						node.Attributes["unlocked"].Value = sproutling.unlocked.ToString();
						hasItem = true;
					}
				}
				
				if(!hasItem) {
					XmlElement gitem_node = xmlDoc.CreateElement("sproutlingitems");
					gitem_node.SetAttribute("id", sproutling.itemID.ToString());
					gitem_node.SetAttribute("owned", sproutling.owned.ToString());
					gitem_node.SetAttribute("unlocked", sproutling.unlocked.ToString());
					inventoryNode.AppendChild(gitem_node);
				}
			}
		}
		else if(itemType == ItemTypes.Clippers) {
			// update previously saved items
			XmlNodeList itemList = xmlDoc.SelectNodes("player/inventory/clipperitems");
			foreach(ItemData clipper in clippers) {
				bool hasItem = false;
				foreach(XmlNode node in itemList){
					if(node.Attributes["id"].Value == clipper.itemID.ToString())
					{
						node.Attributes["owned"].Value = clipper.owned.ToString();
						node.Attributes["unlocked"].Value = clipper.unlocked.ToString();
						hasItem = true;
					}
				}
				
				if(!hasItem) {
					XmlElement gitem_node = xmlDoc.CreateElement("clipperitems");
					gitem_node.SetAttribute("id", clipper.itemID.ToString());
					gitem_node.SetAttribute("owned", clipper.owned.ToString());
					gitem_node.SetAttribute("unlocked", clipper.unlocked.ToString());
					inventoryNode.AppendChild(gitem_node);
				}
			}
		}
		else if(itemType == ItemTypes.WaterSpouts) {
			// update previously saved items
			XmlNodeList itemList = xmlDoc.SelectNodes("player/inventory/waterspoutitems");
			foreach(ItemData waterspout in waterSpouts) {
				bool hasItem = false;
				foreach(XmlNode node in itemList){
					if(node.Attributes["id"].Value == waterspout.itemID.ToString())
					{
						node.Attributes["owned"].Value = waterspout.owned.ToString();
						node.Attributes["unlocked"].Value = waterspout.unlocked.ToString();
						hasItem = true;
					}
				}
				
				if(!hasItem) {
					XmlElement gitem_node = xmlDoc.CreateElement("waterspoutitems");
					gitem_node.SetAttribute("id", waterspout.itemID.ToString());
					gitem_node.SetAttribute("owned", waterspout.owned.ToString());
					gitem_node.SetAttribute("unlocked", waterspout.unlocked.ToString());
					inventoryNode.AppendChild(gitem_node);
				}
			}
		}
		else if(itemType == ItemTypes.Potions) {
			// update previously saved items
			XmlNodeList itemList = xmlDoc.SelectNodes("player/inventory/potionitems");
			foreach(ItemData potion in potions) {
				bool hasItem = false;
				foreach(XmlNode node in itemList){
					if(node.Attributes["id"].Value == potion.itemID.ToString())
					{
						node.Attributes["quantity"].Value = potion.quantity.ToString();
						hasItem = true;
					}
				}
				
				if(!hasItem) {
					XmlElement gitem_node = xmlDoc.CreateElement("potionitems");
					gitem_node.SetAttribute("id", potion.itemID.ToString());
					gitem_node.SetAttribute("quantity", potion.quantity.ToString());
					inventoryNode.AppendChild(gitem_node);
				}
			}
		}
		else if(itemType == ItemTypes.Foods) {
			// update previously saved items
			XmlNodeList itemList = xmlDoc.SelectNodes("player/inventory/fooditems");

			foreach(ItemData food in foods) {
				bool hasItem = false;
				foreach(XmlNode node in itemList){
					if(node.Attributes["id"].Value == food.itemID.ToString())
					{
						node.Attributes["quantity"].Value = food.quantity.ToString();
						node.Attributes["unlocked"].Value = food.unlocked.ToString();
						hasItem = true;
					}
				}
				
				if(!hasItem) {
					XmlElement gitem_node = xmlDoc.CreateElement("fooditems");
					gitem_node.SetAttribute("id", food.itemID.ToString());
					gitem_node.SetAttribute("type", food.type);
					gitem_node.SetAttribute("quantity", food.quantity.ToString());
					gitem_node.SetAttribute("unlocked", food.unlocked.ToString());
					inventoryNode.AppendChild(gitem_node);
				}
			}
		}
		CloseSaveData();
		RemoveTempSaveData();
	}
    
    // LOAD INVENTORY //
    public IEnumerator LoadInventory()
    {
		// Rebuilds the item lists from the inventory element of xmlDoc as loaded by LoadTreeData;
		// it does not reopen the file. loadingInventory keeps SaveTreeData from running until the
		// lists are complete.
		loadingInventory = true;
        print("Loading Tree INVENTORY");

		// clear lists
		clothes = new List<ItemData>();
		// The lists are replaced rather than cleared, so code still holding the old list objects
		// keeps their old contents.
		balls = new List<ItemData>();
		sproutlings = new List<ItemData>();
		potions = new List<ItemData>();
		clippers = new List<ItemData>();
		waterSpouts = new List<ItemData>();
		foods = new List<ItemData>();
		
		// A frame passes between emptying the lists and refilling them, during which IsOwned and
		// GetQuantity see empty lists.
		yield return new WaitForSeconds(0f);

        System.DateTime startTime = System.DateTime.Now;

        XmlNode inventoryNode = xmlDoc.SelectSingleNode("player/inventory");
        foreach(XmlNode node in inventoryNode.ChildNodes)
        {
            ItemData temp;
            // Elements are sorted by tag name into their lists; any other tag name is ignored.
            switch(node.Name)
            {
                case "ballitems":
                    temp = new ItemData();
                    temp.itemID = Convert.ToInt16(node.Attributes["id"].Value);
                    // Same "True" text comparison as the profile booleans.
                    temp.owned = (node.Attributes["owned"].Value == "True");
                    temp.unlocked = (node.Attributes["unlocked"].Value == "True");
                    balls.Add(temp);
                break;
                        
                case "sproutlingitems":
                    temp = new ItemData();
                    temp.itemID = Convert.ToInt16(node.Attributes["id"].Value);
                    temp.owned = (node.Attributes["owned"].Value == "True");
                    temp.unlocked = (node.Attributes["unlocked"].Value == "True");
                    sproutlings.Add(temp);
                break;
                        
                case "clothesitems":
                    temp = new ItemData();
                    temp.itemID = Convert.ToInt16(node.Attributes["id"].Value);
                    temp.type = node.Attributes["type"].Value;
                    temp.owned = (node.Attributes["owned"].Value == "True");
                    temp.unlocked = (node.Attributes["unlocked"].Value == "True");

                    // A legacy clothes node with no quantity gets 1, or 0 when its id is one of
                    // the worn slot ids read from the profile earlier. Example: with headWearID 5,
                    // clothes entry 5 loads with quantity 0 and every other legacy entry with 1.
                    if(node.Attributes["quantity"] != null) { // exists in save file already //
                        temp.quantity = Convert.ToInt16(node.Attributes["quantity"].Value);
                    } else { // doesnt exist? populate with supply from legacy //
                        temp.quantity = 1;
                        if(temp.itemID == bodyWearID ||
                            temp.itemID == faceWearID ||
                            temp.itemID == headWearID ||
                            temp.itemID == neckWearID ||
                            temp.itemID == frontWearID ||
                            temp.itemID == backWearID
                        ) {
                            temp.quantity = 0;
                        }

                    }
                    clothes.Add(temp);
                break;
                        
                case "potionitems":
                    temp = new ItemData();
                    temp.itemID = Convert.ToInt16(node.Attributes["id"].Value);
                    temp.quantity = Convert.ToInt16(node.Attributes["quantity"].Value);
                    // Potions with quantity 0 or less are not loaded, which removes used-up
                    // potions from the list.
                    if (temp.quantity > 0) {
                        potions.Add(temp);
                    }

                break;
                case "clipperitems":
                    temp = new ItemData();
                    temp.itemID = Convert.ToInt16(node.Attributes["id"].Value);
                    temp.owned = (node.Attributes["owned"].Value == "True");
                    temp.unlocked = (node.Attributes["unlocked"].Value == "True");
                    clippers.Add(temp);
                break;
                        
                case "waterspoutitems":
                    temp = new ItemData();
                    temp.itemID = Convert.ToInt16(node.Attributes["id"].Value);
                    temp.owned = (node.Attributes["owned"].Value == "True");
                    temp.unlocked = (node.Attributes["unlocked"].Value == "True");
                    waterSpouts.Add(temp);
                break;
                 
                case "fooditems":
                    temp = new ItemData();
                    temp.itemID = Convert.ToInt16(node.Attributes["id"].Value);
                    temp.type = node.Attributes["type"].Value;
                    temp.quantity = Convert.ToInt16(node.Attributes["quantity"].Value);
                    temp.unlocked = (node.Attributes["unlocked"].Value == "True");
                    foods.Add(temp);
                break;
            }
            
        }

        System.TimeSpan dif = System.DateTime.Now.Subtract(startTime);

        // An empty ball list gets a default owned ball with id 0, and currentBall is reset to 0 to
        // point at it.
        if (balls.Count <= 0)
        {
            print("Add first ball to balls list.");
            ItemData tempBall = new ItemData();
            currentBall = 0;
            tempBall.itemID = 0;
            tempBall.unlocked = true;
            tempBall.owned = true;
            tempBall.spriteName = "toyBunny";
            tempBall.atlasName = "ShopAtlas";
            balls.Add(tempBall);
        }

        // Clippers get the same kind of default entry, with id 0.
        if (clippers.Count <= 0)
        {
            ItemData tempClipper = new ItemData();
            clipper = 0;
            tempClipper.itemID = 0;
            tempClipper.unlocked = true;
            tempClipper.owned = true;
            tempClipper.spriteName = "grayscalePruner";
            tempClipper.atlasName = "BathShopAtlas";
            clippers.Add(tempClipper);
        }

        // The default water spout carries a base water value of 0.05.
        if (waterSpouts.Count <= 0)
        {
            ItemData tempWaterSpout = new ItemData();
            waterSpout = 0;
            tempWaterSpout.itemID = 0;
            tempWaterSpout.unlocked = true;
            tempWaterSpout.owned = true;
            tempWaterSpout.spriteName = "WaterSpout"; // icon //
            tempWaterSpout.atlasName = "BathShopAtlas";
            tempWaterSpout.water = 0.05f; // base value //
            waterSpouts.Add(tempWaterSpout);
        }

        // remove the temporary save file
        if (!loadingData)
        RemoveTempSaveData();

				// From here on SaveTreeData is allowed to run.
				loadingInventory = false;
    }
    #endregion



    #region DATA FUNCTIONS
    /// <summary>
    /// Gives year-month-day with no zero padding, so month 3 and day 7 end in -3-7.
    /// </summary>
    public string GetDOB() {
        return dob.Year + "-" + dob.Month + "-" + dob.Day;
    }

    public float GetSunLevel() {
        return sunshine;
    }

    /// <summary>
    /// Values below 0 become 0 and above 1 become 1; the other meter setters use the same clamp.
    /// </summary>
    public void SetSunLevel(float value) {
        sunshine = value;
        if(sunshine < 0.0f)
            sunshine = 0.0f;
        else if(sunshine > 1.0F)
            sunshine = 1.0f;
    }

    public float GetHungerLevel() {
        return hunger;
    }

    public void SetHungerLevel(float value)
    {
        hunger = value;
        if(hunger < 0.0f)
            hunger = 0.0f;
        else if(hunger > 1.0F)
            hunger = 1.0f;
    }

    public float GetLoveLevel() {
        return love;
    }

    public void SetLoveLevel(float value) {
        love = value;
        if(love < 0.0f)
            love = 0.0f;
        else if(love > 1.0F)
            love = 1.0F;
    }
    
    public float GetWaterLevel() {
        return water;
    }

    /// <summary>
    /// Besides the clamp, a water change schedules CheckWaterLevelsDelay one second later when the
    /// tree controller is set, so every call adds another pending Invoke.
    /// </summary>
    public void SetWaterLevel(float value) {
        water = value;
        if(water < 0.0f)
            water = 0.0f;
        else if(water > 1.0F)
            water = 1.0F;
			if(tController != null) {
                Invoke("CheckWaterLevelsDelay", 1f);
            }
    }
    
    /// <summary>
    /// Called through Invoke by name, so renaming it would stop the call from SetWaterLevel.
    /// </summary>
    public void CheckWaterLevelsDelay() {
		tController.CheckWaterLevels();
    }

    /// <summary>
    /// Sets all four meters through their clamping setters, so water also schedules its delayed
    /// level check.
    /// </summary>
    public void SetMeters(float thissun, float thiswater, float thishunger, float thislove) {
	    SetSunLevel(thissun);
	    SetWaterLevel(thiswater);
		SetHungerLevel(thishunger);
		SetLoveLevel(thislove);
    }

    /// <summary>
    /// Adds to all four meters, clamps them, and awards XP for the gain. When a meter ends at
    /// exactly 1, only the room it had left counts. XP is the counted sum times XPNurtureRate and
    /// the tree-count multiplier, rounded.
    /// </summary>
    public void AddMeters(float thissun, float thiswater, float thishunger, float thislove) {
		float tempSun = sunshine;
		float tempWater = water;
		float tempHunger = hunger;
		float tempLove = love;
		
	    SetSunLevel(thissun + sunshine);
	    SetWaterLevel(thiswater + water);
		SetHungerLevel(thishunger + hunger);
		SetLoveLevel(thislove + love);
		
		// Example: sun at 0.9 plus 0.2 clamps to 1, and the counted sun gain becomes 0.1. Only the
		// upper clamp is corrected here; a negative argument is counted as given.
		if(sunshine == 1f) { // stops at 100% //
			thissun = 1f-tempSun;
		}
		if(water == 1f) { // stops at 100% //
			thiswater = 1f-tempWater;
		}
		if(hunger == 1f) { // stops at 100% //
			thishunger = 1f-tempHunger;
		}
		if(love == 1f) { // stops at 100% //
			thislove = 1f-tempLove;
		}

		// With the default rate, gains of 0.1 sun and 0.1 water give 0.2 * 15 = 3 XP.
		float awardXP = thissun + thiswater + thishunger + thislove;
		awardXP *= XPNurtureRate;
        
		// Four or more planted trees skip all three multipliers.
		if(numTreesInMyForest == 0) {
			awardXP *= ZeroTreeMult;
		} else if (numTreesInMyForest == 1) {
			awardXP *= OneTreeMult;
    	} else if (numTreesInMyForest == 2) {
			awardXP *= TwoTreeMult;
    	}
		print("ADDING NURTURE XP: " + (awardXP));
		// Mathf.RoundToInt rounds halves to the even integer, so 2.5 XP becomes 2 and 3.5 becomes
		// 4.
		AddExp(Mathf.RoundToInt(awardXP));
    }

    /// <summary>
    /// Sets XP directly and then runs CheckLevelUp, so setting XP to 0 can still trigger PhaseUp at
    /// level 10 or above.
    /// </summary>
    public void SetExp(int value) {
        experience = value;
        CheckLevelUp();
    }
    
    /// <summary>
    /// Moves the XP stored in the MinigameXP pref into experience and clears the pref. In CoreGame,
    /// a positive amount also sets the first playVFX flag.
    /// </summary>
    public void AddMinigameXP() {
        AddExp(CryptoPlayerPrefs.GetInt("MinigameXP"));
        if(CryptoPlayerPrefs.GetInt("MinigameXP") > 0 && Application.loadedLevelName == "CoreGame")
            RoomController.playVFX[0] = true;

        CryptoPlayerPrefs.SetInt("MinigameXP", 0);
    }

    /// <summary>
    /// Any positive amount adds the level-up effect to the star meter, which needs a LevelStarMeter
    /// object with a BlueMeter child. Outside CoreGame the XP builds up without a level check until
    /// a later call.
    /// </summary>
    public void AddExp(int value) {
        experience += value;
        if(value > 0)
            NGUITools.AddChild(GameObject.Find("LevelStarMeter").transform.FindChild("BlueMeter").gameObject, RoomController.FX_Level_Up);

        if(Application.loadedLevelName == "CoreGame")
            CheckLevelUp();
    }

    /// <summary>
    /// Maps the level to a threshold index with level % 10, using 10 when the remainder is 0. At
    /// level 10 or more it always hands over to PhaseUp.
    /// </summary>
    public void CheckLevelUp() {
        int tempLevel = level%10;
        if(tempLevel == 0) {
            tempLevel = 10;
        }
        
        // From level 10 on, every call runs PhaseUp, whatever the XP.
        if(level >= 10) { // has seen prompt yet
            PhaseUp();
            return;
        }
        
        // A level up needs enough XP, the checkLevelUp gate open, and the AchievementPopup panel
        // fully transparent, so it waits while an achievement popup is visible. Example: level 2
        // with 60 XP meets the threshold of 50.
        if(experience >= expMaxPerLevel[tempLevel] && checkLevelUp && GameObject.Find("AchievementPopup").GetComponent<UIPanel>().alpha == 0) {
            NGUITools.AddChild(GameObject.Find("LevelStarMeter").transform.FindChild("BlueMeter").gameObject, RoomController.FX_Level_Up);

            GameObject goToRemove = tController.PlayTreeVFX(RoomController.FX_LevelUp_TreeRays, 3f, 8f, Vector3.one);
		  		StartCoroutine(WaitAndDestroyTempVFX(3.8f, goToRemove));

            // The new level is reported as a tree.levelup event with the level as a parameter.
            level++;
						// swrve level gate //
            SwrveComponent.Instance.SDK.NamedEvent("tree.levelup", 
				new Dictionary<string, string>(){
					{"level", level.ToString()},
                });
            // only these condition show the prompt
            
       
            if(!CryptoPlayerPrefs.HasKey("FirstSaplingPlay")  && level == 3)
            {
                // The first time level 3 is reached, the upgrade popup is queued once, and the
                // FirstSaplingPlay key records it.
                CryptoPlayerPrefs.SetString("FirstSaplingPlay", "False");
                Debug.Log("show upgrade popup");
                if(Application.loadedLevelName == "CoreGame")
                    rController.unLoadMenuScreen();
                
                AddToPopupsQueue(delegate() {
                    GameObject.Find("UpgradePopup").GetComponent<HowToPlayPopupController>().Show();
                });
            }
            
            if(Application.loadedLevelName == "CoreGame")
                rController.unLoadMenuScreen();
            
            AddToPopupsQueue(delegate() {
				GameObject.Find("LevelPopup").GetComponent<LevelPopupController>().Show(0.25f);
			});
			// Closes the gate until SetCheckLevelUp(true), so further XP cannot level up again
			// before then.
			checkLevelUp = false;
			
            PlayAudio(sfx_levelup);
 
            CryptoPlayerPrefs.SetInt("CurrentLevel", level);
            
            // Excess XP is dropped: in the example above the extra 10 XP above 50 is lost.
            experience = 0;
 			CryptoPlayerPrefs.SetInt("Experience", experience);
			
			// Levels 3 and 7 are the phase steps, where the tree controller prepares the next
			// phase.
			if(level == 3 ||
				level == 7)
				tController.PrepNextPhase();
        }
    }

    /// <summary>
    /// Opening the gate runs CheckLevelUp at once, so pending XP can level up right away.
    /// </summary>
    public void SetCheckLevelUp(bool val) {
        Debug.Log("set checkLevelUp to " + val);
        checkLevelUp = val;
        CheckLevelUp();
    }
    
    /// <summary>
    /// Jumps to the next phase level: 1 or 2 go to 3, 3 to 6 go to 7, 7 to 10 go to 11. Above 10,
    /// the level rises by one unless it already ends in 1. Examples: level 11 stays 11, and level
    /// 12 becomes 13.
    /// </summary>
    public void PhaseUp()
    {
        experience = 0;
				CryptoPlayerPrefs.SetInt("Experience", experience);
			
        // XP is cleared before the jump, so leftover XP is never carried into the new phase.
        if(level <= 2) // [2 for 1-2] seedling to sapling is 3rd level
            level = 3;
        else if(level <= 6) // [2 for 3-6] Saplng to Treelng is 7th level
            level = 7;
        else if(level <= 10) // [2 for 7-10] Treeling to planting is 11th level
            level = 11;
        else if(level%10 != 1)
            level++;
      	
        CryptoPlayerPrefs.SetInt("CurrentLevel", level);
        
        // A level ending in 1 means the tree is ready to plant: the planting popup and celebration
        // VFX replace the normal level popup. This step needs an object named UI Root with a
        // RoomController.
        if(level%10 == 1) {
            print("This tree is ready to be planted!");
            GameObject.Find("UI Root").GetComponent<RoomController>().unLoadMenuScreen();

				AddToPopupsQueue(delegate() {
					GameObject.Find("PlantingPopup1").GetComponent<PlantingPopupController>().Show(3f);
				});
            
            GameObject goToRemove = tController.PlayTreeVFX(RoomController.FX_Level11_Celebration, 4f, 8f, Vector3.one);
			  	StartCoroutine(WaitAndDestroyTempVFX(3.8f, goToRemove));
        }
        
        else { // sprout levels: 3, 7 //
            // Same one-time upgrade popup rule as in CheckLevelUp.
            if(!CryptoPlayerPrefs.HasKey("FirstSaplingPlay")  && level == 3)
            {
                CryptoPlayerPrefs.SetString("FirstSaplingPlay", "False");
                Debug.Log("show upgrade popup");
                if(Application.loadedLevelName == "CoreGame")
                    rController.unLoadMenuScreen();

                AddToPopupsQueue(delegate() {
                    GameObject.Find("UpgradePopup").GetComponent<HowToPlayPopupController>().Show();
                });
            }
            
            if(Application.loadedLevelName == "CoreGame")
                rController.unLoadMenuScreen();
                
            AddToPopupsQueue(delegate() {
                GameObject.Find("LevelPopup").GetComponent<LevelPopupController>().Show(0.25f);
            });

            PlayAudio(sfx_levelup);
        }
			
				// Runs after either branch, so reaching 3 or 7 here also prepares the next phase.
				if(level == 3 ||
					level == 7)
					tController.PrepNextPhase();
    }

    /// <summary>
    /// Keeps the coin balance, zeroes XP (which runs CheckLevelUp), marks SeedPlanting, flushes
    /// prefs, moves UI Root under this object's parent and loads the ForestSelect scene.
    /// </summary>
    private void Reload() {
        SetCoins(coins);
        SetExp(0);
        CryptoPlayerPrefs.SetString("SeedPlanting", "True");
        CryptoPlayerPrefs.Save();
        GameObject.Find("UI Root").transform.parent = this.transform.parent;
        tController.inGame = false;
        Application.LoadLevel("ForestSelect");
    }

    public int GetExp()
    {
        return experience;
    }

    /// <summary>
    /// XP as a fraction of the current threshold. Example: level 6 with 75 XP gives 75 / 250 = 0.3.
    /// </summary>
    public float GetExpMeter()
    {
        int tempLevel = level%10;
        if(tempLevel == 0) {
            tempLevel = 10;
        }
        
        float exp = (float)experience / (float)expMaxPerLevel[tempLevel];
        return exp;
    }

    public int GetLevel()
    {
        return level;
    }
    
    /// <summary>
    /// Sets the level without any level-up effects, prefs write or phase change.
    /// </summary>
    public void SetLevel(int value) 
    { 
        level = value; 
    }
    
    /// <summary>
    /// Returns the planted tree count, not a level.
    /// </summary>
    public int GetPlantedLevel()
    {
        return numTreesInMyForest;
    }

    public int GetCoins()
    {
        return coins;
    }

    public string GetName()
    {
        return treeName;
    }

    public void SetName(string name)
    {
        treeName = name;
    }

    /// <summary>
    /// Unlocks the forest UI, counts the new tree, submits the count to the paid or free
    /// leaderboard, bumps a per-species pref counter and appends a treeitems record to the myforest
    /// element. The count itself reaches the profile only on the next SaveTreeData.
    /// </summary>
    public void SaveTreeToMyForest()
    {
        GameObject.Find("UI Root").GetComponent<RoomController>().LockForest(false);

        numTreesInMyForest++;
	
			if(paid) {
            GameObject.Find("Z3Connector").GetComponent<Z3Manager>().Z3SubmitScore("com.treestorypaid.lb.trees", numTreesInMyForest);
        } else {
            GameObject.Find("Z3Connector").GetComponent<Z3Manager>().Z3SubmitScore("com.treestory.lb.trees", numTreesInMyForest);
        }
        
        // track species planted //
        string treeTypeKey = GetTreeType().ToString() + "Planted";
        // The key is the tree type's enum name plus Planted, for example PinePlanted.
        CryptoPlayerPrefs.SetInt(treeTypeKey, CryptoPlayerPrefs.GetInt(treeTypeKey)+1);
        
        OpenSaveData();
        
    	// The myforest element must already be in the save; SelectSingleNode returns null
    	// otherwise and AppendChild then throws.
    	XmlNode myForestNode = xmlDoc.SelectSingleNode("player/myforest");

    	{
    XmlElement gitem_node = xmlDoc.CreateElement("treeitems");
    gitem_node.SetAttribute("name", GetName());
    gitem_node.SetAttribute("type", ((int)treeType).ToString());
    gitem_node.SetAttribute("level", level.ToString());
    // The record id is the new planted count, so the first tree gets id 1. RemoveTreeFromMyForest
    // finds records by this id.
    gitem_node.SetAttribute("id", numTreesInMyForest.ToString());
    gitem_node.SetAttribute("active", "True");
    gitem_node.SetAttribute("headwearID", headWearID.ToString());
    gitem_node.SetAttribute("facewearID", faceWearID.ToString());
    gitem_node.SetAttribute("neckwearID", neckWearID.ToString());
    gitem_node.SetAttribute("bodywearID", bodyWearID.ToString());
    gitem_node.SetAttribute("frontwearID", frontWearID.ToString());
    gitem_node.SetAttribute("backwearID", backWearID.ToString());
    gitem_node.SetAttribute("forestID", forestID.ToString());
		// Unlike the profile's long date, this stores dob.ToString(), so the time of day is kept
		// in the record.
		gitem_node.SetAttribute("dob", dob.ToString());
    myForestNode.AppendChild(gitem_node);
    	}

    	print("Saving Tree: " + xmlDoc.OuterXml);
    	CloseSaveData();
    	RemoveTempSaveData();
    }
    
    /// <summary>
    /// Marks every record with this id inactive and leaves it in the file.
    /// </summary>
    public void RemoveTreeFromMyForest(int id) {
        // mark tree as inactive in the save data //
		OpenSaveData();
        
		XmlNodeList forestList = xmlDoc.SelectNodes("player/myforest/treeitems");
		foreach(XmlNode node in forestList){
			if(node.Attributes["id"].Value == id.ToString())
			{
				node.Attributes["active"].Value = "False";
			}
		}
		print("Setting tree " + id + " to inactive. " + xmlDoc.OuterXml);
		CloseSaveData();
		RemoveTempSaveData();
    }
    
    /// <summary>
    /// Resets name, level, phase, room, XP and worn slots in memory only. The final SetExp(0) also
    /// runs CheckLevelUp.
    /// </summary>
    public void NewTreeData() {
	    print("clear tree data");
	    SetTreePhase(TreePhase.Seedling);
	    currentRoom = 0;
	    treeName = string.Empty;
	    experience = 0;
	    level = 1;
	    faceWearID = 0;
	    bodyWearID = 0;
	    headWearID = 0;
	    neckWearID = 0;
	    frontWearID = 0;
	    backWearID = 0;
	    
	    SetExp(0);
	}
	
    /// <summary>
    /// Like NewTreeData, but ClearForNewTree also hides the tree models and sets SeedPlanting.
    /// </summary>
    public void ClearTreeData() {
	    Debug.Log("clear tree data");
	    SetTreePhase(TreePhase.Seedling);
	    currentRoom = 0;
	    treeName = string.Empty;
	    experience = 0;
	    level = 1;
	    ClearForNewTree();
	}
	
	/// <summary>
	/// Clears worn slots and XP but keeps level, phase and name, then hides and strips the tree
	/// models and marks SeedPlanting as True.
	/// </summary>
	public void ClearForNewTree() {
	    Debug.Log("clear current vanity item data");
	    faceWearID = 0;
	    bodyWearID = 0;
	    headWearID = 0;
	    neckWearID = 0;
	    frontWearID = 0;
	    backWearID = 0;
	    
	    SetExp(0);
		
		tController.HideAndStripTrees();
		CryptoPlayerPrefs.SetString("SeedPlanting", "True");
	}

    /// <summary>
    /// Sets the balance and the label without a currency event, unlike AddCoins.
    /// </summary>
    public void SetCoins(int value) {
        coins = value;
        UpdateCoinLabel();
    }

    public void AddCoins(int value) {
        coins += value;
        UpdateCoinLabel();
        
        // swrve event //
        if(value > 0) {
            // Only positive amounts are reported, and the value passed is the new total balance,
            // not the amount added.
            SwrveComponent.Instance.SDK.CurrencyGiven("Coins", coins);
        }
    }

    public void UpdateCoinLabel() {
        if(coinLabel != null) {
            coinLabel.text = coins.ToString();
        }
    }
    
    /// <summary>
    /// Only the in-memory total changes; SaveTreeData writes it as lifetimecoins.
    /// </summary>
    public void AddLifetimeWonCoins(int value) {
        lifetimeMiniGameCoins += value;
    }
	
	/// <summary>
	/// Value is in percent points, so 1 removes 0.01 from each meter, and each setter clamps the
	/// result at 0. Sun only decays when the Charging pref is exactly "False".
	/// </summary>
	public void Decay(double value) {
		if(CryptoPlayerPrefs.GetString("Charging") == "False") {
			SetSunLevel(sunshine - ((float)value/100.0F));
		}
		SetHungerLevel(hunger - ((float)value/100.0F));
		SetLoveLevel(love - ((float)value/100.0F));
		SetWaterLevel(water - ((float)value/100.0F));

		// Resetting the timer here, also after offline decay, restarts the online interval from
		// the moment of the call.
		timer = 0.0F;
	}


	#region Tree Data Hooks
    /// <summary>
    /// Plain setters and getters. The XML keeps the type and phase only after the next
    /// SaveTreeData.
    /// </summary>
    public void SetTreeType(TreeType tree) 
    {
        this.treeType = tree;
    }

    public TreeType GetTreeType()
    {
        return this.treeType;
    }

    public void SetTreePhase(TreePhase phase) 
    {
        this.treePhase = phase;
    }

    public TreePhase GetTreePhase()
    {
        return this.treePhase;
    }
    
    public int GetCurrentRoom() {
        return this.currentRoom;
    }
    
    public void SetCurrentRoom(int roomNumber) {
        this.currentRoom = roomNumber;
    }

    public void SetMouseAttached(bool value) {
        mouseAttached = value;
    }

    public bool GetMouseAttached() {
        return mouseAttached;
    }
	#endregion
    #endregion



  #region ITEMS and INVENTORY
	/// <summary>
	/// Linear search by id within the given category. Potions have no branch and always give false.
	/// </summary>
	public bool IsOwned(int itemID, ItemTypes type) {
		if(type == ItemTypes.Clothes) {
			for (int i = 0; i < clothes.Count; i++) 
			{
				if(clothes[i].itemID == itemID && clothes[i].owned) {
					return true;
				}
			}
		} else if(type == ItemTypes.Balls) {
			for (int i = 0; i < balls.Count; i++) 
			{
				if(balls[i].itemID == itemID && balls[i].owned) {
					return true;
				}
			}
        } else if(type == ItemTypes.Sproutlings) {
			for (int i = 0; i < sproutlings.Count; i++) 
			{
				if(sproutlings[i].itemID == itemID && sproutlings[i].owned) {
					return true;
				}
			}
        } else if(type == ItemTypes.Clippers) {
			for (int i = 0; i < clippers.Count; i++) 
			{
				if(clippers[i].itemID == itemID && clippers[i].owned) {
					return true;
				}
			}
		} else if(type == ItemTypes.WaterSpouts) {
			for (int i = 0; i < waterSpouts.Count; i++) 
			{
				if(waterSpouts[i].itemID == itemID && waterSpouts[i].owned) {
					return true;
				}
			}
		} else if(type == ItemTypes.Foods) {
			for (int i = 0; i < foods.Count; i++) 
			{
				if(foods[i].itemID == itemID && foods[i].owned) {
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Same search as IsOwned, testing unlocked instead of owned; potions again always give false.
	/// </summary>
	public bool IsUnlocked(int itemID, ItemTypes type) {
		if(type == ItemTypes.Clothes) {
			for (int i = 0; i < clothes.Count; i++) 
			{
				if(clothes[i].itemID == itemID && clothes[i].unlocked) {
					return true;
				}
			}
		} else if(type == ItemTypes.Balls) {
			for (int i = 0; i < balls.Count; i++) 
			{
				if(balls[i].itemID == itemID && balls[i].unlocked) {
					return true;
				}
			}
        } else if(type == ItemTypes.Sproutlings) {
			for (int i = 0; i < sproutlings.Count; i++) 
			{
				if(sproutlings[i].itemID == itemID && sproutlings[i].unlocked) {
					return true;
				}
			}
        } else if(type == ItemTypes.Clippers) {
			for (int i = 0; i < clippers.Count; i++) 
			{
				if(clippers[i].itemID == itemID && clippers[i].unlocked) {
					return true;
				}
			}
		} else if(type == ItemTypes.WaterSpouts) {
			for (int i = 0; i < waterSpouts.Count; i++) 
			{
				if(waterSpouts[i].itemID == itemID && waterSpouts[i].unlocked) {
					return true;
				}
			}
		} else if(type == ItemTypes.Foods) {
			for (int i = 0; i < foods.Count; i++) 
			{
				if(foods[i].itemID == itemID && foods[i].unlocked) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Grants a shop item in memory only; unlike the InventoryItemBase overload, it does not save
	/// the inventory.
	/// </summary>
	public void AddItem(ShopItemController newItem) {
		ItemData temp = new ItemData();
		temp.itemName = newItem.itemName;
		temp.spriteName = newItem.spriteName;
		temp.atlasName = newItem.spriteAtlasName;
		temp.itemID = newItem.uniqueID;
		temp.unlocked = true;
		temp.owned = true;
		temp.love = newItem.love;
		temp.food = newItem.food;
		temp.water = newItem.water;
		temp.sun = newItem.sun;
		temp.levelUp = newItem.levelUp;
		temp.phaseUp = newItem.phaseUp;
		temp.type = newItem.type;

		// An existing clothes entry only becomes owned and gains quantity when it is already
		// unlocked. A matching locked entry is counted as found, so nothing is added for it
		// either.
		if(newItem.itemType == ItemTypes.Clothes) { // toggle main list item (fresh unlock) //
			int found = 0;
			for(int i = 0; i < clothes.Count; i++) {
				if(clothes[i].itemID == newItem.uniqueID) {
				if(clothes[i].unlocked) {
    				clothes[i].owned = true;
    				clothes[i].quantity++;
				}
				found++;
				}
			}
			// With no matching entry, a new owned and unlocked entry is added with quantity 1.
			if(found == 0) { // add new item (could be legacy look or other edge cases) //
				temp.quantity = 1;
				clothes.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.Balls) {
			int found = 0;
			for(int i = 0; i < balls.Count; i++) {
				if(balls[i].itemID == newItem.uniqueID) {
					if(balls[i].unlocked) {
						balls[i].owned = true;
					}
					found++;
				}
			}
			// Balls and sproutlings are added without setting a quantity.
			if(found == 0) {
				balls.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.Sproutlings) {
			int found = 0;
			for(int i = 0; i < sproutlings.Count; i++) {
				if(sproutlings[i].itemID == newItem.uniqueID) {
					if(sproutlings[i].unlocked) {
						sproutlings[i].owned = true;
					}
					found++;
				}
			}
			if(found == 0) {
				sproutlings.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.WaterSpouts) {
			int found = 0;
			for(int i = 0; i < waterSpouts.Count; i++) {
				if(waterSpouts[i].itemID == newItem.uniqueID) {
					if(waterSpouts[i].unlocked) {
						waterSpouts[i].owned = true;
					}
					found++;
				}
			}
			if(found == 0) {
				temp.quantity = 1;
				waterSpouts.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.Clippers) {
			int found = 0;
			for(int i = 0; i < clippers.Count; i++) {
				if(clippers[i].itemID == newItem.uniqueID) {
					if(clippers[i].unlocked) {
						clippers[i].owned = true;
					}
					found++;
				}
			}
			if(found == 0) {
				temp.quantity = 1;
				clippers.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.Potions) {
			// Each added potion moves to the front. Example: [A, B, C] plus C raises C's quantity
			// and swaps index 0 and 2, giving [C, B, A].
			int found = 0;
			for(int i = 0; i < potions.Count; i++) {
				if(potions[i].itemID == newItem.uniqueID)
				{
					potions[i].quantity++;
					found++;
					// Move NEW item to start of list //
				
						potions = SwapItemList(potions, 0, i);
				}
			}
			if(found == 0) { // this class doesnt have one yet //
				temp.quantity = 1;
				// A potion not held yet is inserted at the front with quantity 1.
				potions.Insert(0, temp);
			}
		} else if(newItem.itemType == ItemTypes.Foods) {
			int found = 0;
			for(int i = 0; i < foods.Count; i++) {
				// A food already listed only gains quantity, whether or not it is unlocked.
				if(foods[i].itemID == newItem.uniqueID) {
					foods[i].quantity++;
					found++;
				}
			}
			if(found == 0) { // this class doesnt have one yet //
				temp.quantity = 1;
				foods.Add (temp);
			}
		}
	}

	/// <summary>
	/// Same rules as the ShopItemController overload, with the type text taken from the item's food
	/// sub category. It ends by saving that item category.
	/// </summary>
	public void AddItem(InventoryItemBase newItem) {
		ItemData temp = new ItemData();
		temp.itemName = newItem.itemName;
		temp.spriteName = newItem.itemSpriteName;
		temp.atlasName = newItem.itemAtlasName;
		temp.itemID = newItem.itemID;
		temp.unlocked = true;
		temp.owned = true;
		temp.love = newItem.love;
		temp.food = newItem.food;
		temp.water = newItem.water;
		temp.sun = newItem.sun;
		
		print("Adding item " + newItem.itemID +": " + temp.itemName + ", " + newItem.itemType);
		
		temp.levelUp = newItem.levelUp;
		temp.phaseUp = newItem.phaseUp;
		// These strings decide which tally RemoveItem updates and which key SaveConsumeCounts
		// writes, so they must stay as they are in both places.
		if(newItem.subCat == SubCat.Breakfast) {
			temp.type = "Breakfast";
		}
		else if(newItem.subCat == SubCat.Meals) {
			temp.type = "Meal";
		}
		else if(newItem.subCat == SubCat.Fruits) {
			temp.type = "Fruit";
		}
		else if(newItem.subCat == SubCat.Vegetables) {
			temp.type = "Veggie";
		}
		else if(newItem.subCat == SubCat.Drinks) {
			temp.type = "Drink";
		}
		else if(newItem.subCat == SubCat.Desserts) {
			temp.type = "Dessert";
		}
		else {
			temp.type = string.Empty;
		}
		
		if(newItem.itemType == ItemTypes.Clothes) { // toggle main list item (fresh unlock) //
			int found = 0;
			for(int i = 0; i < clothes.Count; i++) {
				if(clothes[i].itemID == newItem.itemID) {
				if(clothes[i].unlocked) {
    				clothes[i].owned = true;
    				clothes[i].quantity++;
				}
				found++;
				}
			}
			if(found == 0) { // add new item (could be legacy look or other edge cases) //
				temp.quantity = 1;
				clothes.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.Balls) {
			int found = 0;
			for(int i = 0; i < balls.Count; i++) {
				if(balls[i].itemID == newItem.itemID) {
					if(balls[i].unlocked) {
						balls[i].owned = true;
					}
					found++;
				}
			}
			if(found == 0) {
				balls.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.Sproutlings) {
			int found = 0;
			for(int i = 0; i < sproutlings.Count; i++) {
				if(sproutlings[i].itemID == newItem.itemID) {
					if(sproutlings[i].unlocked) {
						sproutlings[i].owned = true;
					}
					found++;
				}
			}
			if(found == 0) {
				sproutlings.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.WaterSpouts) {
			int found = 0;
			for(int i = 0; i < waterSpouts.Count; i++) {
				if(waterSpouts[i].itemID == newItem.itemID) {
					if(waterSpouts[i].unlocked) {
						waterSpouts[i].owned = true;
					}
					found++;
				}
			}
			if(found == 0) {
				temp.quantity = 1;
				waterSpouts.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.Clippers) {
			int found = 0;
			for(int i = 0; i < clippers.Count; i++) {
				if(clippers[i].itemID == newItem.itemID) {
					if(clippers[i].unlocked) {
						clippers[i].owned = true;
					}
					found++;
				}
			}
			if(found == 0) {
				temp.quantity = 1;
				clippers.Add (temp);
			}
		} else if(newItem.itemType == ItemTypes.Potions) {
			int found = 0;
			for(int i = 0; i < potions.Count; i++) {
				if(potions[i].itemID == newItem.itemID) {
					potions[i].quantity++;
					found++;
					// Move NEW item to start of list //
				
						potions = SwapItemList(potions, 0, i);
				}
			}
			if(found == 0) { // this class doesnt have one yet //
				temp.quantity = 1;
				potions.Insert(0, temp);
			}
		} else if(newItem.itemType == ItemTypes.Foods) {
			int found = 0;
			for(int i = 0; i < foods.Count; i++) {
				if(foods[i].itemID == newItem.itemID) {
					foods[i].quantity++;
					found++;
				}
			}
			if(found == 0) { // this class doesnt have one yet //
				temp.quantity = 1;
				foods.Add (temp);
			}
		}
		
		// Saves only the category of the added item, so a push handled in
		// CheckForPushedSproutlings is stored at once.
		SaveInventory(newItem.itemType);
	}

    // swap current potion
    private static List<ItemData> SwapItemList(List<ItemData> itemsList, int index_a, int index_b) {
        ItemData aVar = itemsList[index_a];
        itemsList[index_a] = itemsList[index_b];
        itemsList[index_b] = aVar;

        return itemsList;
    }

	/// <summary>
	/// Uses one unit of an item. Potions trigger the potion challenge and a ConsumedPotion count by
	/// item name. Foods update the eaten tally, save it, trigger the category challenge and recheck
	/// food achievements. The inventory itself is not saved here.
	/// </summary>
	public void RemoveItem(int itemID, ItemTypes itemType) {
		if(itemType == ItemTypes.Potions) {
			for(int i = 0; i < potions.Count; i++) {
				if(potions[i].itemID == itemID) {
					// Needs the Achievements Menu object with a ChallengeController, found by
					// name.
					ChallengeController ctrl = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
					StartCoroutine(ctrl.CheckPotionChallenge(itemID));
					// Only these four item names feed the potion counters; a potion with another
					// name is consumed without being counted.
					if(potions[i].itemName == "aquapotion") {
						ConsumedPotion("Water");
					} else if(potions[i].itemName == "energypotion") {
						ConsumedPotion("Sun");
					} else if(potions[i].itemName == "nutrientpotion") {
						ConsumedPotion("Food");
					} else if(potions[i].itemName == "lovepotion") {
						ConsumedPotion("Love");
					}
					// Quantity drops by one either way, and the entry stays in the list;
					// LoadInventory drops zero-quantity potions on the next load.
					if(potions[i].quantity > 1) {
					potions[i].quantity -= 1;
					} else {
					potions[i].quantity -= 1;
					}
					
					
				}
			}
		}

        if(itemType == ItemTypes.Clothes) {
			for(int i = 0; i < clothes.Count; i++) {
				if(clothes[i].itemID == itemID) {
					// Every clothes entry with this id loses one unit; owned is not changed.
					clothes[i].quantity--;
				}
			}
		}

		if(itemType == ItemTypes.Foods) {
			for(int i = 0; i < foods.Count; i++) {
				if(foods[i].itemID == itemID) {
					// The food's type text picks the tally. A food whose type is empty or unknown
					// is decremented without being counted.
					if(foods[i].type == "Breakfast") {
						foreach(FoodItemList item in breakfastCount) {
							if(item.itemID == foods[i].itemID) {
								item.consumeCount++;
								SaveConsumeCounts("Breakfast", item);
								ChallengeController ctrl = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
								StartCoroutine(ctrl.CheckBreakfastChallenge(itemID));
							}
						}
					} else if(foods[i].type == "Meal") {
						foreach(FoodItemList item in mealCount) {
							if(item.itemID == foods[i].itemID) {
								item.consumeCount++;
								SaveConsumeCounts("Meal", item);
								ChallengeController ctrl = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
								StartCoroutine(ctrl.CheckMealChallenge(itemID));
							}
						}
					} else if(foods[i].type == "Drink") {
						foreach(FoodItemList item in drinkCount) {
							if(item.itemID == foods[i].itemID) {
								item.consumeCount++;
								SaveConsumeCounts("Drink", item);
								ChallengeController ctrl = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
								StartCoroutine(ctrl.CheckDrinkChallenge(itemID));
							}
						}
					} else if(foods[i].type == "Fruit") {
						foreach(FoodItemList item in fruitCount) {
							if(item.itemID == foods[i].itemID) {
								item.consumeCount++;
								SaveConsumeCounts("Fruit", item);
								ChallengeController ctrl = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
								StartCoroutine(ctrl.CheckFruitChallenge(itemID));
							}
						}
					} else if(foods[i].type == "Veggie") {
						foreach(FoodItemList item in veggieCount) {
							if(item.itemID == foods[i].itemID) {
								item.consumeCount++;
								SaveConsumeCounts("Veggie", item);
								ChallengeController ctrl = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
								StartCoroutine(ctrl.CheckVegetableChallenge(itemID));
							}
						}
					} else if(foods[i].type == "Dessert") {
						foreach(FoodItemList item in dessertCount) {
							if(item.itemID == foods[i].itemID) {
								item.consumeCount++;
								SaveConsumeCounts("Dessert", item);
								ChallengeController ctrl = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
								StartCoroutine(ctrl.CheckDessertChallenge(itemID));
							}
						}
					}
					// Food achievements are rechecked after the tally update, which needs all six
					// tallies to be non-empty.
					CheckFoodAchievements();
					if(foods[i].quantity > 1) {
					foods[i].quantity -= 1;
					} else {
					foods[i].quantity -= 1;
					}
				}
			}
		}
	}
    
    /// <summary>
    /// Marks a shop item unlocked without owning it. An item not listed yet is added as unlocked
    /// and not owned. Potions have no branch and are ignored.
    /// </summary>
    public void UnlockItem(ShopItemController newItem)
    {
        ItemData temp = new ItemData();
        temp.itemName = newItem.itemName;
        temp.spriteName = newItem.spriteName;
        temp.atlasName = newItem.spriteAtlasName;
        temp.itemID = newItem.uniqueID;
        temp.love = newItem.love;
        temp.food = newItem.food;
        temp.water = newItem.water;
        temp.sun = newItem.sun;
        temp.levelUp = newItem.levelUp;
        temp.phaseUp = newItem.phaseUp;
        temp.unlocked = true;
        // New entries are unlocked but not owned, so a later AddItem can turn them into owned
        // items.
        temp.owned = false;
        temp.type = newItem.type;
        if(newItem.itemType == ItemTypes.Clothes)
        {
            int found = 0;
            for(int i = 0; i < clothes.Count; i++)
            {
                if(clothes[i].itemID == newItem.uniqueID)
                {
                    clothes[i].unlocked = true;
                    found ++;
                }
            }
            if(found == 0)
                clothes.Add(temp);
        }
        else if(newItem.itemType == ItemTypes.Balls)
        {
            int found = 0;
            for(int i = 0; i < balls.Count; i++)
            {
                if(balls[i].itemID == newItem.uniqueID)
                {
                    balls[i].unlocked = true;
                    found ++;
                }
            }
            if(found == 0)
			{
				print ("unlock ball: " + temp.itemID);
                balls.Add(temp);
			}
        }
        else if(newItem.itemType == ItemTypes.Sproutlings)
        {
            int found = 0;
            for(int i = 0; i < sproutlings.Count; i++)
            {
                if(sproutlings[i].itemID == newItem.uniqueID)
                {
                    sproutlings[i].unlocked = true;
                    found ++;
                }
            }
            if(found == 0) {
				print ("unlock sproutling: " + temp.itemID);
                sproutlings.Add(temp);
			}
        }
		else if(newItem.itemType == ItemTypes.Clippers)
		{
			int found = 0;
			for(int i = 0; i < clippers.Count; i++)
			{
				if(clippers[i].itemID == newItem.uniqueID)
				{
					clippers[i].unlocked = true;
					found ++;
				}
			}
			
			if(found == 0) {
				print ("unlock clippers: " + temp.itemID);
				clippers.Add(temp);
			}
		}
		else if(newItem.itemType == ItemTypes.WaterSpouts)
		{
			print("unlocking a waterspout");
			int found = 0;
			for(int i = 0; i < waterSpouts.Count; i++)
			{
				if(waterSpouts[i].itemID == newItem.uniqueID)
				{
					waterSpouts[i].unlocked = true;
					found ++;
				}
			}
			
			if(found == 0) {
				print ("Add: " + temp.itemID);
				waterSpouts.Add(temp);
			}
		}
		
		else if(newItem.itemType == ItemTypes.Foods)
		{
			print("unlocking food item");
			int found = 0;
			for(int i = 0; i < foods.Count; i++)
			{
				if(foods[i].itemID == newItem.uniqueID)
				{
					foods[i].unlocked = true;
					found ++;
				}
			}
			
			if(found == 0) {
				print ("Add: " + temp.itemID);
				foods.Add(temp);
			}
		}
    }

	/// <summary>
	/// Returns the quantity of the first entry with a matching id, or 0 when there is none. Only
	/// potions, foods and clothes are tracked; any other type gives 0.
	/// </summary>
	public int GetQuantity(InventoryItemBase item) {
		int perspectiveQuantity = 0;

		if(item.itemType == ItemTypes.Potions) {
			for(int i = 0; i < potions.Count; i++) {
				if(potions[i].itemID == item.itemID) {
					perspectiveQuantity = potions[i].quantity;
					return perspectiveQuantity;
				}
			}
		} else if(item.itemType == ItemTypes.Foods) {
			for(int i = 0; i < foods.Count; i++) {
				if(foods[i].itemID == item.itemID) {
					perspectiveQuantity = foods[i].quantity;
					return perspectiveQuantity;
				}
			}
			return 0;
		} else if(item.itemType == ItemTypes.Clothes) {
			for(int i = 0; i < clothes.Count; i++) {
				if(clothes[i].itemID == item.itemID) {
					perspectiveQuantity = clothes[i].quantity;
					return perspectiveQuantity;
				}
			}
			return 0;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Same lookup as the item overload, keyed by a plain id and type.
	/// </summary>
	public int GetQuantity(int itemID, ItemTypes itemType) {
		int perspectiveQuantity = 0;

		if(itemType == ItemTypes.Potions) {
			for(int i = 0; i < potions.Count; i++) {
				if(potions[i].itemID == itemID) {
					perspectiveQuantity = potions[i].quantity;
					return perspectiveQuantity;
				}
			}
		} else if(itemType == ItemTypes.Foods) {
			for(int i = 0; i < foods.Count; i++) {
				if(foods[i].itemID == itemID) {
					perspectiveQuantity = foods[i].quantity;
					return perspectiveQuantity;
				}
			}
			return 0;
		} else if(itemType == ItemTypes.Clothes) {
			for(int i = 0; i < clothes.Count; i++) {
				if(clothes[i].itemID == itemID) {
					perspectiveQuantity = clothes[i].quantity;
					return perspectiveQuantity;
				}
			}
			return 0;
		}
		
		return 0;
	}
		
	// AUDIO // 
	public void PlayAudio(SFX inSound) {
		// PlayClipAtPoint creates a temporary audio object at the world origin and removes it when
		// the clip ends.
		AudioSource.PlayClipAtPoint(inSound._audioClip, Vector3.zero, inSound._volume);
	}
	#endregion



    #region ACHIEVEMENTS
		/// <summary>
		/// Adds one to the counter for Sun, Food, Water or Love, saves all four, and passes the new
		/// count to the achievement check. Any other type reaches the check with a count of 0.
		/// </summary>
		public void ConsumedPotion(string type) {
			int count = 0;
			
			if(type == "Sun") {
				sunPotionCount += 1;
				count = sunPotionCount;
			} else if(type == "Food") {
				foodPotionCount += 1;
				count = foodPotionCount;
			} else if(type == "Water") {
				waterPotionCount += 1;
				count = waterPotionCount;
			} else if(type == "Love") {
				lovePotionCount += 1;
				count = lovePotionCount;
			}
			
			SaveConsumeCounts("Potions");
			GameObject.Find("Achievements Menu").GetComponent<AchievementMenuController>().CheckPotionAchievements(type, count);
		}

        /// <summary>
        /// For each food category, finds the smallest eat count and counts items in three exclusive
        /// ranges: 1 to 2 times, 3 to 8 times, and 9 or more. It also sums every count, then passes
        /// the totals and minimums to the achievement menu. Each of the six tallies must be
        /// non-empty, because element 0 seeds the minimum.
        /// </summary>
        public void CheckFoodAchievements() {
            int allFoodsCount = 0;
            
            // Seeding from the first element makes the loop below a plain minimum search.
            int breakfastCount0 = breakfastCount[0].consumeCount;
            uniqueBreakfastEaten = 0;
            uniqueBreakfastEaten3x = 0;
            uniqueBreakfastEaten9x = 0;
            
            int mealCount0 = mealCount[0].consumeCount;
            uniqueMealsEaten = 0;
            uniqueMealsEaten3x = 0;
            uniqueMealsEaten9x = 0;
            
            int drinkCount0 = drinkCount[0].consumeCount;
            uniqueDrinkEaten = 0;
            uniqueDrinkEaten3x = 0;
            uniqueDrinkEaten9x = 0;
            
            int fruitCount0 = fruitCount[0].consumeCount;
            uniqueFruitsEaten = 0;
            uniqueFruitsEaten3x = 0;
            uniqueFruitsEaten9x = 0;
            
            int veggieCount0 = veggieCount[0].consumeCount;
            uniqueVeggiesEaten = 0;
            uniqueVeggiesEaten3x = 0;
            uniqueVeggiesEaten9x = 0;
            
            int dessertCount0 = dessertCount[0].consumeCount;
            uniqueDessertsEaten = 0;
            uniqueDessertsEaten3x = 0;
            uniqueDessertsEaten9x = 0;
            
            // The all-food minimum starts from the first breakfast item and is lowered by every
            // category loop.
            int foodCount0 = breakfastCount[0].consumeCount;
            uniqueFoodsEaten = 0;
            uniqueFoodsEaten3x = 0;
            uniqueFoodsEaten9x = 0;
            
            // Example: breakfast counts [0, 2, 5, 12] give a minimum of 0, one item in each range
            // and 19 toward the grand total.
            for(int i = 0; i < breakfastCount.Count; i++) {
                // Total
                allFoodsCount += breakfastCount[i].consumeCount;

                // lowest food consumed //
                if(breakfastCount[i].consumeCount < breakfastCount0) {
                    breakfastCount0 = breakfastCount[i].consumeCount;
                }
                if(breakfastCount[i].consumeCount < foodCount0) {
                    foodCount0 = breakfastCount[i].consumeCount;
                }
                
                // Unique levels
                if(breakfastCount[i].consumeCount >= 1 && breakfastCount[i].consumeCount < 3) {
                    uniqueBreakfastEaten++;
                    uniqueFoodsEaten++;
                }
                if(breakfastCount[i].consumeCount >= 3 && breakfastCount[i].consumeCount < 9) {
                    uniqueBreakfastEaten3x++;
                    uniqueFoodsEaten3x++;
                }
                if(breakfastCount[i].consumeCount >= 9) {
                    uniqueBreakfastEaten9x++;
                    uniqueFoodsEaten9x++;
                }
            }
            for(int i = 0; i < mealCount.Count; i++) {
                // Total
                allFoodsCount += mealCount[i].consumeCount;
                
                // lowest food consumed //
                if(mealCount[i].consumeCount < mealCount0) {
                    mealCount0 = mealCount[i].consumeCount;
                }
                if(mealCount[i].consumeCount < foodCount0) {
                    foodCount0 = mealCount[i].consumeCount;
                }
                
                // Unique levels
                if(mealCount[i].consumeCount >= 1 && mealCount[i].consumeCount < 3) {
                    uniqueMealsEaten++;
                    uniqueFoodsEaten++;
                }
                if(mealCount[i].consumeCount >= 3 && mealCount[i].consumeCount < 9) {
                    uniqueMealsEaten3x++;
                    uniqueFoodsEaten3x++;
                }
                if(mealCount[i].consumeCount >= 9) {
                    uniqueMealsEaten9x++;
                    uniqueFoodsEaten9x++;
                }
            }
            for(int i = 0; i < drinkCount.Count; i++) {
                // Total
                allFoodsCount += drinkCount[i].consumeCount;
                
                // lowest food consumed //
                if(drinkCount[i].consumeCount < drinkCount0) {
                    drinkCount0 = drinkCount[i].consumeCount;
                }
                if(drinkCount[i].consumeCount < foodCount0) {
                    foodCount0 = drinkCount[i].consumeCount;
                }
                
                // Unique levels
                if(drinkCount[i].consumeCount >= 1 && drinkCount[i].consumeCount < 3) {
                    uniqueDrinkEaten++;
                    uniqueFoodsEaten++;
                }
                if(drinkCount[i].consumeCount >= 3 && drinkCount[i].consumeCount < 9) {
                    uniqueDrinkEaten3x++;
                    uniqueFoodsEaten3x++;
                }
                if(drinkCount[i].consumeCount >= 9) {
                    uniqueDrinkEaten9x++;
                    uniqueFoodsEaten9x++;
                }
            }
            for(int i = 0; i < fruitCount.Count; i++) {
                // Total
                allFoodsCount += fruitCount[i].consumeCount;
                
                // lowest food consumed //
                if(fruitCount[i].consumeCount < fruitCount0) {
                    fruitCount0 = fruitCount[i].consumeCount;
                }
                if(fruitCount[i].consumeCount < foodCount0) {
                    foodCount0 = fruitCount[i].consumeCount;
                }
                
                // Unique levels
                if(fruitCount[i].consumeCount >= 1 && fruitCount[i].consumeCount < 3) {
                    uniqueFruitsEaten++;
                    uniqueFoodsEaten++;
                }
                if(fruitCount[i].consumeCount >= 3 && fruitCount[i].consumeCount < 9) {
                    uniqueFruitsEaten3x++;
                    uniqueFoodsEaten3x++;
                }
                if(fruitCount[i].consumeCount >= 9) {
                    uniqueFruitsEaten9x++;
                    uniqueFoodsEaten9x++;
                }
            }
            for(int i = 0; i < veggieCount.Count; i++) {
                // Total
                allFoodsCount += veggieCount[i].consumeCount;
                
                // lowest food consumed //
                if(veggieCount[i].consumeCount < veggieCount0) {
                    veggieCount0 = veggieCount[i].consumeCount;
                }
                if(veggieCount[i].consumeCount < foodCount0) {
                    foodCount0 = veggieCount[i].consumeCount;
                }
                
                // Unique levels
                if(veggieCount[i].consumeCount >= 1 && veggieCount[i].consumeCount < 3) {
                    uniqueVeggiesEaten++;
                    uniqueFoodsEaten++;
                }
                if(veggieCount[i].consumeCount >= 3 && veggieCount[i].consumeCount < 9) {
                    uniqueVeggiesEaten3x++;
                    uniqueFoodsEaten3x++;
                }
                if(veggieCount[i].consumeCount >= 9) {
                    uniqueVeggiesEaten9x++;
                    uniqueFoodsEaten9x++;
                }
            }
            for(int i = 0; i < dessertCount.Count; i++) {
                // Total
                allFoodsCount += dessertCount[i].consumeCount;
                
                // lowest food consumed //
                if(dessertCount[i].consumeCount < dessertCount0) {
                    dessertCount0 = dessertCount[i].consumeCount;
                }
                if(dessertCount[i].consumeCount < foodCount0) {
                    foodCount0 = dessertCount[i].consumeCount;
                }
                
                // Unique levels
                if(dessertCount[i].consumeCount >= 1 && dessertCount[i].consumeCount < 3) {
                    uniqueDessertsEaten++;
                    uniqueFoodsEaten++;
                }
                if(dessertCount[i].consumeCount >= 3 && dessertCount[i].consumeCount < 9) {
                    uniqueDessertsEaten3x++;
                    uniqueFoodsEaten3x++;
                }
                if(dessertCount[i].consumeCount >= 9) {
                    uniqueDessertsEaten9x++;
                    uniqueFoodsEaten9x++;
                }
            }
            
            // The public totals and minimums keep the last result for other readers as well as
            // being passed on.
            allFoodsTotal = allFoodsCount;
            
            // lowest count of each food consumed per category //
            breakfastTotal = breakfastCount0;
            mealTotal = mealCount0;
            drinkTotal = drinkCount0;
            fruitTotal = fruitCount0;
            veggieTotal = veggieCount0;
            dessertTotal = dessertCount0;
            eachFoodTotal = foodCount0;

            GameObject.Find("Achievements Menu").GetComponent<AchievementMenuController>().CheckFoodAchievements(
                allFoodsCount, 
                breakfastTotal, 
                mealTotal, 
                drinkTotal, 
                fruitTotal, 
                veggieTotal, 
                dessertTotal, 
                eachFoodTotal
            );
        }
        #endregion

    // FORESTS [FORESTS LIST] //
    private IEnumerator UpdateForestList() {
        // Reads up to six remote campaign slots and builds a new forest list.
        Debug.LogWarning("UpdateForestList start");
        // read forest campaigns from remote resources
        List<ForestItem> newForests = new List<ForestItem>();
        
        Swrve.ResourceManager.SwrveResourceManager rm = SwrveComponent.Instance.SDK.ResourceManager;
        // Slots 0 to 5 are read; a slot only counts when its valid attribute is exactly "1".
        for(int i = 0; i < 6; i++) {
            if(rm.GetResourceAttribute<string>("forests.campaign."+i.ToString(), "valid", "-1") == "1") {
                ForestItem itemTemp = new ForestItem();
                // Convert.ToInt16 throws on non-numeric text, which stops the coroutine and leaves
                // the old forest list in place.
                itemTemp.forestID = Convert.ToInt16(rm.GetResourceAttribute<string>("forests.campaign."+i.ToString(), "id", "-1"));
                itemTemp.forestName = rm.GetResourceAttribute<string>("forests.campaign."+i.ToString(), "forestname", "Please connect to the internet.");
                itemTemp.location = rm.GetResourceAttribute<string>("forests.campaign."+i.ToString(), "location", "Please connect to the internet.");
                itemTemp.description = rm.GetResourceAttribute<string>("forests.campaign."+i.ToString(), "forestdesc", "Please connect to the internet.");
                // The goal is always 100; only progress comes from the remote data.
                itemTemp.goal = 100;
                itemTemp.progress = Convert.ToInt16(rm.GetResourceAttribute<string>("forests.campaign."+i.ToString(), "progress", "0"));
                // Both links get an http prefix. When the attribute is missing, the default
                // carries a random query value from 0 to 99998.
                itemTemp.sponsorIntroURL = "http://" + rm.GetResourceAttribute<string>("forests.campaign."+i.ToString(), "introurl", "web.example/tp/pingResponse.html?t="+UnityEngine.Random.Range(0, 99999).ToString());
                itemTemp.sponsorOutroURL = "http://" + rm.GetResourceAttribute<string>("forests.campaign."+i.ToString(), "outrourl", "web.example/tp/pingResponse.html?t="+UnityEngine.Random.Range(0, 99999).ToString());
                newForests.Add(itemTemp);
				// One frame per valid campaign.
				yield return new WaitForSeconds(0f);
            }
        }

        yield return new WaitForSeconds(0f);

        print("updating forest list array with new data");
        // The list is replaced only once it is complete, so readers never see a partly built list.
        forests = newForests;
    }

  	/// <summary>
  	/// Schedules an iOS local notification at the device's local time plus the given seconds.
  	/// </summary>
  	public static void ScheduleTSNotification(string inMessage, double inSeconds) {
		UnityEngine.iOS.LocalNotification notification = new UnityEngine.iOS.LocalNotification();
		notification.fireDate = DateTime.Now.AddSeconds(inSeconds);
		notification.alertBody = inMessage;
		UnityEngine.iOS.NotificationServices.ScheduleLocalNotification(notification);
  	}
    
    
    
    /// <summary>
    /// Returns the same folder as getPath.
    /// </summary>
    string getForestPath() {
        return Application.persistentDataPath;
    }

    /// <summary>
    /// Captures the finished frame to a texture and to a PNG in the persistent data folder, and
    /// keeps the texture in _tempScreenshot.
    /// </summary>
    public IEnumerator TakeScreenshot()
    {
        // Waiting for the end of the frame means ReadPixels reads a fully rendered frame.
        yield return new WaitForEndOfFrame();

        // Cleared first so readers never see the previous capture while this one is in progress.
        _tempScreenshot = null;
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Read screen contents into the texture
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // Encode texture into PNG
        File.WriteAllBytes(Application.persistentDataPath + "/TreeStoryScreenshot.png", tex.EncodeToPNG());
        // Kept for PostCameraRoll_TreeScreen, which encodes it again.
        _tempScreenshot = tex;
    }

    /// <summary>
    /// Shows a white flash, renders the screenshot camera into a temporary render texture, copies
    /// it into _tempScreenshot, restores the panel layer and fades the flash out.
    /// </summary>
    public IEnumerator CaptureImageWithoutToys()
    {
        yield return null;
        rController.flashSprite.color = new Color(1f, 1f, 1f, 1f);
        rController.flashSprite.gameObject.SetActive(true);
        yield return null;

        // BGPanel is on layer 9 during the capture and goes back to layer 5 afterwards.
        rController.BGPanel.layer = 9;


        yield return null;

        _tempScreenshot = null;
        int width = Screen.width;
        int height = Screen.height;

        // A 24-bit depth buffer at screen size, released with Destroy right after reading.
        RenderTexture rt = new RenderTexture(width, height, 24);
        rController.screenShotCam.targetTexture = rt;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        rController.screenShotCam.Render();
        // ReadPixels reads from RenderTexture.active, so the camera's texture is made active
        // before reading and cleared right after.
        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        rController.screenShotCam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        // Apply uploads the read pixels to the texture so it can be shown or encoded.
        tex.Apply();
        _tempScreenshot = tex;
        Utilities.SetActive(rController.screenShotCam, false);
        rController.BGPanel.layer = 5;

        yield return null;

        // Alpha drops by 0.1 per frame, so the flash lasts about ten frames.
        while (rController.flashSprite.color.a > 0)
        {
            rController.flashSprite.color = new Color(1f, 1f, 1f, rController.flashSprite.color.a - 0.1f);
            yield return null;
        }

        rController.flashSprite.gameObject.SetActive(false);
        
        yield return new WaitForSeconds(0.25f);
    }

    /// <summary>
    /// Builds the share photo. It always renders a main photo with the default props; when the
    /// photo is not marked edited it also renders a base photo with only the edit props. It then
    /// sizes both previews on the chosen share controller, fades the flash and may queue the share
    /// popup.
    /// </summary>
    public IEnumerator CaptureImage()
    {
        rController.flashSprite.color = new Color(1f, 1f, 1f, 1f);
        rController.flashSprite.gameObject.SetActive(true);
        yield return null;


        PlayAudio(sfx_cameraSnap);
        rController.BGPanel.layer = 9;
        rController.photoTreeName.text = GetName();
        
        yield return null;

        rController.photoProps.SetActive(true);
        
        SharePhotoPopupController spController;
        // A trigger of 1 sends the result to the planting share controller; any other value uses
        // the camera one.
        if(sharePhotoTrigger == 1) {
            spController = rController.plantingSPController;
        } else {
            spController = rController.cameraSPController;
        }
        rController.photoProps.GetComponent<SharePhotoPropsController>().mainDefaultProps.SetActive(true);

        // Edited photos are captured with the edit props on; otherwise they are hidden for the
        // main shot.
        if(spController.editedPhoto) {
            rController.photoProps.GetComponent<SharePhotoPropsController>().baseEditProps.SetActive(true);
            rController.photoProps.GetComponent<SharePhotoPropsController>().editedProps.SetActive(true);
        }
        else {
            rController.photoProps.GetComponent<SharePhotoPropsController>().baseEditProps.SetActive(false);
            rController.photoProps.GetComponent<SharePhotoPropsController>().editedProps.SetActive(false);
        }

        yield return null;

        _tempScreenshot = null;
        yield return null;
        
        int width = Screen.width;
        int height = Screen.height;
        
        RenderTexture rt = new RenderTexture(width, height, 24);
        rController.screenShotCam.targetTexture = rt;
        {
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            
            rController.screenShotCam.Render();
            RenderTexture.active = rt;
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            rController.screenShotCam.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            
            tex.Apply();
            _tempScreenshot = tex;

            // The main capture becomes the controller's default photo.
            spController.mainDefaultPhoto = tex;
        }

        yield return null;

        // For an unedited photo, a second render with only the base edit props becomes basePhoto.
        if(!spController.editedPhoto) {
            rController.photoProps.GetComponent<SharePhotoPropsController>().baseEditProps.SetActive(true);
            
            yield return null;

            rController.photoProps.GetComponent<SharePhotoPropsController>().mainDefaultProps.SetActive(false);
            rController.photoProps.GetComponent<SharePhotoPropsController>().editedProps.SetActive(false);


            yield return null;

            int width2 = Screen.width;
            int height2 = Screen.height;
            RenderTexture rt2 = new RenderTexture(width2, height2, 24);
            rController.screenShotCam.targetTexture = rt2;
            Texture2D tex2 = new Texture2D(width2, height2, TextureFormat.RGB24, false);
            rController.screenShotCam.Render();
            RenderTexture.active = rt2;
            tex2.ReadPixels(new Rect(0, 0, width2, height2), 0, 0);
            rController.screenShotCam.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt2);
            tex2.Apply();
            spController.basePhoto = tex2;
        }

        // After both renders the camera is turned off and the panel goes back to layer 5.
        Utilities.SetActive(rController.screenShotCam, false);
        rController.BGPanel.layer = 5;

        rController.photoProps.SetActive(false);
        
        yield return null;
        
        // The smaller of the width and height ratios is used, so the preview keeps the screen's
        // aspect and fits inside both bounds.
        float ratioX = spController.mainWidth / Screen.width;
        float ratioY = spController.mainHeight / Screen.height;
        float ratio = ratioX < ratioY ? ratioX : ratioY;
        
        // Resize correctly.
        spController.photoTexture.width = (int)(Screen.width * ratio);
        spController.photoTexture.height = (int)(Screen.height * ratio);
        spController.photoTexture.mainTexture = spController.mainDefaultPhoto;
        
        
        float ratioSecondX = spController.secondWidth / Screen.width;
        float ratioSecondY = spController.secondHeight / Screen.height;
        float ratioSecond = ratioSecondX < ratioSecondY ? ratioSecondX : ratioSecondY;
        
        // Resize second photo correctly.
        spController.secondPhotoTexture.width = (int)(Screen.width * ratioSecond);
        spController.secondPhotoTexture.height = (int)(Screen.height * ratioSecond);
        spController.secondPhotoTexture.mainTexture = spController.basePhoto;

        yield return null;

        // Alpha drops by 0.02 per frame, so this flash fades over about fifty frames.
        while (rController.flashSprite.color.a > 0)
        {
            rController.flashSprite.color = new Color(1f, 1f, 1f, rController.flashSprite.color.a - 0.02f);
            yield return null;
        }

        rController.flashSprite.gameObject.SetActive(false);
        
        // The share popup is only queued for an unedited photo taken from the camera path, not the
        // planting one.
        if(!spController.editedPhoto && sharePhotoTrigger == 0) {
            yield return new WaitForSeconds(0.25f);
            
            AddToPopupsQueue(delegate() {
                spController.Show();
			});
        }
    }
    
    /// <summary>
    /// Grove version of CaptureImage. It moves the selected grove tree into a fixed pose and layer
    /// for the shots, renders the main and, when unedited, the base photo. It then restores the
    /// tree and sizes the previews on the SharePhotoPopup found by name.
    /// </summary>
    public IEnumerator CaptureImageInGrove()
    {
        gController.flashSprite.color = new Color(1f, 1f, 1f, 1f);
        gController.flashSprite.gameObject.SetActive(true);
        yield return null;


        
        PlayAudio(sfx_cameraSnap);
        gController.BGPanel.gameObject.SetActive(true);
        
        gController.photoProps.SetActive(true);
        gController.photoTreeName.text = GetName();

        // Original position, scale and layer are kept so the tree can be put back after the
        // capture.
        Vector3 ogLocalPos = gController.groveTrees[gController.selectedTreeIndex].transform.localPosition;
        Vector3 ogLocalScale = gController.groveTrees[gController.selectedTreeIndex].transform.localScale;
        int ogLayer = gController.groveTrees[gController.selectedTreeIndex].layer;

        // Fixed local position, unit scale and layer 18 for the duration of the capture.
        gController.groveTrees[gController.selectedTreeIndex].transform.localPosition = new Vector3(0f, -372f, 0f);
        gController.groveTrees[gController.selectedTreeIndex].transform.localScale = new Vector3(1f, 1f, 1f);
        gController.groveTrees[gController.selectedTreeIndex].layer = 18;
        yield return null;

        // Found by object name, so a scene without SharePhotoPopup makes the next line throw.
        SharePhotoPopupController spController = GameObject.Find("SharePhotoPopup").GetComponent<SharePhotoPopupController>() as SharePhotoPopupController;
        if(spController.editedPhoto) {
            gController.photoProps.GetComponent<SharePhotoPropsController>().mainDefaultProps.SetActive(true);
            gController.photoProps.GetComponent<SharePhotoPropsController>().baseEditProps.SetActive(true);
            gController.photoProps.GetComponent<SharePhotoPropsController>().editedProps.SetActive(true);
        } else {
            gController.photoProps.GetComponent<SharePhotoPropsController>().mainDefaultProps.SetActive(true);
            gController.photoProps.GetComponent<SharePhotoPropsController>().baseEditProps.SetActive(false);
            gController.photoProps.GetComponent<SharePhotoPropsController>().editedProps.SetActive(false);
        }

        yield return null;

        _tempScreenshot = null;
        yield return null;
        
        int width = Screen.width;
        int height = Screen.height;
        
        RenderTexture rt = new RenderTexture(width, height, 24);
        gController.screenShotCam.targetTexture = rt;
        {
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
            
            gController.screenShotCam.Render();
            RenderTexture.active = rt;
            tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            gController.screenShotCam.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            
            tex.Apply();
            _tempScreenshot = tex;

            spController.mainDefaultPhoto = tex;
        }

        yield return null;

        if(!spController.editedPhoto) {
            gController.photoProps.GetComponent<SharePhotoPropsController>().baseEditProps.SetActive(true);

            yield return null;
            gController.photoProps.GetComponent<SharePhotoPropsController>().mainDefaultProps.SetActive(false);
            gController.photoProps.GetComponent<SharePhotoPropsController>().editedProps.SetActive(false);

            yield return null;

            int width2 = Screen.width;
            int height2 = Screen.height;
            RenderTexture rt2 = new RenderTexture(width2, height2, 24);
            gController.screenShotCam.targetTexture = rt2;
            Texture2D tex2 = new Texture2D(width2, height2, TextureFormat.RGB24, false);
            gController.screenShotCam.Render();
            RenderTexture.active = rt2;
            tex2.ReadPixels(new Rect(0, 0, width2, height2), 0, 0);
            gController.screenShotCam.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt2);
            tex2.Apply();
            spController.basePhoto = tex2;
        }
        
        // Restores the selected tree to its saved pose and layer.
        gController.groveTrees[gController.selectedTreeIndex].transform.localPosition = ogLocalPos;
        gController.groveTrees[gController.selectedTreeIndex].transform.localScale = ogLocalScale;
        gController.groveTrees[gController.selectedTreeIndex].layer = ogLayer;
        
        Utilities.SetActive(gController.screenShotCam, false);
        gController.BGPanel.gameObject.SetActive(false);

        gController.photoProps.SetActive(false);

        yield return null;

        float ratioX = spController.mainWidth / Screen.width;
        float ratioY = spController.mainHeight / Screen.height;
        float ratio = ratioX < ratioY ? ratioX : ratioY;
        
        // Resize correctly.
        spController.photoTexture.width = (int)(Screen.width * ratio);
        spController.photoTexture.height = (int)(Screen.height * ratio);
        spController.photoTexture.mainTexture = spController.mainDefaultPhoto;
        
        ////////////////////////
        float ratioSecondX = spController.secondWidth / Screen.width;
        float ratioSecondY = spController.secondHeight / Screen.height;
        float ratioSecond = ratioSecondX < ratioSecondY ? ratioSecondX : ratioSecondY;
        
        // Resize second photo correctly.
        spController.secondPhotoTexture.width = (int)(Screen.width * ratioSecond);
        spController.secondPhotoTexture.height = (int)(Screen.height * ratioSecond);
        spController.secondPhotoTexture.mainTexture = spController.basePhoto;

		yield return null;

        while (gController.flashSprite.color.a > 0)
        {
            gController.flashSprite.color = new Color(1f, 1f, 1f, gController.flashSprite.color.a - 0.02f);
            yield return null;
        }
        
        gController.flashSprite.gameObject.SetActive(false);

        
        // Unedited grove photos always queue the share popup.
        if(!spController.editedPhoto) {
            yield return new WaitForSeconds(0.25f);
            
            AddToPopupsQueue(delegate() {
                spController.Show();
			});
        }
    }

    /// <summary>
    /// Writes the last capture as a PNG to a public storage path and asks the Android plugin to
    /// save it. With no capture it does nothing.
    /// </summary>
    public void PostCameraRoll_TreeScreen() {
        if(_tempScreenshot != null) {
            byte[] bytes = _tempScreenshot.EncodeToPNG();
            string path = GetFinalSavePath(false);
            File.WriteAllBytes(path, bytes);
            
            currentAndroidActivity.Call("ts_SaveImageToDrive", path);
        }   
    }
    
    /// <summary>
    /// Builds a PNG path from a storage root, a fixed folder name, the tree name and the current
    /// time with every non-alphanumeric character removed. A time such as 3:04:05 PM becomes
    /// 30405PM. Hidden saves use the app's persistent data folder.
    /// </summary>
    public string GetFinalSavePath(bool isHidden) {
        string basePath;
        string tsFolderName = "Tree Story";
        if(!isHidden) {
            // Candidate external storage roots, tried in order until Directory.Exists finds one.
            string[] basePathPossibilities = new string[] {"/sdcard", "/mnt/sdcard", "/storage/sdcard0", "/storage/emulated/0", "/storage/emulated/legacy"};
            int basePathCounter = 0;
            basePath = basePathPossibilities[basePathCounter];
            while(!Directory.Exists(basePath)) {
                Debug.Log(basePathCounter.ToString());
                basePath = basePathPossibilities[basePathCounter];
                basePathCounter++;
            }
        }
        else {
            basePath = Application.persistentDataPath;
        }
        
        string creationDate = System.DateTime.Now.ToString();
        System.Text.RegularExpressions.Regex rgx = new System.Text.RegularExpressions.Regex("[^a-zA-Z0-9]+");
        creationDate = rgx.Replace(creationDate, string.Empty);


        // The folder is created on first use.
        if(!Directory.Exists(basePath + "/" + tsFolderName)) {
            Directory.CreateDirectory(basePath + "/" + tsFolderName);
        }
        
        string finalPath = basePath + "/" + tsFolderName + "/" + GetName() + "_" + creationDate + ".png";
        return finalPath;
    }

    /// <summary>
    /// Hands the image path and texts to the Android plugin's share call.
    /// </summary>
    public void ts_ShareImage(string imagePath, string shareSubject, string shareBody, string shareIntentMsg)
    {
        Debug.Log("ts_ShareImage");
        currentAndroidActivity.Call("ts_ShareImage", imagePath, shareSubject, shareBody, shareIntentMsg);
    }

    /// <summary>
    /// These externs bind to functions linked into the native player binary through __Internal, the
    /// iOS way of calling native code.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "savePhotoToCameraRoll")]
        public static extern void savePhotoToCameraRoll(byte[] a_ImageBuffer, uint a_BufferLength);

    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "sharePhotoToSocialMedia")]
    public static extern void sharePhotoToSocialMedia(byte[] a_ImageBuffer, uint a_BufferLength, string message);

    [System.Runtime.InteropServices.DllImport("__Internal", EntryPoint = "shareAudioToSocialMedia")]
    public static extern void shareAudioToSocialMedia(string fileName);

    /// <summary>
    /// Swaps the material only when a replacement is given, leaving the animation unchanged
    /// otherwise.
    /// </summary>
    public void SwapTreeMats(SmoothMoves.BoneAnimation _anim, Material from, Material to) {
        if(to != null) {
            _anim.SwapMaterial(from, to);
        }
    }
    
    
    
    /// <summary>
    /// Maps each tree type to a fixed color. Unlisted types get the same green as Elm.
    /// </summary>
    public static Color GetColorOfTree(TreeType inTreeType) {
            switch (inTreeType)
		    {
		        case TreeType.Balsam:
			        return GetUnityColorFrom255Color(25,87,84); // Evergreen
			        
		        case TreeType.Cherry:
			        return GetUnityColorFrom255Color(219,120,132); // Magnolia / Prune_CherryBlossom
			        
		        case TreeType.Dogwood:
			        return GetUnityColorFrom255Color(244,246,255); // Sapling / Prune_White
			        
		        case TreeType.Elm:
			        return GetUnityColorFrom255Color(131,180,70); // Green / Prune_Elm
			        
		        case TreeType.Eucalyptus:
			        return GetUnityColorFrom255Color(85,169,134); // Light Green / Prune_Elm
			        
		        case TreeType.Jacaranda:
			        return GetUnityColorFrom255Color(168,144,225); // Sapling Purple / Prune_Purple
			        
                case TreeType.JapaneseMaple:
			        return GetUnityColorFrom255Color(219,11,11); // Sapling Red / Prune_Red
			        
                case TreeType.Magnolia:
			        return GetUnityColorFrom255Color(231,143,199); // Sapling Pink / Prune_Magnolia
			        
		        case TreeType.Pine:
			        return GetUnityColorFrom255Color(98,167,49); // Dark Green
			        
		        case TreeType.Tulip:
			        return GetUnityColorFrom255Color(254,220,34); // Sapling Yellow / Prune_Yellow
			        
			    default:
			        return GetUnityColorFrom255Color(131,180,70);
		    }
    }
    
    /// <summary>
    /// Converts 0 to 255 channels to Unity's 0 to 1 range, so 255 becomes 1 and 131 becomes about
    /// 0.514.
    /// </summary>
    public static Color GetUnityColorFrom255Color(float r255, float g255, float b255) {
        float redFloat = r255/255;
        float greenFloat = g255/255;
        float blueFloat = b255/255;
        
        Color myColor = new Color(redFloat, greenFloat, blueFloat);
        return myColor;
    }
    
    /// <summary>
    /// Picks the pruning effect prefab per tree type from the RoomController statics that Awake
    /// loads. Eucalyptus and unlisted types share the Elm effect.
    /// </summary>
    public static GameObject GetPruneVFXOfTree(TreeType inTreeType) {
            switch (inTreeType)
		    {
		        case TreeType.Balsam:
			        return RoomController.FX_Prune_Fir;
			        
		        case TreeType.Cherry:
			        return RoomController.FX_Prune_CherryBlossom;
			        
		        case TreeType.Dogwood:
			        return RoomController.FX_Prune_White;
			        
		        case TreeType.Elm:
			        return RoomController.FX_Prune_Elm;
			        
		        case TreeType.Eucalyptus:
			        return RoomController.FX_Prune_Elm;
			        
		        case TreeType.Jacaranda:
			        return RoomController.FX_Prune_Purple;
			        
                case TreeType.JapaneseMaple:
			        return RoomController.FX_Prune_Red;
			        
                case TreeType.Magnolia:
			        return RoomController.FX_Prune_Magnolia;
			        
		        case TreeType.Pine:
			        return RoomController.FX_Prune_Pine;
			        
		        case TreeType.Tulip:
			        return RoomController.FX_Prune_Yellow;
			        
			    default:
			        return RoomController.FX_Prune_Elm;
		    }
    }

	#region SEEDLING ART
	/// <summary>
	/// Replaces each tree entry's seedling icon with the asset bundle image of the same name when
	/// that image is loaded.
	/// </summary>
	public void UpdateSeedlingArt() {
		foreach(Trees t in trees) {

            if(t.name == "Cherry" && myABM.seedlingImg_cherry != null) {
				t.seedlingIcon = myABM.seedlingImg_cherry;
			}
			if(t.name == "Jacaranda" && myABM.seedlingImg_jacaranda != null) {
				t.seedlingIcon = myABM.seedlingImg_jacaranda;
			}
			if(t.name == "Balsam" && myABM.seedlingImg_balsam != null) {
				t.seedlingIcon = myABM.seedlingImg_balsam;
			}
			if(t.name == "Japanese Maple" && myABM.seedlingImg_japaneseMaple != null) {
				t.seedlingIcon = myABM.seedlingImg_japaneseMaple;
			}
			if(t.name == "Dogwood" && myABM.seedlingImg_dogwood != null) {
				t.seedlingIcon = myABM.seedlingImg_dogwood;
			}
			if(t.name == "Tulip" && myABM.seedlingImg_tulip != null) {
				t.seedlingIcon = myABM.seedlingImg_tulip;
			}
		}
	}
	#endregion
    
    #region Aquisition Stats
    // special sale percentages
    //closet
	public float percentSaleClosetBackitems;
    /// <summary>
    /// Sale fractions set in Start from remote percentages, for example 0.25 for 25.
    /// </summary>
    public float percentSaleClosetEyewear;
    public float percentSaleClosetHanditems;
    public float percentSaleClosetHats;
    public float percentSaleClosetNeckwear;
    public float percentSaleClosetSets;
    public float percentSaleClosetShirts;
    //shop
    public float percentSaleShopBath;
    public float percentSaleShopFood;
    public float percentSaleShopLab;
    public float percentSaleShopSproutlings;
	public float percentSaleShopToys;
	
	#endregion
	
	#region Experience Stats
	// total
	public int allFoodsTotal = 0;

	// breakfast
	public int breakfastTotal = 0;
	/// <summary>
	/// Results of CheckFoodAchievements: per category, the lowest eat count and how many items fall
	/// into the 1-2, 3-8 and 9-or-more ranges.
	/// </summary>
	public int uniqueBreakfastEaten = 0;
	public int uniqueBreakfastEaten3x = 0;
	public int uniqueBreakfastEaten9x = 0;
	// meals
	public int mealTotal = 0;
	public int uniqueMealsEaten = 0;
	public int uniqueMealsEaten3x = 0;
	public int uniqueMealsEaten9x = 0;
	// drinks
	public int drinkTotal = 0;
	public int uniqueDrinkEaten3x = 0;
	public int uniqueDrinkEaten9x = 0;
	public int uniqueDrinkEaten = 0;
	// fruits
	public int fruitTotal = 0;
	public int uniqueFruitsEaten = 0;
	public int uniqueFruitsEaten3x = 0;
	public int uniqueFruitsEaten9x = 0;
	// vegetables
	public int veggieTotal = 0;
	public int uniqueVeggiesEaten = 0;
	public int uniqueVeggiesEaten3x = 0;
	public int uniqueVeggiesEaten9x = 0;
	// desserts
	public int dessertTotal = 0;
	public int uniqueDessertsEaten = 0;
	public int uniqueDessertsEaten3x = 0;
	public int uniqueDessertsEaten9x = 0;
	// each food
	public int eachFoodTotal = 0;
	public int uniqueFoodsEaten = 0;
	public int uniqueFoodsEaten3x = 0;
	public int uniqueFoodsEaten9x = 0;
	#endregion

}
