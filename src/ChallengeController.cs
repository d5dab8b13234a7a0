/*
 * Runs a rotating set of three challenges that lasts 12 hours. Start restores the saved period
 * start and three ids from CryptoPlayerPrefs, or draws a fresh set, and Update counts down every
 * frame, drawing a new set once the period has run out. Each Check...Challenge coroutine waits
 * briefly, turns a category-local index into a global challenge id and passes it to
 * CheckForChallenge. On a match, CheckForChallenge shows the popout with that slot's icon, text
 * and reward, replaces only that slot with an unused id, saves it and redraws all three items.
 */
using UnityEngine;
using System.Collections;

public class ChallengeController : MonoBehaviour {

	/// <summary>
	/// Receives the countdown text that CalculateTimeRemaining rebuilds every frame.
	/// </summary>
	public UILabel remainingTime;

	/// <summary>
	/// Slot n always shows challengen, and CheckForChallenge reads a slot's icon and description
	/// back from here to fill the popout.
	/// </summary>
	public AchievementItemController challengeItem1, challengeItem2, challengeItem3;

	/// <summary>
	/// Coin reward per challenge, indexed by global challenge id, so it needs an entry for every id
	/// from 0 to NumChallenges - 1.
	/// </summary>
	public int[] challenges;

	public PopoutController popout;

	/// <summary>
	/// Time left in the current period; it reaches zero or less once the period has passed.
	/// </summary>
	private System.TimeSpan timeRemaining;

	/// <summary>
	/// Local time at which the current set was drawn; the period ends duration hours after it.
	/// </summary>
	private System.DateTime originTime;

	//stores challenge ids
	int challenge1, challenge2, challenge3;

	/// <summary>
	/// Length of one challenge period in hours, used by CalculateTimeRemaining.
	/// </summary>
	float duration = 12;

	//defines the total number of challenges
	private int NumChallenges = 182;



	void Start () {
		// Restores the saved period start and picks, so restarting the app neither resets the
		// timer nor rerolls the challenges.
		// The time was saved with DateTime.ToString() in the current culture; one saved under
		// another culture may not parse, and new challenges are then drawn.
		if(CryptoPlayerPrefs.HasKey("ChallengeTime") && System.DateTime.TryParse(CryptoPlayerPrefs.GetString("ChallengeTime"), out originTime))
		{
			
			// The ids are read only when the saved time parsed; they were saved alongside it by
			// GenerateNewChallenges or CheckForChallenge.
			challenge1 = CryptoPlayerPrefs.GetInt("Challenge1");
			challenge2 = CryptoPlayerPrefs.GetInt("Challenge2");
			challenge3 = CryptoPlayerPrefs.GetInt("Challenge3");
			// Only the items need rebuilding here; the countdown keeps running from the restored
			// originTime.
			RefreshChallengeMenu();
			
		}
		else
		{
			// With no usable saved time, a new period starts now and is saved.
			GenerateNewChallenges();
		}
		
	}

	/// <summary>
	/// Called every frame, so the label ticks down and expiry is noticed within one frame.
	/// </summary>
	void Update()
	{
		CalculateTimeRemaining();
	}

