/*
 * Tracks a login streak of one to five days, grants that day's reward and shows it on a fading
 * panel. StartCheck compares the stored date with today; on a first run, or one or more days
 * later, it calls CheckDailyReward to advance or reset the streak and pay. Each Give method
 * records the reward's text, amount, icon, colour and clothing flag in CryptoPlayerPrefs.
 * UpdateMenuVisuals reads those back, so the prefs are what a grant and a later redisplay through
 * ExtMenuTrigger share. CallToShow ticks the day markers and shows the panel.
 */
using UnityEngine;
using System;

public class DailyRewardController : MonoBehaviour {

	public UILabel 					winningsTxt;
	public UISprite 				winningSprite;
	public DailyItemController		day1, day2, day3, day4, day5;
	public GameObject				vShopController, fShopController, pShopController, bathShopController;	
	string 							winTxt;
	/// <summary>
	/// The award amounts are copied from PlayerDataController in StartCheck and again in
	/// CheckDailyReward.
	/// </summary>
	int								day1Award;
	int								day2Award;
	int								day4Award;
	System.DateTime 				today;
	/// <summary>
	/// Holds the streak day, 1 to 5 after CheckDailyReward. It starts at 0, which CheckDailyReward
	/// turns into day 1.
	/// </summary>
	int 							consecutiveDays;
	PlayerDataController			pManager;
	int								myColor;
	bool							isClothing;
	public GameObject				currentTree;

	public void StartCheck()
	{
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		day1Award = pManager.day1Award;
		day2Award = pManager.day2Award;
		day4Award = pManager.day4Award;
		// if first time running the game
		if(!CryptoPlayerPrefs.HasKey("today"))
		{
			print("FIRST RUN");
			today = System.DateTime.Today;
			CryptoPlayerPrefs.SetString("today", today.ToString());
			// consecutiveDays is still 0 here; CheckDailyReward raises it to 1 and saves it again.
			CryptoPlayerPrefs.SetInt("dayslogged", consecutiveDays);

			// UpdateMenuVisuals, run inside CheckDailyReward, redraws this label from the stored
			// CoinValue whenever that value is not zero.
			winTxt = Localization.Get("dailyRewardMessage") + " 30 " + Localization.Get("coinShop_coins") + "!";
			CryptoPlayerPrefs.SetString("wintxt", winTxt);
			
			winningsTxt.text = winTxt;
			CheckDailyReward();
			CallToShow();
		}
		else
		{
		// If parsing fails, today becomes DateTime.MinValue, so the gap below counts as two or
		// more days and the streak restarts.
		System.DateTime.TryParse(CryptoPlayerPrefs.GetString("today"), out today); // get the stored DateTime
		// Today is saved before the comparison, so a second launch on the same day sees a gap of 0
		// and grants nothing.
		CryptoPlayerPrefs.SetString("today", System.DateTime.Today.ToString()); // set new DateTime
		consecutiveDays = CryptoPlayerPrefs.GetInt("dayslogged");
		
		// The labels are first set from the last stored reward, so a launch on the same day still
		// shows it.
		winTxt = CryptoPlayerPrefs.GetString("wintxt");
		winningsTxt.text = winTxt;
		winningSprite.atlas = Resources.Load<UIAtlas>(CryptoPlayerPrefs.GetString("winningatlas"));
		winningSprite.spriteName = CryptoPlayerPrefs.GetString("winningsprite");
		
		// Both values are midnights from DateTime.Today, so TotalDays is a whole number. A value
		// of 1 means the last launch was yesterday and 0 means the same day. A negative gap, from
		// a clock set back, matches neither branch.
		TimeSpan difference = System.DateTime.Today - today; // get the difference between todays DateTime and the stored DateTime
		Debug.Log(difference.TotalDays + " days have past since last login.");
		
		if (difference.TotalDays >= 1 && difference.TotalDays <2 ){ // over 24h but less then 48; consecutive daily login 
			CheckDailyReward();
			CallToShow();
		}
		
		if (difference.TotalDays >= 2)  // 48 or more; missed a day
		{ 
			// CheckDailyReward then adds one, so a broken streak starts again on day 1 with the
			// day-one award.
			consecutiveDays = 0; //  starting the streak at zero will make the streak start over on refresh
			CheckDailyReward();
			CallToShow();
		}
		}		
	}
	
	/// <summary>
	/// Logs the stored login date when the application quits.
	/// </summary>
	void OnApplicationQuit(){print("Today Logged as: " + DateTime.Parse(CryptoPlayerPrefs.GetString("today")));}
	
