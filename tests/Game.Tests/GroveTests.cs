// Grove and forest-select jobs (G1-G18, F1-F3) through the host's boot, and the rules they rest on.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Each test builds its own Play session, drives it with scripted input lines ("tap", "wait"
/// frames, "mouse", "type", "press"), then checks the scene, labels, player data and stored prefs
/// before the session is disposed.
/// </summary>
public class GroveTests
{
	/// <summary>
	/// Looked up again on every access, so after a scene load or a relaunch it finds whichever
	/// PlayerDataController exists at that moment.
	/// </summary>
	static PlayerDataController Pd { get { return UnityEngine.Object.FindObjectOfType<PlayerDataController>(); } }

	// The game's own planting: from the room the planting popup saves the tree, the new plot gets a new seed, back to the room.
	static void PlantAndReplant(Play p, int n, string name)
	{
		// The order follows the game's planting flow: save the growing tree, pick a plot, step the
		// seed carousel once, confirm, name, plant, leave the birth certificate, then close the
		// planted and achievement popups. The planted-message path carries n, so callers pass the
		// running count, 1 for the first tree.
		p.Lines("tap SaveTreeButton", "wait 300", "tap SelectPlot", "wait 120", "tap NextSeed", "wait 30",
			"tap SelectSeed", "wait 60", "type NameInput " + name, "tap PlantButton", "wait 120", "tap BirthCertificateNext", "wait 300",
			"tap TreePlantedMessage" + n + "/CloseButton", "wait 90", "tap AchievementPopup/CloseButton", "wait 90");
	}

	// A player with planted grove trees, back in the grove with the current tree growing; rich: the room's debug coins first.
	static Play Grove(int trees = 1, bool rich = false)
	{
		// Not disposed here; the caller owns the returned session and disposes it, mostly through
		// a using block.
		Play p = new Play();
		p.ToRoom();
		// Names start at "Tree2" because the first save stores the existing "Sprout". For example,
		// trees = 2 saves Sprout and Tree2 to the grove and leaves Tree3 growing; trees = 0 plants
		// nothing.
		for (int i = 1; i <= trees; i++) PlantAndReplant(p, i, "Tree" + (i + 1));
		// The debug coins come before leaving the room, so tests that charge 500 or more (rename,
		// redress, sproutling) can afford it.
		if (rich) p.Lines("press RoomController.GetMoney", "wait 10");
		// The long wait covers the grove scene load before any grove object is looked up.
		p.Lines("tap GroveButton", "wait 400");
		return p;
	}

	static XmlNode SavedTree(int id)
	{
		// The document is taken first and the temporary save data is removed only afterwards.
		XmlDocument x = Pd.GetSaveXml();
		Pd.RemoveTempSaveData();
		// The XPath matches on the id attribute; the first saved grove tree has id 1.
		// SelectSingleNode returns null when no tree has that id.
		return x.SelectSingleNode("player/myforest/treeitems[@id='" + id + "']");
	}