	public void CalculateTimeRemaining()
	{

		// Elapsed time since the period began. Example: a set drawn 3h20m ago gives 03:20:00, and
		// 12h minus that leaves 08:40:00, shown as "resets in 08:40:00"; with a 12-hour period the
		// Hours component covers all whole hours left.
		timeRemaining = System.DateTime.Now - originTime;

		//find difference in time
		timeRemaining = System.TimeSpan.FromHours(duration).Subtract(timeRemaining);
		//update the label
		remainingTime.text = "resets in " + timeRemaining.Hours.ToString("00") + ":" 
			+ timeRemaining.Minutes.ToString("00") + ":" 
				+ timeRemaining.Seconds.ToString("00");

		//if the challenges are expired, generate new ones
		if(timeRemaining.TotalSeconds <= 0)
		{
			// This restarts the period from now, so on the next frame the remaining time is
			// positive again and a new set is drawn only once per expiry.
			GenerateNewChallenges();
		}
	}
	//generate new challenges
	public void GenerateNewChallenges()
    {
		// The period start is kept in memory and also saved as text, which Start parses back on
		// the next launch.
		originTime = System.DateTime.Now;
        CryptoPlayerPrefs.SetString("ChallengeTime", System.DateTime.Now.ToString());
		// Random.Range with int arguments excludes the upper bound, so ids run from 0 to 181, and
		// each has a branch in UpdateChallengeItem.
		challenge1 = Random.Range(0,NumChallenges);

		challenge2 = Random.Range(0,NumChallenges);

		challenge3 = Random.Range(0,NumChallenges);
		// These loops redraw until all three ids differ, so no challenge sits in two slots at
		// once.
		while(challenge2 == challenge1)
		{
			challenge2 = Random.Range(0,NumChallenges);
		}
		while(challenge3 == challenge1 || challenge3 == challenge2)
		{
			challenge3 = Random.Range(0,NumChallenges);
		}
		// The ids are saved together with the time, so a restart within the period brings back the
		// same set.
		CryptoPlayerPrefs.SetInt("Challenge1",challenge1);
		CryptoPlayerPrefs.SetInt("Challenge2",challenge2);
		CryptoPlayerPrefs.SetInt("Challenge3",challenge3);
		RefreshChallengeMenu();

	}

	//geneate a new random challenge id
	public int GetNewChallenge()
	{
		// Draws until the id differs from all three current slots, including the one being
		// replaced, so a finished challenge is not handed straight back and the slots stay
		// distinct.
		int newChallenge = Random.Range(0,NumChallenges);
		while(newChallenge == challenge1 || newChallenge == challenge2 || newChallenge == challenge3)
		{
			newChallenge = Random.Range(0,NumChallenges);
		}
		return newChallenge;
	}

	public void RefreshChallengeMenu()
	{
		// Each slot is rebuilt from its own id. CheckForChallenge relies on this fixed pairing
		// when it reads a slot back for the popout.
		UpdateChallengeItem(challengeItem1, challenge1);
		UpdateChallengeItem(challengeItem2, challenge2);
		UpdateChallengeItem(challengeItem3, challenge3);



	}

	//sets the challenge item to have the correct challenge based on its challenge id
	public void UpdateChallengeItem(AchievementItemController item, int id)
	{
		// The icon is copied from sprites held by the AchievementMenuController on this same
		// GameObject, chosen by id range: 0 sun, 1 watercan, 2–5 potions, 6 camera, 7 mic, 8 and
		// 16 tree, 9 prune, 10–15 toy, 17–106 food, 107–181 games. For example, id 42 falls in
		// 17–106 and gets the food icon.
		if(id == 0)
		{
			item.icon.atlas = this.GetComponent<AchievementMenuController>().sun.atlas;
			item.icon.spriteName = this.GetComponent<AchievementMenuController>().sun.spriteName;
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().sun.aspectRatio;
		}
		else if(id == 1)
		{
			item.icon.atlas = this.GetComponent<AchievementMenuController>().watercan.atlas;
			item.icon.spriteName = this.GetComponent<AchievementMenuController>().watercan.spriteName;
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().watercan.aspectRatio;
		}
		else if(id > 1 && id < 6)
		{
			item.icon.atlas = this.GetComponent<AchievementMenuController>().potions.atlas;
			item.icon.spriteName = this.GetComponent<AchievementMenuController>().potions.spriteName;
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().potions.aspectRatio;
		}
		else if(id == 6)
		{
			item.icon.atlas = this.GetComponent<AchievementMenuController>().camera.atlas;
			item.icon.spriteName = this.GetComponent<AchievementMenuController>().camera.spriteName;
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().camera.aspectRatio;
		}
		else if(id == 7)
		{
			item.icon.atlas = this.GetComponent<AchievementMenuController>().mic.atlas;
			item.icon.spriteName = this.GetComponent<AchievementMenuController>().mic.spriteName;
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().mic.aspectRatio;
		}
		else if(id == 8 || id == 16)
		{
			item.icon.atlas = this.GetComponent<AchievementMenuController>().tree.atlas;
			item.icon.spriteName = this.GetComponent<AchievementMenuController>().tree.spriteName;
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().tree.aspectRatio;
		}
		else if(id == 9)
		{
			item.icon.atlas = this.GetComponent<AchievementMenuController>().prune.atlas;
			item.icon.spriteName = this.GetComponent<AchievementMenuController>().prune.spriteName;
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().prune.aspectRatio;
		}
		else if(id >= 10 && id <= 15)
		{
			// The toy ids share one atlas, but each id gets its own sprite name from the switch
			// below.
			item.icon.atlas = this.GetComponent<AchievementMenuController>().toy.atlas;
			switch(id)
			{
				case 10:
					item.icon.spriteName = "toyBunny";
					break;
				case 11:
					item.icon.spriteName = "toyBird";
					break;
				case 12:
					item.icon.spriteName = "toyFrog";
					break;
				case 13:
					item.icon.spriteName = "toySquirrel";
					break;
				case 14:
					item.icon.spriteName = "toyBat";
					break;
				case 15:
					item.icon.spriteName = "toyRacoon";
					break;
			}
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().toy.aspectRatio;

		}
		else if(id >= 17 && id <= 106)
		{
			item.icon.atlas = this.GetComponent<AchievementMenuController>().food.atlas;
			item.icon.spriteName = this.GetComponent<AchievementMenuController>().food.spriteName;
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().food.aspectRatio;
		}
		else if(id >= 107 && id <= 181)
		{
			item.icon.atlas = this.GetComponent<AchievementMenuController>().games.atlas;
			item.icon.spriteName = this.GetComponent<AchievementMenuController>().games.spriteName;
			item.icon.aspectRatio = this.GetComponent<AchievementMenuController>().games.aspectRatio;
		}
		// Text comes from the localization key "challenge" plus the id, such as challenge42, and
		// the reward line appends the coin amount from challenges[id].
		item.description.text = Localization.Get("challenge"+id);
		string reward = Localization.Get("buttonReward") + "\n:C " + challenges[id].ToString();
		item.SetData(Localization.Get("challenge"+id),false, reward);

	}

