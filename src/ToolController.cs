/*
 * Lets the player drag tools and items. Attach and AttachPruner pick up the watering tool or the
 * pruner: they free the sprite from its anchors so Update can move it with the mouse. Detach and
 * DetachPruner drop it and tween it back to origin. While pouring, Update adds water every 2.5
 * seconds; while pruning, it grants a coin and love on a lengthening schedule. Neither tool
 * attaches while the other, found by object name, is attached. AttachBall, AttachFood and
 * AttachPotion copy this tool's sprite and values onto a separate dragged object and hide this
 * sprite until Show.
 */
using UnityEngine;

public class ToolController : MonoBehaviour
{
	/// <summary>
	/// When set, Start turns off the collider and puts the button in its disabled state.
	/// </summary>
	public bool disabled;

	public GameObject hitbox;
	public GameObject hitbox2;
	public Vector3 origin;
	public TreeAnimationController tController;

	/// <summary>
	/// Values copied onto dragged items; water also feeds pouring and love also feeds pruning.
	/// </summary>
	public float food;
	public float water;
	public float sun;
	public float love;
	public int coins;
	
	public bool levelUp;
	public bool phaseUp;
	
	public int quantity;
	public int itemID;
	public UILabel itemInfoTxt;

	public GameObject PruneControl;

	public AudioSource waterSFX;
	public AudioSource pruneSFX;

	private bool attach;
	private bool pruning;
	private float pruneTimer;
	
	/// <summary>
	/// Anchor targets cached in Start, because attaching clears them and RestoreAnchors needs them
	/// back.
	/// </summary>
	private Transform left;
	private Transform right;
	private Transform top;
	private Transform bottom;
	/// <summary>
	/// Object handed in on attach; Pour and unPour read its name, so they need an attach first.
	/// </summary>
	private GameObject dragObj;
	
	private bool pouring;
	private float counter;
	
	/// <summary>
	/// pruneTime is the next threshold on pruneTimer; after each reward it rises by pruneInterval
	/// times count.
	/// </summary>
	private float pruneTime = 3.0f;
	private float pruneInterval = 3.0f;
	private int count = 1;

	private PlayerDataController pManager;

	/// <summary>
	/// Rain object parented by ShowWater and kept so unPour can detach and stop it.
	/// </summary>
	private GameObject other;
	
	private GameObject pruneVFX;

	// Use this for initialization
	void Start ()
	{
		if(hitbox != null)
			hitbox.SetActive(false);
		origin = transform.localPosition;
		
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
		
		left = GetComponent<UISprite>().leftAnchor.target;
		right = GetComponent<UISprite>().rightAnchor.target;
		top = GetComponent<UISprite>().topAnchor.target;
		bottom = GetComponent<UISprite>().bottomAnchor.target;
		
		if(disabled)
			Disable();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(attach)
		{
			Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			transform.position = new Vector3(pos.x, pos.y,pos.z);
		}
		
		if(pouring)
		{
			counter += Time.deltaTime;
			
			// With water 2, each tick adds 5 to the water level. The counter resets to zero, so
			// any time past 2.5 seconds is dropped.
			if(counter >= 2.5f)
			{
				pManager.SetWaterLevel(pManager.GetWaterLevel() + water*2.5f);
				counter = 0;

				//first time sequence
				if(CryptoPlayerPrefs.GetInt("FirstTimeStep") == 0)
				{
					// The first-time sequence advances after the first full tick. The dragged
					// object's scale tween stops, the ghost hint hides and the next button
					// appears. The step is stored as 1 so this runs only once.
					dragObj.transform.localScale = Vector3.one;
					dragObj.GetComponent<TweenScale>().enabled = false;
					pManager.rController.new_WateringCanGhost.SetActive(false);
					pManager.rController.next.SetActive(true);
					pManager.rController.next.GetComponent<TweenScale>().enabled = true;

					CryptoPlayerPrefs.SetInt("FirstTimeStep", 1);
				}
			}
		}
		
		if(pruning)
		{
			pruneTimer += Time.deltaTime;
			
			// With pruneTime starting at 3 and pruneInterval at 3, rewards fall at 3, 9, 18 and 30
			// seconds of pruning (3+6, 9+9, 18+12). Each grants one coin plus love/100, so a love
			// of 5 adds 0.05.
			if(pruneTimer >= pruneTime)
			{
				count += 1;
				pruneTime += (pruneInterval * count);
				tController.GenerateCoin(1);
				pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
				pManager.SetLoveLevel(pManager.GetLoveLevel() + (love/100));
			}
		}
	}
	
