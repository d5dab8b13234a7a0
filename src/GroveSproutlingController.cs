/*
 * Runs a timed reward for the player's current sproutling. InitSproutling looks up the sproutling
 * ID in the shop's sproutling list, shows its sprite, and either starts a new countdown or resumes
 * the saved one; the start time, ID and duration are kept in CryptoPlayerPrefs. After that, Update
 * recomputes the remaining time each frame. When the time runs out, the button's collider and
 * scale tween are switched on so it can be tapped. ClaimPrize grants a reward chosen by the
 * sproutling ID, plays the reward animation and restarts the countdown from now. Start must run
 * before InitSproutling, because Start fills pManager and sprite.
 */
using UnityEngine;
using System;

public class GroveSproutlingController : MonoBehaviour
{
	public SproutShopController sproutShop;		// Reference to SproutShop
	
	/// <summary>
	/// Time left on the countdown, refreshed each frame by CalculateTimeRemaining. It goes negative
	/// once the wait has passed.
	/// </summary>
	public TimeSpan timeRemaining;
	/// <summary>
	/// Wait length in hours, as read by TimeSpan.FromHours. Zero or less keeps the countdown idle.
	/// </summary>
	public float duration;
	
	public static bool editorDebugRewardNow = false;
	
	public KitchenShopController fShopController;
	public PotionShopController pShopController;
	public GameObject rewardObject;
	public ParticleSystem rewardParticles;
	
	/// <summary>
	/// Start of the current countdown, mirrored in the SproutlingTime pref.
	/// </summary>
	DateTime originTime;
	PlayerDataController pManager;
	UISprite sprite;
	
	/// <summary>
	/// Stays false until InitSproutling has run, so Update does no timing before then.
	/// </summary>
	bool go = false;
	/// <summary>
	/// True from the moment the countdown ends until ClaimPrize clears it. It also stops the ready
	/// step from repeating every frame.
	/// </summary>
	bool ready = false;

	// Use this for initialization
	void Start () {
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		sprite = this.GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		// Update time
		if(go) {
			CalculateTimeRemaining();
		}
	}
	
	/// <summary>
	/// Shows the button only if the current sproutling ID is above zero and also appears in
	/// sproutShop.sproutlings. Otherwise the object is hidden.
	/// </summary>
	public void InitSproutling() {

		// Init Sproutling if Sproutling ID > 0
		if(pManager.currentSproutling > 0) {
			this.gameObject.SetActive(true);
			bool hasSetSprite = false;
			foreach(InventoryItemBase item in sproutShop.sproutlings) {
				if(pManager.currentSproutling == item.itemID) {		// if match, set Reward time and set sprite
					// A stored ID that differs from the current one means a new sproutling, so a
					// fresh countdown starts and its duration is taken from the item.
					if(pManager.currentSproutling != CryptoPlayerPrefs.GetInt("Sproutling")) {		// If reward time not yet set, set it
						CryptoPlayerPrefs.SetInt("Sproutling", pManager.currentSproutling);
						originTime = DateTime.Now;
						// Saved with DateTime.ToString and read back with DateTime.TryParse, both
						// culture-dependent.
						CryptoPlayerPrefs.SetString("SproutlingTime", DateTime.Now.ToString());
						duration = item.duration;
						CryptoPlayerPrefs.SetFloat("SproutlingDuration", item.duration);
						sprite.spriteName = item.itemSpriteName;
						this.GetComponent<UIButton>().normalSprite = item.itemSpriteName;
						hasSetSprite = true;
					} else {
						// A start time saved under another culture may not parse; the countdown then
						// starts again from now.
						if(!DateTime.TryParse(CryptoPlayerPrefs.GetString("SproutlingTime"), out originTime)) {
							originTime = DateTime.Now;
							CryptoPlayerPrefs.SetString("SproutlingTime", DateTime.Now.ToString());
						}
						// When resuming, the duration comes from prefs rather than from the item,
						// so it keeps the value saved when the countdown began.
						duration = CryptoPlayerPrefs.GetFloat("SproutlingDuration");
						sprite.spriteName = item.itemSpriteName;	
						this.GetComponent<UIButton>().normalSprite = item.itemSpriteName;
						hasSetSprite = true;
					}
					Debug.Log("Sprite set to: "+item.itemSpriteName);
				}
			}
			// The ID was not in the shop list, so there is no sprite to show.
			if(!hasSetSprite) {
				this.gameObject.SetActive(false);
			} else {

				// Handle sizes of sprite so it looks fancy
				sprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
				// MakePixelPerfect sets the sprite's native size while the aspect ratio is free.
				// Locking the ratio to the width and then setting width 140 scales the height to
				// match.
				sprite.MakePixelPerfect();
				sprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				sprite.width = 140;
			}
		} else {
			this.gameObject.SetActive(false);
		}

		// This is set even when the object was hidden. Unity skips Update on inactive objects, so
		// no countdown runs while it is hidden.
		go = true;
	}
	
