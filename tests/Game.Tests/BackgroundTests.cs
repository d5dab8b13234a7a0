// Background jobs B1-B14: save and load, meters, levels, popups, remote config, content files, bundles, music, forests, shop prices, share texts, reminders, analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test drives a Play session with scripted input lines such as "pause", "resume", "wait",
/// "tap" and "press", then checks player data, saved preferences, scene or log, and ends by
/// asserting that no exception was logged.
/// </summary>
public class BackgroundTests
{
	/// <summary>
	/// FindObjectOfType runs on every access, so after a restart or scene change P returns whatever
	/// controller exists at that moment.
	/// </summary>
	static PlayerDataController P { get { return UnityEngine.Object.FindObjectOfType<PlayerDataController>(); } }
	static T One<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	// A run in its own temp folder, with a remote-config file and a web root (pairs "host/path", text) when given; settings reset after.
	static void Run(string config, string[] web, Action<Play> body)
	{
		// A GUID-named folder, formatted without hyphens, gives each run its own save data and
		// served files.
		string dir = Path.Combine(Path.GetTempPath(), "game-bg-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		if (config != null)
		{
			File.WriteAllText(Path.Combine(dir, "remote.json"), config);
			// The config path reaches the session only through this process-wide variable, which
			// the finally block clears so later tests run without it.
			Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", Path.Combine(dir, "remote.json"));
		}
		if (web != null)
		{
			string root = Path.Combine(dir, "web");
			// The array is read as path/text pairs. The appended pair writes the text
			// pine_background.png at the species bundle path, so a web array of two entries
			// becomes four and yields two files.
			web = web.Concat(new[] { "bundles.sapling.example/android/treespeciesassets.unity3d", "pine_background.png" }).ToArray();
			// With an odd-length array, web[i + 1] runs past the end and throws
			// IndexOutOfRangeException.
			for (int i = 0; i < web.Length; i += 2)
			{
				string f = Path.Combine(root, web[i]);
				// Creates the host and path folders first, for example web/web.example/Files/XML
				// for a served tsTweets.xml.
				Directory.CreateDirectory(Path.GetDirectoryName(f));
				File.WriteAllText(f, web[i + 1]);
			}
			Environment.SetEnvironmentVariable("GAME_WEB_ROOT", root);
		}
		// The session uses the data subfolder as its data path and is disposed before the
		// variables are cleared.
		try { using (Play p = new Play(Path.Combine(dir, "data"))) body(p); }
		finally
		{
			// Environment variables outlive the test, so they are cleared even when the body
			// throws.
			Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null);
			Environment.SetEnvironmentVariable("GAME_WEB_ROOT", null);
		}
	}

	/// <summary>
	/// Plain concatenation, so DataPath must already end with a directory separator.
	/// </summary>
	static string SaveFile(Play p) { return p.DataPath + "savedata.xml"; }

	/// <summary>
	/// The order is love, hunger, water, sun. Loops that check i &lt; 3 leave sun out.
	/// </summary>
	static float[] Meters() { PlayerDataController d = P; return new[] { d.GetLoveLevel(), d.GetHungerLevel(), d.GetWaterLevel(), d.GetSunLevel() }; }

	// Every profile field the save holds (but the grove's tree count, which the grove recounts from its trees).
	static string Profile()
	{
		// Meters are rounded to two decimals before joining with "|", so 0.81f becomes "0.81" and
		// the restart comparison ignores float noise.
		PlayerDataController d = P;
		return string.Join("|", d.GetName(), d.experience, d.GetLevel(), d.treePhase, d.treeType, d.GetDOB(), d.GetCoins(), d.lifetimeMiniGameCoins,
			string.Join(",", Meters().Select(m => m.ToString("0.00"))), d.removeBugCount, d.pruneCount, d.bodyWearID, d.headWearID, d.faceWearID,
			d.neckWearID, d.frontWearID, d.backWearID, d.currentBall, d.currentSproutling, d.currentPotion, d.currentFood, d.waterSpout, d.clipper,
			d.forestID, d.forestName, d.isNotificationOn, d.isVibrationOn, d.timeBoosts);
	}