	/// <summary>
	/// Sets up a separate ball object to be dragged in place of this tool. It gets this object as
	/// originalObj, plus love and coins, and this sprite is hidden with alpha 0.
	/// </summary>
	public void AttachBall(GameObject obj)
	{
		if(hitbox != null)
			hitbox.SetActive(true);
		obj.GetComponent<PlayBallController>().originalObj = gameObject;
		obj.GetComponent<PlayBallController>().Attach();
		obj.SetActive(true);
		obj.GetComponent<UISprite>().spriteName = GetComponent<UISprite>().spriteName;
		obj.GetComponent<PlayBallController>().AttachCorrectSound(GetComponent<UISprite>().spriteName);
		obj.GetComponent<PlayBallController>().love = love;
		obj.GetComponent<PlayBallController>().coins = coins;
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		obj.transform.position = pos;
		GetComponent<UISprite>().alpha = 0;
	}
	
	/// <summary>
	/// Works like AttachBall for food, but also copies the sprite size and every stat, resets the
	/// object's scale and stops its scale tween.
	/// </summary>
	public void AttachFood(GameObject obj)
	{
		if(hitbox != null)
			hitbox.SetActive(true);
		obj.GetComponent<FoodItemController>().originalObj = gameObject;
		obj.GetComponent<FoodItemController>().Attach();
		obj.SetActive(true);
		obj.GetComponent<UISprite>().spriteName = GetComponent<UISprite>().spriteName;
		obj.GetComponent<UISprite>().width = GetComponent<UISprite>().width;
		obj.GetComponent<UISprite>().height = GetComponent<UISprite>().height;
		obj.GetComponent<FoodItemController>().food = food;
		obj.GetComponent<FoodItemController>().water = water;
		obj.GetComponent<FoodItemController>().love = love;
		obj.GetComponent<FoodItemController>().sun = sun;
		obj.GetComponent<FoodItemController>().itemID = itemID;
		obj.GetComponent<FoodItemController>().levelUp = levelUp;
		obj.GetComponent<FoodItemController>().phaseUp = phaseUp;
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<TweenScale>().enabled = false;
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		obj.transform.position = pos;
		GetComponent<UISprite>().alpha = 0;
	}
	
	/// <summary>
	/// Same as AttachFood, but the potion object's scale and tween are left unchanged.
	/// </summary>
	public void AttachPotion(GameObject obj)
	{
		if(hitbox != null)
			hitbox.SetActive(true);
		obj.GetComponent<PotionItemController>().originalObj = gameObject;
		obj.GetComponent<PotionItemController>().Attach();
		obj.SetActive(true);
		obj.GetComponent<UISprite>().spriteName = GetComponent<UISprite>().spriteName;
		obj.GetComponent<UISprite>().width = GetComponent<UISprite>().width;
		obj.GetComponent<UISprite>().height = GetComponent<UISprite>().height;
		obj.GetComponent<PotionItemController>().food = food;
		obj.GetComponent<PotionItemController>().water = water;
		obj.GetComponent<PotionItemController>().love = love;
		obj.GetComponent<PotionItemController>().sun = sun;
		obj.GetComponent<PotionItemController>().itemID = itemID;
		obj.GetComponent<PotionItemController>().levelUp = levelUp;
		obj.GetComponent<PotionItemController>().phaseUp = phaseUp;
		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		obj.transform.position = pos;
		GetComponent<UISprite>().alpha = 0;
	}
	
	public void Show()
	{
		GetComponent<UISprite>().alpha = 1;
	}
	
