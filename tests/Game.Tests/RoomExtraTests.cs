// Room jobs: back from a minigame (C1), the popup's buttons after the ad potion and the message after other popups (C12), the closet (C15), the tree-planted messages (C22), browsing the forest (C24), from the program's start.
using System.Linq;
using System.Reflection;
using System.Xml;
using UnityEngine;
using Xunit;

public class RoomExtraTests
{
	static PlayerDataController Pd { get { return UnityEngine.Object.FindObjectOfType<PlayerDataController>(); } }

	static Play Room()
	{
		Play p = new Play();
		p.ToRoom();
		p.Lines("tap HowToPlayPopup/CloseButton", "wait 90");
		return p;
	}

	// The current tree saved into the forest from the room, a new seed named in the grove, back in the room.
	static void PlantAndReplant(Play p, string name)
	{
		p.Lines("tap SaveTreeButton", "wait 300", "tap SelectPlot", "wait 120", "tap NextSeed", "wait 30",
			"tap SelectSeed", "wait 60", "type NameInput " + name, "tap PlantButton", "wait 120", "tap BirthCertificateNext", "wait 300");
	}

	static float Shown(string popup) { return GameObject.Find(popup).GetComponent<UIPanel>().alpha; }

	[Fact]
	public void C1_BackFromAMinigameTheTreeGetsTheLoveBonusAndTheCoinsWon()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("GameRoom")).Lines("press PlayerDataController.SetLoveLevel 0.5", "tap new_Joystick", "wait 30", "tap Colortap", "wait 30",
				"tap PlayButton", "wait 120", "mouse down 640 360", "wait 1", "mouse up 640 360", "wait 200");
			ColorTapController c = Object.FindObjectOfType<ColorTapController>();
			FieldInfo colour = typeof(TapColorChange).GetField("_currentColor", BindingFlags.Instance | BindingFlags.NonPublic);
			for (int i = 0; i < 4; i++)
			{
				TapColorChange odd = Object.FindObjectsOfType<TapColorChange>().Where(t => t.transform.parent != c.transform)
					.GroupBy(t => (int)colour.GetValue(t)).OrderBy(g => g.Count()).First().First();
				p.Lines("touch began " + Play.Px(odd.transform.position), "wait 1", "touch ended " + Play.Px(odd.transform.position), "wait 40");
			}
			p.Lines("wait 3200");
			int carried = CryptoPlayerPrefs.GetInt("Coins"), coins = Pd.GetCoins();
			float love = Pd.GetLoveLevel();
			Assert.True(carried > 0 && love < 0.6f, carried + " " + love);
			p.Lines("tap Results_QuitButton", "wait 300");
			Assert.Equal("CoreGame", p.Scene);
			Assert.Equal(coins + carried, Pd.GetCoins());
			Assert.Equal(0, CryptoPlayerPrefs.GetInt("Coins"));
			Assert.Equal(love + Pd.miniGameReward, Pd.GetLoveLevel(), 2);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// The ad potion's popup turns the popup's buttons off; once it is closed a locked minigame's pay button is back.
	[Fact]
	public void C12_AfterTheAdPotionPopupALockedMinigameCanStillBePaidFor()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("Lab")).Lines("tap new_PotionsShop", "wait 30", "tap ad_itemGO", "wait 30", "tap Popup/CloseButton", "wait 30",
				"tap CloseMenuButton", "wait 60").Lines(Play.Go("GameRoom"));
			int coins = Pd.GetCoins();
			p.Lines("tap new_Joystick", "wait 30", "tap Pipes/LockCover", "tap Popup/button2", "wait 30");
			Assert.Equal(0, CryptoPlayerPrefs.GetInt("PipesLevelLock"));
			Assert.Equal(coins - 500, Pd.GetCoins());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// The closet's locked message after the ad potion's popup shows its text; after a locked minigame's popup its second button buys nothing.
	[Fact]
	public void C12_TheLockedClosetMessageAfterOtherPopupsShowsItsTextAndRepeatsNoOldAction()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("Lab")).Lines("tap new_PotionsShop", "wait 30", "tap ad_itemGO", "wait 30", "tap Popup/CloseButton", "wait 30",
				"tap CloseMenuButton", "wait 60").Lines(Play.Go("Bedroom")).Lines("tap new_ClothesShop", "wait 60");
			Assert.Equal("popUp_locked_clothes", p.Label("descriptionNoIcon"));
			p.Lines("tap Popup/CloseButton", "wait 60").Lines(Play.Go("GameRoom")).Lines("tap new_Joystick", "wait 30", "tap Pipes/LockCover",
				"tap Popup/CloseButton", "wait 30", "tap CloseMenuButton", "wait 60").Lines(Play.Go("Bedroom")).Lines("tap new_ClothesShop", "wait 60");
			int coins = Pd.GetCoins();
			p.Lines("tap Popup/button2", "wait 30");
			Assert.Equal(coins, Pd.GetCoins());
			Assert.NotEqual(0, CryptoPlayerPrefs.GetInt("PipesLevelLock"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// The seedling's closet stays locked; the wondergrow potion makes it a sapling, then the closet sells, wears, removes and returns clothes.
	[Fact]
	public void C15_TheClosetSellsWearsRemovesAndReturnsClothesAndTheSaveKeepsThem()
	{
		using (Play p = Room())
		{
			p.Lines(Play.Go("Bedroom")).Lines("tap new_ClothesShop", "wait 60");
			Assert.Equal("popUp_locked_clothes", HostSession.Find("Popup/descriptionNoIcon").GetComponent<UILabel>().text);
			p.Lines("tap Popup/CloseButton", "wait 60").Lines(Play.Go("Lab")).Lines("tap new_PotionsShop", "wait 30", "tap \"Grid/wondergrow/BuyMe\"", "wait 10", "tap CloseMenuButton", "wait 60",
				"mouse down 505 725", "wait 2", "mouse move 360 790", "wait 2", "mouse up 360 790", "wait 60", "tap UpgradePopup/CloseButton", "wait 90", "tap LevelPopup/CloseButton", "wait 300",
				"press RoomController.LoadRoomByName Bedroom", "wait 90", "tap new_ClothesShop", "wait 60", "tap Bodywear", "wait 5");
			Assert.Equal("vanityCatShirts", p.Label("ShopTitle"));
			int coins = Pd.GetCoins();
			p.Lines("tap 102Sweater/BuyButton", "tap selectedItem", "wait 5");
			Assert.Equal(coins - 300, Pd.GetCoins());
			Assert.Equal(102, Pd.bodyWearID);
			Assert.Contains(Pd.clothes, c => c.itemID == 102 && c.owned);
			Assert.Equal("buttonRemove", p.Label("UnequipperLabel"));
			p.Lines("tap 101Tshirt/BuyButton", "tap selectedItem", "wait 60");
			Assert.Equal(coins - 300, Pd.GetCoins());
			Assert.Equal("popUp_notEnoughCoins_title", HostSession.Find("Popup/title").GetComponent<UILabel>().text);
			p.Lines("tap Popup/CloseButton", "wait 60", "tap 102Sweater/BuyButton", "tap unequipper");
			Assert.Equal(-1, Pd.bodyWearID);
			Assert.Equal(1, Pd.GetQuantity(102, ItemTypes.Clothes));
			Assert.Equal("buttonWear", p.Label("UnequipperLabel"));
			p.Lines("tap unequipper");
			Assert.Equal(102, Pd.bodyWearID);
			Assert.Equal(0, Pd.GetQuantity(102, ItemTypes.Clothes));
			p.Lines("tap ReturnItems", "quit");
			XmlDocument x = Pd.GetSaveXml();
			Pd.RemoveTempSaveData();
			Assert.Equal("102", x.SelectSingleNode("player/profile/bodywearID").InnerText);
			Assert.Equal("1", x.SelectSingleNode("player/inventory/clothesitems[@id='102']").Attributes["quantity"].Value);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// Back in the room after planting the 1st, 2nd and 3rd tree its message fades in first; closing it shows what waits behind it.
	[Fact]
	public void C22_TheTreePlantedMessageShowsAtOneTwoAndThreeTrees()
	{
		using (Play p = Room())
		{
			for (int n = 1; n <= 3; n++)
			{
				PlantAndReplant(p, "Tree" + n);
				Assert.Equal(1f, Shown("TreePlantedMessage" + n));
				Assert.Equal(0f, Shown("TreePlantedMessage" + (n % 3 + 1)));
				p.Lines("tap TreePlantedMessage" + n + "/CloseButton", "wait 90");
				Assert.Equal(0f, Shown("TreePlantedMessage" + n));
				Assert.Equal(n < 3 ? 1 : 0, Pd.queuedPopups.Count);
				if (n < 3) p.Lines("tap AchievementPopup/CloseButton", "wait 90");
			}
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("ThreeTreeMsg"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// With two planted trees the forest menu steps through them both ways and wraps around.
	[Fact]
	public void C24_TheForestMenuStepsThroughThePlantedTreesBothWays()
	{
		using (Play p = Room())
		{
			PlantAndReplant(p, "Ash");
			PlantAndReplant(p, "Birch");
			p.Lines("tap forestButton1", "wait 30");
			MyForestController f = HostSession.Find("Forest Menu").GetComponent<MyForestController>();
			Assert.Equal("Sprout", f.treeName.text);
			p.Lines("tap rightArrow", "wait 30");
			Assert.Equal("Ash", f.treeName.text);
			p.Lines("tap rightArrow", "wait 30");
			Assert.Equal("Sprout", f.treeName.text);
			p.Lines("tap leftArrow", "wait 30");
			Assert.Equal("Ash", f.treeName.text);
			// a second press within the slide's 0.25 s is ignored
			p.Lines("tap leftArrow", "tap leftArrow", "wait 30");
			Assert.Equal("Sprout", f.treeName.text);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}
}