	//check if the game meets a challenge
	public void CheckForChallenge(int val)
	{
		// Slots are tested in order, and at most one is completed per call; since the ids are kept
		// distinct, only one can match. A val held by no slot does nothing.
		if(challenge1 == val)
		{
			// The popout is filled from the slot's current icon and text before the slot is
			// reassigned; doing these steps the other way round would show the replacement
			// challenge instead.
			popout.Set(challengeItem1.icon.atlas, challengeItem1.icon.spriteName, challengeItem1.icon.aspectRatio, challengeItem1.description.text, challenges[challenge1]);
			challenge1 = GetNewChallenge();
			// The new id is saved at once, but the period start is left unchanged, so the
			// replacement expires along with the rest of the set.
			CryptoPlayerPrefs.SetInt("Challenge1",challenge1);
			RefreshChallengeMenu();
		}
		else if(challenge2 == val)
		{
			popout.Set(challengeItem2.icon.atlas, challengeItem2.icon.spriteName, challengeItem2.icon.aspectRatio, challengeItem2.description.text, challenges[challenge2]);
			challenge2 = GetNewChallenge();
			CryptoPlayerPrefs.SetInt("Challenge2",challenge2);
			RefreshChallengeMenu();
			
		}
		else if(challenge3 == val)
		{
			popout.Set(challengeItem3.icon.atlas, challengeItem3.icon.spriteName, challengeItem3.icon.aspectRatio, challengeItem3.description.text, challenges[challenge3]);
			challenge3 = GetNewChallenge();
			CryptoPlayerPrefs.SetInt("Challenge3",challenge3);
			RefreshChallengeMenu();
		}
	}

	/// <summary>
	/// The sun challenge is global id 0. Like the other checks, it fires only after the delay has
	/// passed once the coroutine is running.
	/// </summary>
	public IEnumerator CheckSunChallenge()
	{
		yield return new WaitForSeconds(1f);
		CheckForChallenge(0);
		yield return null;
	}

	public IEnumerator CheckWaterChallenge()
	{
		yield return new WaitForSeconds(1f);
		CheckForChallenge(1);
		yield return null;
	}
	/// <summary>
	/// Potion indexes 0–3 map to ids 2–5; any other index checks nothing.
	/// </summary>
	public IEnumerator CheckPotionChallenge(int id)
	{
		yield return new WaitForSeconds(1f);
		if(id == 0)
		{
			CheckForChallenge(2);
		}
		else if(id == 1)
		{
			CheckForChallenge(3);
		}
		else if(id == 2)
		{
			CheckForChallenge(4);
		}
		else if(id == 3)
		{
			CheckForChallenge(5);
		}

	}


