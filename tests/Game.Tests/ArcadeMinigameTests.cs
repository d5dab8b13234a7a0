// Minigames M11-M19, the arcade and touch games (sky hop, thirsty seed, windmill, beetle blitz, cloud pass, jet, rain drop, pinball, quiz), and M20's button without a scene: each played from the room with pointer input.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZKWCryptoPlayerPrefs;

public class ArcadeMinigameTests
{
	static Play Start(string game) { return Play.StartMinigame(game); }

	// From the room (after other steps there): the minigame menu's button, the launcher's play button (a ticket or sun paid), then the click that starts ready-set-go.
	static Play Launch(Play p, string game)
	{
		p.Lines(Play.Go("GameRoom")).Lines("tap new_Joystick", "wait 30", "tap " + game, "wait 30", "tap PlayButton", "wait 120");
		Assert.Equal("Minigame" + game, p.Scene);
		return p.Lines("mouse down 360 640", "wait 1", "mouse up 360 640", "wait 200");
	}

	// The results panel's quit button (enabled after its delay) back to the room.
	static void Quit(Play p)
	{
		p.Lines("wait 200", "tap Results_QuitButton", "wait 300");
		Assert.Equal("CoreGame", p.Scene);
	}

	static int Score(Play p) { return int.Parse(p.Label("HUD_Score") ?? p.Label("Results_ScoreNumeral")); }

	static void Tap(Play p, float x, float y, int frames = 40) { p.Lines("mouse down " + x + " " + y, "wait 1", "mouse up " + x + " " + y, "wait " + frames); }