	[Fact]
	public void G1_TheGroveShowsEveryPlantedTreeWithAVisitButton()
	{
		using (Play p = Grove(2))
		{
			Assert.Equal("MyGrove", p.Scene);
			Assert.Equal("2", p.Label("numTreesTxt"));
			// Tree objects are numbered from 0, so two planted trees give TREE0 and TREE1 but no
			// TREE2.
			Assert.NotNull(GameObject.Find("TREE0")); Assert.NotNull(GameObject.Find("TREE1")); Assert.Null(GameObject.Find("TREE2"));
			Assert.Equal("VISIT", GameObject.Find("TREE1").GetComponentInChildren<UILabel>().text);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G2_DraggingScrollsTheGroveCamerasUpToTheLastTree()
	{
		using (Play p = Grove(3))
		{
			Transform cam = GameObject.Find("TreeCam").transform;
			// A 150-pixel drag moves the camera by an amount that is checked only as a range, not
			// an exact value.
			p.Lines("mouse down 700 300", "wait 2", "mouse move 600 300", "wait 2", "mouse move 550 300", "wait 2", "mouse up 550 300", "wait 5");
			Assert.InRange(cam.localPosition.x, 100f, 200f);
			// A 600-pixel drag would go past the end; after 60 frames to settle, the camera rests
			// at the last tree's offset.
			p.Lines("mouse down 700 300", "wait 2", "mouse move 100 300", "wait 2", "mouse up 100 300", "wait 60");
			Assert.Equal(200f, cam.localPosition.x); // (3 trees - 2) * 200
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G3_PlayTakesTheGrowingTreeBackToTheRoom()
	{
		using (Play p = Grove())
		{
			p.Lines("tap playBtn", "wait 30");
			// After 30 frames the button shows its loading text key, but the scene has not changed
			// yet.
			Assert.Equal("buttonLoading", p.Label("playBtnTxt"));
			p.Lines("wait 200");
			Assert.Equal("CoreGame", p.Scene);
			Assert.Equal("Tree2", Pd.GetName());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G4_TheCarouselPicksASpeciesAndANameUnderTwoLettersIsRefused()
	{
		using (Play p = new Play())
		{
			// A fresh player enters the grove with no planted trees. Next, Next, Prev leaves the
			// carousel one step from its start, which the test expects to be Magnolia. The
			// one-letter name "A" is refused, so the scene stays MyGrove.
			p.ToGrove().Lines("tap SelectPlot", "wait 120", "tap NextSeed", "wait 30", "tap NextSeed", "wait 30",
				"tap PrevSeed", "wait 30", "tap SelectSeed", "wait 60", "type NameInput A", "tap PlantButton", "wait 120");
			Assert.Equal("MyGrove", p.Scene);
			Assert.Equal(TreeType.Magnolia, Pd.GetTreeType());
			// A four-letter name is accepted and the flow moves on to the birth certificate in
			// ForestSelect.
			p.Lines("type NameInput Fern", "tap PlantButton", "wait 120");
			Assert.Equal("ForestSelect", p.Scene);
			Assert.Equal("Fern", p.Label("BirthCertificateName"));
			Assert.Contains("Magnolia", p.Label("BirthCertificateInfo"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G5_ALockedSpeciesStaysLockedWhenTheStoreDeclinesAndOpensOnlyWhenPaid()
	{
		using (Play p = new Play())
		{
			p.ToGrove().Lines("tap SelectPlot", "wait 120", "tap EucalyptusAnim", "wait 5");
			Assert.True(GameObject.Find("SeedShop") != null);
			Assert.Null(GameObject.Find("BuyUnlockJacaranda")); // its row is hidden
			// Without a simulated payment, the purchase fails with PaymentDeclined and no unlock
			// key is written.
			p.Lines("tap BuyUnlockEucalyptus", "wait 5");
			Assert.Contains(p.Log, l => l.Contains("OnPurchaseFailed") && l.Contains("PaymentDeclined"));
			Assert.False(CryptoPlayerPrefs.HasKey("EucalyptusUnlocked"));
			p.Lines("tap SeedShopClose", "tap EucalyptusAnim");
			Assert.NotEqual(TreeType.Eucalyptus, Pd.GetTreeType());
			// TestPay completes the purchase as if it were paid. The unlock then lands in
			// CryptoPlayerPrefs and the seed shop closes.
			Assert.Equal(PurchaseProcessingResult.Complete, UnityPurchasing.TestPay("unlockeucalyptus"));
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("EucalyptusUnlocked"));
			Assert.Null(GameObject.Find("SeedShop"));
			// Opening the shop from another locked species shows Eucalyptus as owned, with its buy
			// button's collider turned off.
			p.Lines("tap JacarandaAnim", "wait 5");
			Assert.Equal("buttonOwned", p.Label("EucalyptusPrice"));
			Assert.False(GameObject.Find("BuyUnlockEucalyptus").GetComponent<BoxCollider>().enabled);
			p.Lines("tap SeedShopClose", "tap EucalyptusAnim", "wait 5");
			Assert.Equal(TreeType.Eucalyptus, Pd.GetTreeType());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G6_G7_VisitingAGroveTreeShowsItAndRenamingCosts500AndIsSaved()
	{
		using (Play p = Grove(1, true))
		{
			int coins = Pd.GetCoins();
			// The VISIT button is hit by its screen pixel, so this depends on the first tree
			// keeping that UI position.
			p.Lines("mouse down 160 485", "wait 2", "mouse up 160 485", "wait 5"); // the first tree's VISIT, UI pixel (-200, -155)
			Assert.Equal("Sprout", p.Label("groveTreeName"));
			// The birthdate label is built from the local clock, so only the current year prefix
			// is checked.
			Assert.StartsWith("Birthdate: " + DateTime.Now.Year + "-", p.Label("groveTreeDob"));
			p.Lines("tap RenameButton", "tap RenameYes", "type groveTreeName Oakley", "tap CloseTreeMenu");
			Assert.Equal(coins - 500, Pd.GetCoins());
			// The rename is saved to the tree's XML entry, not just to the label.
			Assert.Equal("Oakley", SavedTree(1).Attributes["name"].Value);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G7_G8_WithTooFewCoinsRenamingAndRedressingOpenTheCoinShopAndChargeNothing()
	{
		using (Play p = Grove())
		{
			// Without debug coins the first rename still goes through, as the saved "Ash"
			// confirms. It leaves 1 to 499 coins, so a second 500-coin action cannot be paid.
			p.Lines("tap TREE0/0", "tap RenameButton", "tap RenameYes", "type groveTreeName Ash");
			int coins = Pd.GetCoins();
			Assert.InRange(coins, 1, 499);
			p.Lines("tap RenameButton", "tap RenameYes");
			Assert.True(GameObject.Find("IAPMenu") != null);
			// Redressing also costs at least 500, so it opens the coin shop instead of the vanity
			// shop, and the balance stays unchanged.
			p.Lines("tap CoinsClose", "tap RenameNo", "tap RedressButton", "tap RedressYes");
			Assert.True(GameObject.Find("IAPMenu") != null);
			Assert.Null(GameObject.Find("VanityShop"));
			Assert.Equal(coins, Pd.GetCoins());
			p.Lines("tap CoinsClose", "tap RedressNo", "tap CloseTreeMenu");
			Assert.Equal("Ash", SavedTree(1).Attributes["name"].Value);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G8_RedressingAGroveTreeCosts500PlusTheItemAndSavesWhatItWears()
	{
		using (Play p = Grove(1, true))
		{
			int coins = Pd.GetCoins();
			p.Lines("tap TREE0/0", "tap RedressButton", "tap RedressYes", "wait 10", "tap Bodywear", "wait 5");
			Assert.Equal("vanityCatShirts", p.Label("ShopTitle"));
			p.Lines("tap backButtonMain", "wait 5");
			Assert.Equal("room_sycamoreSunroom_shop", p.Label("ShopTitle"));
			// The Tuxedo's buy button only shows its locked price of 1500 and is not bought.
			p.Lines("tap Bodywear", "wait 5", "tap 103Tuxedo/BuyButton");
			Assert.Equal(":C 1500", p.Label("lockedItemBtnLabel"));
			// The Hoodie opens its colour table ("105Hoodie") and the locked-price label is gone.
			// Backing out removes that table again.
			p.Lines("tap 104Hoodie/BuyButton", "wait 5");
			Assert.Null(p.Label("lockedItemBtnLabel"));
			Assert.True(GameObject.Find("105Hoodie") != null); // the colour table
			p.Lines("tap backButtonColors", "wait 5");
			Assert.Null(GameObject.Find("105Hoodie"));
			p.Lines("tap 102Sweater/BuyButton", "tap selectedItem", "wait 5", "tap VanityDone", "tap ConfirmYes");
			// The total is 500 for the redress plus 300 for the Sweater. Its item id "102" is what
			// the save keeps as bodywearID.
			Assert.Equal(coins - 500 - 300, Pd.GetCoins());
			Assert.Equal("102", SavedTree(1).Attributes["bodywearID"].Value);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G9_F2_BringingAnOldTreeBackMakesItTheTreelingInTheRoom()
	{
		using (Play p = Grove())
		{
			// Bringing the first grove tree back reloads CoreGame with it as the current tree, at
			// Treeling phase and level 2. Its grove entry is marked inactive.
			p.Lines("tap TREE0/0", "tap BringBackButton", "wait 300");
			Assert.Equal("CoreGame", p.Scene);
			Assert.Equal("Sprout", Pd.GetName());
			Assert.Equal(TreePhase.Treeling, Pd.GetTreePhase());
			Assert.Equal(2, Pd.GetLevel());
			Assert.Equal("False", SavedTree(1).Attributes["active"].Value);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G10_BuyingASproutlingTakesItsPriceAndALockedOneShowsTheLockPopup()
	{
		using (Play p = Grove(1, true))
		{
			int coins = Pd.GetCoins();
			p.Lines("tap sproutShopBtn", "wait 5", "tap SproutCoins/BuyButton", "wait 5");
			Assert.Equal(coins - 500, Pd.GetCoins());
			// The bought sproutling is stored as index 4 and its row shows the selected state.
			Assert.Equal(4, Pd.currentSproutling);
			Assert.Contains("label Price: buttonSelected", p.Show());
			// The locked Super sproutling shows the popup at full alpha and charges nothing.
			p.Lines("tap SproutSuper/BuyButton", "wait 30");
			Assert.Equal(coins - 500, Pd.GetCoins());
			Assert.Equal(1f, GameObject.Find("Popup").GetComponent<UIPanel>().alpha);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G10_WithTooFewCoinsTheNoCoinsPopupOpensTheGroveCoinPurchase()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			// A fresh player reaches the grove with 31 coins and no planted tree. The SproutCoins
			// tap leaves those 31 coins in place.
			p.Lines("tap HowToPlayPopup/CloseButton", "wait 90", "tap GroveButton", "wait 400", "tap sproutShopBtn", "wait 5", "tap SproutCoins/BuyButton", "wait 5");
			Assert.Equal(31, Pd.GetCoins());
			p.Lines("tap SproutTokens/BuyButton", "wait 30");
			Assert.Equal("popUp_notEnoughCoins_title", p.Label("title"));
			// The popup's second button opens the grove's coin purchase menu.
			p.Lines("tap Popup/button2", "wait 10");
			Assert.True(GameObject.Find("TheGrove").GetComponent<GroveController>().IAPMenu.activeSelf);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G11_TheSproutlingGiftPaysOnlyOnceItsTimerHasRunOut()
	{
		// No using block here: Relaunch replaces p, and the using block below disposes the
		// relaunched session.
		Play p = Grove(1, true);
		p.Lines("tap sproutShopBtn", "wait 5", "tap SproutCoins/BuyButton", "tap SproutShopClose", "wait 60");
		// the grove started again 2 h into its 10: a tap before the gift is due does nothing, the timer keeps its start
		string start = DateTime.Now.AddHours(-2).ToString();
		// Written before the relaunch, so the new launch reads a start time only 2 hours old.
		CryptoPlayerPrefs.SetString("SproutlingTime", start);
		using (p = Relaunch(p, 0))
		{
			int coins = Pd.GetCoins();
			p.Lines("tap Sproutling", "wait 5");
			Assert.Equal(coins, Pd.GetCoins());
			// The early tap leaves the stored start time exactly as it was written.
			Assert.Equal(start, CryptoPlayerPrefs.GetString("SproutlingTime"));
			// its 10 hours have passed: the start time as the game stores it, then the grove again
			CryptoPlayerPrefs.SetString("SproutlingTime", DateTime.Now.AddHours(-10).AddMinutes(-1).ToString());
			// Going to the room and back to the grove makes it read the start time that has just
			// been moved 10 h 1 min back.
			p.Lines("tap playBtn", "wait 200", "tap GroveButton", "wait 400");
			Assert.True(GameObject.Find("Sproutling").GetComponent<BoxCollider>().enabled);
			coins = Pd.GetCoins();
			p.Lines("tap Sproutling", "wait 5");
			// Once the timer has run out, a tap pays 50 coins and disables the tap collider again.
			Assert.Equal(coins + 50, Pd.GetCoins());
			Assert.False(GameObject.Find("Sproutling").GetComponent<BoxCollider>().enabled);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// The sproutling's start time stored under another device culture: the grove starts again and its countdown runs.
	[Fact]
	public void G11_ASproutlingTimeSavedUnderAnotherCultureStillCountsDown()
	{
		// No grove tree is planted, so the grove holds only the sproutling bought next.
		Play p = Grove(0);
		p.Lines("tap sproutShopBtn", "wait 5", "tap SproutCoins/BuyButton", "tap SproutShopClose", "wait 60");
		// The other culture is de-DE unless the host already runs de-DE, in which case it is
		// en-US. Either way the stored text is written in a culture the host is not using.
		CultureInfo other = new CultureInfo(CultureInfo.CurrentCulture.Name == "de-DE" ? "en-US" : "de-DE");
		// the 20th, so day and month can't swap into a valid date
		string saved = new DateTime(DateTime.Now.Year, 1, 20, 18, 0, 0).ToString(other);
		// The callback stores the value as part of the relaunch, before the new launch reads it.
		using (p = p.Relaunch(() => CryptoPlayerPrefs.SetString("SproutlingTime", saved)))
		{
			p.Lines("wait 5");
			Assert.True(p.Exceptions == 0, p.Errors);
			// The check is that no exception is logged and that more than 9 hours remain on the
			// countdown.
			Assert.True(GameObject.Find("Sproutling").GetComponent<GroveSproutlingController>().timeRemaining.TotalHours > 9);
		}
	}

	// A second launch of the app on the same data, the last login stored as the game stores it, daysAgo days back.
	static Play Relaunch(Play first, int daysAgo)
	{
		// The date is written with the host culture's ToString. daysAgo 0 means the same day, 1
		// the day before (consecutive), and 3 a missed stretch.
		return first.Relaunch(() => CryptoPlayerPrefs.SetString("today", DateTime.Today.AddDays(-daysAgo).ToString()));
	}

	[Fact]
	public void G12_TheDailyRewardCountsConsecutiveDaysAndRestartsAfterAMissedDay()
	{
		// A first launch pays 30 coins and counts day 1.
		Play p = new Play().ToGrove();
		Assert.Equal(30, Pd.GetCoins());
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("dayslogged"));
		p = Relaunch(p, 0);
		Assert.Equal(30, Pd.GetCoins());
		// On a consecutive day, 60 coins are paid on top of the first 30 (30 + 60 = 90) and the
		// count becomes 2.
		p = Relaunch(p, 1);
		Assert.Equal(2, CryptoPlayerPrefs.GetInt("dayslogged"));
		Assert.Equal(90, Pd.GetCoins());
		Assert.Equal(60, CryptoPlayerPrefs.GetInt("CoinValue"));
		p = Relaunch(p, 1);
		Assert.Equal(3, CryptoPlayerPrefs.GetInt("dayslogged"));
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("CoinValue"));
		// After the gap the streak restarts at day 1 with a coin value of 30.
		p = Relaunch(p, 3);
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("dayslogged"));
		Assert.Equal(30, CryptoPlayerPrefs.GetInt("CoinValue"));
		Assert.True(p.Exceptions == 0, p.Errors);
		// Disposed by hand, because p is replaced several times and a using variable cannot be
		// reassigned.
		p.Dispose();
	}

	[Fact]
	public void G12_TheFifthDayGivesTheGoldAwardAndTheSixthStartsOver()
	{
		Play p = new Play().ToGrove();
		// Four relaunches, each one day after the last, bring the count from 1 to 5.
		for (int day = 2; day <= 5; day++) p = Relaunch(p, 1);
		Assert.Equal(5, CryptoPlayerPrefs.GetInt("dayslogged"));
		Assert.Equal(0, CryptoPlayerPrefs.GetInt("CoinValue"));
		// The day after day 5 wraps back to day 1 with 30 coins.
		p = Relaunch(p, 1);
		Assert.Equal(1, CryptoPlayerPrefs.GetInt("dayslogged"));
		Assert.Equal(30, CryptoPlayerPrefs.GetInt("CoinValue"));
		Assert.True(p.Exceptions == 0, p.Errors);
		p.Dispose();
	}

	[Fact]
	public void G13_TreeNewsPays250OncePerDayAndNothingOffline()
	{
		using (Play p = Grove())
		{
			int coins = Pd.GetCoins();
			// Without a web root set, the news tap pays nothing.
			p.Lines("tap MOTD", "wait 5");
			Assert.Equal(coins, Pd.GetCoins());
		}
		try
		{
			// The variable is set before the session starts so its boot sees it. The finally block
			// clears it again, so later tests run without it.
			Environment.SetEnvironmentVariable("GAME_WEB_ROOT", Play.WebRoot("web.gamehost.example"));
			using (Play p = Grove())
			{
				int coins = Pd.GetCoins();
				p.Lines("tap MOTD", "wait 5");
				Assert.Equal(coins + 250, Pd.GetCoins());
				Assert.True(GameObject.Find("m_motdBorder") != null);
				// A second tap on the same day pays nothing more, and DailyCollected records the
				// payout.
				p.Lines("tap NewsClose", "tap MOTD", "wait 5");
				Assert.Equal(coins + 250, Pd.GetCoins());
				Assert.Equal(1, CryptoPlayerPrefs.GetInt("DailyCollected"));
				Assert.True(p.Exceptions == 0, p.Errors);
			}
		}
		finally { Environment.SetEnvironmentVariable("GAME_WEB_ROOT", null); }
	}

	[Fact]
	public void G14_CoinsAndTheGamePassAreDeclinedUnpaidAndGrantedOnlyWhenPaid()
	{
		using (Play p = Grove())
		{
			int coins = Pd.GetCoins();
			p.Lines("tap CoinsButton", "tap Buy2500", "tap BuyGamePass", "tap RestorePurchases", "tap CoinsClose");
			// Only two of the four taps produce a failed-purchase log line. The balance stays
			// unchanged until TestPay completes a coin pack.
			Assert.Equal(2, p.Log.Count(l => l.Contains("OnPurchaseFailed")));
			Assert.Equal(coins, Pd.GetCoins());
			UnityPurchasing.TestPay("coins2500");
			Assert.Equal(coins + 2500, Pd.GetCoins());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G15_TheGroveAchievementsMenuListsThePlantingReward()
	{
		using (Play p = Grove())
		{
			p.Lines("tap achievementBtn", "wait 30");
			Assert.Contains("grove_plant1stTree", p.Show());
			int coins = Pd.GetCoins();
			// Claiming the unlocked planting achievement pays 20 coins.
			p.Lines("tap unlockedScrollview/Grid/AchievementItem(Clone)/button", "wait 10");
			Assert.Equal(coins + 20, Pd.GetCoins());
			p.Lines("tap lockedBtn", "tap subcatScrollview/Food", "wait 10");
			// The locked Food category shows progress 0 of 1.
			Assert.Equal("0/1", p.Label("progressLabel"));
			p.Lines("tap completeBtn", "wait 10", "tap AchievementsClose", "wait 30");
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G16_AGroveTreePhotoIsWrittenCaptionedAndOfferedForSharing()
	{
		// The grove is relaunched on the same day, so its session starts from the splash screen.
		using (Play p = Relaunch(Grove(), 0)) // the grove straight from the splash
		{
			p.Lines("tap TREE0/0", "tap PhotoButton", "wait 600");
			Assert.Equal(1f, GameObject.Find("SharePhotoPopup").GetComponent<UIPanel>().alpha);
			p.Lines("tap EditButton", "tap RandomCaption", "tap SaveEdit", "wait 600");
			string caption = p.Label("customCaption");
			Assert.StartsWith("popUp_planting_dedicatePreset", caption);
			// The random caption is copied into the photo props' title, which is what the saved
			// photo carries.
			Assert.Equal(caption, GameObject.Find("TheGrove").GetComponent<GroveController>().photoProps.GetComponent<SharePhotoPropsController>().customTitle.text);
			p.Lines("tap EditButton", "tap EditBack");
			Assert.Null(GameObject.Find("secondPhotoMenu"));
			p.Lines("tap ShareButton");
			// Single() also checks that exactly one PNG was written to the "Tree Story" folder.
			string png = Directory.GetFiles(Path.Combine(p.DataPath, "Tree Story"), "*.png").Single();
			// The first four bytes must be the PNG file signature.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4).ToArray());
			Assert.Contains(p.Log, l => l.Contains("ts_ShareImage(" + png));
			p.Lines("tap SharePhotoPopup/CloseButton", "wait 5");
			Assert.Equal(0f, GameObject.Find("SharePhotoPopup").GetComponent<UIPanel>().alpha);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G17_SettingsMuteTheAudioSwitchVibrationAndCycleTheLanguage()
	{
		using (Play p = Grove())
		{
			p.Lines("tap SettingsButton", "wait 1", "tap MuteToggle", "tap VibrationToggle", "tap SettingsMenuButton", "wait 5");
			Assert.Equal(0f, AudioListener.volume);
			Assert.False(Pd.isVibrationOn);
			p.Lines("tap LanguageNext");
			// LanguageNext from the starting language gives Spanish. Two Prev taps go back past
			// the start to Portuguese.
			Assert.Equal("Spanish", CryptoPlayerPrefs.GetString("Language"));
			p.Lines("tap LanguagePrev", "tap LanguagePrev");
			Assert.Equal("Portuguese", CryptoPlayerPrefs.GetString("Language"));
			p.Lines("tap SettingsClose");
			Assert.Null(GameObject.Find("SettingMenu"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void G18_TheNetworkMenuSignsInFirstThenOpens()
	{
		using (Play p = Grove())
		{
			p.Lines("tap SettingsButton", "tap NetworkButton");
			// The first tap only logs that a sign-in is needed; the second tap opens the menu.
			Assert.Contains("need to log in first before showing z3 menu", p.Log);
			p.Lines("tap NetworkButton");
			Assert.Contains("showing z3 menu", p.Log);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void F1_TheBirthCertificatePlantsTheSeedlingInTheRoom()
	{
		using (Play p = new Play())
		{
			// The first ten steps of the new-player script end on the birth certificate, before
			// the seedling is planted.
			p.Lines(Play.NewPlayerToRoom.Take(10).ToArray()).Lines("wait 120");
			Assert.Equal("Sprout", p.Label("BirthCertificateName"));
			p.Lines("tap BirthCertificateNext", "wait 300");
			Assert.Equal("CoreGame", p.Scene);
			Assert.Equal("False", CryptoPlayerPrefs.GetString("SeedPlanting"));
			Assert.Equal(TreePhase.Seedling, Pd.GetTreePhase());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void F3_TheForestCampaignsComeFromTheRemoteConfig()
	{
		// A unique temp file keeps parallel runs from sharing one config. Campaign 1 carries the
		// COMMUNITYEVENT prefix, and campaign 2 has valid "0".
		string cfg = Path.Combine(Path.GetTempPath(), "game-rc-" + Guid.NewGuid().ToString("N") + ".json");
		File.WriteAllText(cfg, "{\"forests.campaign.0\": {\"valid\": \"1\", \"id\": \"7\", \"forestname\": \"Amazon Regrowth\", \"location\": \"Brazil\", \"forestdesc\": \"Replant\", \"progress\": \"45\"},"
			+ "\"forests.campaign.1\": {\"valid\": \"1\", \"id\": \"8\", \"forestname\": \"COMMUNITYEVENTCity Park\", \"location\": \"Lisbon\", \"progress\": \"80\"},"
			+ "\"forests.campaign.2\": {\"valid\": \"0\", \"id\": \"9\", \"forestname\": \"Closed\"}}");
		try
		{
			// Set before the session starts so the remote config is read at boot, and cleared in
			// finally.
			Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", cfg);
			using (Play p = new Play())
			{
				p.Lines(Play.NewPlayerToRoom.Take(10).ToArray()).Lines("wait 120", "tap ForestListButton", "wait 30");
				// List items are named with a numeric prefix before the forest name. The item with
				// valid "0" is not listed.
				Assert.NotNull(GameObject.Find("51Amazon Regrowth"));
				// The COMMUNITYEVENT prefix is dropped from the shown name and turns on the item's
				// community-event marker.
				Assert.True(GameObject.Find("50City Park").GetComponent<ForestItemObj>().commEventObj.activeSelf);
				Assert.Null(GameObject.Find("52Closed"));
				p.Lines("tap \"51Amazon Regrowth\"");
				Assert.Equal("Brazil", p.Label("infoLocation"));
				// A progress of "45" becomes a meter value of 0.45, checked to 3 decimals.
				Assert.Equal(0.45f, GameObject.Find("infoMeter").GetComponent<UISlider>().value, 3);
				p.Lines("tap ForestInfoClose", "wait 60");
				Assert.Null(p.Label("infoLocation"));
				// The map route reaches the same info panel: the bar arrow, then the campaign pin,
				// then the City Park entry.
				p.Lines("tap map_BarArrow", "tap CampaignPin", "tap \"50City Park\"");
				Assert.Equal("Lisbon", p.Label("infoLocation"));
				Assert.True(GameObject.Find("map_BackBlocker") != null);
				Assert.Null(GameObject.Find("BirdMessageNext"));
				p.Lines("tap BirdButton");
				Assert.True(GameObject.Find("birdMessage") != null);
				p.Lines("tap BirdMessageNext");
				Assert.Null(GameObject.Find("BirdMessageNext"));
				Assert.True(p.Exceptions == 0, p.Errors);
			}
		}
		finally { Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null); }
	}
}