	/// <summary>
	/// The camera check waits two seconds instead of one before checking id 6.
	/// </summary>
	public IEnumerator CheckCameraChallenge()
	{
		yield return new WaitForSeconds(2f);
		CheckForChallenge(6);
		yield return null;
	}

	public IEnumerator CheckMicChallenge()
	{
		yield return new WaitForSeconds(1f);
		CheckForChallenge(7);
		yield return null;
	}

	/// <summary>
	/// Grove is id 8, which shares the tree icon with the tickle challenge, id 16.
	/// </summary>
	public IEnumerator CheckGroveChallenge()
	{
		yield return new WaitForSeconds(2f);
		CheckForChallenge(8);
		yield return null;
	}
	public IEnumerator CheckPruneChallenge()
	{
		yield return new WaitForSeconds(1f);
		CheckForChallenge(9);
		yield return null;
	}

	/// <summary>
	/// Toy indexes map to ids 10–15 as listed below; an index without a branch checks nothing.
	/// </summary>
	public IEnumerator CheckToyChallenge(int id)
	{
		yield return new WaitForSeconds(1f);
		if(id == 0)
		{
			CheckForChallenge(10);
		}
		else if(id == 1)
		{
			CheckForChallenge(11);
		}

		else if(id == 3)
		{
			CheckForChallenge(12);
		}
		else if(id == 4)
		{
			CheckForChallenge(13);
		}		
		else if(id == 5)
		{
			CheckForChallenge(14);
		}
		else if(id == 6)
		{
			CheckForChallenge(15);
		}
		yield return null;
	}

	public IEnumerator CheckTickleChallenge()
	{
		yield return new WaitForSeconds(1f);
		CheckForChallenge(16);
		yield return null;
	}

	/// <summary>
	/// Breakfast indexes 0–14 map to id 17 + index; for example, 4 gives 21.
	/// </summary>
	public IEnumerator CheckBreakfastChallenge(int id)
	{
		yield return new WaitForSeconds(1f);
		if(id == 0)
		{
		CheckForChallenge(17);
		}
		else if(id == 1)
		{
			CheckForChallenge(18);
		}
		else if(id == 2)
		{
			CheckForChallenge(19);
		}
		else if(id == 3)
		{
			CheckForChallenge(20);
		}
		else if(id == 4)
		{
			CheckForChallenge(21);
		}
		else if(id == 5)
		{
			CheckForChallenge(22);
		}
		else if(id == 6)
		{
			CheckForChallenge(23);
		}
		else if(id == 7)
		{
			CheckForChallenge(24);
		}
		else if(id == 8)
		{
			CheckForChallenge(25);
		}
		else if(id == 9)
		{
			CheckForChallenge(26);
		}
		else if(id == 10)
		{
			CheckForChallenge(27);
		}
		else if(id == 11)
		{
			CheckForChallenge(28);
		}
		else if(id == 12)
		{
			CheckForChallenge(29);
		}
		else if(id == 13)
		{
			CheckForChallenge(30);
		}
		else if(id == 14)
		{
			CheckForChallenge(31);
		}
		yield return null;
	}

	/// <summary>
	/// Meal ids 100–114 map to id − 68, which is 32–46; for example, 107 gives 39.
	/// </summary>
	public IEnumerator CheckMealChallenge(int id)
	{
		yield return new WaitForSeconds(1f);
		if(id == 100)
		{
			CheckForChallenge(32);
		}
		else if(id == 101)
		{
			CheckForChallenge(33);
		}
		else if(id == 102)
		{
			CheckForChallenge(34);
		}
		else if(id == 103)
		{
			CheckForChallenge(35);
		}
		else if(id == 104)
		{
			CheckForChallenge(36);
		}
		else if(id == 105)
		{
			CheckForChallenge(37);
		}
		else if(id == 106)
		{
			CheckForChallenge(38);
		}
		else if(id == 107)
		{
			CheckForChallenge(39);
		}
		else if(id == 108)
		{
			CheckForChallenge(40);
		}
		else if(id == 109)
		{
			CheckForChallenge(41);
		}
		else if(id == 110)
		{
			CheckForChallenge(42);
		}
		else if(id == 111)
		{
			CheckForChallenge(43);
		}
		else if(id == 112)
		{
			CheckForChallenge(44);
		}
		else if(id == 113)
		{
			CheckForChallenge(45);
		}
		else if(id == 114)
		{
			CheckForChallenge(46);
		}
		yield return null;
	}