	[Fact]
	public void B1B2_TheSaveIsMadeFromTheBaseEncryptedAndWrittenOnPause()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			// The test treats the save as encrypted because the first save, read on reaching the
			// room, lacks "<player", and it checks that no tmp_savedata.xml is left behind.
			string first = File.ReadAllText(SaveFile(p));
			Assert.DoesNotContain("<player", first);
			Assert.False(File.Exists(p.DataPath + "tmp_savedata.xml"));
			P.SetCoins(4321);
			// A pause writes the save, so the file text changes after the new coin count, and
			// TimeOnExit gets a value.
			p.Lines("pause", "resume");
			Assert.NotEqual(first, File.ReadAllText(SaveFile(p)));
			Assert.False(string.IsNullOrEmpty(CryptoPlayerPrefs.GetString("TimeOnExit")));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void B1B2_EveryProfileFieldSurvivesQuitAndRestart()
	{
		string data, saved;
		// The first session sets every field and is disposed. The second opens the same data
		// folder, so the compared profile can only come from the save.
		using (Play p = new Play())
		{
			p.ToRoom();
			data = p.DataPath;
			PlayerDataController d = P;
			d.SetName("Oakley"); d.experience = 7; d.SetLevel(4); d.treePhase = TreePhase.Sapling; d.treeType = TreeType.Magnolia; d.SetCoins(1234);
			d.lifetimeMiniGameCoins = 40000; d.SetLoveLevel(0.81f); d.SetHungerLevel(0.62f); d.SetWaterLevel(0.43f); d.SetSunLevel(0.34f);
			d.removeBugCount = 3; d.pruneCount = 4; d.bodyWearID = 5; d.headWearID = 6; d.faceWearID = 7; d.neckWearID = 8; d.frontWearID = 9;
			d.backWearID = 10; d.currentBall = 1; d.currentSproutling = 2; d.currentPotion = 3; d.currentFood = 4; d.waterSpout = 1; d.clipper = 1;
			d.forestID = 12; d.forestName = "Amazon"; d.isNotificationOn = false; d.isVibrationOn = false; d.timeBoosts = 6;
			saved = Profile();
			Assert.True(p.Exceptions == 0, p.Errors);
		}
		using (Play p = new Play(data))
		{
			p.ToGrove();
			Assert.Equal(saved, Profile());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void B3_MetersDropEachMinuteOfPlay()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			float[] before = Meters();
			// Love, hunger and water must each have dropped by exactly 0.01, to three decimals,
			// over this wait. Sun is not checked.
			p.Lines("wait 3660");
			float[] after = Meters();
			for (int i = 0; i < 3; i++) Assert.Equal(before[i] - 0.01f, after[i], 3);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void B3_TimeAwayDecaysByMinutesTimesRateTimesMultiplier()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			P.SetLoveLevel(0.9f); P.SetHungerLevel(0.9f); P.SetWaterLevel(0.9f);
			p.Lines("pause");
			// Written between pause and resume, so the resume reads this backdated time instead of
			// the one the pause just stored.
			CryptoPlayerPrefs.SetString("TimeOnExit", DateTime.Now.AddMinutes(-10).ToString());
			p.Lines("resume");
			// ten minutes away at rate 1, multiplier 2 (the game config's defaults): 20 points of 100
			float[] m = Meters();
			// 0.9 minus 20 points of 100 gives 0.7, checked to two decimals.
			for (int i = 0; i < 3; i++) Assert.Equal(0.7f, m[i], 2);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void B4_ExperienceLevelsUpAtTheThresholdAndQueuesTheLevelPopup()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			PlayerDataController d = P;
			// Emptied first so the single queued popup counted later comes from this level-up.
			d.ClearPopupsQueue();
			// 24 points keep level 1 and one more reaches 2, so the threshold from level 1 is 25.
			// Experience then starts again at 0.
			p.Lines("press PlayerDataController.AddExp 24", "wait 10");
			Assert.Equal(1, d.GetLevel());
			p.Lines("press PlayerDataController.AddExp 1", "wait 10");
			Assert.Equal(2, d.GetLevel());
			Assert.Equal(2, CryptoPlayerPrefs.GetInt("CurrentLevel"));
			Assert.Equal(0, d.experience);
			Assert.Single(d.queuedPopups);
			Assert.Contains(p.Log, l => l.StartsWith("Swrve event: tree.levelup"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void B4_LevelTenPhasesUpToEleven()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			// From level 10 a single point is enough to reach 11, which is also stored as
			// CurrentLevel.
			P.SetLevel(10);
			p.Lines("press PlayerDataController.AddExp 1", "wait 10");
			Assert.Equal(11, P.GetLevel());
			Assert.Equal(11, CryptoPlayerPrefs.GetInt("CurrentLevel"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void B5_PopupsShowOneAtATimeAndTheBackKeyClosesThemThenOpensTheQuitPopup()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			PlayerDataController d = P;
			d.ClearPopupsQueue();
			// A static field keeps its value between sessions in the same process, so the back-key
			// handler is reset before Escape is pressed.
			PlayerDataController.AndroidBackMethod = null;
			d.SetLevel(2);
			// 40 points from level 2 reach level 3 and queue two popups. The level popup's number
			// label stays empty until it comes to the front.
			p.Lines("press PlayerDataController.AddExp 40", "wait 30");
			// the sapling's upgrade popup shows, the level popup waits behind it
			Assert.Equal(3, d.GetLevel());
			Assert.Equal(2, d.queuedPopups.Count);
			UILabel number = One<LevelPopupController>().numberTxt;
			Assert.Equal("", number.text);
			// Each Escape closes the front popup, and the wait lets the next one show. With the
			// queue empty, Escape raises the quit popup to alpha 1, and another Escape returns it
			// to 0.
			p.Lines("key Escape", "wait 90");
			Assert.Single(d.queuedPopups);
			Assert.Equal("3", number.text);
			p.Lines("key Escape", "wait 90");
			Assert.Empty(d.queuedPopups);
			UIPanel quit = GameObject.Find("QuitPopup").GetComponent<UIPanel>();
			p.Lines("key Escape", "wait 2");
			Assert.Equal(1f, quit.alpha);
			p.Lines("key Escape", "wait 2");
			Assert.Equal(0f, quit.alpha);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void B6_GameConfigAppliesTheRemoteValues()
	{
		// Values are grouped under trees.values, trees.metas and minigameads.values. A payouts
		// list with one entry of multiple 4 gives the multiplier array [4].
		string config = "{\"trees.values\": {\"decay.rate\": \"3\", \"meterstart.coins\": \"900\"}, \"trees.metas\": {\"ticker.speed\": \"0.5\"},"
			+ " \"minigameads.values\": {\"payout.values\": {\"payouts\": [{\"multiple\": \"4\", \"probability\": \"100\"}]}}}";
		Run(config, null, p =>
		{
			p.ToGrove().Lines("wait 60");
			Assert.Equal(3f, P.decayRate);
			Assert.Equal(900, P.coinStart);
			Assert.Equal(0.5f, One<TickerData>().Speed);
			Assert.Equal(new[] { 4f }, One<AdExtras>().m_miniGameAdPayoutMultiple);
			// The values come from the local remote.json, and gameConfig.txt still records
			// "offline".
			Assert.Equal("offline", File.ReadAllText(Path.Combine(p.DataPath, "gameConfig.txt")).Trim());
			Assert.True(p.Exceptions == 0, p.Errors);
		});
	}

	/// <summary>
	/// The content files the data folder must hold. The offline test expects them copied, and the
	/// online test expects some of them downloaded.
	/// </summary>
	static readonly string[] Content = { "treeFacts.xml", "treeFactsSpanish.xml", "treeFactsPortuguese.xml", "minigameValues.xml", "tsTweets.xml",
		"quizData.csv", "quizDataSpanish.csv", "quizDataPortuguese.csv" };

	[Fact]
	public void B7_OfflineTheBundledContentFilesAreCopied()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			foreach (string f in Content) Assert.True(new FileInfo(Path.Combine(p.DataPath, f)).Length > 0, f);
			// Checks that the copy holds bundled text rather than only being non-empty.
			Assert.Contains("rings", File.ReadAllText(Path.Combine(p.DataPath, "treeFacts.xml")));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void B7B12_OnlineTheContentFilesAreDownloadedAndTheShareTextsRead()
	{
		string facts = "<TreeFactData><treefact><treefact>Served fact.</treefact></treefact></TreeFactData>";
		string tweets = "<treestorytweets><levelup><useevent>2</useevent><event_1>a</event_1><event_2>Served *treetype*!</event_2></levelup>"
			+ "<treeplanting><useevent>1</useevent><event_1>b</event_1></treeplanting><minigamescore><useevent>1</useevent><event_1>c</event_1></minigamescore>"
			+ "<foresthandles /></treestorytweets>";
		string quiz = "question,option1,option2,option3,option4,answer\nServed?,A,B,C,D,0\n";
		// Facts and quiz files are served under the s3 path, and minigame values and tweets under
		// the web path, with the ping page answering "ok". The served minigame values are the
		// offline resource itself.
		string s3 = "s3.amazonaws.com/bundle.example/", web = "web.example/Files/XML/";
		Run(null, new[] { "web.example/tp/pingResponse.html", "ok", s3 + "treeFacts.xml", facts, s3 + "treeFactsSpanish.xml", facts,
			s3 + "treeFactsPortuguese.xml", facts, s3 + "quizData.csv", quiz, s3 + "quizDataSpanish.csv", quiz, s3 + "quizDataPortuguese.csv", quiz,
			web + "minigameValues.xml", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "minigameValuesOffline.xml")), web + "tsTweets.xml", tweets }, p =>
		{
			p.ToRoom();
			Assert.Equal(facts, File.ReadAllText(Path.Combine(p.DataPath, "treeFacts.xml")));
			Assert.Equal(quiz, File.ReadAllText(Path.Combine(p.DataPath, "quizDataPortuguese.csv")));
			Assert.Equal(tweets, File.ReadAllText(Path.Combine(p.DataPath, "tsTweets.xml")));
			SocialController s = One<SocialController>();
			// levelUpFormat is private, so it is read by reflection. The levelup section's
			// useevent of 2 selects event_2, "Served *treetype*!", over event_1.
			Assert.Equal("Served *treetype*!", typeof(SocialController).GetField("levelUpFormat", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(s));
			// No log line may contain this address.
			Assert.DoesNotContain(p.Log, l => l.Contains("203.0.113.10"));
			Assert.True(p.Exceptions == 0, p.Errors);
		});
	}

	[Fact]
	public void B8_ASpeciesBundleIsDownloadedWhenTheReleaseSaysSo()
	{
		// Only the cherry release is set, so pine and cherry assets load and tulip's stay null.
		// The flag is stored as swrve_release_cherry, and the session ends in MyGrove.
		Run("{\"trees.releases\": {\"cherry\": \"1\"}}", null, p =>
		{
			p.ToGrove();
			AssetBundleManager abm = One<AssetBundleManager>();
			Assert.NotNull(abm.bg_pine);
			Assert.NotNull(abm.bg_cherry);
			Assert.NotNull(abm.seedlingImg_cherry);
			Assert.Null(abm.bg_tulip);
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("swrve_release_cherry"));
			Assert.Equal("MyGrove", p.Scene);
			Assert.True(p.Exceptions == 0, p.Errors);
		});
	}

	[Fact]
	public void B9_MusicPlaysTheBundledLoopsAndSwitchesWithTheSun()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			CoreGameMusic m = One<CoreGameMusic>();
			Assert.Equal("maingame_loop1", m.coreGameAudio.clip.name);
			Assert.True(m.coreGameAudio.isPlaying);
			Assert.Equal(new[] { "minigame_loop1" }, m.miniGameLoops.Select(c => c.name));
			// Tapping Sun in the bedroom swaps the core loop for its _sun variant, which keeps
			// playing.
			p.Lines(Play.Go("Bedroom")).Lines("tap Sun", "wait 240");
			Assert.Equal("maingame_loop1_sun", m.coreGameAudio.clip.name);
			Assert.True(m.coreGameAudio.isPlaying);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void B10_TheForestListIsBuiltFromTheCampaignsAndRenewedAfterAnHourAway()
	{
		// Campaign 1 is not valid and is dropped. The COMMUNITYEVENT prefix is cut from Borneo's
		// name and sets communityEvent. The first list puts Borneo before Amazon, and after two
		// hours away the list is rebuilt as ids 7 then 9.
		string c = "{\"forests.campaign.0\": {\"valid\": \"1\", \"id\": \"7\", \"forestname\": \"Amazon\", \"progress\": \"45\"},"
			+ " \"forests.campaign.1\": {\"valid\": \"0\", \"id\": \"8\", \"forestname\": \"Hidden\"},"
			+ " \"forests.campaign.2\": {\"valid\": \"1\", \"id\": \"9\", \"forestname\": \"COMMUNITYEVENTBorneo\"}}";
		Run(c, null, p =>
		{
			p.ToRoom();
			Assert.Equal(new[] { "Borneo", "Amazon" }, P.forests.Select(f => f.forestName));
			Assert.True(P.forests[0].communityEvent);
			Assert.Equal(45, P.forests[1].progress);
			p.Lines("pause");
			CryptoPlayerPrefs.SetString("TimeOnExit", DateTime.Now.AddHours(-2).ToString());
			p.Lines("resume", "wait 10");
			Assert.Equal(new[] { 7, 9 }, P.forests.Select(f => f.forestID));
			Assert.True(p.Exceptions == 0, p.Errors);
		});
	}

	[Fact]
	public void B11_ServedShopUpdatesSetThePrices()
	{
		// Served prices for plush 1, food 0 and sproutling 4. The first two are checked in the
		// shops, and the sproutling price is checked on its first purchase in the grove.
		string xml = "<shopupdates><plushitem id=\"1\" price=\"777\" /><fooditem id=\"0\" price=\"12\" /><sproutlingitem id=\"4\" price=\"123\" /></shopupdates>";
		Run(null, new[] { "content.example/Files/XML/ShopUpdates.xml", xml }, p =>
		{
			p.ToRoom();
			Assert.Equal(xml, File.ReadAllText(Path.Combine(p.DataPath, "ShopUpdates.xml")));
			Assert.Equal(777, One<BallShopController>().balls[1].price);
			Assert.Equal(12, One<KitchenShopController>().breakfast[0].price);
			// the grove's sproutling shop shows and charges its served price the first time it opens
			p.Lines("tap HowToPlayPopup/CloseButton", "wait 90", "tap GroveButton", "wait 400");
			int coins = P.GetCoins();
			p.Lines("tap sproutShopBtn", "wait 5");
			// The label shows the served price, and buying takes exactly that much, 123, from the
			// coins read just before opening.
			Assert.Equal(":C 123", HostSession.Find("SproutCoins/Price").GetComponent<UILabel>().text);
			p.Lines("tap SproutCoins/BuyButton", "wait 5");
			Assert.Equal(coins - 123, P.GetCoins());
			Assert.True(p.Exceptions == 0, p.Errors);
		});
	}

	[Fact]
	public void B13B14_PauseSchedulesTwoRemindersAndTheAnalyticsLog()
	{
		using (Play p = new Play())
		{
			p.ToRoom().Lines("pause");
			// A pause schedules two notifications, and the second one's log line carries the date
			// three days ahead in yyyy-MM-dd form.
			List<string> n = p.Log.Where(l => l.StartsWith("NotificationServices.ScheduleLocalNotification")).ToList();
			Assert.Equal(2, n.Count);
			Assert.Contains(DateTime.Now.AddDays(3).ToString("yyyy-MM-dd"), n[1]);
			Assert.Contains(p.Log, l => l == "AppsFlyer: app launch");
			Assert.Contains(p.Log, l => l.StartsWith("Swrve event: gameflow.coregame"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}
}
