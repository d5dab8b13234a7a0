// Jobs the outside services drive (S1-S3): in-app message actions, pushes and promos, from the host's boot.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	static PlayerDataController Data { get { return UnityEngine.Object.FindObjectOfType<PlayerDataController>(); } }
	static Z3PromoManager Promos { get { return UnityEngine.Object.FindObjectOfType<Z3PromoManager>(); } }
	static RoomController Room { get { return UnityEngine.Object.FindObjectOfType<RoomController>(); } }
	static KitchenShopController Kitchen { get { return Room.shopKitchen.GetComponent<KitchenShopController>(); } }
	static bool Has(List<ItemData> items, string name) { return items.Any(i => i.itemName == name); }
	// the catalogue's item with that id (the scene's inspector lists)
	static string Named(List<InventoryItemBase> shop, int id) { return shop.First(i => i.itemID == id).itemName; }
	static int Coins(Play p) { return int.Parse(p.Label("CoinLabel")); }
	static void OnToRoom(Play p) { p.Lines(Play.NewPlayerToRoom.Skip(3).ToArray()); } // from the grove (after ToGrove's lines)

	[Fact]
	public void InAppMessageActionsGrantCoinsAndItemsAndFollowGoCommands()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			int coins = Coins(p);
			// Three actions run in one batch: a JSON object with coins and a title, a JSON object
			// with a food id, and plain text that is not JSON, which must not raise (the exception
			// count is checked at the end).
			p.Lines("remote action {\"coins\":\"250\",\"title\":\"Gift!\"}", "remote action {\"food\":\"300\"}", "remote action hello there");
			Assert.Equal(coins + 250, Coins(p));
			// Food id 300 is looked up in the kitchen's vegetables list, so the granted item is
			// matched by that entry's name, not by id.
			Assert.True(Has(Data.foods, Named(Kitchen.vegetables, 300)));
			// The how-to popup is closed and frames pass so that the reward popup queued by the
			// coins action can show.
			p.Lines("tap HowToPlayPopup/CloseButton", "wait 90");
			// The short description reads as the amount, then the coin localisation key, e.g. "250
			// coinShop_coins" for a grant of 250.
			Assert.Equal("250 coinShop_coins", p.Label("shortdesc"));
			Assert.Equal("Gift!", GameObject.Find("IAMRewardPopup").GetComponent<IAMRewardPopupController>().title.text);
			// The room controller is held before the go commands so the menu check compares
			// against this same controller, and the later scene change cannot swap it.
			RoomController r = Room;
			p.Lines("remote action go_shopkitchen", "wait 120");
			Assert.Same(r.shopKitchen, r.GetCurrentMenu());
			p.Lines("remote action go_grove", "wait 300");
			Assert.Equal("MyGrove", p.Scene);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void EachRewardKeyGrantsTheItemWithThatIdFromItsOwnShopList()
	{
		using (Play p = new Play())
		{
			// A sproutling reward is granted while still in the grove, and the url key in the same
			// object is opened, which the log records.
			p.ToGrove().Lines("remote action {\"sproutling\":\"1\",\"url\":\"http://promo.example/p\"}");
			Assert.True(Has(Data.sproutlings, Named(Data.shopSproutlings.sproutlings, 1)));
			Assert.Contains("Application.OpenURL: http://promo.example/p", p.Log);
			OnToRoom(p);
			// Each string becomes a one-key JSON object once wrapped, e.g. "food\":\"300" gives
			// {"food":"300"}.
			foreach (string a in new[] { "food\":\"300", "potion\":\"1", "wateringcan\":\"1", "shears\":\"1", "plush\":\"1", "timeboosts\":\"2", "vanityitem\":\"501" })
				p.Lines("remote action {\"" + a + "\"}");
			PlayerDataController d = Data;
			BathShopController bath = Room.shopBathroom.GetComponent<BathShopController>();
			// Each key draws from its own shop list: food from the kitchen's vegetables, potion
			// from the lab, watering can and shears from the bathroom's spouts and clippers, plush
			// from the game room's balls.
			Assert.True(Has(d.foods, Named(Kitchen.vegetables, 300)) && Has(d.potions, Named(Room.shopLab.GetComponent<PotionShopController>().potions, 1)));
			Assert.True(Has(d.waterSpouts, Named(bath.waterSpouts, 1)) && Has(d.clippers, Named(bath.clippers, 1)));
			Assert.True(Has(d.balls, Named(Room.shopGameRoom.GetComponent<BallShopController>().balls, 1)));
			// Time boosts are counted rather than held as an item, so the grant of 2 shows only in
			// the count label.
			Assert.Equal("2", p.Label("timeBoostsCountLabel"));
			Assert.True(Has(d.clothes, Room.vanityShop.backwear.First(i => i.itemID == 501).itemName));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void ARewardWithAnUnknownIdOrAValueThatIsNoNumberGrantsNothing()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			int coins = Coins(p), foods = Data.foods.Count;
			// Covers a coin value that is no number, a food id absent from the shop, and an
			// unknown go target in both JSON and plain form; the scene must stay CoreGame.
			p.Lines("remote action {\"coins\":\"lots\"}", "remote action {\"food\":\"99\"}", "remote action {\"go\":\"nowhere\"}", "remote action go_nowhere");
			Assert.Equal(coins, Coins(p));
			Assert.Equal(foods, Data.foods.Count);
			Assert.Equal("CoreGame", p.Scene);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void AnOpenedPushGrantsItsRewardsInTheGroveAndRoomAndAReceivedOneGivesDebugCoinsAtOnce()
	{
		using (Play p = new Play())
		{
			// The push is opened before the game starts, so its rewards must be applied after the
			// boot, on arrival in the grove.
			p.Lines("remote open {\"coins\":\"100\",\"timeboosts\":\"3\",\"food\":\"200\",\"sproutling\":\"2\"}").ToGrove();
			// The expected 130 is the coin total shown once the push's 100 coins are added.
			Assert.Equal("130", p.Label("coins"));
			Assert.Equal("100 coinShop_coins", p.Label("shortdesc"));
			Assert.True(Has(Data.sproutlings, Named(Data.shopSproutlings.sproutlings, 2)));
			OnToRoom(p);
			Assert.Equal("3", p.Label("timeBoostsCountLabel"));
			// Food id 200 comes from the fruits list, while 300 came from vegetables in the tests
			// above.
			Assert.True(Has(Data.foods, Named(Kitchen.fruits, 200)));
			int coins = Coins(p);
			p.Lines("remote push {\"debug_coins\":\"40\",\"coins\":\"500\"}");
			// A received push credits only debug_coins at once; its coins key of 500 adds nothing.
			Assert.Equal(coins + 40, Coins(p));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// A web root with the game's bundles and, when online, the ping page the promo manager requests.
	static void InGrove(bool online, Action<Play> body)
	{
		// The previous web root is kept so the finally block can restore it for later tests.
		string old = Environment.GetEnvironmentVariable("GAME_WEB_ROOT");
		// Only the online root serves the ping page; offline the promo manager's request fails and
		// no promo appears.
		string root = online ? Play.WebRoot("ping.example") : Play.WebRoot();
		Environment.SetEnvironmentVariable("GAME_WEB_ROOT", root);
		try { using (Play p = new Play()) { p.ToGrove(); body(p); Assert.True(p.Exceptions == 0, p.Errors); } }
		finally { Environment.SetEnvironmentVariable("GAME_WEB_ROOT", old); }
	}

	/// <summary>
	/// AddInventory takes an image, a weight, a duration and a link; the duration test below gives
	/// its promo a duration of 1.
	/// </summary>
	static readonly string[] TwoPromos = { "press Z3PromoManager.AddInventory http://promo.example/a.png 1 0 http://promo.example/a",
		"press Z3PromoManager.AddInventory http://promo.example/b.png 3 2 http://promo.example/b", "press Z3PromoManager.ShowPromo Z3Connector", "wait 10" };

	[Fact]
	public void APromoShowsAfterTheOnlinePingAndNoneShowsOffline()
	{
		InGrove(true, p =>
		{
			p.Lines(TwoPromos);
			Assert.Equal("promo", p.Label("PromoLabel"));
			Assert.True(Promos.m_collisionBlocker.activeSelf);
		});
		InGrove(false, p =>
		{
			p.Lines(TwoPromos);
			Assert.Null(p.Label("PromoLabel"));
			Assert.False(Promos.m_collisionBlocker.activeSelf);
		});
	}

	[Fact]
	public void APromoWithADurationClosesWhenItRunsOut()
	{
		InGrove(true, p =>
		{
			// Duration 1, where the other tests pass 0.
			p.Lines("press Z3PromoManager.AddInventory promo.png 1 1 http://example.org/", "press Z3PromoManager.ShowPromo Z3Connector", "wait 10");
			Assert.Equal("promo", p.Label("PromoLabel"));
			// This wait must outlast the duration of 1 set above for the promo to close.
			p.Lines("wait 180");
			Assert.Null(p.Label("PromoLabel"));
			Assert.False(Promos.m_collisionBlocker.activeSelf);
		});
	}

	[Fact]
	public void ThePromoIsPickedByWeightAndNoneWhenAllWeightsAreZero()
	{
		InGrove(true, p =>
		{
			// The chosen promo's link is kept in a non-public field, so it is read by reflection;
			// here each link equals the promo's name.
			FieldInfo url = typeof(Z3PromoManager).GetField("m_currentURL", BindingFlags.Instance | BindingFlags.NonPublic);
			p.Lines("press Z3PromoManager.AddInventory a 1 0 a", "press Z3PromoManager.AddInventory z 0 0 z", "press Z3PromoManager.AddInventory b 3 0 b");
			Dictionary<string, int> picks = new Dictionary<string, int> { { "a", 0 }, { "z", 0 }, { "b", 0 } };
			// Weights 1, 0 and 3 give "a" an expected share of 1/4, i.e. 20 of 80 picks; the range
			// 8 to 32 allows for chance.
			for (int i = 0; i < 80; i++)
			{
				p.Lines("press Z3PromoManager.ShowPromo Z3Connector", "wait 1");
				picks[(string)url.GetValue(Promos)]++;
			}
			Assert.Equal(0, picks["z"]);
			Assert.InRange(picks["a"], 8, 32);
			Assert.Equal("promo", p.Label("PromoLabel"));
			// With the inventory cleared and only the zero-weight promo added, nothing can be
			// picked, so no promo shows even after 70 frames.
			p.Lines("press Z3PromoManager.ClearInventory", "press Z3PromoManager.AddInventory z 0 0 z", "press Z3PromoManager.ShowPromo Z3Connector", "wait 70");
			Assert.Null(p.Label("PromoLabel"));
			Assert.False(Promos.m_collisionBlocker.activeSelf);
		});
	}
}