	/// <summary>
	/// Fruit ids 200–214 map to id − 138, which is 62–76.
	/// </summary>
	public IEnumerator CheckFruitChallenge(int id)
	{
		yield return new WaitForSeconds(1f);
		if(id == 200)
		{
			CheckForChallenge(62);
		}
		else if(id == 201)
		{
			CheckForChallenge(63);
		}
		else if(id == 202)
		{
			CheckForChallenge(64);
		}
		else if(id == 203)
		{
			CheckForChallenge(65);
		}
		else if(id == 204)
		{
			CheckForChallenge(66);
		}
		else if(id == 205)
		{
			CheckForChallenge(67);
		}
		else if(id == 206)
		{
			CheckForChallenge(68);
		}
		else if(id == 207)
		{
			CheckForChallenge(69);
		}
		else if(id == 208)
		{
			CheckForChallenge(70);
		}
		else if(id == 209)
		{
			CheckForChallenge(71);
		}
		else if(id == 210)
		{
			CheckForChallenge(72);
		}
		else if(id == 211)
		{
			CheckForChallenge(73);
		}
		else if(id == 212)
		{
			CheckForChallenge(74);
		}
		else if(id == 213)
		{
			CheckForChallenge(75);
		}
		else if(id == 214)
		{
			CheckForChallenge(76);
		}
		yield return null;
	}


		/// <summary>
		/// Vegetable ids 300–314 map to id − 223, which is 77–91.
		/// </summary>
		public IEnumerator CheckVegetableChallenge(int id)
	{
		yield return new WaitForSeconds(1f);
		if(id == 300)
		{
			CheckForChallenge(77);
		}
		else if(id == 301)
		{
			CheckForChallenge(78);
		}
		else if(id == 302)
		{
			CheckForChallenge(79);
		}
		else if(id == 303)
		{
			CheckForChallenge(80);
		}
		else if(id == 304)
		{
			CheckForChallenge(81);
		}
		else if(id == 305)
		{
			CheckForChallenge(82);
		}
		else if(id == 306)
		{
			CheckForChallenge(83);
		}
		else if(id == 307)
		{
			CheckForChallenge(84);
		}
		else if(id == 308)
		{
			CheckForChallenge(85);
		}
		else if(id == 309)
		{
			CheckForChallenge(86);
		}
		else if(id == 310)
		{
			CheckForChallenge(87);
		}
		else if(id == 311)
		{
			CheckForChallenge(88);
		}
		else if(id == 312)
		{
			CheckForChallenge(89);
		}
		else if(id == 313)
		{
			CheckForChallenge(90);
		}
		else if(id == 314)
		{
			CheckForChallenge(91);
		}
		yield return null;
	}

	/// <summary>
	/// Drink ids 400–414 map to id − 353, which is 47–61, between the meal and fruit blocks.
	/// </summary>
	public IEnumerator CheckDrinkChallenge(int id)
	{
		yield return new WaitForSeconds(1f);
		if(id == 400)
		{
			CheckForChallenge(47);
		}
		else if(id == 401)
		{
			CheckForChallenge(48);
		}
		else if(id == 402)
		{
			CheckForChallenge(49);
		}
		else if(id == 403)
		{
			CheckForChallenge(50);
		}
		else if(id == 404)
		{
			CheckForChallenge(51);
		}
		else if(id == 405)
		{
			CheckForChallenge(52);
		}
		else if(id == 406)
		{
			CheckForChallenge(53);
		}
		else if(id == 407)
		{
			CheckForChallenge(54);
		}
		else if(id == 408)
		{
			CheckForChallenge(55);
		}
		else if(id == 409)
		{
			CheckForChallenge(56);
		}
		else if(id == 410)
		{
			CheckForChallenge(57);
		}
		else if(id == 411)
		{
			CheckForChallenge(58);
		}
		else if(id == 412)
		{
			CheckForChallenge(59);
		}
		else if(id == 413)
		{
			CheckForChallenge(60);
		}
		else if(id == 414)
		{
			CheckForChallenge(61);
		}
		yield return null;
		}