	void CheckDailyReward()
	{
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		day1Award = pManager.day1Award;
        day2Award = pManager.day2Award;
		day4Award = pManager.day4Award;
		
		// For example, a stored 5 plus this launch gives 6, which wraps to 1 and pays day1Award
		// again.
		consecutiveDays++; // add one for game launch
		if(consecutiveDays == 6){ // reset 6th day to first day
			consecutiveDays = 1;
		}
		Debug.Log(consecutiveDays + " consecutive days logging in");
		// This is saved before the grant; CallToShow and ExtMenuTrigger read the same value back.
		CryptoPlayerPrefs.SetInt("dayslogged", consecutiveDays);
		
		if(consecutiveDays == 1) // first day
		{
				GiveCoinAward(day1Award);
				
		}
		else if(consecutiveDays == 2) // second day
		{
				GiveCoinAward(day2Award);
				
		}
		else if(consecutiveDays == 3) // third 
		{
				GiveSilverAward();
		}
		else if(consecutiveDays == 4) // fourth
		{
				GiveCoinAward(day4Award);
				
		}
		else if(consecutiveDays == 5) // fifth
		{
				GiveGoldAward();
		}
		// Runs after the grant, so the panel reads the prefs the Give method has just written.
		UpdateMenuVisuals();
	}//end CheckDailyReward
	
	/// <summary>
	/// Rebuilds the reward panel from prefs alone, so it shows the last reward without granting
	/// anything. The text is chosen in this order: a nonzero CoinValue, then a nonzero BoostValue,
	/// then the stored wintxt when no CoinValue key exists, and otherwise the stored ItemName. Item
	/// awards set both values to zero, so they reach the last case.
	/// </summary>
	public void UpdateMenuVisuals()
	{
		if(CryptoPlayerPrefs.GetInt("CoinValue") != 0)
		{
			winningsTxt.text = Localization.Get("dailyRewardMessage") + " " + CryptoPlayerPrefs.GetInt("CoinValue").ToString() + " " + Localization.Get("coinShop_coins") + "!";
		}
		else if(CryptoPlayerPrefs.GetInt("BoostValue") != 0)
		{
			winningsTxt.text = Localization.Get("dailyRewardMessage") + CryptoPlayerPrefs.GetInt("BoostValue").ToString() + Localization.Get("dailyRewardBoostTokens") + "!";
		}
		else if(!CryptoPlayerPrefs.HasKey("CoinValue"))
		{
			winningsTxt.text = CryptoPlayerPrefs.GetString("wintxt");
		}
		else{
				winningsTxt.text = Localization.Get("dailyRewardMessage") + ":\n" +Localization.Get(CryptoPlayerPrefs.GetString("ItemName"));
		}
		winningSprite.atlas = Resources.Load<UIAtlas>(CryptoPlayerPrefs.GetString("winningatlas"));
		winningSprite.spriteName = CryptoPlayerPrefs.GetString("winningsprite");
		
		myColor = CryptoPlayerPrefs.GetInt("dailyrewardcolor");
		// dailyrewardcolor is an index into ColorList.getColor; coin and boost rewards store 0.
		winningSprite.color = ColorList.getColor[myColor];
		
		// The clothing flag is stored as the text True or False. Clothing icons are drawn at 120
		// px and 22 lower; other icons are drawn at 80 px at y 0.
		isClothing = (CryptoPlayerPrefs.GetString("isclothing") == "True");
		if(isClothing)
		{
			winningSprite.transform.localPosition = new Vector3(winningSprite.transform.localPosition.x, -22,0);
			winningSprite.width = 120;
			winningSprite.height = 120;
		}
		else
		{
			winningSprite.transform.localPosition = new Vector3(winningSprite.transform.localPosition.x, 0,0);
			winningSprite.width = 80;
			winningSprite.height = 80;
		}
				
	}
	
	/// <summary>
	/// Pays the coins now and records the text, amount, icon and colour 0 so UpdateMenuVisuals can
	/// draw this reward again later. CoinValue is checked first there, so a nonzero amount wins
	/// over any stored BoostValue.
	/// </summary>
	public void GiveCoinAward(int coins)
	{
		pManager.AddCoins(coins);
		winTxt = Localization.Get("dailyRewardMessage") +" "+coins+" "+ Localization.Get("coinShop_coins") +"!";
		CryptoPlayerPrefs.SetString("wintxt", winTxt);
		CryptoPlayerPrefs.SetInt("CoinValue", coins);
		CryptoPlayerPrefs.SetString("winningatlas", "Atlas/NewUI");
		CryptoPlayerPrefs.SetString("winningsprite", "p2_coinPack1");
		CryptoPlayerPrefs.SetString("isclothing", "False");
		CryptoPlayerPrefs.SetInt("dailyrewardcolor", 0);
		isClothing = false;
	}
	