	public void Attach(GameObject obj)
	{
		if(!attach)
		{
			// GameObject.Find only sees active objects, so a missing or inactive Pruner does not
			// block the watering tool.
			if(!GameObject.Find("Pruner") || !GameObject.Find("Pruner").GetComponent<ToolController>().IsAttached())
			{
				hitbox2.SetActive(false);
				tController.GetComponent<BoxCollider>().enabled = false;
				tController.StartWaterXp();
				pManager.SetMouseAttached(true);
				if(hitbox != null)
					hitbox.SetActive(true);
				dragObj = obj;
				// Clearing the anchors lets Update move the sprite freely; depth 8 draws it on top
				// while dragged.
				GetComponent<UISprite>().leftAnchor.target = null;
				GetComponent<UISprite>().rightAnchor.target = null;
				GetComponent<UISprite>().topAnchor.target = null;
				GetComponent<UISprite>().bottomAnchor.target = null;
				GetComponent<UISprite>().UpdateAnchors();
				GetComponent<UIWidget>().depth = 8;
				attach = true;
				pManager.SetMouseAttached(true);
			}
		}
	}
	
	public void Detach()
	{
		if(attach)
		{
			if(hitbox != null)
				hitbox.SetActive(false);
			tController.GetComponent<BoxCollider>().enabled = true;
			tController.GiveWaterXp();
			pManager.SetMouseAttached(false);
			GetComponent<TweenPosition>().from = transform.localPosition;
			GetComponent<TweenPosition>().to = origin;
			GetComponent<TweenPosition>().ResetToBeginning();
			GetComponent<TweenPosition>().PlayForward();
			GetComponent<UIWidget>().depth = 4;
			// Must run before dragObj is cleared, since unPour reads dragObj.name.
			unPour();
			dragObj = null;
			attach = false;
			pManager.SetMouseAttached(false);
		}
	}
	
	/// <summary>
	/// The pruner can be picked up only once the tree is past the seedling phase; otherwise a
	/// locked message is queued on the given popup.
	/// </summary>
	public void CheckClipperAction(GameObject prunerObj, GameObject menuGOFalse)
	{
		//clipper: locked for seedlings, as the shears' icon is (RoomController.Start)
		if(pManager.GetTreePhase() != TreePhase.Seedling)
		{
			AttachPruner(prunerObj);
		}
		else
		{
			pManager.AddToPopupsQueue(delegate() {
				menuGOFalse.GetComponent<PopupController>().Show(Localization.Get("popUp_locked_shears"));
			});
		}
	}
	
	public void AttachPruner(GameObject obj)
	{
		if(!attach && !GameObject.Find("WaterSpout").GetComponent<ToolController>().IsAttached())
		{
			hitbox.SetActive(false);
			// Refreshed on each pickup, so the drop returns the pruner to where it was picked up.
			origin = transform.localPosition;
			tController.GetComponent<BoxCollider>().enabled = false;
			if(hitbox2 != null)
				hitbox2.SetActive(true);

			//change pruning hitzone for growing tree sizes
			if(pManager.GetTreePhase() == TreePhase.Sapling)
			{
				// The pruning hit zone is 390 by 300 and centred for saplings, and 570 by 300
				// shifted up 25 for every other non-seedling phase.
				hitbox2.GetComponent<BoxCollider>().center = new Vector3(0,0,0);
				hitbox2.GetComponent<BoxCollider>().size = new Vector3(390f,300f,0);
			}
			else
			{
				hitbox2.GetComponent<BoxCollider>().center = new Vector3(0,25,0);
				hitbox2.GetComponent<BoxCollider>().size = new Vector3(570f,300f,0);
			}

			dragObj = obj;
			GetComponent<UISprite>().leftAnchor.target = null;
			GetComponent<UISprite>().rightAnchor.target = null;
			GetComponent<UISprite>().topAnchor.target = null;
			GetComponent<UISprite>().bottomAnchor.target = null;
			GetComponent<UISprite>().UpdateAnchors();
			// The pruner sits at depth 4 while dragged and goes back to 8 on drop, the reverse of
			// the watering tool.
			GetComponent<UIWidget>().depth = 4;
			attach = true;
			pManager.SetMouseAttached(true);
		}
	}
	