		/// <summary>
		/// Dessert ids 500–514 map to id − 408, which is 92–106, the top of the food icon range.
		/// </summary>
		public IEnumerator CheckDessertChallenge(int id)
		{
		yield return new WaitForSeconds(1f);
			if(id == 500)
			{
				CheckForChallenge(92);
			}
			else if(id == 501)
			{
				CheckForChallenge(93);
			}
			else if(id == 502)
			{
				CheckForChallenge(94);
			}
			else if(id == 503)
			{
				CheckForChallenge(95);
			}
			else if(id == 504)
			{
				CheckForChallenge(96);
			}
			else if(id == 505)
			{
				CheckForChallenge(97);
			}
			else if(id == 506)
			{
				CheckForChallenge(98);
			}
			else if(id == 507)
			{
				CheckForChallenge(99);
			}
			else if(id == 508)
			{
				CheckForChallenge(100);
			}
			else if(id == 509)
			{
				CheckForChallenge(101);
			}
			else if(id == 510)
			{
				CheckForChallenge(102);
			}
			else if(id == 511)
			{
				CheckForChallenge(103);
			}
			else if(id == 512)
			{
				CheckForChallenge(104);
			}
			else if(id == 513)
			{
				CheckForChallenge(105);
			}
			else if(id == 514)
			{
				CheckForChallenge(106);
			}
			yield return null;
		}


