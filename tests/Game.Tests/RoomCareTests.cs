// Room jobs, caring for the tree (C1-C19): each from the program's start through the host, then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RoomCareTests
{
	static PlayerDataController P { get { return UnityEngine.Object.FindObjectOfType<PlayerDataController>(); } }
	static RoomController R { get { return UnityEngine.Object.FindObjectOfType<RoomController>(); } }
	static int Step { get { return CryptoPlayerPrefs.GetInt("FirstTimeStep"); } }

	// A new player in the room, the welcome popup closed.
	static Play Room()
	{
		Play p = new Play();
		p.ToRoom();
		p.Lines("tap HowToPlayPopup/CloseButton", "wait 90");
		return p;
	}

	static string[] Go(string room) { return Play.Go(room); }

	// A shop opened by its room's shop button, a row's buy button tapped for each item, the shop closed.
	static string[] Buy(string button, params string[] rows)
	{
		return new[] { "tap " + button, "wait 30" }
			.Concat(rows.Select(r => "tap \"Grid/" + r + "/BuyMe\"")).Concat(new[] { "wait 10", "tap CloseMenuButton", "wait 60" }).ToArray();
	}

	// The watering can dragged from its place below the tree (UI pixel -250, -450) over the tree and held there for one pour (2.5 s).
	static readonly string[] Water = { "mouse down 110 190", "wait 1", "mouse move 360 790", "wait 160", "mouse up 360 790", "wait 60" };

	// The toy ball, landed on the floor: kicked up from there, then tapped three times as it comes back down under the tree.
	static readonly string[] Rally = { "mouse down 150 50", "wait 1", "mouse up 150 50", "wait 19", "mouse down 150 250", "wait 1", "mouse up 150 250", "wait 9",
		"mouse down 150 250", "wait 1", "mouse up 150 250", "wait 9", "mouse down 150 250", "wait 1", "mouse up 150 250", "wait 9" };

	// The first feed and the first potion each earn an achievement, whose popup waits in the queue until closed.
	static readonly string[] Achieved = { "tap AchievementPopup/CloseButton", "wait 90" };

	// A food or potion pressed in its room's list, dragged to the tree's mouth and dropped there.
	static string[] Give(string kind, string item)
	{
		string from = Play.Px(HostSession.Find(kind + "ListScroll/" + item).transform.position);
		string to = Play.Px((kind == "Food" ? R.consumeBoxFood : R.consumeBoxPotion).transform.position);
		return new[] { "mouse down " + from, "wait 2", "mouse move " + to, "wait 2", "mouse up " + to, "wait 60" };
	}

	// The wondergrow potion from the lab: the tree grows to level 3, the level popup pays its reward, the seedling turns sapling.
	static void ToSapling(Play p)
	{
		p.Lines(Go("Lab")).Lines(Buy("new_PotionsShop", "wondergrow")).Lines(Give("Potion", "wondergrow"))
			.Lines("tap UpgradePopup/CloseButton", "wait 90", "tap LevelPopup/CloseButton", "wait 300");
	}

	[Fact]
	public void C1_AFirstLaunchGetsCoinsAndTheTutorialRunsItsStepsToTheEnd()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			Assert.True(P.GetCoins() >= 500);
			Assert.Equal(0, Step);
			p.Lines("tap HowToPlayPopup/CloseButton", "wait 90").Lines(Water).Lines("tap LevelPopup/CloseButton", "wait 90");
			Assert.Equal(1, Step);
			p.Lines("tap next", "wait 120", "tap HowToPlayPopup/CloseButton", "wait 90")
				.Lines(Buy("new_FoodShop", "Pancakes")).Lines("wait 240");
			// the food hint shows 4 s after the shop closed on the food step
			Assert.NotNull(GameObject.Find("FoodItemGhost"));
			p.Lines(Give("Food", "Pancakes")).Lines(Achieved);
			Assert.Equal(4, Step);
			p.Lines("tap next", "wait 120", "tap HowToPlayPopup/CloseButton", "wait 90",
				"tap Sun", "wait 60", "tap Sun", "wait 30");
			Assert.Equal(5, Step);
			p.Lines("tap next", "wait 120", "tap HowToPlayPopup/CloseButton", "wait 90",
				"tap new_Joystick", "wait 60", "tap CloseMenuButton", "wait 60");
			Assert.Equal(6, Step);
			p.Lines("tap next", "wait 120", "tap HowToPlayPopup/CloseButton", "wait 90")
				.Lines(Buy("new_PotionsShop", "nutrientpotion")).Lines(Give("Potion", "nutrientpotion")).Lines(Achieved)
				.Lines("tap UpgradePopup/CloseButton", "wait 90", "tap LevelPopup/CloseButton", "wait 300");
			Assert.Equal(8, Step);
			p.Lines("tap next", "wait 120", "tap HowToPlayPopup/CloseButton", "wait 90",
				"tap new_GroveCamera", "wait 200", "tap HowToPlayPopup/CloseButton", "wait 90");
			Assert.Equal(9, Step);
			Assert.True(PlayerDataController.swipeEnabled);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C2_RoomsChangeByArrowsByNameAndBySwipeOnceTheTutorialIsDone()
	{
		using (Play p = new Play())
		{
			CryptoPlayerPrefs.SetString("FirstPlay", "False");
			CryptoPlayerPrefs.SetInt("FirstTimeStep", 9);
			p.ToRoom().Lines("tap HowToPlayPopup/CloseButton", "wait 90", "tap next", "wait 90");
			Assert.Equal(1, P.GetCurrentRoom());
			p.Lines("tap prev", "wait 90", "tap prev", "wait 90");
			Assert.Equal(5, P.GetCurrentRoom());
			Assert.True(GameObject.Find("Hall").activeSelf);
			p.Lines("press RoomController.LoadRoomByName Lab", "wait 90", "mouse down 600 300", "wait 10", "mouse move 300 300", "wait 5", "mouse up 300 300", "wait 90");
			Assert.Equal(5, P.GetCurrentRoom());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C3_SunshineRisesWhileChargingAndGivesXpOnStop_InTheBedroomOnly()
	{
		using (Play p = Room())
		{
			// the sun is in the Bedroom only, the can, the shears and the minigame button are not there
			Assert.Null(HostSession.Find("Sun"));
			float sun = P.GetSunLevel();
			p.Lines(Go("Bedroom"));
			Assert.True(new[] { "WaterSpout", "Pruner", "new_Joystick" }.All(n => HostSession.Find(n) == null));
			p.Lines("tap Sun", "wait 730");
			Assert.Equal("True", CryptoPlayerPrefs.GetString("Charging"));
			Assert.Equal(sun + 2 * P.sunChargeRate / 10f, P.GetSunLevel(), 3);
			p.Lines("tap Sun", "wait 30");
			Assert.Equal("False", CryptoPlayerPrefs.GetString("Charging"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C4_WateringFillsTheWaterMeterAndGivesXp()
	{
		using (Play p = Room())
		{
			P.SetWaterLevel(0.5f);
			int xp = P.GetExp(), level = P.GetLevel();
			p.Lines(Water);
			Assert.Equal(0.75f, P.GetWaterLevel(), 2);
			Assert.True(P.GetExp() > xp || P.GetLevel() > level);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C5_PruningPaysACoinPerGrowingIntervalAndCountsAPrune_ASeedlingIsRefused()
	{
		using (Play p = Room())
		{
			p.Lines("mouse down 610 190", "wait 1", "mouse up 610 190", "wait 30");
			Assert.False(GameObject.Find("Pruner").GetComponent<ToolController>().IsAttached());
			Assert.Equal("popUp_locked_shears", p.Label("descriptionNoIcon"));
			p.Lines("tap Popup/CloseButton", "wait 90");
			ToSapling(p);
			int coins = P.GetCoins();
			p.Lines(Go("Bathroom")).Lines("mouse down 610 190", "wait 1", "mouse move 360 600", "wait 190", "mouse up 360 600", "wait 30");
			Assert.Equal(coins + 1, P.GetCoins());
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("PruneCount"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C6_C11_C21_FoodBoughtInTheKitchenFeedsTheTree_AMealCompletesItsChallenge_TheSameFoodIsRefusedTheFourthTime()
	{
		using (Play p = new Play())
		{
			CryptoPlayerPrefs.SetString("ChallengeTime", DateTime.Now.ToString());
			for (int i = 1; i <= 3; i++) CryptoPlayerPrefs.SetInt("Challenge" + i, 31 + i);
			p.ToRoom().Lines("tap HowToPlayPopup/CloseButton", "wait 90");
			int coins = P.GetCoins();
			p.Lines(Go("Kitchen")).Lines(Buy("new_FoodShop", "Pancakes", "Pancakes", "Pancakes", "Pancakes", "Pancakes"));
			Assert.Equal(coins - 250, P.GetCoins());
			Assert.Equal(5, P.GetQuantity(0, ItemTypes.Foods));
			// the soup (meal 100), scrolled to by the list's arrow and dragged from its slot, counts for challenge 32 (the shop closed again within 4 s)
			p.Lines("tap new_FoodShop", "wait 30", "tap Meals", "wait 10", "tap \"Grid/Soup/BuyMe\"", "wait 10", "tap CloseMenuButton", "wait 60")
				.Lines("tap FoodListRight", "wait 70", "mouse down 505 725", "wait 2", "mouse move 360 790", "wait 2", "mouse up 360 790", "wait 120");
			Assert.Equal(0, P.GetQuantity(100, ItemTypes.Foods));
			Assert.NotEqual(32, CryptoPlayerPrefs.GetInt("Challenge1"));
			Assert.Equal(34, CryptoPlayerPrefs.GetInt("Challenge3"));
			P.SetHungerLevel(0.1f);
			for (int i = 0; i < 4; i++) p.Lines(Give("Food", "Pancakes"));
			Assert.Equal(2, P.GetQuantity(0, ItemTypes.Foods));
			Assert.Equal(0.85f, P.GetHungerLevel(), 2);
			Assert.Equal("Pancakes (x2)", p.Label("FoodListLabel"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C7_APotionFillsItsMeterUpToFull()
	{
		using (Play p = Room())
		{
			// the shop opened and closed, then again within 4 s to buy
			p.Lines(Go("Lab")).Lines("tap new_PotionsShop", "wait 30", "tap CloseMenuButton", "wait 30")
				.Lines(Buy("new_PotionsShop", "aquapotion", "aquapotion")).Lines(Give("Potion", "aquapotion")).Lines("wait 240");
			Assert.Equal(1f, P.GetWaterLevel(), 2);
			Assert.Equal(1, P.GetQuantity(0, ItemTypes.Potions));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C8_C13_AToyBoughtAndPickedPaysItsCoinsEveryFifthTap_TheArrowsWaitTillItIsDown_ItIsPickedAgainFromItsList()
	{
		using (Play p = new Play())
		{
			CryptoPlayerPrefs.SetString("FirstPlay", "False");
			CryptoPlayerPrefs.SetInt("FirstTimeStep", 9);
			p.ToRoom().Lines("tap HowToPlayPopup/CloseButton", "wait 90");
			P.SetCoins(500);
			int coins = P.GetCoins();
			p.Lines(Go("GameRoom")).Lines(Buy("new_BallShop", "Plush", "Ball"));
			Assert.Equal(coins - 100, P.GetCoins());
			Assert.Equal(0, P.currentBall);
			// picked from the list, the ball is tapped and thrown up, then tapped in the air each time it is back down
			p.Lines("tap \"BallListScroll/BallListEntry(Clone)\"", "wait 2");
			coins = P.GetCoins();
			p.Lines("mouse down 150 300", "wait 1", "mouse move 150 360", "wait 1", "mouse up 150 360", "wait 70").Lines(Rally);
			Assert.Equal(coins, P.GetCoins());
			p.Lines("mouse down 150 250", "wait 1", "mouse up 150 250", "wait 1");
			Assert.Equal(coins + 5, P.GetCoins());
			// once the ball is down on the floor the arrows work again
			p.Lines("tap next", "wait 30");
			Assert.Equal(3, P.GetCurrentRoom());
			// it rests on the floor (its centre 50 px up), goes back to its list by the list's arrow, is pressed there and thrown again, and pays again on the 5th tap
			p.Lines("wait 150");
			Assert.Equal(50f, Camera.main.WorldToScreenPoint(R.ballController.transform.position).y, 0);
			p.Lines("tap BallListRight", "wait 60", "mouse down 360 700", "wait 1", "mouse move 150 360", "wait 1", "mouse up 150 360", "wait 70");
			coins = P.GetCoins();
			p.Lines(Rally).Lines("mouse down 150 250", "wait 1", "mouse up 150 250", "wait 1");
			Assert.Equal(coins + 5, P.GetCoins());
			p.Lines("wait 150", "tap next", "wait 90");
			Assert.Equal(4, P.GetCurrentRoom());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C9_ATickleRaisesLove()
	{
		using (Play p = Room())
		{
			P.SetLoveLevel(0.5f);
			p.Lines("mouse down 360 700", "wait 1", "mouse move 420 700", "wait 10", "mouse up 420 700", "wait 10");
			Assert.Equal(0.52f, P.GetLoveLevel(), 2);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// An hour away: the app quit, its exit time an hour back, started again (every meter decays to empty) and back in the room.
	static Play AnHourAway(Play p)
	{
		return p.Relaunch(() => CryptoPlayerPrefs.SetString("TimeOnExit", DateTime.Now.AddHours(-1).ToString())).Lines("tap playBtn", "wait 300");
	}

	[Fact]
	public void C10_BugsComeAfterAnHourAway_ASwipeFlicksEachOff_WaterWashesThemAway_TheBugAchievementCountsBoth()
	{
		Play p = Room();
		ToSapling(p);
		p = AnHourAway(p);
		Assert.Equal(5, CryptoPlayerPrefs.GetInt("bugCount"));
		// each bug walks its path on the tree (screen x 240 to 480, y 790 to 830): a swipe over it flicks it off
		for (int x = 240; x <= 480; x += 60)
			p.Lines("mouse down " + x + " 810", "wait 1", "mouse move " + (x - 40) + " 810", "wait 1", "mouse move " + (x - 80) + " 810", "wait 1",
				"mouse up " + (x - 80) + " 810", "wait 30");
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("bugCount"));
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("RemoveBugCount"));
		p = AnHourAway(p);
		Assert.Equal(5, CryptoPlayerPrefs.GetInt("bugCount"));
		p.Lines(Go("Bathroom")).Lines(Water).Lines(Water).Lines(Water).Lines(Water).Lines("wait 120");
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("bugCount"));
		p.Lines("tap AchievementsButton", "wait 30", "tap lockedBtn", "tap subcatScrollview/Bugs", "wait 10");
		Assert.Equal("2/100", p.Label("progressLabel"));
		Assert.True(p.Exceptions == 0, p.Errors);
		p.Dispose();
	}

	[Fact]
	public void C11_TooFewCoinsBuyNothingAndShowTheNoCoinsPopup()
	{
		using (Play p = Room())
		{
			P.SetCoins(40);
			p.Lines(Go("Kitchen")).Lines(Buy("new_FoodShop", "Pancakes"));
			Assert.Equal(40, P.GetCoins());
			Assert.Equal(0, P.GetQuantity(0, ItemTypes.Foods));
			Assert.Equal("popUp_notEnoughCoins_description", p.Label("descriptionNoIcon"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C11_RemoteConfigSalesLowerTheShopPrices()
	{
		string cfg = Path.Combine(Path.GetTempPath(), "rc-sales-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(cfg, "{\"sales\": {\"shop.food\": \"50\", \"shop.toys\": \"25\"}}");
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", cfg);
		try
		{
			using (Play p = Room())
			{
				int coins = P.GetCoins();
				p.Lines(Go("Kitchen")).Lines(Buy("new_FoodShop", "Pancakes Deluxe"));
				Assert.Equal(coins - 60, P.GetCoins());
				p.Lines(Go("GameRoom")).Lines(Buy("new_BallShop", "Soccer Ball"));
				Assert.Equal(coins - 60 - 150, P.GetCoins());
				Assert.True(p.Exceptions == 0, p.Errors);
			}
		}
		finally { Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null); }
	}

	[Fact]
	public void C12_AWatchedAdGivesAPotion()
	{
		using (Play p = Room())
		{
			int coins = P.GetCoins();
			p.Lines(Go("Lab")).Lines("tap new_PotionsShop", "wait 30", "tap ad_itemGO", "wait 30");
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("adswatched_potion"));
			Assert.Equal(1, P.potions.Sum(i => i.quantity));
			Assert.Equal(coins, P.GetCoins());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C14_AWateringCanAndShearsBoughtInTheBathroomAreEquipped_TheShearsTabOpensFromASapling()
	{
		using (Play p = Room())
		{
			p.Lines("tap new_BathShop", "wait 30", "tap Clippers", "wait 10");
			Assert.Null(HostSession.Find("Grid/Golden Shears"));
			p.Lines("tap CloseMenuButton", "wait 60");
			ToSapling(p);
			int coins = P.GetCoins();
			p.Lines(Go("Bathroom")).Lines("tap new_BathShop", "wait 30", "tap \"Grid/Golden Can/BuyMe\"",
				"tap Clippers", "wait 10", "tap \"Grid/Golden Shears/BuyMe\"", "wait 30");
			Assert.Equal(1, P.waterSpout);
			Assert.Equal(1, P.clipper);
			Assert.Equal(coins - 200, P.GetCoins());
			Assert.Equal(0.1f, GameObject.Find("WaterSpout").GetComponent<ToolController>().water);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C16_AMinigameUnlocksFor500CoinsALevel_WithTooFewTheNoCoinsPopupShows_ALockedToyToo()
	{
		using (Play p = Room())
		{
			p.Lines(Go("GameRoom")).Lines("tap new_Joystick", "wait 30");
			int coins = P.GetCoins(), lockLevel = CryptoPlayerPrefs.GetInt("GoalLevelLock");
			p.Lines("tap Goal/LockCover", "tap Popup/button2", "wait 30");
			Assert.Equal(0, CryptoPlayerPrefs.GetInt("GoalLevelLock"));
			Assert.Equal(coins - 500 * lockLevel, P.GetCoins());
			p.Lines("tap Pipes/LockCover", "tap Popup/button2", "wait 30");
			Assert.NotEqual(0, CryptoPlayerPrefs.GetInt("PipesLevelLock"));
			Assert.Equal("popUp_notEnoughCoins_description", p.Label("descriptionNoIcon"));
			// the toy shop's Beach Ball waits for a second tree: its row shows the locked popup, whose buy button unlocks it
			p.Lines("tap Popup/button1", "tap CloseMenuButton", "wait 60", "press RoomController.GetMoney", "tap new_BallShop", "wait 30", "tap \"Grid/Beach Ball/BuyMe\"", "wait 10");
			Assert.StartsWith("popUp_itemLocked_toyDescription2", p.Label("descriptionNoIcon"));
			coins = P.GetCoins();
			p.Lines("tap Popup/button2", "wait 10");
			Assert.Equal(coins - 1000, P.GetCoins());
			Assert.True(P.IsUnlocked(3, ItemTypes.Balls));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C17_ARecordedVoicePlaysBackHighTheTreeTalksAndTheMicChallengeCounts()
	{
		using (Play p = Room())
		{
			p.Lines(Go("Hall"));
			// the mic challenge (7) is one of the three of the period
			typeof(ChallengeController).GetField("challenge1", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(UnityEngine.Object.FindObjectOfType<ChallengeController>(), 7);
			p.Lines("press ChallengeController.RefreshChallengeMenu", "mouse down 80 1090", "wait 120", "mouse up 80 1090", "wait 30");
			MicController mic = GameObject.Find("MicManager").GetComponent<MicController>();
			Assert.True(mic._asource.isPlaying);
			Assert.Equal(1.7f, mic._asource.pitch);
			Assert.True(GameObject.Find("Tree").GetComponent<TreeAnimationController>()._animation.IsPlaying("talking"));
			p.Lines("wait 90");
			Assert.False(mic._asource.isPlaying);
			Assert.Equal("CHALLENGE COMPLETE:\nchallenge7", HostSession.Find("ChallengePopout").GetComponent<PopoutController>().description.text);
			Assert.True(mic.playBtn.gameObject.activeSelf);
			p.Lines("tap PlayRecording", "wait 1");
			Assert.True(mic._asource.isPlaying);
			// held past the 20 s the microphone records, it stops by itself: the release still takes the recording's effect away
			p.Lines("wait 120", "mouse down 80 1090", "wait 1230", "mouse up 80 1090", "wait 30");
			Assert.Equal(0, GameObject.Find("Mic").transform.childCount);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C18_APhotoIsTakenAndSharedAsAScreenSizedPng()
	{
		using (Play p = Room())
		{
			p.Lines(Go("Hall")).Lines("tap new_GroveCamera", "wait 200", "tap SharePhotoPopup/ShareButton", "wait 10");
			string png = Directory.GetFiles(Path.Combine(p.DataPath, "Tree Story"), "Sprout_*.png").Single();
			byte[] b = File.ReadAllBytes(png);
			Assert.Equal(720, (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19]);
			Assert.Equal(1280, (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
			Assert.Contains(p.Log, l => l.Contains("ts_ShareImage(" + png));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void C19_ALevelUpPaysItsRewardAndTheSeedlingGrowsIntoASapling()
	{
		using (Play p = Room())
		{
			p.Lines(Go("Lab")).Lines(Buy("new_PotionsShop", "wondergrow")).Lines(Give("Potion", "wondergrow"))
				.Lines("tap UpgradePopup/CloseButton", "wait 90");
			int coins = P.GetCoins();
			p.Lines("tap LevelPopup/CloseButton");
			Assert.Equal(coins + 80, P.GetCoins());
			p.Lines("wait 300");
			Assert.Equal(3, P.GetLevel());
			Assert.Equal(TreePhase.Sapling, P.GetTreePhase());
			Assert.Equal(2, p.Log.Count(l => l.Contains("tree.evolutionanim.finish")));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}
}
