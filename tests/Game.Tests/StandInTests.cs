// Jobs that rest on a stand-in answering as the phone and the SDKs do: touch as the mouse, ads that end on a later frame, press on public methods only.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using ZKWCryptoPlayerPrefs;

public class StandInTests
{
	static PlayerDataController P { get { return UnityEngine.Object.FindObjectOfType<PlayerDataController>(); } }

	[Fact]
	public void ATouchPassesReadySetGoAndTheDripDropSeedlingFollowsTheFingerToADrop()
	{
		using (Play p = new Play())
		{
			// After entering the game room, a game and the Raindrop seedling are chosen, Play is
			// pressed, and one touch clears the ready-set-go countdown.
			p.ToRoom().Lines(Play.Go("GameRoom"));
			p.Lines("tap new_Joystick", "wait 30", "tap Raindrop", "wait 30", "tap PlayButton", "wait 120",
				"touch began 360 640", "wait 1", "touch ended 360 640", "wait 200");
			Transform ch = GameObject.Find("Character").transform;
			// Up to 400 attempts are made, stopping as soon as the score leaves "0".
			for (int i = 0; i < 400 && p.Label("HUD_Score") == "0"; i++)
			{
				// Takes the lowest drop that is more than 0.5 units above the character.
				RainDropPickup d = UnityEngine.Object.FindObjectsOfType<RainDropPickup>().Where(x => x.name.StartsWith("Drop") && x.transform.position.y > ch.position.y + 0.5f).OrderBy(x => x.transform.position.y).FirstOrDefault();
				// If no drop is there, or it is still more than 1.5 above, three frames pass and
				// the search repeats.
				if (d == null || d.transform.position.y > ch.position.y + 1.5f) { p.Lines("wait 3"); continue; }
				// The finger goes down at the drop's x but the character's height, so only
				// horizontal movement follows.
				string at = Play.Px(new Vector3(d.transform.position.x, ch.position.y, 0));
				p.Lines("touch began " + at, "wait 1", "touch moved " + at, "wait 1");
				// After one moved frame the character's x must match the drop's to two decimal
				// places.
				Assert.Equal(d.transform.position.x, ch.position.x, 2);
				p.Lines("wait 60", "touch ended " + at, "wait 1");
			}
			Assert.Equal("1", p.Label("HUD_Score"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void APassiveAdOnQuitEndsOnALaterFrameAndLeavesForTheRoomWithNoAdReward()
	{
		// A GUID in the name keeps concurrent runs from sharing a config file.
		string cfg = Path.Combine(Path.GetTempPath(), "rc-passivead-" + Guid.NewGuid().ToString("N") + ".json");
		// A passive ad delay of 0 lets the ad show at once on quit.
		File.WriteAllText(cfg, "{\"trees.metas\": {\"passivead.delay\": \"0\"}}");
		Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", cfg);
		try
		{
			using (Play p = Play.StartMinigame("Quiz"))
			{
				// The CSV row whose first column equals the shown question is found; column 5
				// holds the correct answer's index, e.g. "2" selects row[3].
				string[] row = File.ReadAllLines(Path.Combine(p.DataPath, "quizData.csv")).Select(l => l.Split(',')).First(r => r[0] == p.Label("QuestionPanelQuestion"));
				p.Lines("tap Option" + Enumerable.Range(0, 4).First(i => p.Label("Option" + i + "Label") == row[1 + int.Parse(row[5])]), "wait 3000", "tap PollOption2", "wait 500");
				// The quiz's earned coins are held in its non-public "coins" field.
				int coins = P.GetCoins(), earned = (int)Play.Field(UnityEngine.Object.FindObjectOfType<QuizController>(), "coins");
				Assert.True(earned > 0);
				p.Lines("tap Results_QuitButton", "wait 300");
				Assert.Equal("CoreGame", p.Scene);
				Assert.Equal(coins + earned, P.GetCoins());
				// No minigame ad reward is recorded, yet one passive ad was shown.
				Assert.Equal(0, CryptoPlayerPrefs.GetInt("adswatched_minigame"));
				Assert.Equal(1, P.passiveAdsShownCount);
				Assert.True(p.Exceptions == 0, p.Errors);
			}
		}
		finally { Environment.SetEnvironmentVariable("GAME_REMOTE_CONFIG", null); }
	}

	[Fact]
	public void PressReachesNoPrivateMethodSoATypedLineUnlocksNoPaidSpecies()
	{
		using (Play p = new Play())
		{
			p.ToRoom();
			// UnlockEucalyptus is not public, so the press is refused with a log line and the flag
			// stays 0.
			p.Lines("press IAPProcessor.UnlockEucalyptus");
			Assert.Contains(p.Log, l => l.StartsWith("host: no method UnlockEucalyptus"));
			Assert.Equal(0, CryptoPlayerPrefs.GetInt("EucalyptusUnlocked"));
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}

	[Fact]
	public void ATouchOnTheLeftHalfSwingsTheLeftFlipperUpAndItPushesTheBallOnItUp()
	{
		using (Play p = Play.StartMinigame("Pineball"))
		{
			Rigidbody ball = GameObject.Find("Seedling").GetComponent<Rigidbody>();
			// The ball is set just right of and above the left flipper with zero velocity, so any
			// upward speed must come from the flipper.
			ball.position = GameObject.Find("LeftFlipper").transform.position + new Vector3(0.3f, 0.15f, 0); ball.velocity = Vector3.zero;
			p.Lines("touch began 200 900", "wait 3");
			Assert.True(GameObject.Find("LeftFlipper").GetComponent<HingeJoint>().angle > 5 && GameObject.Find("RightFlipper").GetComponent<HingeJoint>().angle == 0);
			Assert.True(ball.velocity.y > 2, "ball velocity " + ball.velocity);
			Assert.True(p.Exceptions == 0, p.Errors);
		}
	}
}
