// Minigames M8 pipes and M9 popper: played from the room with pointer input; the pipes' path joining.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class PipesAndPopperTests
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static void Tap(Play p, Vector3 at, int wait) { p.Lines("mouse down " + Play.Px(at), "wait 2", "mouse up " + Play.Px(at), "wait " + wait); }

	static int Score(Play p) { return int.Parse(p.Label("HUD_Score")); }

	// The openings each slot of the maze's solvable path needs: towards its neighbours on the path, the border at either end.
	static List<KeyValuePair<PipeSlot, GridDirection>> Needs(PipesController c)
	{
		var grid = (Grid<PipeSlot>)Play.Field(c, "_grid");
		List<PipeSlot> path = ((Stack<PipeSlot>)Play.Field(c, "_solvablePath")).ToList();
		MethodInfo border = typeof(PipesController).GetMethod("GetBorderDirection", Any, null, new[] { typeof(PipeSlot) }, null);
		System.Func<int, int, GridDirection> side = (i, j) => j < 0 || j == path.Count ? (GridDirection)border.Invoke(c, new object[] { path[i] }) : grid.GetDirectionalRelationship(path[i], path[j]);
		return path.Select((s, i) => new KeyValuePair<PipeSlot, GridDirection>(s, side(i, i - 1) | side(i, i + 1))).ToList();
	}

	[Fact]
	public void BambooBlockadeRunsWaterOnceThePathIsTurnedAndRefusesTheValvePiece()
	{
		using (Play p = Play.StartMinigame("Pipes"))
		{
			PipesController c = Object.FindObjectOfType<PipesController>();
			for (int board = 0; board < 2; board++)
			{
				var needs = Needs(c);
				// the valve's own piece does not turn
				PipeSlot start = needs[0].Key;
				float angle = start.EffectiveAngle;
				Tap(p, start.transform.position, 20);
				Assert.Equal(angle, start.EffectiveAngle);
				int before = Score(p), coins = ((Grid<PipeSlot>)Play.Field(c, "_grid")).Height;
				int taps = 0;
				foreach (var n in needs)
					for (; taps < 40 && (c.GetDirections(n.Key) & n.Value) != n.Value; taps++) Tap(p, n.Key.transform.position, 15);
				// a scrambled straight may lie half a turn off and still join: when nothing needed turning, a full half turn checks the path
				if (taps == 0) { Tap(p, needs[1].Key.transform.position, 15); Tap(p, needs[1].Key.transform.position, 15); }
				p.Lines("wait 600");
				Assert.Equal(before + 2 * coins, Score(p));
			}
			p.Lines("wait 6000");
			Assert.Equal(c.GetScore().ToString(), p.Label("Results_ScoreNumeral"));
			Assert.Equal(c.GetScore(), CryptoPlayerPrefs.GetInt("PipesHighScore"));
			p.Lines("wait 200", "tap Results_QuitButton", "wait 300");
			Assert.Equal("CoreGame", p.Scene);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	static bool Flows(PipesController c) { return (bool)typeof(PipesController).GetMethod("DetermineFlowOfWater", Any).Invoke(c, null); }

	[Fact]
	public void WaterJoinsOnlyWhenEveryPieceOnThePathOpensToItsNeighbours()
	{
		using (Play p = Play.StartMinigame("Pipes"))
		{
			PipesController c = Object.FindObjectOfType<PipesController>();
			var needs = Needs(c);
			var flow = (Stack<PipeSlot>)Play.Field(c, "_waterFlowPath");
			// each piece set to the first angle whose openings (turned a quarter counterclockwise per 90 degrees) face its neighbours
			foreach (var n in needs)
				n.Key.SetAngle(new[] { 0f, 90f, 180f, 270f }.First(a => { n.Key.SetAngle(a); return (c.GetDirections(n.Key) & n.Value) == n.Value; }));
			Assert.True(Flows(c));
			Assert.Equal(needs.Select(n => n.Key), flow.Reverse());
			// a cross in place of a straight lets the water straight through
			var straight = needs.Skip(1).Take(needs.Count - 2).FirstOrDefault(n => n.Value == (GridDirection.Left | GridDirection.Right) || n.Value == (GridDirection.Up | GridDirection.Down));
			if (straight.Key != null)
			{
				Sprite was = straight.Key.SpritePipe.sprite;
				straight.Key.SpritePipe.sprite = ((PipesController.SpriteToDirection[])Play.Field(c, "_spriteToDirections")).First(d => d.pipeType == PipesController.PipeType.Cross).sprite;
				Assert.True(Flows(c));
				straight.Key.SpritePipe.sprite = was;
			}
			// one piece a quarter turn off: the water stops there and does not reach the hose
			PipeSlot mid = needs[needs.Count / 2].Key;
			mid.SetAngle(mid.EffectiveAngle + 90f);
			Assert.False(Flows(c));
			Assert.DoesNotContain(needs.Last().Key, flow);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// Aim the sling at a point (a press held for a few frames), release, and let the bird fly and the pops play out.
	static void Fling(Play p, Vector3 at) { p.Lines("mouse down " + Play.Px(at), "wait 3", "mouse up " + Play.Px(at), "wait 150"); }

	// A bottom-row bird the sling sees straight on (nothing in the way) whose colour and whose side neighbours' colours pass the check.
	static SeedlingPopper Target(SeedlingPopperController c, System.Func<SeedlingPopper, bool> ok)
	{
		Vector2 from = Object.FindObjectOfType<SeedlingPopperFlinger>().transform.position;
		return c.Seedlings.Where(s => s.State == PopperState.Suspended && s.GetAdjacentSeedlingPopper(Adjacency.Southwest) == null
			&& s.GetAdjacentSeedlingPopper(Adjacency.Southeast) == null && ok(s)
			&& Physics2D.Raycast(from, (Vector2)s.transform.position - from).collider.gameObject == s.gameObject).OrderBy(s => Mathf.Abs(s.transform.position.x)).FirstOrDefault();
	}

	[Fact]
	public void ThreeJoinedBirdsOfAColourPopForAPointEachAndTimeButTwoDoNot()
	{
		using (Play p = Play.StartMinigame("Seedlingpopper"))
		{
			SeedlingPopperController c = Object.FindObjectOfType<SeedlingPopperController>();
			List<SeedlingPopper> board = c.Seedlings.Where(s => s.State == PopperState.Suspended).ToList();
			foreach (SeedlingPopper s in board) s.SetColor(SeedlingColor.Red);
			SeedlingPopper a = board.Where(s => s.GetAdjacentSeedlingPopper(Adjacency.Southwest) == null).OrderBy(s => Mathf.Abs(s.transform.position.x)).First();
			SeedlingPopper b = a.GetAdjacentSeedlingPopper(Adjacency.East), d = b.GetAdjacentSeedlingPopper(Adjacency.Northeast);
			a.SetColor(SeedlingColor.Blue); b.SetColor(SeedlingColor.Blue);
			int score = c.GetScore(); float t = c.GetTime();
			Assert.False(c.EvaluateSeedlingPairsForPopping(a));
			Assert.Equal(score, c.GetScore());
			d.SetColor(SeedlingColor.Blue);
			Assert.True(c.EvaluateSeedlingPairsForPopping(a));
			Assert.Equal(score + 3, c.GetScore());
			Assert.Equal(Mathf.Min(t + 5f, (float)Play.Field(c, "maxTime")), c.GetTime(), 3);
			Assert.All(new[] { a, b, d }, s => Assert.Equal(PopperState.Popping, s.State));
			Assert.Equal(board.Count - 3, c.Seedlings.Count(s => s.State == PopperState.Suspended));
			p.Lines("wait 60");
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void BirdBurstPopsAClusterOfThreeAndKeepsAMismatchedBird()
	{
		using (Play p = Play.StartMinigame("Seedlingpopper"))
		{
			SeedlingPopperController c = Object.FindObjectOfType<SeedlingPopperController>();
			System.Func<SeedlingPopper, SeedlingColor, bool> near = (s, k) => s.Color == k || s.GetAdjacentSeedlingPopper(Adjacency.East)?.Color == k || s.GetAdjacentSeedlingPopper(Adjacency.West)?.Color == k;
			// a bird that touches no bird of its colour stays on the board and scores nothing
			SeedlingColor bird = c.GetActiveFlingTarget().Color;
			SeedlingPopper other = Target(c, s => !near(s, bird));
			int count = c.Seedlings.Count(s => s.State == PopperState.Suspended);
			Fling(p, other.transform.position);
			Assert.Equal(0, Score(p));
			Assert.Equal(count + 1, c.Seedlings.Count(s => s.State == PopperState.Suspended));
			for (int pops = 0, tries = 0; pops < 2 && tries < 10; tries++)
			{
				bird = c.GetActiveFlingTarget().Color;
				// a bird of its colour with a neighbour of that colour makes three; a lone one makes a pair for a later bird
				SeedlingPopper t = Target(c, s => s.Color == bird && s.GetAllAdjacent().Any(n => n.Color == bird)), lone = Target(c, s => s.Color == bird);
				if (t == null && lone == null) { Tap(p, GameObject.Find("SecondBirdSwap").transform.position, 60); continue; }
				int before = Score(p);
				Fling(p, (t ?? lone).transform.position);
				if (t != null) { Assert.True(Score(p) >= before + 3, p.Show()); pops++; }
			}
			Assert.True(Score(p) >= 6);
			p.Lines("wait 4000");
			Assert.Equal(c.GetScore().ToString(), p.Label("Results_ScoreNumeral"));
			Assert.Equal(c.GetScore(), CryptoPlayerPrefs.GetInt("SeedlingpopperHighScore"));
			p.Lines("wait 200", "tap Results_QuitButton", "wait 300");
			Assert.Equal("CoreGame", p.Scene);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}
}