	public void CalculateTimeRemaining() {
		if(duration > 0) {
			// Example: with duration 2 and 30 minutes elapsed, 2h minus 30m leaves 1h30m. After
			// 2h05m the result is -5 minutes, which triggers the ready step.
			timeRemaining = DateTime.Now - originTime;
			
			timeRemaining = TimeSpan.FromHours(duration).Subtract(timeRemaining);
			
			// The !ready check makes this fire once, not on every later frame.
			if(timeRemaining.TotalSeconds <= 0 && !ready) {		// if Time elapsed and not yet notified ready
				ready = true;
				Debug.Log("Gift Ready To Claim!");
				this.GetComponent<BoxCollider>().enabled = true;
				this.GetComponent<TweenScale>().enabled = true;
			}
		}
	}
		
	public void ClaimPrize() {
		
		// Play particles
		rewardParticles.gameObject.SetActive(false);
		rewardParticles.gameObject.SetActive(true);
		rewardParticles.Stop();
		rewardParticles.Play();
		
		ShopItemController receivedItem;

		// Do prize calculation here
		/** Sproutling IDs
		 *  1 = Random Vegetable or Fruit
		 *  2 = Random Dessert
		 *  3 = 5 Time boost Tokens
		 *  4 = 50 coins
		 *  5 = Random Potion
		 *  6 = Random Breakfast
		 *  7 = Random Superfood
		**/
		if(pManager.currentSproutling == 1 && ready) {
			Debug.Log("AWARD RANDOM FRUIT/VEGGIE ITEM!!!");
			// Random vegetable or random fruit
			if(UnityEngine.Random.Range(0,2) == 0) {
				receivedItem = fShopController.GetRandomFoodItem(SubCat.Fruits);
			} else {
				receivedItem = fShopController.GetRandomFoodItem(SubCat.Vegetables);
			}
			pManager.AddItem(receivedItem);
			
			rewardObject.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/"+receivedItem.spriteAtlasName);
			rewardObject.GetComponent<UISprite>().spriteName = receivedItem.spriteName;
		} else if(pManager.currentSproutling == 2 && ready) {
			Debug.Log("AWARD RANDOM DESSERT ITEM!!!");
			receivedItem = fShopController.GetRandomFoodItem(SubCat.Desserts);
			pManager.AddItem(receivedItem);
			
			rewardObject.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/"+receivedItem.spriteAtlasName);
			rewardObject.GetComponent<UISprite>().spriteName = receivedItem.spriteName;
		} else if(pManager.currentSproutling == 3 && ready) {
			Debug.Log("AWARD 5 TIME BOOST TOKENS!!!");
			pManager.timeBoosts += 5;
			
			rewardObject.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/NewUI");
			rewardObject.GetComponent<UISprite>().spriteName = "minigameToken";
		} else if(pManager.currentSproutling == 4 && ready) {
			Debug.Log("AWARD 50 COINS!!!");
			pManager.AddCoins(50);
			
			rewardObject.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/NewUI");
			rewardObject.GetComponent<UISprite>().spriteName = "p2_coinPack1";
		} else if(pManager.currentSproutling == 5 && ready) {
			Debug.Log("AWARD RANDOM POTION!!!");
			
			// Add Random Potion
			receivedItem = pShopController.GetRandomPotion();
			pManager.AddItem(receivedItem);
			
			rewardObject.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/"+receivedItem.spriteAtlasName);
			rewardObject.GetComponent<UISprite>().spriteName = receivedItem.spriteName;
		} else if(pManager.currentSproutling == 6 && ready) {
			Debug.Log("AWARD RANDOM BREAKFAST!!!");
			// Add Random Breakfast
			receivedItem = fShopController.GetRandomFoodItem(SubCat.Breakfast);
			pManager.AddItem(receivedItem);
			
			rewardObject.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/"+receivedItem.spriteAtlasName);
			rewardObject.GetComponent<UISprite>().spriteName = receivedItem.spriteName;
		} else if(pManager.currentSproutling == 7 && ready) {
			Debug.Log("AWARD RANDOM SUPERFOOD ITEM!!!");
			receivedItem = fShopController.GetRandomSuperFoodItem();
			pManager.AddItem(receivedItem);
			
			rewardObject.GetComponent<UISprite>().atlas = Resources.Load<UIAtlas>("Atlas/"+receivedItem.spriteAtlasName);
			rewardObject.GetComponent<UISprite>().spriteName = receivedItem.spriteName;
		}
		
		// Each tween is reset before it plays forward, so a second claim replays from the start.
		if(ready) {		// Play tweens
			rewardObject.SetActive(true);
			
			rewardObject.GetComponent<TweenScale>().ResetToBeginning();
			rewardObject.GetComponent<TweenScale>().PlayForward();
			
			rewardObject.GetComponent<TweenPosition>().ResetToBeginning();
			rewardObject.GetComponent<TweenPosition>().PlayForward();
			
			rewardObject.GetComponent<TweenAlpha>().ResetToBeginning();
			rewardObject.GetComponent<TweenAlpha>().PlayForward();
			
		}
		
		// This runs whether or not a prize was given. It clears ready and disables the tap
		// collider and the pulse.
		ready = false;
		this.GetComponent<TweenScale>().enabled = false;
		this.GetComponent<BoxCollider>().enabled = false;
		
		// The countdown restarts from now. The stored ID is unchanged, so the next InitSproutling
		// resumes from this saved time.
		originTime = DateTime.Now;
		CryptoPlayerPrefs.SetString("SproutlingTime", DateTime.Now.ToString());
	}
}