	public void DetachPruner()
	{
		if(attach)
		{
			tController.GetComponent<BoxCollider>().enabled = true;
			if(hitbox2 != null)
				hitbox2.SetActive(false);
			RestoreAnchors();
			GetComponent<TweenPosition>().from = transform.localPosition;
			GetComponent<TweenPosition>().to = origin;
			GetComponent<TweenPosition>().ResetToBeginning();
			GetComponent<TweenPosition>().PlayForward();
			GetComponent<UIWidget>().depth = 8;
			// Resets the reward schedule so the next pruning session again starts at 3 seconds.
			count = 1;
			pruneTime = pruneInterval;
			
			// A prune counts only if pruning lasted at least 3 seconds, the first reward
			// threshold.
			if(pruneTimer >= 3)
				pManager.AddPruneCount();
			pruneTimer = 0;
			UnPrune();
			dragObj = null;
			attach = false;

			if(pruneVFX)
				Destroy(pruneVFX);
			
			pManager.SetMouseAttached(false);
		}
	}
	
	public void RestoreAnchors()
	{
		GetComponent<UISprite>().leftAnchor.target = left;
		GetComponent<UISprite>().rightAnchor.target = right;
		GetComponent<UISprite>().topAnchor.target = top;
		GetComponent<UISprite>().bottomAnchor.target = bottom;
		GetComponent<UISprite>().UpdateAnchors();
	}
	
	public void Disable()
	{
		GetComponent<BoxCollider>().enabled = false;
		GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
	}
	
	/// <summary>
	/// Pouring starts only when the dragged object is named WaterSpout; the counter starts at zero,
	/// so the first water tick comes 2.5 seconds later.
	/// </summary>
	public void Pour()
	{
		if(dragObj.name == "WaterSpout")
		{
			pouring = true;
			counter = 0;
			GetComponent<TweenRotation>().PlayForward();
		}
	}
	
	public void ShowWater(GameObject rain)
	{
		// Ignored unless Pour has started pouring.
		if(pouring)
		{
			rain.transform.parent = transform;
			rain.transform.localPosition = new Vector3(-72f, -27f,0f);
			rain.GetComponent<ParticleSystem>().Play();
			other = rain;
			
			if(waterSFX)
				waterSFX.Play();
			tController.StartWatering();
		}
	}
	
	public void unPour()
	{
		if(dragObj.name == "WaterSpout" && pouring)
		{
			GetComponent<TweenRotation>().PlayReverse();
			if(other != null)
			{
				other.GetComponent<ParticleSystem>().transform.parent = null;
				other.GetComponent<ParticleSystem>().Stop();
			}
			pouring = false;
			// Each stop of pouring runs the water challenge check.
			ChallengeController challenges = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
			StartCoroutine(challenges.CheckWaterChallenge());
			
			if(waterSFX)
				waterSFX.Stop();
			tController.StopWatering();
		}
	}
	
	public void Prune()
	{
		pruning = true;
		tController._animation.Play("pruning");
		PruneControl.GetComponent<TweenRotation>().enabled = true;
		PruneControl.GetComponent<TweenRotation>().PlayForward();
		
		if(pruneSFX)
			pruneSFX.Play();
		
		// Any earlier effect is destroyed first so only one is alive; nothing is added when the
		// tree type has no effect.
		if(pruneVFX)
			Destroy(pruneVFX);
		GameObject vfx = PlayerDataController.GetPruneVFXOfTree(pManager.GetTreeType());
		if(vfx != null)
			pruneVFX = NGUITools.AddChild(PruneControl.transform.parent.Find("PruneVFX").gameObject, vfx);
	}
	
	public void UnPrune()
	{
		pruning = false;
		tController._animation.Stop("pruning");
		PruneControl.GetComponent<TweenRotation>().ResetToBeginning();
		PruneControl.GetComponent<TweenRotation>().enabled = false;
		PruneControl.transform.localEulerAngles = new Vector3(0,0,0.14f);
		// UnPrune always runs the prune challenge check, and DetachPruner always calls UnPrune.
		ChallengeController challenges = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
		
		StartCoroutine(challenges.CheckPruneChallenge());
		
		if(pruneSFX)
			pruneSFX.Stop();

		if(pruneVFX)
			Destroy(pruneVFX);
	}
	
	public bool IsAttached()
	{
		return attach;
	}
}
