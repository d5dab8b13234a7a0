// Minigames M3 fire, M5 goal and M6 hoops: each played from the room with pointer input, and the rules their scores rest on.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FireGoalHoopsTests
{
	// A press on the first point, a frame at each next one, the release on the last.
	static void Drag(Play p, params Vector3[] points)
	{
		p.Lines("mouse down " + Play.Px(points[0]), "wait 1");
		foreach (Vector3 w in points.Skip(1)) p.Lines("mouse move " + Play.Px(w), "wait 1");
		p.Lines("mouse up " + Play.Px(points.Last()), "wait 1");
	}

	// M3: the hose sprays while the pointer is held, aimed a unit above it; held on a burning tree until its fires are out.
	static void PutOut(Play p, FireController c, FieryTree t)
	{
		int score = c.GetScore();
		float time = c.GetTime();
		p.Lines("mouse down " + Play.Px(t.transform.position - Vector3.up));
		for (int k = 0; k < 100 && c.GetScore() < score + 2; k++) { time = c.GetTime(); p.Lines("wait 5"); }
		p.Lines("mouse up " + Play.Px(t.transform.position - Vector3.up), "wait 1");
		Assert.True(c.GetScore() >= score + 2, p.Show());
		Assert.True(c.GetTime() > Mathf.Min(time + 4f, 44.5f), "a tree put out adds 5 s (up to the 45 s the game started with)");
	}

	static List<FieryTree> Burning() { return Object.FindObjectsOfType<FieryTree>().Where(t => t.IsOnFire).OrderBy(t => t.transform.position.y).ToList(); }

	[Fact]
	public void HotHeadsPutsOutBurningTreesForScoreCoinsAndTimeAndWaterOnACalmTreeDoesNothing()
	{
		using (Play p = Play.StartMinigame("Fire"))
		{
			FireController c = Object.FindObjectOfType<FireController>();
			Vector3 hose = Object.FindObjectOfType<WaterHose>().transform.position;
			// a calm tree lets the water through (its collider is off while it does not burn): nothing scores
			FieryTree calm = Object.FindObjectsOfType<FieryTree>().First(t => !t.IsOnFire && Burning().All(b =>
				Vector3.Cross((t.transform.position - hose).normalized, b.transform.position - hose).magnitude > 1.6f));
			p.Lines("mouse down " + Play.Px(calm.transform.position - Vector3.up), "wait 90", "mouse up " + Play.Px(calm.transform.position - Vector3.up), "wait 1");
			Assert.Equal(0, c.GetScore());
			PutOut(p, c, Burning()[0]);
			PutOut(p, c, Burning()[0]);
			Assert.True(int.Parse(p.Label("HUD_Coins")) >= 4, p.Show());
			p.FinishMinigameAndQuit("Fire", c.GetScore());
		}
	}

	[Fact]
	public void HotHeadsBuildsANewGridWithOneMoreFireAndThirtySecondsWhenAllTreesAreOut()
	{
		using (Play p = Play.StartMinigame("Fire"))
		{
			FireController c = Object.FindObjectOfType<FireController>();
			Assert.Equal(4, Burning().Count);
			for (int k = 0; k < 12 && Burning().Count > 0; k++) PutOut(p, c, Burning()[0]);
			Assert.True(c.IsResetting);
			// the grid slides out, gets 30 s (up to the 45 s the game started with) and slides back with one more tree burning
			float before = 0f, after = 0f;
			for (int k = 0; k < 30; k++)
			{
				float t = c.GetTime();
				p.Lines("wait 5");
				if (c.GetTime() - t > after - before) { before = t; after = c.GetTime(); }
			}
			Assert.False(c.IsResetting);
			Assert.Equal(5, Burning().Count);
			Assert.True(after >= Mathf.Min(before + 29f, 45f) - 0.2f, before + " -> " + after);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// M5: a flick starts on the ball; its bend point aims the shot along the pitch and its length gives the lift.
	static GoalBall ReadyBall(Play p, GoalController c)
	{
		for (int k = 0; k < 20; k++)
		{
			GoalBall b = c.GetActiveFlingTarget();
			if (b != null && !b.IsDead && !b.IsInterpolating()) return b;
			p.Lines("wait 30");
		}
		throw new Xunit.Sdk.XunitException("no ball at the spot");
	}

	static void Kick(Play p, GoalBall b, float x, float lift, float end = 2f)
	{
		Vector3 o = b.transform.position;
		Drag(p, o, o + new Vector3(x, lift, 0f), o + new Vector3(end * x + 0.05f, end * lift, 0f));
		p.Lines("wait 150");
	}

	[Fact]
	public void BeetleBallScoresShotsPastTheGoalieAndAWideShotIsAMiss()
	{
		using (Play p = Play.StartMinigame("Goal"))
		{
			GoalController c = Object.FindObjectOfType<GoalController>();
			GoalGoalie g = Object.FindObjectOfType<GoalGoalie>();
			// the ball laid on the spot during ready-set-go stays there on its ground after Go, and after a pause and resume
			GoalBall first = c.GetActiveFlingTarget();
			p.Lines("tap HUD_PauseButton", "wait 5", "tap Pause_ResumeButton", "wait 60");
			Assert.True(first == c.GetActiveFlingTarget() && !first.IsDead && first.transform.position == new Vector3(0f, -3f, 0f), "ball at " + first.transform.position);
			for (int i = 1; i <= 2; i++)
			{
				GoalBall b = ReadyBall(p, c);
				// the goalie's place when the ball gets there (about 1.7 s): shoot at the other post
				float gx = g.transform.position.x + (float)Play.Field(g, "_direction") * g.Speed * 1.7f;
				Kick(p, b, gx > 0f ? -1.3f : 1.3f, 0.35f);
				Assert.True(b.GoneThroughGoal, p.Show());
				Assert.Equal(i, c.GetScore());
				Assert.Equal(i, (int)Play.Field(c, "_streak"));
			}
			Assert.True(int.Parse(p.Label("HUD_Coins")) >= 2);
			GoalBall wide = ReadyBall(p, c);
			// shot wide right it comes down on the post, which stops its fall
			Vector3 o = wide.transform.position;
			Drag(p, o, o + new Vector3(3.6f, 0.35f, 0f), o + new Vector3(1.3f * 3.6f + 0.05f, 1.3f * 0.35f, 0f));
			for (int i = 0; i < 150 && wide != null && wide.transform.position.z < 10.4f; i++) p.Lines("wait 1");
			Assert.True(wide.transform.position.y > 4.2f, "ball at " + wide.transform.position);
			p.Lines("wait 150");
			Assert.True(wide == null || wide.IsDead);
			Assert.False(wide != null && wide.GoneThroughGoal);
			Assert.Equal(2, c.GetScore());
			Assert.Equal(0, (int)Play.Field(c, "_streak"));
			p.FinishMinigameAndQuit("Goal", 2);
		}
	}

	// M6: the bird is picked up at the flinger, dragged (below the fling line it follows the pointer) and flicked up past the line.
	static SeedlingHoops ReadyBird(Play p, HoopsController c)
	{
		for (int k = 0; k < 20; k++)
		{
			SeedlingHoops b = c.GetActiveFlingTarget();
			if (b != null && !b.IsInterpolatingAny() && !b.IsMovingInToPlace) return b;
			p.Lines("wait 20");
		}
		throw new Xunit.Sdk.XunitException("no bird at the flinger");
	}

	static void Throw(Play p, SeedlingHoops b, float x)
	{
		Vector3 o = b.transform.position;
		List<Vector3> path = new List<Vector3> { o };
		for (int i = 1; i <= 4 && x != 0f; i++) path.Add(new Vector3(x * i / 4f, o.y, 0f));
		for (int i = 0; i < 3 && x != 0f; i++) path.Add(new Vector3(x, o.y, 0f));
		for (int i = 1; i <= 6; i++) path.Add(new Vector3(x, o.y + 0.5f * i, 0f));
		Drag(p, path.ToArray());
		p.Lines("wait 120");
	}

	// Where a hoop will be when a bird thrown now comes down through it (1.6 s for the lowest), turned back at x -1.2 or 1.2 (its backboard at the ends).
	static float HoopAt(HoopsHoopMover m)
	{
		float x = m.transform.position.x + (float)Play.Field(m, "_direction") * m.Speed * (0.9f + Mathf.Sqrt((6.1f - m.transform.position.y) / 14.7f));
		while (Mathf.Abs(x) > 1.2f) x = Mathf.Sign(x) * 2.4f - x;
		return x;
	}

	[Fact]
	public void BeetleBallAQuickTwoPointFlickIsShotAtItsEnd()
	{
		using (Play p = Play.StartMinigame("Goal"))
		{
			GoalController c = Object.FindObjectOfType<GoalController>();
			GoalBall b = ReadyBall(p, c);
			Vector3 o = b.transform.position;
			Drag(p, o, o + new Vector3(0.3f, 2f, 0f));
			p.Lines("wait 5");
			Assert.True(b.GetComponent<Rigidbody>().useGravity && c.GetActiveFlingTarget() != b, "not shot");
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void BasketBirdHoopsKeepSpawningCoinsAfterABasket()
	{
		using (Play p = Play.StartMinigame("Hoops"))
		{
			HoopsController c = Object.FindObjectOfType<HoopsController>();
			Throw(p, ReadyBird(p, c), 0f);
			Assert.Equal(18, c.GetScore());
			p.Lines("wait 960");
			Assert.All(Object.FindObjectsOfType<HoopsHoopMover>(), h => Assert.True(h.transform.Cast<Transform>().Any(t => t.name.StartsWith("Coin")), h.name + " has no coin"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void BasketBirdScoresEachHoopFallenThroughTimesTheHoopsAndAMissBreaksTheStreak()
	{
		using (Play p = Play.StartMinigame("Hoops"))
		{
			HoopsController c = Object.FindObjectOfType<HoopsController>();
			// the three hoops still stand in a column: the bird falls through all three, levels 3 + 2 + 1, times 3 hoops
			Throw(p, ReadyBird(p, c), 0f);
			Assert.Equal(18, c.GetScore());
			Assert.Equal(3, c._inARow);
			Assert.Equal("3", p.Label("HUD_Coins"));
			// the lowest hoop, where it will be when the bird comes down (about 1.6 s), thrown when the hoops above will be out of its way (their rims stop it)
			HoopsHoopMover[] hoops = Object.FindObjectsOfType<HoopsHoopMover>().OrderBy(m => m.transform.position.y).ToArray();
			SeedlingHoops bird = ReadyBird(p, c);
			float x = 0f;
			for (int k = 0; k < 200; k++, p.Lines("wait 2"))
			{
				x = HoopAt(hoops[0]);
				if (hoops.Skip(1).All(h => Mathf.Abs(HoopAt(h) - x) > 1.2f)) break;
			}
			Throw(p, bird, x);
			Assert.True(c.GetScore() > 18, p.Show());
			Assert.True(c._inARow > 3);
			// flicked up and right, the bird comes back off the right wall (a bank shot, worth 2 more through a hoop)
			SeedlingHoops bank = ReadyBird(p, c);
			Vector3 o = bank.transform.position;
			Drag(p, Enumerable.Range(0, 7).Select(i => o + new Vector3(0.3f * i, 0.5f * i, 0f)).ToArray());
			p.Lines("wait 9");
			Assert.True(bank.HitWall && bank.GetComponent<Rigidbody2D>().velocity.x < 0 && bank.transform.position.x < 2.5f, bank.transform.position + " " + bank.GetComponent<Rigidbody2D>().velocity);
			p.Lines("wait 120");
			int score = c.GetScore();
			// far right of every hoop: nothing scores and the streak is gone
			Throw(p, ReadyBird(p, c), 2.4f);
			Assert.Equal(score, c.GetScore());
			Assert.Equal(0, c._inARow);
			Assert.DoesNotContain(c.streakMeter.meterLevels, l => l.activeSelf);
			p.FinishMinigameAndQuit("Hoops", score);
		}
	}
}