	public void GiveSilverAward() // third day's award
	{
		// Range with int bounds excludes the maximum, so five choices, 0 to 4, are equally likely:
		// food, frontwear, backwear, neckwear or five boost tokens.
		int randChoice = UnityEngine.Random.Range(0,5);	
		ShopItemController	shopItem = new ShopItemController();
		bool rewardIsBoosts = false;
		// Both are set to zero so UpdateMenuVisuals shows the item name, or the boost count that
		// case 4 sets.
		CryptoPlayerPrefs.SetInt("CoinValue", 0);
		CryptoPlayerPrefs.SetInt("BoostValue", 0);

		switch(randChoice)
		{
			case 0:
				// A food item gives its icon through spriteAtlasName and spriteName, while vanity
				// items use their icon fields.
				shopItem = fShopController.GetComponent<KitchenShopController>().GetRandomFoodItem();
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.spriteAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.spriteName);
				CryptoPlayerPrefs.SetString("isclothing", "False");
				myColor = shopItem.color;
				isClothing = false;
				break;
			case 1:
				shopItem = vShopController.GetComponent<ShopMenuController>().GetRandomVanityItem(SubCat.Frontwear);
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.iconAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.iconSpriteName);
				CryptoPlayerPrefs.SetString("isclothing", "True");
				myColor = shopItem.color;
				isClothing = true;
				// The item is worn at once only when a tree is set, and the grove check then runs for
				// every phase but baby.
				if(currentTree != null)
				{
					pManager.frontWearID = shopItem.uniqueID;
					currentTree.GetComponent<TreeMaker>().frontwearID = shopItem.uniqueID;
				}
				if(currentTree != null && pManager.GetTreePhase() != TreePhase.Seedling)
				StartCoroutine(currentTree.GetComponent<TreeMaker>().CheckVanityGrove(pManager.bodyWearID, pManager.faceWearID, pManager.headWearID, pManager.neckWearID, pManager.frontWearID, pManager.backWearID));
				break;
			case 2:
				shopItem = vShopController.GetComponent<ShopMenuController>().GetRandomVanityItem(SubCat.Backwear);
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.iconAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.iconSpriteName);
				CryptoPlayerPrefs.SetString("isclothing", "True");
				myColor = shopItem.color;
				isClothing = true;
				if(currentTree != null)
				{
					pManager.backWearID = shopItem.uniqueID;
					currentTree.GetComponent<TreeMaker>().backwearID = shopItem.uniqueID;
				}
				if(currentTree != null && pManager.GetTreePhase() != TreePhase.Seedling)
				StartCoroutine(currentTree.GetComponent<TreeMaker>().CheckVanityGrove(pManager.bodyWearID, pManager.faceWearID, pManager.headWearID, pManager.neckWearID, pManager.frontWearID, pManager.backWearID));
				break;
			case 3:
				shopItem = vShopController.GetComponent<ShopMenuController>().GetRandomVanityItem(SubCat.Neckwear);
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.iconAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.iconSpriteName);
				CryptoPlayerPrefs.SetString("isclothing", "True");
				myColor = shopItem.color;
				isClothing = true;
				if(currentTree != null)
				{
					pManager.neckWearID = shopItem.uniqueID;
					currentTree.GetComponent<TreeMaker>().neckwearID = shopItem.uniqueID;
				}
				if(currentTree != null && pManager.GetTreePhase() != TreePhase.Seedling)
				StartCoroutine(currentTree.GetComponent<TreeMaker>().CheckVanityGrove(pManager.bodyWearID, pManager.faceWearID, pManager.headWearID, pManager.neckWearID, pManager.frontWearID, pManager.backWearID));
				break;
			case 4:
				// There is no item here; the branch below adds the tokens and never reads
				// shopItem.
				shopItem = null;
				rewardIsBoosts = true;
				isClothing = false;
				CryptoPlayerPrefs.SetInt("BoostValue", 5);
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/NewUI");
				CryptoPlayerPrefs.SetString("winningsprite", "minigameToken");
				CryptoPlayerPrefs.SetString("isclothing", "False");
				break;
		}
		
		if(rewardIsBoosts)
		{
			pManager.timeBoosts += 5;
			winTxt = Localization.Get("dailyRewardMessage") + " 5 " + Localization.Get("dailyRewardBoostTokens") + "!";
			CryptoPlayerPrefs.SetString("wintxt", winTxt);
			CryptoPlayerPrefs.SetInt("dailyrewardcolor", 0);
		}
		else
		{
			// ItemName is kept so UpdateMenuVisuals can localise the item name again later.
			pManager.AddItem(shopItem);
			winTxt = Localization.Get("dailyRewardMessage") + ":\n" + Localization.Get(shopItem.itemName);
			CryptoPlayerPrefs.SetString("wintxt", winTxt);
			CryptoPlayerPrefs.SetString("ItemName", shopItem.itemName);
			CryptoPlayerPrefs.SetInt("dailyrewardcolor", myColor);
		}
	}
	
	public void GiveGoldAward() // fifth day
	{
		// Seven choices, 0 to 6, are equally likely: potion, watering can, shears, bodywear,
		// facewear, headwear or ten boost tokens.
		int randChoice = UnityEngine.Random.Range(0,7);	
		ShopItemController	shopItem = new ShopItemController();
		bool itemIsBoosts = false;
		CryptoPlayerPrefs.SetInt("CoinValue", 0);
		CryptoPlayerPrefs.SetInt("BoostValue", 0);

		switch(randChoice)
		{
			case 0:
				shopItem = pShopController.GetComponent<PotionShopController>().GetRandomPotion();
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.spriteAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.spriteName);
				CryptoPlayerPrefs.SetString("isclothing", "False");
				myColor = shopItem.color;
				isClothing = false;
				break;
			case 1:
				shopItem = bathShopController.GetComponent<BathShopController>().GetRandomWateringCan();
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.iconAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.iconSpriteName);
				CryptoPlayerPrefs.SetString("isclothing", "False");
				myColor = shopItem.color;
				isClothing = false;
				break;
			case 2:
				shopItem = bathShopController.GetComponent<BathShopController>().GetRandomShears();
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.iconAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.iconSpriteName);
				CryptoPlayerPrefs.SetString("isclothing", "False");
				myColor = shopItem.color;
				isClothing = false;
				break;
			case  3:
				shopItem = vShopController.GetComponent<ShopMenuController>().GetRandomVanityItem(SubCat.Bodywear);
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.iconAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.iconSpriteName);
				CryptoPlayerPrefs.SetString("isclothing", "True");
				myColor = shopItem.color;
				isClothing = true;
				// As in GiveSilverAward, the item is worn at once only when a tree is set, and the
				// grove check is skipped for the Seedling phase.
				if(currentTree != null)
				{
					pManager.bodyWearID = shopItem.uniqueID;
					currentTree.GetComponent<TreeMaker>().bodywearID = shopItem.uniqueID;
				}
				if(currentTree != null && pManager.GetTreePhase() != TreePhase.Seedling)
				StartCoroutine(currentTree.GetComponent<TreeMaker>().CheckVanityGrove(pManager.bodyWearID, pManager.faceWearID, pManager.headWearID, pManager.neckWearID, pManager.frontWearID, pManager.backWearID));
				break;
			case 4:
				shopItem = vShopController.GetComponent<ShopMenuController>().GetRandomVanityItem(SubCat.Facewear);
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.iconAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.iconSpriteName);
				CryptoPlayerPrefs.SetString("isclothing", "True");
				myColor = shopItem.color;
				isClothing = true;
				if(currentTree != null)
				{
					pManager.faceWearID = shopItem.uniqueID;
					currentTree.GetComponent<TreeMaker>().facewearID = shopItem.uniqueID;
				}
				if(currentTree != null && pManager.GetTreePhase() != TreePhase.Seedling)
				StartCoroutine(currentTree.GetComponent<TreeMaker>().CheckVanityGrove(pManager.bodyWearID, pManager.faceWearID, pManager.headWearID, pManager.neckWearID, pManager.frontWearID, pManager.backWearID));
				break;
			case 5:
				shopItem = vShopController.GetComponent<ShopMenuController>().GetRandomVanityItem(SubCat.Headwear);
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/" + shopItem.iconAtlasName);
				CryptoPlayerPrefs.SetString("winningsprite", shopItem.iconSpriteName);
				CryptoPlayerPrefs.SetString("isclothing", "True");
				myColor = shopItem.color;
				isClothing = true;
				if(currentTree != null)
				{
					pManager.headWearID = shopItem.uniqueID;
					currentTree.GetComponent<TreeMaker>().headwearID = shopItem.uniqueID;
				}
				if(currentTree != null && pManager.GetTreePhase() != TreePhase.Seedling)
				StartCoroutine(currentTree.GetComponent<TreeMaker>().CheckVanityGrove(pManager.bodyWearID, pManager.faceWearID, pManager.headWearID, pManager.neckWearID, pManager.frontWearID, pManager.backWearID));
				break;
			case 6:
				shopItem = null;
				itemIsBoosts = true;
				CryptoPlayerPrefs.SetInt("BoostValue", 10);
				isClothing = false;
				CryptoPlayerPrefs.SetString("winningatlas", "Atlas/NewUI");
				CryptoPlayerPrefs.SetString("winningsprite", "minigameToken");
				CryptoPlayerPrefs.SetString("isclothing", "False");
				break;
		}
		
		if(itemIsBoosts)
		{
			pManager.timeBoosts += 10;
			winTxt = Localization.Get("dailyRewardMessage") + " 10 " + Localization.Get("dailyRewardBoostTokens") + "!";
			CryptoPlayerPrefs.SetString("wintxt", winTxt);
			CryptoPlayerPrefs.SetInt("dailyrewardcolor", 0);
		}
		else
		{
			pManager.AddItem(shopItem);
			
			// A won item of type Clippers or WaterSpouts also becomes the player's current tool of
			// that kind.
			if(shopItem.itemType == ItemTypes.Clippers)
			{
				pManager.clipper = shopItem.uniqueID;
				
			}else if(shopItem.itemType == ItemTypes.WaterSpouts){
				
				pManager.waterSpout = shopItem.uniqueID;
				
			}
			
			winTxt = Localization.Get("dailyRewardMessage") + ":\n" + Localization.Get(shopItem.itemName);
			CryptoPlayerPrefs.SetString("ItemName",shopItem.itemName);
			CryptoPlayerPrefs.SetString("wintxt", winTxt);
			CryptoPlayerPrefs.SetInt("dailyrewardcolor", myColor);
		}
	}
	
	public void Show()
	{
		// Fades in only from fully hidden, so a second call does not restart the tween. The
		// Android back action then closes this panel.
		if(GetComponent<UIPanel>().alpha == 0)
			GetComponent<TweenAlpha>().PlayForward();

		PlayerDataController.AndroidBackMethod = delegate{ Hide(); };
	}
	
	public void Hide()
	{
		// pManager is looked up here, so Hide works even if StartCheck has not run.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		pManager.PlayAudio(pManager.sfx_button_close);
		GetComponent<TweenAlpha>().PlayReverse();
		// Clears the back handler that Show set.
		PlayerDataController.AndroidBackMethod = null;
	}
	
	
	/// <summary>
	/// Reopens the panel from a menu without granting anything. The streak and text come from
	/// prefs, so the markers and reward match the last grant.
	/// </summary>
	public void ExtMenuTrigger()
	{
		GameObject.Find("UI Root").GetComponent<RoomController>().unLoadMenuScreen();
		winTxt = CryptoPlayerPrefs.GetString("wintxt");
		consecutiveDays = CryptoPlayerPrefs.GetInt("dayslogged");
		UpdateMenuVisuals();
		CallToShow();
	}
	
	public void CallToShow() // something to mark each day on the menu
	{	
		// at launch we show the consecutive day number. Up to the 5th day has different rewards.
		if(consecutiveDays == 1)
		{
			day1.Check();
			day2.UnCheck();
			day3.UnCheck();
			day4.UnCheck();
			day5.UnCheck();
			
		}
		else if(consecutiveDays == 2)
		{
			day1.Check();
			day2.Check();
			day3.UnCheck();
			day4.UnCheck();
			day5.UnCheck();
			
		}
		else if(consecutiveDays == 3)
		{
			day1.Check();
			day2.Check();
			day3.Check();
			day4.UnCheck();
			day5.UnCheck();
			
		}
		else if(consecutiveDays == 4)
		{
			day1.Check();
			day2.Check();
			day3.Check();
			day4.Check();
			day5.UnCheck();
		}
		else if(consecutiveDays == 5)
		{
			day1.Check();
			day2.Check();
			day3.Check();
			day4.Check();
			day5.Check();
		}
		// Invoke finds Show by its name and calls it after 0.25 s.
		Invoke("Show", 0.25f);
	}
}
