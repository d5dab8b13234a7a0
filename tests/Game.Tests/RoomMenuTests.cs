// The room's menus and remaining jobs (JOBS.md C20-C38), each run from the program's start through the host.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own Play session from the program's start and asserts, before its last
/// session ends, that no exceptions were logged. Tests that check saved state close one session and
/// open another with the same DataPath.
/// </summary>
public class RoomMenuTests
{
	/// <summary>
	/// FindObjectOfType runs again on each access, so Pd follows scene loads and new Play sessions
	/// within one test instead of holding an old controller.
	/// </summary>
	static PlayerDataController Pd { get { return UnityEngine.Object.FindObjectOfType<PlayerDataController>(); } }

	// A new player in the room with the tutorial finished and its popups closed.
	static Play Room()
	{
		Play p = new Play();
		p.ToRoom();
		// The close button is tapped twice. The first tap closes the page already open at startup.
		// The second closes the finish page that AllInstructionsFinished brings up, which the
		// tutorial test checks after FirstTimeStep reaches 9.
		p.Lines("press RoomController.AllInstructionsFinished", "wait 60", "tap HowToPlayPopup/CloseButton", "wait 60",
			"tap HowToPlayPopup/CloseButton", "wait 60");
		return p;
	}

	// A menu opened by its button (a settings-dropdown entry after the settings button).
	static void Menu(Play p, params string[] buttons)
	{
		// The buttons are tapped back to back with no wait, so a dropdown entry is tapped right
		// after the button that opens it. A single 30 wait after the last tap lets the menu
		// appear.
		foreach (string b in buttons) p.Lines("tap " + b);
		p.Lines("wait 30");
	}

	/// <summary>
	/// A panel counts as shown only above 0.99 alpha, so a panel still fading in or out counts as
	/// hidden. A name that HostSession.Find cannot match gives null, and calling GetComponent on it
	/// throws.
	/// </summary>
	static bool Shown(string name) { return HostSession.Find(name).GetComponent<UIPanel>().alpha > 0.99f; }

	static T On<T>(string name) where T : Component { return HostSession.Find(name).GetComponent<T>(); }

	// Level 10 in the save, the planting popup, the letter and the tree saved into the forest: back in the grove with a new plot.
	static void PlantTree(Play p)
	{
		// StartupCheck follows SetLevel 10, and the 300 wait lets the planting popup appear before
		// its buttons are tapped. The letter is typed before WriteLetterButton so
		// Pd.treeForestLetter later reads "Grow tall".
		p.Lines("press PlayerDataController.SetLevel 10", "press PlayerDataController.StartupCheck", "wait 300",
			"tap PlantingPopup1/ShareButton", "tap PlantingPopup1/firstTimer", "type LetterInput Grow tall", "tap WriteLetterButton", "wait 30", "tap SaveTreeButton", "wait 300");
	}

