/*
 * Runs the game from a fresh start and from a reused data folder. The first test passes the
 * splash, the grove and the room in order. The second plays to the room once, keeps that run's
 * data folder and coin count, then starts again with that folder and checks that the saved tree,
 * name and coins come back.
 */
using System.Linq;
using Xunit;

public class StartTests
{
	[Fact]
	public void ANewPlayerGoesFromTheSplashThroughTheGroveToTheRoom()
	{
		using (Play p = new Play())
		{
			p.ToGrove();
			Assert.Equal("MyGrove", p.Scene);
			p.Lines(Play.NewPlayerToRoom.Skip(3).ToArray());
			Assert.Equal("CoreGame", p.Scene);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void StartingAgainWithTheSameDataFolderGoesOnWithTheSavedTree()
	{
		// Both values outlive the first run and feed the second.
		string data, coins;
		using (Play p = new Play())
		{
			p.ToRoom();
			data = p.DataPath;
			coins = p.Label("CoinLabel");
		}
		// Passing the saved folder makes this run load the first run's data.
		using (Play p = new Play(data))
		{
			p.ToGrove();
			Assert.Equal("MyGrove", p.Scene);
			Assert.Equal("Sprout", UnityEngine.Object.FindObjectOfType<PlayerDataController>().GetName());
			Assert.Equal("False", CryptoPlayerPrefs.GetString("SeedPlanting"));
			p.Lines("tap playBtn", "wait 300");
			Assert.Equal("CoreGame", p.Scene);
			// Only a lower bound is checked, so coins gained between runs do not fail the test.
			Assert.True(int.Parse(p.Label("CoinLabel")) >= int.Parse(coins));
			Assert.Equal("LV.1", p.Label("level"));
			p.Lines("tap TreeInfoButton", "wait 60");
			Assert.Equal("Sprout", p.Label("treeName"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}
}