	public IEnumerator CheckMinigameChallenge(string gameName, int score)
	{
		// The lookup runs before the wait and needs a GameObject named PlayerDataManager in the
		// scene.
		PlayerDataController pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();

		//give some delay
		//if a victory popout appeared, wait a little before giving achievement
        yield return new WaitForSeconds(3f);
		// Each game owns five consecutive ids: one for playing at all, then four score tiers. The
		// tiers are separate ifs, so one result checks every tier it reaches; for example, Skyhop
		// with score 60 checks 107, 108 and 109 but not 110 or 111.
		if(gameName == "Skyhop")
		{
			// CheckForChallenge refreshes slots immediately, so a replacement drawn here can
			// itself be matched by a later tier check in this same pass.
			CheckForChallenge(107);
			if(score >= 10)
			{
				CheckForChallenge(108);
			}
			if(score >= 50)
			{
				CheckForChallenge(109);
			}
			if(score >= 100)
			{
				CheckForChallenge(110);
			}
			if(score >= 150)
			{
				CheckForChallenge(111);
			}
		}
		else if(gameName == "Matchtap")
		{
			CheckForChallenge(112);
			if(score >= 20)
			{
				CheckForChallenge(113);
			}
			if(score >= 30)
			{
				CheckForChallenge(114);
			}
			if(score >= 40)
			{
				CheckForChallenge(115);
			}
			if(score >= 50)
			{
				CheckForChallenge(116);
			}
		}
		else if(gameName == "Connecttwo")
		{
			CheckForChallenge(117);
			if(score >= 30)
			{
				CheckForChallenge(118);
			}
			if(score >= 50)
			{
				CheckForChallenge(119);
			}
			if(score >= 100)
			{
				CheckForChallenge(120);
			}
			if(score >= 200)
			{
				CheckForChallenge(121);
			}
		}
		else if(gameName == "Seedlingswap")
		{
			CheckForChallenge(122);
			if(score >= 100)
			{
				CheckForChallenge(123);
			}
			if(score >= 150)
			{
				CheckForChallenge(124);
			}
			if(score >= 200)
			{
				CheckForChallenge(125);
			}
			if(score >= 300)
			{
				CheckForChallenge(126);
			}
		}
		else if(gameName == "Seedlingpopper")
		{
			CheckForChallenge(127);
			if(score >= 30)
			{
				CheckForChallenge(128);
			}
			if(score >= 50)
			{
				CheckForChallenge(129);
			}
			if(score >= 100)
			{
				CheckForChallenge(130);
			}
			if(score >= 150)
			{
				CheckForChallenge(131);
			}
		}
		else if(gameName == "Hoops")
		{
			CheckForChallenge(132);
			if(score >= 30)
			{
				CheckForChallenge(133);
			}
			if(score >= 100)
			{
				CheckForChallenge(134);
			}
			if(score >= 120)
			{
				CheckForChallenge(135);
			}
			if(score >= 150)
			{
				CheckForChallenge(136);
			}
		}
		else if(gameName == "Goal")
		{
			CheckForChallenge(137);
			if(score >= 5)
			{
				CheckForChallenge(138);
			}
			if(score >= 10)
			{
				CheckForChallenge(139);
			}
			if(score >= 20)
			{
				CheckForChallenge(140);
			}
			if(score >= 30)
			{
				CheckForChallenge(141);
			}
		}
		
		else if(gameName == "Water")
		{
			CheckForChallenge(142);
			if(score >= 5)
			{
				CheckForChallenge(143);
			}
			if(score >= 10)
			{
				CheckForChallenge(144);
			}
			if(score >= 15)
			{
				CheckForChallenge(145);
			}
			if(score >= 20)
			{
				CheckForChallenge(146);
			}
		}

		
		else if(gameName == "Pipes")
		{
			CheckForChallenge(147);
			if(score >= 20)
			{
				CheckForChallenge(148);
			}
			if(score >= 45)
			{
				CheckForChallenge(149);
			}
			if(score >= 55)
			{
				CheckForChallenge(150);
			}
			if(score >= 60)
			{
				CheckForChallenge(151);
			}
		}

		
		else if(gameName == "Windmill")
		{
			CheckForChallenge(152);
			if(score >= 15)
			{
				CheckForChallenge(153);
			}
			if(score >= 20)
			{
				CheckForChallenge(154);
			}
			if(score >= 50)
			{
				CheckForChallenge(155);
			}
			if(score >= 80)
			{
				CheckForChallenge(156);
			}
		}

		
		else if(gameName == "Flowfree")
		{
			CheckForChallenge(157);
			if(score >= 15)
			{
				CheckForChallenge(158);
			}
			if(score >= 30)
			{
				CheckForChallenge(159);
			}
			if(score >= 40)
			{
				CheckForChallenge(160);
			}
			if(score >= 50)
			{
				CheckForChallenge(161);
			}
		}

		
		else if(gameName == "Jet")
		{
			CheckForChallenge(162);
			if(score >= 5)
			{
				CheckForChallenge(163);
			}
			if(score >= 8)
			{
				CheckForChallenge(164);
			}
			if(score >= 10)
			{
				CheckForChallenge(165);
			}
			if(score >= 15)
			{
				CheckForChallenge(166);
			}
		}

		
		else if(gameName == "Raindrop")
		{
			CheckForChallenge(167);
			if(score >= 5)
			{
				CheckForChallenge(168);
			}
			if(score >= 10)
			{
				CheckForChallenge(169);
			}
			if(score >= 12)
			{
				CheckForChallenge(170);
			}
			if(score >= 15)
			{
				CheckForChallenge(171);
			}
		}

		
		else if(gameName == "Cloudpass")
		{
			CheckForChallenge(172);
			if(score >= 80)
			{
				CheckForChallenge(173);
			}
			if(score >= 100)
			{
				CheckForChallenge(174);
			}
			if(score >= 120)
			{
				CheckForChallenge(175);
			}
			if(score >= 150)
			{
				CheckForChallenge(176);
			}
		}

		
		else if(gameName == "Colortap")
		{
			Debug.Log ("HERE==========================================================================");
			CheckForChallenge(177);
			if(score >= 20)
			{
				CheckForChallenge(178);
			}
			if(score >= 80)
			{
				CheckForChallenge(179);
			}
			if(score >= 120)
			{
				CheckForChallenge(180);
			}
			if(score >= 180)
			{
				CheckForChallenge(181);
			}
		}

		// The stored minigame result is cleared after the checks; an unrecognised gameName also
		// reaches this reset without checking anything.
		pManager.ChallengeMinigameName = null;
		pManager.ChallengeMinigameScore = 0;
		yield return null;
	}


}