	[Fact]
	public void CollectingAnUnlockedAchievementPaysItsCoinsAndXp()
	{
		using (Play p = Room())
		{
			// One bug removal unlocks the first bug tier, whose reward button reads
			// "buttonReward\n:C 20". So collecting it adds exactly 20 coins.
			p.Lines("press PlayerDataController.AddBugRemoval", "wait 60");
			Menu(p, "AchievementsButton");
			int coins = Pd.GetCoins(), xp = Pd.GetExp();
			Assert.Equal("buttonReward\n:C 20", HostSession.Find("unlockedScrollview/Grid/AchievementItem(Clone)").GetComponent<AchievementItemController>().buttonText.text);
			p.Lines("tap unlockedScrollview/Grid/AchievementItem(Clone)/button", "wait 10");
			Assert.Equal(coins + 20, Pd.GetCoins());
			Assert.True(Pd.GetExp() > xp);
			Assert.Null(HostSession.Find("unlockedScrollview/Grid/AchievementItem(Clone)"));
			// Carriage returns are removed so the expected block, written with \n, matches
			// whatever line endings the file was saved with.
			string file = File.ReadAllText(p.DataPath + "achievements.txt").Replace("\r", "");
			Assert.Contains("<value>1</value>\n    <rewardValue>20</rewardValue>\n    <complete>true</complete>\n    <collected>true</collected>", file);
			// Splitting on "<collected>true" and skipping the first piece leaves one piece per
			// match. For example, one collected achievement gives two pieces, and skipping one
			// leaves one, so Assert.Single requires exactly one collected entry.
			Assert.Single(file.Split("<collected>true").Skip(1));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void ALevelUpWaitsForTheAchievementPopupToCloseAndItsShareButtonShares()
	{
		using (Play p = Room())
		{
			p.Lines("press PlayerDataController.AddBugRemoval", "wait 120");
			Assert.True(Shown("AchievementPopup"));
			int level = Pd.GetLevel();
			// The 500 xp is added while the achievement popup is still open. The level must stay
			// the same until the popup closes at the next tap.
			p.Lines("tap PopupScroll/PopupScrollGrid/AchievementPopupItem(Clone)/button", "press PlayerDataController.AddExp 500", "wait 10");
			Assert.Equal(level, Pd.GetLevel());
			p.Lines("tap AchievementPopup/CloseButton", "wait 120");
			Assert.Equal(level + 1, Pd.GetLevel());
			Assert.Equal((level + 1).ToString(), On<LevelPopupController>("LevelPopup").numberTxt.text);
			p.Lines("tap LevelPopup/ShareButton", "tap LevelPopup/okButton", "wait 60");
			// The share tap is confirmed only through the log line it writes.
			Assert.Contains(p.Log, l => l.StartsWith("Swrve event: share.levelup"));
			Assert.False(Shown("LevelPopup"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void AchievementTiersCompleteOnlyWhenTheCounterReachesTheirValue()
	{
		using (Play p = Room())
		{
			Assert.Contains("<GameAchievement>", File.ReadAllText(p.DataPath + "achievements.txt"));
			p.Lines("press PlayerDataController.AddBugRemoval", "wait 60");
			Menu(p, "AchievementsButton");
			// On the locked tab the Bugs subcategory shows the next tier's progress. With one
			// removal that reads 1/100.
			p.Lines("tap lockedBtn", "tap subcatScrollview/Bugs", "wait 10");
			Assert.Equal("1/100", p.Label("progressLabel"));
			Assert.Equal("Step:\n2/2", p.Label("steps"));
			p.Lines("tap completeBtn", "wait 10");
			// Before the tier is collected the complete tab shows nothing, so p.Label finds no
			// progressLabel and returns null.
			Assert.Null(p.Label("progressLabel"));
			p.Lines("tap unlockedBtn", "wait 10", "tap unlockedScrollview/Grid/AchievementItem(Clone)/button", "wait 10", "tap completeBtn", "wait 10");
			// Once the first tier is collected it moves to the complete tab, which shows 1/1.
			Assert.Equal("1/1", p.Label("progressLabel"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void ADoneChallengePaysItsRewardAndIsReplaced()
	{
		using (Play p = Room())
		{
			Menu(p, "AchievementsButton");
			// The id, coins and xp are read before the challenge is completed. The same Challenge2
			// key must hold a new id afterwards. The 50 coins and 20 xp arrive only when the
			// popout is tapped.
			int id = CryptoPlayerPrefs.GetInt("Challenge2"), coins = Pd.GetCoins(), xp = Pd.GetExp();
			p.Lines("press ChallengeController.CheckForChallenge " + id, "wait 10");
			Assert.Equal("CHALLENGE COMPLETE:\nchallenge" + id, On<PopoutController>("ChallengePopout").description.text);
			Assert.NotEqual(id, CryptoPlayerPrefs.GetInt("Challenge2"));
			p.Lines("tap ChallengePopout", "wait 1");
			Assert.Equal(coins + 50, Pd.GetCoins());
			Assert.Equal(xp + 20, Pd.GetExp());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void ChallengesAreKeptFor12HoursThenAllThreeAreDrawnAgain()
	{
		string data;
		using (Play p = Room())
		{
			data = p.DataPath;
			// Because the time is set 11 hours back, the next start falls inside the 12 hour
			// window. The remaining time should be about 12 − 11 = 1 hour, shown as "00:59:…".
			CryptoPlayerPrefs.SetString("ChallengeTime", DateTime.Now.AddHours(-11).ToString());
			// The loop stores 180 + i − 2 for i = 1, 2 and 3, giving 179, 180 and 181. This lets
			// the test tell kept ids from redrawn ones.
			foreach (int i in new[] { 1, 2, 3 }) CryptoPlayerPrefs.SetInt("Challenge" + i, 180 + i - 2);
		}
		// Reusing the first session's data path makes this start read the values stored above.
		using (Play p = new Play(data))
		{
			p.ToGrove();
			Assert.Equal(180, CryptoPlayerPrefs.GetInt("Challenge2"));
			Assert.StartsWith("resets in 00:59:", p.Label("remainingTime"));
			// At 13 hours back the window is over, so the next start must draw all three
			// challenges again.
			CryptoPlayerPrefs.SetString("ChallengeTime", DateTime.Now.AddHours(-13).ToString());
		}
		using (Play p = new Play(data))
		{
			p.ToGrove();
			int[] ids = { CryptoPlayerPrefs.GetInt("Challenge1"), CryptoPlayerPrefs.GetInt("Challenge2"), CryptoPlayerPrefs.GetInt("Challenge3") };
			// NotEqual compares the whole sequence, so the test passes as long as at least one id
			// differs from 179, 180, 181. Distinct then requires three different ids.
			Assert.NotEqual(new[] { 179, 180, 181 }, ids);
			Assert.Equal(3, ids.Distinct().Count());
			Assert.True((DateTime.Now - DateTime.Parse(CryptoPlayerPrefs.GetString("ChallengeTime"))).TotalMinutes < 5);
			// A fresh draw restarts the clock, so almost the full 12 hours remain and the label
			// starts "11:5".
			Assert.StartsWith("resets in 11:5", p.Label("remainingTime"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void PlantingATreeAtLevel10SavesItToTheForestAndOpensANewPlot()
	{
		using (Play p = Room())
		{
			PlantTree(p);
			Assert.Equal("MyGrove", p.Scene);
			Assert.Equal(1, Pd.numTreesInMyForest);
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("PinePlanted"));
			Assert.Equal("True", CryptoPlayerPrefs.GetString("SeedPlanting"));
			Assert.Equal("1", p.Label("numTreesTxt"));
			Assert.Equal("Grow tall", Pd.treeForestLetter);
			Assert.Contains("ts_ShareImage", p.Log);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void APhotoGetsATypedCaptionAndPlantingHasItsOwnSharePopupAndCamButton()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("Hall")).Lines("tap new_GroveCamera", "wait 200");
			Assert.True(Shown("SharePhotoPopup"));
			// A photo taken with the grove camera gets a popup with no SaveTreeButton. Planting
			// uses PlantingSharePopup instead, which is checked further down.
			Assert.Null(HostSession.Find("SharePhotoPopup/SaveTreeButton"));
			p.Lines("tap EditButton", "type CaptionInput Happy day", "tap SaveEdit", "wait 200");
			Assert.Equal("Happy day", On<SharePhotoPopupController>("SharePhotoPopup").customCaption.text);
			Assert.Equal("Happy day", UnityEngine.Object.FindObjectOfType<RoomController>().photoProps.GetComponent<SharePhotoPropsController>().customTitle.text);
			p.Lines("tap SharePhotoPopup/CloseButton", "press PlayerDataController.SetLevel 10", "press PlayerDataController.StartupCheck", "wait 300",
				"tap PlantingPopup1/firstTimer", "tap ToggleCamButton");
			// After ToggleCamButton the level-up camera must sit at a local y of −92.
			Assert.Equal(-92f, On<PlantingPopupController>("PlantingPopup1").levelUpCam.transform.localPosition.y);
			p.Lines("tap WriteLetterButton", "wait 30");
			Assert.True(Shown("PlantingSharePopup") && !Shown("SharePhotoPopup"));
			p.Lines("tap PlantingSharePopup/ShareButton");
			Assert.Contains(p.Log, l => l.StartsWith("Swrve event: share.treeplanted"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void TheForestMenuShowsThePlantedTreeAndTheFirstTreeMessageIsQueuedOnce()
	{
		using (Play p = Room())
		{
			PlantTree(p);
			// A second tree is planted from the grove. The birth certificate's next button returns
			// to CoreGame, where the one-tree message key is set.
			p.Lines("tap SelectPlot", "wait 120", "tap SelectSeed", "wait 60", "type NameInput Oakley",
				"tap PlantButton", "wait 120", "tap BirthCertificateNext", "wait 300");
			Assert.Equal("CoreGame", p.Scene);
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("OneTreeMsg"));
			Menu(p, "forestButton1");
			MyForestController f = On<MyForestController>("Forest Menu");
			// The forest menu opens on the room's own tree, Sprout, which TreeInfo also names.
			// With just this tree to show, the right arrow stays on Sprout.
			Assert.Equal("Sprout", f.treeName.text);
			Assert.StartsWith("Birthday: " + DateTime.Now.Year + "-", f.dob.text);
			p.Lines("tap rightArrow", "wait 30");
			Assert.Equal("Sprout", f.treeName.text);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void TreeInfoShowsAgeLevelAndMeters()
	{
		using (Play p = Room())
		{
			Menu(p, "TreeInfoButton");
			TreeInfoController t = On<TreeInfoController>("TreeInfo");
			Assert.StartsWith("treeInfo_ageSeedling\ntreeInfo_level1\ntreeInfo_nextPhase2\n", t.treeInfo.text);
			Assert.Equal("Sprout", t.treeName.text);
			Assert.Equal("treeInfo_energy50%", t.sun.text);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void TheGroveButtonLeavesTheRoomForTheGrove()
	{
		using (Play p = Room())
		{
			p.Lines("tap GroveButton", "wait 120");
			Assert.Equal("MyGrove", p.Scene);
			// Leaving the room through the grove button stores "False" under Charging.
			Assert.Equal("False", CryptoPlayerPrefs.GetString("Charging"));
			// Going back to the room with playBtn and then tapping ForestButton must land in the
			// grove again.
			p.Lines("tap playBtn", "wait 300", "tap ForestButton", "wait 120");
			Assert.Equal("MyGrove", p.Scene);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void StartingAMinigameCostsSunAndATokenAndLoadsItsScene()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("GameRoom"));
			Menu(p, "new_Joystick");
			p.Lines("tap Skyhop", "wait 30");
			Assert.Equal("miniGames_bunnyHop", p.Label("Title"));
			Assert.Equal("miniGames_highScore: 0", p.Label("HighScore"));
			// Two boost tokens are added and one is put on the game, leaving a count of 1.
			// Pd.timeBoosts is still 1 after the game starts.
			p.Lines("press RoomController.AddTimeBoost 2", "tap TimeBoostButton");
			Assert.Equal("1", p.Label("timeBoostsCountLabel"));
			float sun = Pd.GetSunLevel();
			p.Lines("tap PlayButton", "wait 10");
			// The sun is compared to 3 decimal places after miniGameCost is taken away.
			Assert.Equal(sun - Pd.miniGameCost, Pd.GetSunLevel(), 3);
			Assert.Equal(1, Pd.timeBoosts);
			p.Lines("wait 70");
			// The played flag is checked only after a further 70 wait, once the minigame scene has
			// loaded.
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("MinigameSkyhopPlayed"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void WithoutSunOrTicketsAMinigameDoesNotStartAndTheEnergyPopupShows()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("GameRoom"));
			Menu(p, "new_Joystick", "Skyhop");
			// ResetMeters empties the sun before Play is tapped. The scene must stay CoreGame, and
			// the played key must never be written.
			p.Lines("press RoomController.ResetMeters", "tap PlayButton", "wait 120");
			Assert.Equal("CoreGame", p.Scene);
			Assert.True(Shown("EnergyPopup"));
			Assert.False(CryptoPlayerPrefs.HasKey("MinigameSkyhopPlayed"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void MinigamesStayLockedUntilTreesArePlantedOrCoinsPaid()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("GameRoom"));
			Menu(p, "new_Joystick");
			// A minigame counts as locked while its LockCover child exists. HostSession.Find
			// returns null once the cover is gone.
			Func<string, bool> locked = n => HostSession.Find(n + "/LockCover") != null;
			Assert.False(locked("Skyhop"));
			Assert.True(locked("Pipes"));
			Assert.Equal(":L3", HostSession.Find("Fire/LockCover/LockLabel").GetComponent<UILabel>().text);
			int coins = Pd.GetCoins();
			// Fire is locked by level (":L3"), so paying for it changes nothing: coins stay the
			// same and FireLevelLock stays 3. Pipes costs 500 coins, and its lock key drops to 0.
			p.Lines("tap Fire/LockCover", "tap Popup/button2", "wait 30");
			Assert.True(locked("Fire"));
			Assert.Equal(coins, Pd.GetCoins());
			Assert.Equal(3, CryptoPlayerPrefs.GetInt("FireLevelLock"));
			p.Lines("tap Popup/CloseButton", "wait 30", "tap Pipes/LockCover", "tap Popup/button2", "wait 30");
			Assert.False(locked("Pipes"));
			Assert.Equal(coins - 500, Pd.GetCoins());
			Assert.Equal(0, CryptoPlayerPrefs.GetInt("PipesLevelLock"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void WatchingAnAdGivesTimeBoostTokens()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("GameRoom"));
			Menu(p, "new_Joystick", "timeBoostsVideoBtn");
			p.Lines("wait 10");
			// The test accepts any token count from 1 to 10. It requires the outside label to show
			// the same count.
			Assert.InRange(Pd.timeBoosts, 1, 10);
			Assert.Equal(Pd.timeBoosts.ToString(), p.Label("timeBoostsOutsideLabel"));
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("adswatched_timetoken"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void OutOfEnergyRefillsCostCoinsAndTooFewCoinsAreRefused()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("GameRoom")).Lines("press RoomController.ResetMeters", "tap new_Joystick", "wait 10");
			Assert.True(Shown("EnergyPopup"));
			int coins = Pd.GetCoins();
			// A new player must hold fewer than the 599 coins a sun refill costs, so the first
			// refill is refused and the sun stays at 0.
			Assert.True(coins < 599);
			p.Lines("tap EnergyButton", "wait 90");
			Assert.Equal(coins, Pd.GetCoins());
			Assert.Equal(0f, Pd.GetSunLevel());
			Assert.Equal("popUp_notEnoughCoins_title", On<PopupController>("Popup").title.text);
			// GetMoney adds 200000 coins. The refills then cost 599 and then 2499. For example, c
			// + 200000 drops to c + 199401 and then to c + 196902.
			p.Lines("tap Popup/CloseButton", "press RoomController.GetMoney");
			coins = Pd.GetCoins();
			p.Lines("tap EnergyButton");
			Assert.Equal(coins - 599, Pd.GetCoins());
			Assert.Equal(1f, Pd.GetSunLevel());
			Assert.Equal(0f, Pd.GetWaterLevel());
			p.Lines("tap AllMetersButton");
			Assert.Equal(coins - 599 - 2499, Pd.GetCoins());
			Assert.Equal(1f, Pd.GetWaterLevel());
			Assert.Equal(1f, Pd.GetHungerLevel());
			p.Lines("tap GamePassButton", "tap CoinShopButton", "wait 30");
			// The game pass purchase is declined in the log, and the coin shop's info panel still
			// opens.
			Assert.Contains("Purchasing: purchase of gamepass declined", p.Log);
			Assert.True(HostSession.Find("CoinPurchaseInfo").activeSelf);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void CoinsBoughtInTheRoomArriveOnlyWhenTheStorePays()
	{
		using (Play p = Room())
		{
			Menu(p, "CoinButton");
			int coins = Pd.GetCoins();
			p.Lines("tap button99", "wait 10");
			Assert.Equal(coins, Pd.GetCoins());
			// Tapping the 99 button alone adds nothing. Coins arrive only when TestPay reports a
			// completed purchase, and then exactly 2500 are added.
			Assert.Equal(UnityEngine.Purchasing.PurchaseProcessingResult.Complete, UnityEngine.Purchasing.UnityPurchasing.TestPay("coins2500"));
			Assert.Equal(coins + 2500, Pd.GetCoins());
			Assert.Equal(0, CryptoPlayerPrefs.GetInt("MiniGameTickets"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void TheTutorialRunsFromStepZeroToFinishedAndTheHowToPlayPagesTurn()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			// A new save starts at tutorial step 0, and its first popup shows the how-to-play
			// title.
			Assert.Equal(0, CryptoPlayerPrefs.GetInt("FirstTimeStep"));
			Assert.Equal("nue_howtoPlay_title", On<HowToPlayPopupController>("HowToPlayPopup").title.text);
			p.Lines("tap image_Startup/OkButton", "wait 150");
			Assert.Equal("nue_howtoPlay_water", On<HowToPlayPopupController>("HowToPlayPopup").description.text);
			Assert.True(Shown("HowToPlayPopup") && HostSession.Find("image_Bathroom").activeSelf);
			p.Lines("tap HowToPlayPopup/CloseButton", "wait 30", "press RoomController.AllInstructionsFinished", "wait 60");
			// Finishing all instructions sets the step to 9 and turns swiping on.
			Assert.Equal(9, CryptoPlayerPrefs.GetInt("FirstTimeStep"));
			Assert.Equal("nue_howtoPlay_finish", On<HowToPlayPopupController>("HowToPlayPopup").description.text);
			Assert.True(PlayerDataController.swipeEnabled);
			p.Lines("tap HowToPlayPopup/CloseButton");
			Menu(p, "new_SettingsButton", "HowToPlayButton");
			// Next, next, then previous leaves a middle page, where both arrows are active. After
			// a jump to indicator3 the next arrow is gone.
			p.Lines("tap nextArrow", "tap nextArrow", "tap prevArrow", "wait 30");
			Assert.True(HostSession.Find("prevArrow").activeSelf && HostSession.Find("nextArrow").activeSelf);
			p.Lines("tap indicator3", "wait 30");
			Assert.Null(HostSession.Find("nextArrow"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void RoomSettingsAreSavedWithTheTree()
	{
		string data;
		using (Play p = Room())
		{
			data = p.DataPath;
			p.Lines("tap new_SettingsButton");
			Assert.True(HostSession.Find("SettingDropdown") != null);
			Menu(p, "SettingsButton");
			// Only language, vibration and UI sound are changed. Notifications are left alone, so
			// they read true after the restart. QuitButton ends the session and saves these
			// settings for the second start.
			p.Lines("tap NextLanguage", "tap vibrateToggle", "tap muteUIToggle", "tap QuitPopup/QuitButton");
			Assert.False(Pd.isAudioOn);
			Assert.Equal(0f, AudioListener.volume);
		}
		using (Play p = new Play(data))
		{
			p.ToGrove();
			Assert.False(Pd.isVibrationOn);
			Assert.True(Pd.isNotificationOn);
			Assert.Equal("Spanish", CryptoPlayerPrefs.GetString("Language"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void ResetAllStartsOverWithANewPlot()
	{
		using (Play p = Room())
		{
			// GetMoney adds 200000 coins before the reset. A total below 200000 afterwards shows
			// the coins were reset.
			p.Lines("press RoomController.GetMoney");
			Menu(p, "new_SettingsButton", "SettingsButton");
			p.Lines("tap ResetButton", "wait 300");
			Assert.Equal("MyGrove", p.Scene);
			Assert.Equal("True", CryptoPlayerPrefs.GetString("SeedPlanting"));
			Assert.Equal(0, Pd.numTreesInMyForest);
			Assert.True(Pd.GetCoins() < 200000);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void TheNetworkMenuSignsInFirstThenOpens()
	{
		using (Play p = Room())
		{
			Menu(p, "new_SettingsButton", "NetworkButton");
			// The first network tap only signs in as a guest and must not open the menu. The
			// second tap opens it, and the log then records it closing.
			Assert.Contains("Z3: auto-login as guest TS0000", p.Log);
			Assert.DoesNotContain("Z3: main menu opened", p.Log);
			Menu(p, "NetworkButton");
			Assert.Contains("Z3: main menu opened", p.Log);
			Assert.Contains("Main Menu closed. Info = closed", p.Log);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void RateTheAppOpensTheStorePage()
	{
		using (Play p = Room())
		{
			// The rate prompt is opened directly on the controller of the object named Popup.
			p.Lines("press PopupController@Popup.RateAppPlease");
			Assert.Equal("popUp_rateMe_title", On<PopupController>("Popup").title.text);
			p.Lines("tap Popup/button2", "wait 10");
			// The store page is checked through the Application.OpenURL line that the host logs.
			Assert.Contains("Application.OpenURL: market://details?id=com.TalmeRio.TreeStory", p.Log);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void ADayAfterTheFirstStartTheRoomShowsTheRatePrompt()
	{
		string data;
		using (Play p = Room())
		{
			data = p.DataPath;
			Assert.Null(p.Label("action2NoIcon"));
			// 26 hours is more than a day since the last prompt, so the next entry into the room
			// must show the rate button. This session showed none.
			CryptoPlayerPrefs.SetString("lastRatePromptDate", DateTime.Now.AddHours(-26).ToString());
		}
		using (Play p = new Play(data))
		{
			p.ToGrove().Lines("tap playBtn", "wait 300");
			Assert.Equal("buttonRateNow", p.Label("action2NoIcon"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void EscapeClosesTheOpenPopupThenAsksToQuitAndQuittingSavesAndEndsTheHost()
	{
		using (Play p = Room())
		{
			// With a popup open, the first Escape only closes it. The second Escape brings up the
			// quit popup.
			p.Lines("key Escape", "wait 10");
			Assert.False(Shown("QuitPopup"));
			p.Lines("key Escape", "wait 10");
			Assert.True(Shown("QuitPopup"));
			p.Lines("tap QuitPopup/QuitButton");
			// Quitting ends the host, writes TimeOnExit and leaves savedata.xml in the data path.
			Assert.True(HostSession.Ended);
			Assert.True(CryptoPlayerPrefs.HasKey("TimeOnExit"));
			Assert.True(File.Exists(p.DataPath + "savedata.xml"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void TheCoinButtonAdds200000Coins()
	{
		using (Play p = Room())
		{
			int coins = Pd.GetCoins();
			// One press adds exactly 200000 coins, and the coin label shows the new total.
			p.Lines("press RoomController.GetMoney", "wait 1");
			Assert.Equal(coins + 200000, Pd.GetCoins());
			Assert.Equal((coins + 200000).ToString(), p.Label("CoinLabel"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}
}
