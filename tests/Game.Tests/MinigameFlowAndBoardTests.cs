// Minigames: the common flow (ready-set-go, timer, boost, results, ad, quit) and the board games M1 colour tap, M2 seed link, M4 flow, M7 match tap and M10 swap, from the room.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MinigameFlowAndBoardTests
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static object Call(object o, string method, params object[] args)
	{
		return o.GetType().GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(o, args);
	}

	static void Tap(Play p, Component c) { p.Lines("mouse down " + Play.Px(c.transform.position), "wait 2", "mouse up " + Play.Px(c.transform.position), "wait 2"); }

	static void Drag(Play p, IEnumerable<Component> chain)
	{
		List<Component> l = chain.ToList();
		p.Lines("mouse down " + Play.Px(l[0].transform.position), "wait 2");
		foreach (Component c in l.Skip(1)) p.Lines("mouse move " + Play.Px(c.transform.position), "wait 2");
		p.Lines("mouse up " + Play.Px(l.Last().transform.position), "wait 2");
	}

	static int Score(Play p) { return int.Parse(p.Label("HUD_Score")); }

	[Fact]
	public void ColorTapClearsBoardsOfOneColourForCoinsAndTime()
	{
		using (Play p = Play.StartMinigame("Colortap"))
		{
			ColorTapController c = Object.FindObjectOfType<ColorTapController>();
			for (int boards = 0; boards < 2; )
			{
				List<TapColorChange> tiles = Object.FindObjectsOfType<TapColorChange>().Where(t => t.transform.parent != c.transform).ToList();
				TapColorChange odd = tiles.GroupBy(t => (int)Play.Field(t, "_currentColor")).OrderBy(g => g.Count()).First().First();
				int before = c.GetScore(); float time = c.GetTime();
				p.Lines("touch began " + Play.Px(odd.transform.position), "wait 1", "touch ended " + Play.Px(odd.transform.position), "wait 40");
				Assert.True(c.GetScore() >= before);
				if ((int)Play.Field(c, "_poolIndex") % 4 == 0 && c.GetTime() > time) boards++;
				if (boards == 0 && c.GetScore() > 1)
				{
					// a tile that already scored on this board scores no more
					int s = c.GetScore();
					p.Lines("touch began " + Play.Px(odd.transform.position), "wait 1", "touch ended " + Play.Px(odd.transform.position), "wait 40");
					if ((int)Play.Field(c, "_poolIndex") % 4 != 0) Assert.Equal(s, c.GetScore());
				}
			}
			int score = c.GetScore();
			Assert.True(score >= 2 && int.Parse(p.Label("HUD_Coins")) >= 4, p.Show());
			p.FinishMinigameAndQuit("Colortap", score);
		}
	}

	[Fact]
	public void SeedLinkClearsADraggedChainAndRefusesAnotherColour()
	{
		using (Play p = Play.StartMinigame("Connecttwo"))
		{
			ConnectTwoController c = Object.FindObjectOfType<ConnectTwoController>();
			var grid = (Grid<SeedlingConnector>)Play.Field(c, "_seedlingGrid");
			int score = 0;
			for (int i = 0; i < 2; i++)
			{
				HashSet<SeedlingConnector> match = (HashSet<SeedlingConnector>)Call(c, "FindMatch");
				List<SeedlingConnector> chain = new List<SeedlingConnector> { match.First() };
				while (chain.Count < match.Count)
					chain.Add(match.First(s => !chain.Contains(s) && Vector3.Distance(s.transform.position, chain.Last().transform.position) < 1f));
				Drag(p, chain.Take(2).Cast<Component>());
				score += 2;
				p.Lines("wait 120");
				Assert.Equal(score, Score(p));
				// the cleared seedlings come back full size once they have shrunk away
				foreach (SeedlingConnector s in grid.GetWhere(x => x != null))
					Assert.True((s.spriteTransform.localScale - s.BaseSpriteScale).magnitude < 0.01f, s.name + " scale " + s.spriteTransform.localScale);
			}
			// a neighbour of another colour is not linked: releasing a one-seedling chain clears nothing
			SeedlingConnector a = grid.Get(0, 0), b = grid.GetCardinalAdjacent(a).FirstOrDefault(x => x.Color != a.Color);
			if (b != null) { Drag(p, new Component[] { a, b }); p.Lines("wait 60"); Assert.Equal(score, Score(p)); }
			p.FinishMinigameAndQuit("Connecttwo", c.GetScore());
		}
	}

	[Fact]
	public void GrowFreeJoinsEachColourPairAndScoresTwiceTheCoins()
	{
		using (Play p = Play.StartMinigame("Flowfree"))
		{
			FlowfreeController c = Object.FindObjectOfType<FlowfreeController>();
			var grid = (Grid<FlowSlot>)Play.Field(c, "_grid");
			// the board lies wholly on the upright screen
			Rect screen = new Rect(0f, 0f, Screen.width, Screen.height);
			Assert.All(grid.GetWhere(s => true), s => Assert.True(screen.Contains(Camera.main.WorldToScreenPoint(s.GetComponent<Collider>().bounds.min))
				&& screen.Contains(Camera.main.WorldToScreenPoint(s.GetComponent<Collider>().bounds.max))));
			// a path may not cross a seedling of another colour
			Drag(p, new Component[] { grid.Get(0, 0), grid.Get(0, 1) });
			Assert.Equal(0, Score(p));
			for (int j = 0; j < 5; j++) Drag(p, Enumerable.Range(0, 5).Select(i => (Component)grid.Get(i, j)));
			p.Lines("wait 60");
			int coins = int.Parse(p.Label("HUD_Coins"));
			Assert.True(coins > 0);
			Assert.Equal(2 * coins, Score(p));
			// during the won board's outro a path closed again pays nothing more
			Drag(p, new Component[] { grid.Get(2, 0), grid.Get(3, 0), grid.Get(4, 0) });
			p.Lines("wait 30");
			Assert.Equal(coins, int.Parse(p.Label("HUD_Coins")));
			Assert.Equal(2 * coins, Score(p));
			p.FinishMinigameAndQuit("Flowfree", c.GetScore());
		}
	}

	[Fact]
	public void MatchABirdClearsGroupsOfThreeAndAWrongTapCostsThreeSeconds()
	{
		using (Play p = Play.StartMinigame("Matchtap"))
		{
			MatchTapController c = Object.FindObjectOfType<MatchTapController>();
			var grid = (Grid<SeedlingMatcher>)Play.Field(c, "_seedlingGrid");
			SeedlingMatcher lone = grid.GetWhere(s => ((HashSet<SeedlingMatcher>)Call(c, "GetAdjacentMatchSetOf", s)).Count < 3).First();
			float t = c.GetTime();
			Tap(p, lone);
			Assert.InRange(t - c.GetTime(), 2.9f, 3.5f);
			for (int i = 0; i < 2; i++)
			{
				p.Lines("wait 120");
				int before = Score(p);
				Tap(p, ((HashSet<SeedlingMatcher>)Call(c, "FindMatch")).First());
				p.Lines("wait 60");
				Assert.True(Score(p) >= before + 3, p.Show());
			}
			p.FinishMinigameAndQuit("Matchtap", c.GetScore());
		}
	}

	[Fact]
	public void SwapABeeClearsLinesMadeByASwapAndSwapsBackOtherwise()
	{
		using (Play p = Play.StartMinigame("Seedlingswap"))
		{
			SeedlingSwapController c = Object.FindObjectOfType<SeedlingSwapController>();
			var grid = (Grid<SeedlingSwapper>)Play.Field(c, "_seedlingGrid");
			// a swap that makes no line of three is undone
			SeedlingSwapper a = grid.Get(0, 0), b = grid.Get(1, 0);
			if (a.Color == b.Color || c.GetMatches(a).Count > 0) { a = grid.Get(0, 5); b = grid.Get(1, 5); }
			Drag(p, new Component[] { a, b });
			p.Lines("wait 90");
			Assert.Same(a, grid.Get(0, a == grid.Get(0, 0) ? 0 : 5));
			Assert.Equal(0, Score(p));
			for (int i = 0; i < 2; i++)
			{
				int before = Score(p);
				SwapMatch m = (SwapMatch)Call(c, "FindAnyFutureMatches");
				Drag(p, m.seedlings.Cast<Component>());
				p.Lines("wait 150");
				Assert.True(Score(p) >= before + 3, p.Show());
			}
			p.FinishMinigameAndQuit("Seedlingswap", c.GetScore());
		}
	}

	[Fact]
	public void TheTimeBoostAddsThirtyPercentOnceWhenTheTimeRunsOut()
	{
		using (Play p = Play.StartMinigame("Colortap", true))
		{
			ColorTapController c = Object.FindObjectOfType<ColorTapController>();
			Assert.InRange(c.GetTime(), 40f, 45f);
			p.Lines("wait 2700");
			Assert.Null(p.Label("Results_ScoreNumeral"));
			Assert.InRange(c.GetTime(), 10f, 13.5f);
			Assert.False(c.MinigameUIController.HUD_Timer.gameObject.activeSelf);
			Assert.True(c.MinigameUIController.HUD_ExtraTimer.gameObject.activeSelf);
			p.Lines("wait 900");
			Assert.NotNull(p.Label("Results_ScoreNumeral"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void TheResultsAdMultipliesTheCoinsByAWeightedDraw()
	{
		using (Play p = Play.StartMinigame("Connecttwo"))
		{
			ConnectTwoController c = Object.FindObjectOfType<ConnectTwoController>();
			for (int i = 0; i < 6; i++) { HashSet<SeedlingConnector> m = (HashSet<SeedlingConnector>)Call(c, "FindMatch"); Drag(p, m.Take(1).Concat(m.Skip(1).Where(s => Vector3.Distance(s.transform.position, m.First().transform.position) < 1f).Take(1)).Cast<Component>()); p.Lines("wait 60"); }
			p.Lines("wait 3000");
			int coins = (int)Play.Field(c, "coins");
			Assert.True(coins > 0);
			p.Lines("tap Results_AdButton", "wait 30");
			float mult = float.Parse(p.Label("Reward_Label").TrimEnd('x'), System.Globalization.CultureInfo.InvariantCulture);
			Assert.Contains(mult, new[] { 1.5f, 2f, 3f, 5f, 10f });
			Assert.Equal(coins + Mathf.FloorToInt((mult - 1) * coins), (int)Play.Field(c, "coins"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// With only Unity Ads ready the results ad still plays, pays and gives the quit button back.
	[Fact]
	public void TheResultsAdPlaysFromUnityAdsWhenAdColonyHasNone()
	{
		using (Play p = Play.StartMinigame("Connecttwo"))
		{
			p.Lines("wait 3000");
			try
			{
				Z3AdColonyManager.available = false;
				p.Lines("tap Results_AdButton", "wait 200");
			}
			finally { Z3AdColonyManager.available = true; }
			Assert.NotNull(p.Label("Reward_Label"));
			Assert.True(Object.FindObjectOfType<MinigameUIController>().Results_QuitButton.enabled);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void TheGridSwapsNeighboursAndFindsCardinalAdjacency()
	{
		Grid<SeedlingConnector> g = new Grid<SeedlingConnector>(new GridParameters { width = 3, height = 3 });
		SeedlingConnector[] s = Enumerable.Range(0, 9).Select(i => new GameObject("s" + i).AddComponent<SeedlingConnector>()).ToArray();
		for (int i = 0; i < 9; i++) g.Set(i % 3, i / 3, s[i]);
		Assert.True(g.IsCardinalAdjacent(s[0], s[1]));
		Assert.True(g.IsCardinalAdjacent(s[0], s[3]));
		Assert.False(g.IsCardinalAdjacent(s[0], s[4]));
		Assert.False(g.IsCardinalAdjacent(s[2], s[3]));
		g.Swap(s[0], s[1], false);
		Assert.Same(s[1], g.Get(0, 0));
		Assert.Same(s[0], g.Get(1, 0));
		Assert.Same(s[3], g.GetUp(g.Get(0, 0)));
	}
}