	[Fact]
	public void SkyHopScoresAHopOntoGrassAndEndsOnACloud()
	{
		using (Play p = Start("Skyhop"))
		{
			for (int i = 0; i < 3; i++) Tap(p, HopSide(true), 300);
			Assert.Equal(3, Score(p));
			Tap(p, HopSide(false), 300, 200);
			Assert.NotNull(p.Label("Results_ScoreNumeral"));
			Assert.Equal(4, int.Parse(p.Label("Results_ScoreNumeral")));
			Quit(p);
			Assert.Equal(4, CryptoPlayerPrefs.GetInt("SkyhopHighScore"));
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("SkyhopPlayCount"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// The screen x of the side whose block on the next row is grass (or, with grass false, a cloud).
	static float HopSide(bool grass)
	{
		Transform bunny = GameObject.Find("Bunny").transform;
		Transform next = Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith(grass ? "GrassBlock" : "CloudBlock")
			&& t.position.y > bunny.position.y + 1 && t.position.y < bunny.position.y + 4 && Mathf.Abs(t.position.x - bunny.position.x) is > 0.5f and < 2f).First();
		return next.position.x < bunny.position.x ? 180 : 540;
	}

	[Fact]
	public void QuizRightAnswersScoreAWrongOneCostsTimeAndThePollEndsIt()
	{
		using (Play p = Start("Quiz"))
		{
			p.Lines("tap Option" + Option(p, false), "wait 30");
			Assert.Equal(0, Score(p));
			p.Lines("tap Option" + Option(p), "wait 120");
			Assert.Equal(10, Score(p));
			Assert.Equal("4", p.Label("HUD_Coins"));
			p.Lines("tap Option" + Option(p), "wait 120");
			Assert.Equal(20, Score(p));
			p.Lines("tap HintButton", "tap SkipButton", "wait 120");
			for (int i = 0; i < 2; i++) p.Lines("tap Option" + Option(p), "wait 120");
			Assert.Equal("Which season do you like best for trees?", p.Label("PollPanelQuestion"));
			Assert.Null(p.Label("QuestionPanelQuestion"));
			p.Lines("tap PollOption2", "wait 500");
			Assert.Equal("40", p.Label("Results_ScoreNumeral"));
			Assert.Equal("71", p.Label("Results_CoinsLabel"));
			Quit(p);
			Assert.Equal(40, CryptoPlayerPrefs.GetInt("QuizHighScore"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// The poll after the last question, answered just before the time runs out: it pays its 5 coins once.
	[Fact]
	public void QuizThePollAnsweredAsTheTimeRunsOutPaysOnce()
	{
		using (Play p = Start("Quiz"))
		{
			for (int i = 0; i < 5; i++) p.Lines("tap Option" + Option(p), "wait 120");
			Assert.Equal("Which season do you like best for trees?", p.Label("PollPanelQuestion"));
			for (int i = 0; i < 20000 && Time<QuizController>() > 0.3f; i++) p.Lines("wait 1");
			int coins = int.Parse(p.Label("HUD_Coins"));
			p.Lines("tap PollOption2", "wait 45", "tap PollOption1", "wait 500");
			Assert.Equal((coins + 5).ToString(), p.Label("Results_CoinsLabel"));
			Assert.Single(p.Log, l => l.Contains("minigame.quiz") && l.Contains("outoftime"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// Out of tickets and sunshine, the results' Play Again is the out-of-energy button: it goes back to the room and charges nothing.
	[Fact]
	public void QuizOutOfEnergyPlayAgainChargesNothing()
	{
		using (Play p = Start("Quiz"))
		{
			p.Lines("press PlayerDataController.SetSunLevel 0.05");
			for (int i = 0; i < 5; i++) p.Lines("tap Option" + Option(p), "wait 120");
			p.Lines("tap PollOption2", "wait 500");
			Assert.Equal(0, CryptoPlayerPrefs.GetInt("MiniGameTickets"));
			PlayerDataController d = Object.FindObjectOfType<PlayerDataController>();
			p.Lines("tap Results_PlayAgainButton");
			Assert.Equal(0.05f, d.GetSunLevel(), 3);
			p.Lines("wait 300");
			Assert.Equal("CoreGame", p.Scene);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// The option showing the question's answer in the game's quiz file (or, with right false, one that does not).
	static int Option(Play p, bool right = true, string file = "quizData.csv")
	{
		string[] row = File.ReadAllLines(Path.Combine(p.DataPath, file)).Select(l => l.Split(',')).First(r => r[0] == p.Label("QuestionPanelQuestion"));
		return Enumerable.Range(0, 4).First(i => (p.Label("Option" + i + "Label") == row[1 + int.Parse(row[5])]) == right);
	}

	static Vector3 Screen(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
	static T[] All<T>(string name) where T : Component { return Object.FindObjectsOfType<T>().Where(c => c.name.StartsWith(name)).ToArray(); }
	static float Time<T>() where T : MinigameControllerBase { return Object.FindObjectOfType<T>().GetTime(); }

	// Ends the game by its timer, then back to the room; the results' score is the saved high score.
	static int Finish(Play p, string key)
	{
		p.Lines("wait 3000");
		int score = int.Parse(p.Label("Results_ScoreNumeral"));
		Quit(p);
		Assert.Equal(score, CryptoPlayerPrefs.GetInt(key + "HighScore"));
		Assert.True(p.Exceptions == 0, p.Errors);
		return score;
	}

	[Fact]
	public void WindmillSpinsByDragAndFlickAndTheClockAddsTime()
	{
		using (Play p = Start("Windmill"))
		{
			Tap(p, 700, 100, 60);
			Assert.Equal(0, Score(p));
			string[] spin = { "mouse down 616 704", "wait 1", "mouse move 541 885", "wait 1", "mouse move 360 960", "wait 1", "mouse move 179 885", "wait 1", "mouse up 179 885", "wait 200" };
			p.Lines(spin).Lines(spin);
			Assert.True(Score(p) >= 4, p.Show());
			Assert.True(int.Parse(p.Label("HUD_Coins")) >= 1);
			while (All<WindmillClock>("Clock").Length == 0) p.Lines("wait 30");
			float before = Time<WindmillController>();
			p.Lines("wait 20");
			Vector3 c = Screen(All<WindmillClock>("Clock")[0].transform.position);
			Tap(p, c.x, c.y, 1);
			Assert.True(Time<WindmillController>() > before + 5);
			Assert.True(Finish(p, "Windmill") >= 4);
		}
	}

	// A touch that swipes through what is at this point of the world.
	static void Swipe(Play p, Vector3 world)
	{
		Vector3 s = Screen(world);
		p.Lines("touch began " + s.x + " " + s.y, "wait 1", "touch moved " + (s.x + 8) + " " + s.y, "wait 1", "touch ended " + (s.x + 8) + " " + s.y, "wait 5");
	}

	static void SwipeBug(Play p, string name)
	{
		BeetleHandler b = null;
		for (int i = 0; i < 100 && b == null; i++) { b = All<BeetleHandler>(name).FirstOrDefault(x => x.IsAlive() && Mathf.Abs(x.transform.position.x) < 2.5f && Mathf.Abs(x.transform.position.y) < 3.5f); if (b == null) p.Lines("wait 10"); }
		Swipe(p, b.transform.position);
		Assert.False(b.IsAlive());
	}

	[Fact]
	public void BeetleSwipesScoreALadybugCostsTimeAndTheScoreIsKeptUnderBeetleattack()
	{
		using (Play p = Start("Beetleattack"))
		{
			for (int i = 0; i < 3; i++) SwipeBug(p, "Beetle");
			Assert.Equal(3, Score(p));
			Assert.Equal("3", p.Label("HUD_Coins"));
			float before = Time<BeetleAttackGameManager>();
			SwipeBug(p, "Ladybug");
			Assert.Equal(1, Score(p));
			Assert.True(Time<BeetleAttackGameManager>() < before - 4);
			Assert.Equal(1, Finish(p, "Beetleattack"));
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("BeetleattackPlayCount"));
		}
	}

	// A swipe that starts away from the beetles, moves in short steps with a frame's rest between them, then reaches one: it flicks it.
	[Fact]
	public void BeetleALongSwipeWithShortRestsStillFlicks()
	{
		using (Play p = Start("Beetleattack"))
		{
			BeetleHandler b = null;
			for (int i = 0; i < 100 && b == null; i++)
			{
				b = All<BeetleHandler>("Beetle").FirstOrDefault(x => x.IsAlive() && Mathf.Abs(x.transform.position.x) < 2.5f && Mathf.Abs(x.transform.position.y) < 3.5f);
				if (b == null) p.Lines("wait 10");
			}
			// the screen point farthest from every beetle
			Vector3 start = Enumerable.Range(0, 7).SelectMany(ix => Enumerable.Range(0, 11).Select(iy => new Vector3(60 + ix * 100, 90 + iy * 110, 0)))
				.OrderByDescending(s => All<BeetleHandler>("").Min(x => Vector2.Distance(s, Screen(x.transform.position)))).First();
			p.Lines("touch began " + start.x + " " + start.y, "wait 1");
			for (int i = 0; i < 5; i++) p.Lines("touch moved " + (start.x + 1 + i % 2) + " " + start.y, "wait 2");
			Assert.True(b.IsAlive());
			Vector3 s2 = Screen(b.transform.position);
			p.Lines("touch moved " + s2.x + " " + s2.y, "wait 1", "touch ended " + s2.x + " " + s2.y, "wait 5");
			Assert.False(b.IsAlive());
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// Taps whenever the seed is below the middle of the next gap, until the score reaches n; then it falls to the ground.
	[Fact]
	public void JetGatesPassedScoreAndTheGroundEndsTheFlight()
	{
		using (Play p = Start("Jet"))
		{
			Transform seed = GameObject.Find("Seed").transform;
			for (int i = 0; i < 2000 && Score(p) < 3; i++)
			{
				JetObstacle next = All<JetObstacle>("Pipes").Where(o => o.transform.position.x > seed.position.x - 0.6f).OrderBy(o => o.transform.position.x).FirstOrDefault();
				float target = next == null ? 0 : (next.top.transform.position.y + next.bottom.transform.position.y) / 2;
				if (seed.position.y < target - 0.3f) p.Lines("touch began 640 360", "wait 1", "touch ended 640 360");
				p.Lines("wait 4");
			}
			Assert.Equal(3, Score(p));
			p.Lines("wait 300");
			Assert.Equal("3", p.Label("Results_ScoreNumeral"));
			Quit(p);
			Assert.Equal(3, CryptoPlayerPrefs.GetInt("JetHighScore"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// Holds the touch while the bee is below the target height (a coin field, then a cloud to die on).
	[Fact]
	public void CloudPassScoresDistanceAndCoinsAndACloudEndsIt()
	{
		using (Play p = Start("Cloudpass"))
		{
			Transform bee = GameObject.Find("Bee").transform;
			bool holding = false;
			for (int i = 0; i < 3000 && p.Label("Results_ScoreNumeral") == null; i++)
			{
				bool coins = int.Parse(p.Label("HUD_Coins")) < 1;
				Transform t = Object.FindObjectsOfType<Transform>().Where(x => x.name.StartsWith(coins ? "Coin(" : "Cloud") && x.position.x > bee.position.x)
					.OrderBy(x => x.position.x).FirstOrDefault();
				bool up = t != null && bee.position.y < t.position.y;
				if (up != holding) p.Lines(up ? "touch began 640 360" : "touch ended 640 360");
				holding = up;
				p.Lines("wait 3");
			}
			Assert.True(int.Parse(p.Label("Results_ScoreNumeral")) >= 4);
			Quit(p);
			Assert.True(CryptoPlayerPrefs.GetInt("CloudpassHighScore") >= 4);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// Drags the seedling under the lowest drop of the kind wanted.
	static void Catch(Play p, string kind)
	{
		Transform ch = GameObject.Find("Character").transform;
		int caught = Object.FindObjectsOfType<RainDropPickup>().Length;
		for (int i = 0; i < 400; i++)
		{
			RainDropPickup d = Object.FindObjectsOfType<RainDropPickup>().Where(x => x.name.StartsWith(kind) && x.transform.position.y > ch.position.y + 0.5f).OrderBy(x => x.transform.position.y).FirstOrDefault();
			if (d != null && d.transform.position.y < ch.position.y + 1.5f)
			{
				Vector3 s = Screen(d.transform.position);
				p.Lines("mouse move " + s.x + " 100", "touch began " + s.x + " 100", "wait 1", "touch moved " + s.x + " 100", "wait 60", "touch ended " + s.x + " 100", "wait 1");
				return;
			}
			p.Lines("wait 3");
		}
	}

	[Fact]
	public void RainDropsCaughtScoreAndASnailCostsTime()
	{
		using (Play p = Start("Raindrop"))
		{
			for (int i = 0; i < 3; i++) Catch(p, "Drop");
			Assert.Equal(3, Score(p));
			float before = Time<RainDropController>();
			Catch(p, "Snail");
			Assert.True(Time<RainDropController>() < before - 4);
			Assert.True(Finish(p, "Raindrop") >= 3);
		}
	}

	// A finger lifted while the game is paused is let go after the resume.
	[Fact]
	public void RainDropAFingerLiftedWhilePausedIsLetGo()
	{
		using (Play p = Start("Raindrop"))
		{
			p.Lines("touch began 360 100", "wait 1", "touch moved 360 100", "wait 5", "tap HUD_PauseButton", "wait 5", "touch ended 360 100", "wait 5", "tap Pause_ResumeButton", "wait 30");
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void PinballBumpersScoreALostBallCostsTimeAndTouchesWorkTheFlippers()
	{
		using (Play p = Start("Pineball"))
		{
			// the ball waited for the clock: nothing scored before the launched ball is flipped onto the bumper
			Assert.Equal(0, Score(p));
			p.Lines("touch began 200 300", "wait 2");
			Assert.Equal(50f, GameObject.Find("LeftFlipper").GetComponent<HingeJoint>().spring.targetPosition);
			p.Lines("touch ended 200 300", "wait 2");
			Assert.Equal(-10f, GameObject.Find("LeftFlipper").GetComponent<HingeJoint>().spring.targetPosition);
			// the ball launched up the left lane is turned into the field and comes down on the left flipper: a touch on the left half sends it back up
			Transform ball = GameObject.Find("Seedling").transform, table = GameObject.Find("Table").transform;
			Vector3 flipper = GameObject.Find("LeftFlipper").transform.localPosition;
			System.Func<Vector3> at = () => table.InverseTransformPoint(ball.position) - flipper;
			for (int i = 0; i < 600 && !(Mathf.Abs(at().x) < 60 && at().y > 0 && at().y < 45); i++) p.Lines("wait 1");
			Assert.True(Mathf.Abs(at().x) < 60 && at().y > 0 && at().y < 45, "ball at " + at());
			float time = Time<PineballController>();
			p.Lines("touch began 200 900", "wait 40");
			Assert.True(at().y > 250 && Time<PineballController>() > time - 1, "ball at " + at());
			p.Lines("touch ended 200 900", "wait 1");
			// let past the flippers, a ball is lost: 6 s off the clock
			int lost = 0;
			float last = Time<PineballController>();
			for (int i = 0; i < 600 && (lost == 0 || Score(p) < 40); i++)
			{
				p.Lines("wait 5");
				float now = Time<PineballController>();
				if (Mathf.Abs(last - now - 6f) < 0.2f) lost++;
				last = now;
			}
			Assert.True(Score(p) >= 40 && lost > 0, p.Show());
			Assert.True(Finish(p, "Pineball") >= 40);
		}
	}

	// Rains on the first seedling of the queue until its water reaches the share wanted.
	static void Water(Play p, float upTo)
	{
		SeedlingWater s = null;
		for (int i = 0; i < 200 && s == null; i++) { s = All<SeedlingWater>("Seedling").FirstOrDefault(x => Mathf.Abs(x.transform.position.x + 1.8f) < 0.1f && !x.IsInterpolatingPosition()); if (s == null) p.Lines("wait 10"); }
		p.Lines("mouse down 130 600");
		for (int i = 0; i < 600 && s.GetWateredPct() <= upTo; i++) p.Lines("wait 1");
		p.Lines("mouse up 130 600", "wait 150");
	}

	[Fact]
	public void WaterAPerfectlyWateredSeedlingScoresAndTooMuchWaterShrivelsIt()
	{
		using (Play p = Start("Water"))
		{
			Water(p, 0.85f);
			Assert.Equal(1, Score(p));
			Water(p, 0.85f);
			Assert.Equal(2, Score(p));
			Assert.Equal("2", p.Label("HUD_Coins"));
			Water(p, 1f);
			Assert.Equal(2, Score(p));
			Water(p, 0.85f);
			Assert.Equal(3, Score(p));
			Assert.True(Finish(p, "Water") >= 3);
		}
	}

	// The settings' language switch picks the quiz file: English, then Spanish, then Portuguese.
	[Fact]
	public void QuizAsksFromTheSpanishThenThePortugueseFile()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			p.Lines("tap NextLanguage");
			Launch(p, "Quiz");
			Assert.Contains(p.Label("QuestionPanelQuestion"), File.ReadAllText(Path.Combine(p.DataPath, "quizDataSpanish.csv")));
			p.Lines("tap Option" + Option(p, true, "quizDataSpanish.csv"), "wait 60");
			Assert.Equal(10, Score(p));
			p.Lines("tap HUD_PauseButton", "wait 5", "tap Pause_QuitButton", "wait 300", "tap NextLanguage");
			Launch(p, "Quiz");
			Assert.Contains(p.Label("QuestionPanelQuestion"), File.ReadAllText(Path.Combine(p.DataPath, "quizDataPortuguese.csv")));
			p.Lines("tap Option" + Option(p, true, "quizDataPortuguese.csv"), "wait 60");
			Assert.Equal(10, Score(p));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// A pipe ends the flight long before the timer would.
	[Fact]
	public void JetAPipeEndsTheFlight()
	{
		using (Play p = Start("Jet"))
		{
			Transform seed = GameObject.Find("Seed").transform;
			for (int i = 0; i < 600 && p.Label("Results_ScoreNumeral") == null; i++)
				p.Lines(seed != null && seed.position.y < 3.5f ? "touch began 640 360" : "wait 1", "wait 1", "touch ended 640 360", "wait 2");
			Assert.Equal("0", p.Label("Results_ScoreNumeral"));
			Assert.True(Time<JetController>() > 30);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	// M20 has a menu button but no scene: playing it pays and marks it played, then the engine cannot load the level and the room stays.
	[Fact]
	public void Twenty48HasNoSceneSoTheRoomStays()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			int tickets = CryptoPlayerPrefs.GetInt("MiniGameTickets");
			p.Lines(Play.Go("GameRoom")).Lines("tap new_Joystick", "wait 30", "tap Twenty48", "wait 30", "tap PlayButton", "wait 120");
			Assert.Equal("CoreGame", p.Scene);
			Assert.Contains(p.Log, l => l.Contains("'MinigameTwenty48'") && l.Contains("couldn't be loaded"));
			Assert.Equal(1, CryptoPlayerPrefs.GetInt("MinigameTwenty48Played"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}
}
