/*
 * Runs the on-screen tree character. Each frame, while in game and not mid-upgrade, Update reads
 * four meters (love, hunger, water, sun) from the player data controller, picks a mood state and
 * idle animation from them, and fires one-shot effects and coin rewards when a meter reaches near
 * full; LateUpdate then points the irises at a drag or a ball. Interaction methods for talking,
 * tickling, feeding, watering and sunbathing play animation clips and turn meter gains into
 * experience, CheckWaterLevels swaps wilted textures by water level, and the clothing methods
 * equip, preview and strip items while writing chosen IDs back to player data. Growth instantiates
 * the next phase's prefab parked far off-screen, retextures it over several frames, plays a
 * transition on the current tree, and swaps the two when the bone animation raises a user trigger.
 * Bugs are saved as CryptoPlayerPrefs flags and rebuilt as child objects from them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmoothMoves;


public class TreeAnimationController : MonoBehaviour {

	/// <summary>
	/// Player data source for meters, tree phase and type, clothing IDs, audio and experience.
	/// Start, OnApplicationPause and StartCharging each look it up again by the object name
	/// "PlayerDataManager".
	/// </summary>
	public PlayerDataController pManager;
	/// <summary>
	/// Bone animation of the tree now on screen. CreateCharacter sets it, and UpgradeTree swaps it
	/// with _nextPhase, so any cached bone (the irises) must be fetched again after either call.
	/// </summary>
	public BoneAnimation _animation;
	/// <summary>
	/// Next-phase tree built by PrepNextPhase and parked off-screen. After UpgradeTree swaps the
	/// two references it briefly holds the old tree, whose GameObject is then destroyed.
	/// </summary>
	public BoneAnimation _nextPhase;
	/// <summary>
	/// Last wilt stage applied by CheckWaterLevels ("wilt3", "wilt2", "wilt1" or "original").
	/// Textures are swapped only when the stage changes. It starts empty, so the first check always
	/// applies a stage.
	/// </summary>
	public string waterLevel = string.Empty;
	public GameObject saplingPrefab;
	public GameObject seedlingPrefab;
	public GameObject treelingPrefab;
	/// <summary>
	/// Holds the sun meter captured by StartCharging, then StopCharging overwrites it with the gain
	/// since that moment.
	/// </summary>
	private float sunValue = 1;
	/// <summary>
	/// Mood chosen by SetAnimStates, or Sunbathing set by StartCharging. Sunbathing keeps
	/// SetAnimStates from starting a charge again, and Sad or Tired lets CheckSpecialStates play
	/// hunger pangs.
	/// </summary>
	public TreeState state = TreeState.Neutral;
	
	
	/// <summary>
	/// Paired with the matching materials on pManager.myABM in SwapMats, one pair per tree type.
	/// </summary>
	public Material pineMat;
	public Material eucalyptusMat;
	public Material magnoliaMat;
	public Material cherryMat;
	public Material balsamMat;
	public Material jacarandaMat;
	public Material japaneseMapleMat;
	public Material dogwoodMat;
	public Material tulipMat;
	
	public ShopMenuController vanityShop;
	public Vector3 origin;
	public RoomController rooms;
	public GameObject ball;
	public GameObject bug;
	/// <summary>
	/// Bug objects made by CreateBug, kept so RemoveAllBugs can destroy them together.
	/// </summary>
	private List<GameObject> bugs;
	/// <summary>
	/// In-memory copy of the "bugCount" pref. While it is above zero, SetAnimStates layers the
	/// "frightened" clip over the idle clip.
	/// </summary>
	private int bugCount;
	public GameObject sunshine;
	public GameObject consumeBoxFood;
	public GameObject consumeBoxPotion;
	public UIButton sheers;
	public UIButton shop;
	public UISprite sheers2;
	public UIButton sheerCatIcon;
	public UISprite sheerIcon;
	
	
	
	/// <summary>
	/// Filled in Start with the shop's list references. NonSerialized keeps Unity from saving or
	/// showing them, and the Equip* methods search them by itemID.
	/// </summary>
	[System.NonSerialized]
	public List<ClothingItem> bodyWears;
	[System.NonSerialized]
	public List<ClothingItem> faceWears;
	[System.NonSerialized]
	public List<ClothingItem> headWears;
	[System.NonSerialized]
	public List<ClothingItem> neckWears;
	[System.NonSerialized]
	public List<ClothingItem> frontWears;
	[System.NonSerialized]
	public List<ClothingItem> backWears;
	
	/// <summary>
	/// Iris bone transforms. LateUpdate offsets their localPosition. They are fetched again
	/// whenever _animation changes.
	/// </summary>
	private Transform leftEye;
	private Transform rightEye;
	
	/// <summary>
	/// Latches that make each full-meter reward fire once. CheckSpecialStates sets them when a
	/// meter reaches 0.99 and clears them only after the meter falls below a much lower reset
	/// level.
	/// </summary>
	private bool heartBurst = false;
	private bool LeafShimmer = false;
	private bool hungerPang = false;
	
	/// <summary>
	/// Copies of the four meters taken by GetMeters, all compared against fractions such as .1,
	/// .25, .5 and .99.
	/// </summary>
	private float love;
	private float hunger;
	private float water;
	private float sun;
	/// <summary>
	/// Number of meters under 0.25, from 0 to 4. Two or more gives the Sad idle.
	/// </summary>
	private int sadCount = 0;
	
	public bool treeLoaded = false;
	
	/// <summary>
	/// Set by TickleReady, cleared by a mouse release in Update or by a completed Tickle, so each
	/// press allows at most one tickle.
	/// </summary>
	private bool tickleReady = false;
	/// <summary>
	/// Drag distance in pixels for the current press. The eyes follow the pointer only once this
	/// passes 25.
	/// </summary>
	private float mouseOffset = 0;
	private Vector3 prevMousePosition;
	
	private bool watering = false;
	/// <summary>
	/// Holds the water meter captured by StartWaterXp, then GiveWaterXp overwrites it with the
	/// gain.
	/// </summary>
	private float waterValue;
	
	
	
	private bool lookAtBall = false;
	
	/// <summary>
	/// While true, the Equip* methods show an item without storing its ID in player data, and the
	/// set-clearing step in Equip is skipped. UnPreview and Unequip clear it.
	/// </summary>
	private bool purchasePreview = false;
	private SubCat previewSubCat;
	private string previewOrigSpriteName;
	
	/// <summary>
	/// Latches for the full-sun and full-food coin rewards. They re-arm once the meter falls below
	/// 0.25.
	/// </summary>
	private bool fullSun = false;
	private bool fullFood = false;
	
	/// <summary>
	/// True from UpgradeTreeTo until the bone animation raises the "done" trigger. While set,
	/// Update and LateUpdate do nothing, TickleReady is ignored and CheckWaterLevels only refreshes
	/// meters.
	/// </summary>
	private bool upgrading = false;
	
	/// <summary>
	/// Gate for all per-frame logic and for bug creation. HideTrees clears it.
	/// </summary>
	public bool inGame = false;
	
	private bool set;
	
	private GameObject tempCoin;
	private Transform canopyFX;
	/// <summary>
	/// Seconds since the last hunger pang. Once it passes 60, another pang may play.
	/// </summary>
	private float hungerCounter;
	
	/// <summary>
	/// Moods set by SetAnimStates (Happy, Neutral, Tired, Sad) and by StartCharging (Sunbathing).
	/// </summary>
	public enum TreeState{
		Happy,
		Neutral,
		Tired,
		Sad,
		Eating,
		Sunbathing,
		Watering,
	}
	
	
	// Use this for initialization
	void Awake ()
	{
		// Built in Awake so the list exists before any Start, including those of other objects,
		// can reach CreateBug or RemoveAllBugs.
		bugs = new List<GameObject>();
	}


	void OnApplicationPause(bool paused){
		
		if(paused){
			
		}else if(!paused){
			// On resume, the player data reference is fetched again, the meters are refreshed, and
			// bugs are rebuilt from the saved flags. CreateBug skips names that already exist, so
			// bugs still alive are not duplicated.
			pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController>();
			GetMeters();
			CheckBugGenerator();
		}
	}
	
	void Start ()
	{
		// Keeps the tree alive across scene loads. That is why Equip checks loadedLevelName to
		// pick the shop for the current scene.
		DontDestroyOnLoad(gameObject);
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController>();
		// Hands this controller to the player data object so that object can call back into the
		// tree.
		pManager.tController = this.GetComponent<TreeAnimationController>();
		GetMeters();
		
		// state defaults to Neutral, so sunbathing starts here only if Sunbathing was set on the
		// component beforehand.
		if(state == TreeState.Sunbathing){
			_animation.Play("sunbathing");
		}
		
		// Reference assignments, so later changes to the shop's lists are seen by the Equip
		// lookups.
		bodyWears = vanityShop.shirts;
		faceWears = vanityShop.eyewear;
		headWears = vanityShop.hats;
		neckWears = vanityShop.neckwear;
		frontWears = vanityShop.frontwear;
		backWears = vanityShop.backwear;
	}
	
	/// <summary>
	/// Runs after every Update, so the iris offsets written here are the frame's last change before
	/// rendering. Nothing runs while upgrading or out of game.
	/// </summary>
	void LateUpdate(){
		if(!upgrading && inGame){
			if(Input.GetMouseButtonDown(0))
				prevMousePosition = Input.mousePosition;
			if(Input.GetMouseButton(0)){
				// Adds this frame's pointer movement to the press total. Example: moves of 10, 10
				// and 8 pixels reach 28 and cross the 25 threshold on the third frame.
				mouseOffset += Vector3.Distance(Input.mousePosition, prevMousePosition);
				
				
				// The threshold keeps a plain tap, as used for tickling, from moving the eyes.
				if(mouseOffset > 25f){
					// The screen-space vector from iris to pointer is clamped to 100 pixels and
					// rescaled as direction × 8 × distance/100, so the iris moves at most 8 local
					// units. Example: pointer 50 px right gives (4, 0), and 300 px right gives (8,
					// 0). Assigning a Vector2 to localPosition sets z to 0.
					Vector2 offset = Input.mousePosition - Camera.main.WorldToScreenPoint(leftEye.position);
					float distance = Vector2.Distance(Input.mousePosition, Camera.main.WorldToScreenPoint(leftEye.position));
					if(distance > 100)
						distance = 100;
					offset.Normalize();
					offset = offset * 8 * (distance / 100);
					leftEye.localPosition = offset;
					
					// Same mapping for the right iris, measured from its own screen position so
					// the two eyes converge slightly.
					offset = Input.mousePosition - Camera.main.WorldToScreenPoint(rightEye.position);
					distance = Vector2.Distance(Input.mousePosition, Camera.main.WorldToScreenPoint(rightEye.position));
					if(distance > 100)
						distance = 100;
					offset.Normalize();
					offset = offset * 8 * (distance / 100);
					rightEye.localPosition = offset;
				}
				// Makes the next frame add only new movement.
				prevMousePosition = Input.mousePosition;
			}
			// Applied after the drag block, so while both are active the ball's position wins for
			// this frame.
			if(lookAtBall){
				Vector2 offset = Camera.main.WorldToScreenPoint(ball.transform.position) - Camera.main.WorldToScreenPoint(leftEye.position);
				float distance = Vector2.Distance(Camera.main.WorldToScreenPoint(ball.transform.position), Camera.main.WorldToScreenPoint(leftEye.position));
				if(distance > 100)
					distance = 100;
				offset.Normalize();
				offset = offset * 8 * (distance / 100);
				leftEye.localPosition = offset;
				
				offset = Camera.main.WorldToScreenPoint(ball.transform.position) - Camera.main.WorldToScreenPoint(rightEye.position);
				distance = Vector2.Distance(Camera.main.WorldToScreenPoint(ball.transform.position), Camera.main.WorldToScreenPoint(rightEye.position));
				if(distance > 100)
					distance = 100;
				offset.Normalize();
				offset = offset * 8 * (distance / 100);
				rightEye.localPosition = offset;
			}
		
		}
	}// LateUpdate()
	
	/// <summary>
	/// GetMeters runs first so SetAnimStates and CheckSpecialStates both work on this frame's meter
	/// values.
	/// </summary>
	public void Update(){
		if(!upgrading && inGame){
			GetMeters();
			SetAnimStates();
			CheckSpecialStates();
			
			// A release ends the press. It clears tickle readiness and the drag total, so the next
			// press must pass 25 pixels again before the eyes follow.
			if(Input.GetMouseButtonUp(0)){
				tickleReady = false;
				mouseOffset = 0;
			}
		}
	}
	
	
	public void LookAtBall(){
		lookAtBall = true;
	}
	
	public void StopLook(){
		lookAtBall = false;
	}
	
	public void Talk(){
		// Starts the clip only if it isn't already playing, so repeated calls don't restart it or
		// call the music object again. NoTalk makes the same music call with false.
		if(!_animation.IsPlaying("talking")){
			_animation.Play("talking");
			print ("TALKING");
			GameObject.Find ("CoreGameMusic").GetComponent<CoreGameMusic>().TriggerVolumeTransition(true);
		}
	}
	
	public void NoTalk(){
			_animation.Stop("talking");
			
			print ("STOP TALKING");
			
			// Each call to NoTalk adds 0.02 to love, whatever the talking clip was doing.
			pManager.SetLoveLevel((pManager.GetLoveLevel() + .02f));
			GameObject.Find ("CoreGameMusic").GetComponent<CoreGameMusic>().TriggerVolumeTransition(false);			
	}
	
	public void WelcomeBack(){
		Debug.Log ("Play Welcome Back");
		// Played through PlayAnim, and SetAnimStates won't choose an idle while "welcomeback" is
		// playing, so the greeting runs to its end.
		PlayAnim("welcomeback");
	}
	
	public void CheckVanityEquips(){
		// Seedlings get no clothing. For other phases each saved slot ID is applied, and an ID of
		// 0 or below hides that bone.
		if(pManager.GetTreePhase() != TreePhase.Seedling){
			EquipBackwear(pManager.backWearID);
			EquipBodywear(pManager.bodyWearID);
			EquipFacewear(pManager.faceWearID);
			EquipFrontwear(pManager.frontWearID);
			EquipHeadwear(pManager.headWearID);
			EquipNeckwear(pManager.neckWearID);
		}
	}
	
	
	
	public void CheckBugGenerator(){
		// Bugs are handled only for non-seedling trees in game. The saved count is reloaded from
		// prefs on every call.
		if(pManager.GetTreePhase() != TreePhase.Seedling && inGame){
			bugCount = CryptoPlayerPrefs.GetInt ("bugCount");
			print ("Create bugs");
			// Exact zero on all four meters is the only case that spawns bugs: all five are
			// created and flagged in prefs at once. Any meter slightly above 0 skips this branch.
			if(water == 0 && hunger == 0 && sun == 0 && love == 0){
				bugCount = 5;
				CryptoPlayerPrefs.SetInt("bugCount", 5);
				
				CreateBug(1);
				CryptoPlayerPrefs.SetInt("bug1", 1);
				CreateBug(2);
				CryptoPlayerPrefs.SetInt("bug2", 1);
				CreateBug(3);
				CryptoPlayerPrefs.SetInt("bug3", 1);
				CreateBug(4);
				CryptoPlayerPrefs.SetInt("bug4", 1);
				CreateBug(5);
				CryptoPlayerPrefs.SetInt("bug5", 1);

				// The info popup is shown only the first time bugs spawn, tracked by the presence
				// of the "FirstBugView" key.
				if(!CryptoPlayerPrefs.HasKey("FirstBugView")){
					StartCoroutine(ShowBugInfo());
					CryptoPlayerPrefs.SetInt("FirstBugView", 1);
				}
			}else if(bugCount > 0){
				if(CryptoPlayerPrefs.GetInt ("bug1") == 1)
					CreateBug(1);
				if(CryptoPlayerPrefs.GetInt ("bug2") == 1)
					CreateBug(2);
				if(CryptoPlayerPrefs.GetInt ("bug3") == 1)
					CreateBug(3);
				if(CryptoPlayerPrefs.GetInt ("bug4") == 1)
					CreateBug(4);
				if(CryptoPlayerPrefs.GetInt ("bug5") == 1)
					CreateBug(5);
			}
		}
	}// CheckBugGenerator()
	
	public IEnumerator ShowBugInfo(){
		// A zero-second WaitForSeconds still resumes on a later frame, so the popup is queued one
		// frame after the spawn.
		yield return new WaitForSeconds(0f);
		// Queued through player data rather than shown directly, so it takes its turn with other
		// pending popups.
		pManager.AddToPopupsQueue(delegate{
			GameObject.Find ("BugPopup").GetComponent<PopupController>().Show ();
		});
	}
	
	public void StartWatering(){
		// The watering flag makes SetAnimStates skip idle selection and stop "frightened" each
		// frame. The sunbathing clip is reused for watering, so IsCharging also reads true while
		// watering.
		watering = true;
		_animation.Play("sunbathing");
	}
	public void StartWaterXp(){
		// Call before watering begins. GiveWaterXp measures the gain from this snapshot.
		waterValue = water;
	}
	
	public void StopWatering(){
		watering = false;
		_animation.Play("postsunbathing");
	}
	public void GiveWaterXp(){
		// Gain times XPNurtureRate, scaled by a multiplier chosen by forest size (0, 1 or 2
		// trees). With 3 or more trees no multiplier applies. Example: water 0.4 to 0.9 with a
		// rate of 100 and a multiplier of 2 gives 0.5 × 100 × 2 = 100 XP. The int cast truncates
		// toward zero, so a loss gives zero or negative XP.
		waterValue = water - waterValue;
		
		float tempFloat = waterValue * pManager.XPNurtureRate;
		
		if(pManager.numTreesInMyForest == 0)
			tempFloat *= pManager.ZeroTreeMult;
		else if(pManager.numTreesInMyForest == 1)
			tempFloat *= pManager.OneTreeMult;
		else if(pManager.numTreesInMyForest == 2)
			tempFloat *= pManager.TwoTreeMult;
		print ("ADDING NURTURE XP: " + tempFloat);
		pManager.AddExp((int)(tempFloat));
	}
	
	
	public void StartCharging(){
		// Player data is looked up again here, so this works even if called before Start has run.
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController>();
		// Setting Sunbathing first stops SetAnimStates from calling StartCharging again on later
		// frames while the room still reports charging.
		state = TreeState.Sunbathing;
		sunValue = sun;
		sunshine.SetActive(true);
		PlayAnim("presunbathing");
		// Queued, so the loop begins only after "presunbathing" ends.
		_animation.PlayQueued("sunbathing");
		
	}
	public void StopCharging(){
		CrossFadeAnim("postsunbathing");
		// Gain since StartCharging, times the nurture rate, truncated to an int. Unlike water and
		// tickle XP, no forest-size multiplier applies. state is left as Sunbathing until
		// SetAnimStates picks an idle after "postsunbathing" ends.
		sunValue = sun - sunValue;
		
		pManager.AddExp((int)(sunValue * pManager.XPNurtureRate));
		
		sunshine.SetActive(false);
	}
	
	public bool IsCharging(){
		// True during any of the three sunbathing clips, which also covers watering because
		// StartWatering plays "sunbathing".
		return(_animation.IsPlaying("presunbathing") || _animation.IsPlaying("sunbathing")|| _animation.IsPlaying("postsunbathing"));
	}
	
	public void TickleReady(){
		// Ignored while upgrading. Update clears the flag on mouse release, so Tickle must come
		// within the same press.
		if(!upgrading){
			Debug.Log ("TICKLE IS READY");
			tickleReady = true;
		}
	}
	
	public bool IsTickling(){
		// True during any of the five tickle clips. Tickle uses it to refuse a second tickle until
		// the sequence finishes.
		return (_animation.IsPlaying("pretickling") || _animation.IsPlaying("ticklingmiddle") || _animation.IsPlaying("ticklingleft")||
			_animation.IsPlaying("ticklingright") || _animation.IsPlaying("posttickling"));
	}
	
	public void Tickle(){
		
		// A tickle needs a ready flag from this press, nothing attached to the mouse, no tickle in
		// progress, and the CoreGame scene.
		if(tickleReady && !pManager.GetMouseAttached() && !IsTickling() && Application.loadedLevelName == "CoreGame"){
			pManager.PlayAudio(pManager.sfx_tree_giggle);
			tickleReady = false;
			PlayAnim("pretickling");
			// Chooses the side from the pointer's viewport x. Above 0.6 (right part of the screen)
			// plays "ticklingleft", below 0.4 plays "ticklingright", and anything between plays
			// "ticklingmiddle". "posttickling" is queued after it.
			if(Camera.main.ScreenToViewportPoint(Input.mousePosition).x > .6f){
				_animation.PlayQueued("ticklingleft");
			}else if(Camera.main.ScreenToViewportPoint(Input.mousePosition).x < .4f){
				_animation.PlayQueued("ticklingright");
			}else{
				_animation.PlayQueued("ticklingmiddle");
			}
			_animation.PlayQueued("posttickling");
			// XP is granted only while love is at or below 0.98: 0.02 × rate × forest multiplier,
			// rounded to the nearest int. Example: a rate of 100 with a multiplier of 1.5 gives 3
			// XP. Love still gains 0.02 either way.
			if(pManager.GetLoveLevel() <= .98f){
				
				float tempFloat = .02f * pManager.XPNurtureRate;
				
				if(pManager.numTreesInMyForest == 0)
					tempFloat *= pManager.ZeroTreeMult;
				else if(pManager.numTreesInMyForest == 1)
					tempFloat *= pManager.OneTreeMult;
				else if(pManager.numTreesInMyForest == 2)
					tempFloat *= pManager.TwoTreeMult;
				print ("ADDING NURTURE XP: " + tempFloat);
				pManager.AddExp(Mathf.RoundToInt(tempFloat));
			}
			pManager.SetLoveLevel((pManager.GetLoveLevel() + .02f));
			
			// The achievements object is found by name on every tickle, and its tickle challenge
			// check runs as a coroutine on this component.
			ChallengeController temp = GameObject.Find ("Achievements Menu").GetComponent<ChallengeController>();
			
			StartCoroutine (temp.CheckTickleChallenge());
			
			// Random.Range with ints excludes the upper bound, so values 0–59 out of 0–99 give a
			// 60% coin chance.
			if(Random.Range (0, 100) < 60)
				GenerateCoin();
		}
	}
	
	public void GenerateCoin(){
		// Awards one coin with one of two sounds chosen 50/50 and plays two effects on the tree.
		// Nothing here assigns tempCoin, so this check depends on code outside this file.
		if(tempCoin == null){
			print ("GENERATE COIN!");
			
			pManager.PlayAudio(Random.Range(0f,1f)>.5f?pManager.sfx_coin:pManager.sfx_coin_2);
			pManager.AddCoins(1);
			PlayTreeVFX (RoomController.FX_Coin_Sparkle, 4, -4, Vector3.one);
			PlayTreeVFX (RoomController.FX_CoinPop, 4, -8, Vector3.one);
		}
	}
	
	public void GenerateCoin(int amt){
		
		if(tempCoin == null){
			print ("GENERATE COINS!");
			
			pManager.PlayAudio(Random.Range(0f,1f)>.5f?pManager.sfx_coin:pManager.sfx_coin_2);
			pManager.AddCoins(amt);
			PlayTreeVFX (RoomController.FX_Coin_Sparkle, 4, -4, Vector3.one);
			PlayTreeVFX (RoomController.FX_CoinPop, 4, -8, Vector3.one);
		}
	}
	
	public void GetMeters(){
		// Besides copying the four meters, this recounts sadCount from zero. Example: water 0.2,
		// sun 0.1 and the rest 0.6 give 2.
		sadCount = 0;
		love = pManager.GetLoveLevel();
		hunger = pManager.GetHungerLevel();
		water = pManager.GetWaterLevel();
		sun = pManager.GetSunLevel();
		
		if(water < .25f)
			sadCount ++;
		if(hunger < .25f)
			sadCount ++;
		if(sun < .25f)
			sadCount ++;
		if(love < .25f)
			sadCount ++;
	}// GetMeters()
	
	
	/////////////////////////////////
	////Animation				  ///
	///////////////////////////////
	private void SetAnimStates(){
		
			// A charge starts as soon as the room reports charging, unless one is already
			// underway. Otherwise an idle is chosen only when no special clip (sunbathing,
			// feeding, tickling, dance, greeting, excited, pruning) or watering is active, so
			// those are never cut short.
			if(rooms.IsCharging() && state != TreeState.Sunbathing){
				StartCharging();
			}else if(!IsCharging() && !IsEating() && !IsTickling() && !IsWatering() && !_animation.IsPlaying("dancing") && !_animation.IsPlaying("welcomeback") && !_animation.IsPlaying("excited") && !_animation.IsPlaying("pruning")){
				
				
				
				// Order sets priority. Sun below 0.1 is Tired even if every other meter is full.
				// Then all four at 0.5 or more is Happy, two or more meters under 0.25 is Sad, and
				// anything else is Neutral. Example: water 0.3, hunger 0.2, sun 0.2, love 0.8
				// gives Sad.
				if(sun < .1f){
					state = TreeState.Tired;
					PlayAnim("idletired");					
				}else if(water >= .5f && hunger >= .5f && sun >=.5f && love >= .5f){
					state = TreeState.Happy;
					PlayAnim("idlehappy");
				}else if(sadCount >= 2){
					state = TreeState.Sad;
					PlayAnim("idlesad");
				}else{
					state = TreeState.Neutral;
					PlayAnim("idleneutral");
				}
				// PlayAnim skips an idle that is already playing, so nothing restarts each frame.
				// When the idle changes, its StopAll also stops "frightened", which this block
				// starts again in the same frame.
				if(bugCount > 0 && !IsEating()){
					if(!_animation.IsPlaying("frightened")){
						_animation.Play("frightened");
					}
				}else{
					_animation.Stop("frightened");
				}
			}
		// Runs even when the idle branch was skipped, so watering always clears the frightened
		// layer.
		if(IsWatering()){
			_animation.Stop("frightened");
		}
		
	}
	public GameObject PlayTreeVFX(GameObject inVFX, float inYMultiplier, float inZAdd, Vector3 inNewScale){
		
		// The anchor is the first object tagged "Tree" whose name contains "Anim" or "anim". If
		// there is none, nothing is spawned and null is returned.
		GameObject[] temp = GameObject.FindGameObjectsWithTag("Tree");
		GameObject secondTemp = null;
		
		foreach(GameObject go in temp){
			if(go.name.Contains ("Anim") || go.name.Contains("anim")){
				secondTemp = go;
				break;
			}
		}
		
		
		if(secondTemp){
			// The effect is added as an NGUI child of the anchor and placed at the anchor's local
			// y times the multiplier, with z set to inZAdd. Example: anchor y 30 with multiplier 4
			// gives y 120. Scale changes only when a scale other than Vector3.one is passed.
			GameObject go = NGUITools.AddChild(secondTemp, inVFX);
			go.transform.position = Vector3.zero;
			go.transform.localPosition = new Vector3(0, secondTemp.transform.localPosition.y * inYMultiplier, inZAdd);
			if(inNewScale != Vector3.one)
				go.transform.localScale = inNewScale;
			
			return go;
		}
		return null;
	}
	
	
	private void CheckSpecialStates(){
		// Any number of latches tripping in one frame still pays a single coin, granted at the
		// end.
		bool tempCoinGenerate = false;
		// Hearts fire once when love reaches 0.99 and re-arm only after love drops below 0.1, so
		// love hovering near full can't pay repeatedly.
		if(love >= .99f && !heartBurst){
			heartBurst = true;
			tempCoinGenerate = true;
			print ("GEN COIN TRUE LOVE");
			if(pManager.GetTreePhase() != TreePhase.Seedling)
				_animation.Play("hearts");
			//trigger hearts
			PlayTreeVFX(RoomController.FX_HappyHearts, 4, -4, Vector3.one);
			
			pManager.PlayAudio(pManager.sfx_tree_hearts);
		}
		
		// The water reward plays "dancing" (and "gleaning" for non-seedlings). It re-arms only
		// after water falls below 0.1.
		if(water >= .99f && !LeafShimmer){
			LeafShimmer = true;
			tempCoinGenerate = true;
			print ("GEN COIN TRUE WATER");
			if(pManager.GetTreePhase() != TreePhase.Seedling)
				_animation.Play("gleaning");
			_animation.Play("dancing");
			
		}
		
		// Sun and hunger rewards have no animation and re-arm below 0.25 rather than 0.1.
		if(sun >= .99f && !fullSun){
			fullSun = true;
			tempCoinGenerate = true;
			print ("GEN COIN TRUE SUN");
		}
		
		if(hunger >= .99f && !fullFood){
			fullFood = true;
			tempCoinGenerate = true;
			print ("GEN COIN TRUE HUNGER");
		}
		
		
		
		// Uses the state from this frame's SetAnimStates, so pangs need a Sad or Tired tree with
		// hunger at 0.1 or less.
		if(state == TreeState.Sad || state == TreeState.Tired){
			
			if(hunger <= .1f && !hungerPang){
				hungerPang = true;
				hungerCounter = 0;
				PlayTreeVFX(RoomController.FX_HungerPangs, 2f, -4, Vector3.one);
				pManager.PlayAudio(pManager.sfx_hungry);
			}
		}
		
		// The counter runs every frame, so a pang may repeat 60 seconds after the last one if
		// hunger stays low. Hunger above 0.95 re-arms it at once.
		hungerCounter += Time.deltaTime;
		if(hungerPang && hungerCounter > 60f)
			hungerPang = false;
		
		if(hunger > .95f){
			hungerPang = false;
		}
		
		if(love < .1f){
			heartBurst = false;
		}
		if(water < .1f){
			LeafShimmer = false;
		}
		if(hunger < .25f){
			fullFood = false;
		}
		if(sun < .25f){
			fullSun = false;
		}
		if(tempCoinGenerate){
			GenerateCoin();
		}
		tempCoinGenerate = false;
	}// CheckSpecialStates()
	
	public void CheckWaterLevels(){
		// Meters are refreshed here because this is also called outside Update, for example during
		// phase changes.
		GetMeters();
		string atlas = string.Empty;
		// Seedling-type trees use the base "TreeAtlas". Other types use their enum name plus
		// "Atlas", and every swap maps a base-atlas texture name to that atlas.
		if(pManager.GetTreeType() == TreeType.Seedling){
			atlas = "TreeAtlas";
		}else{
			atlas = pManager.GetTreeType() + "Atlas";
		}
		
		// Nothing changes for seedlings, during an upgrade or out of game, and waterLevel keeps
		// its old stage in those cases.
		if(pManager.GetTreePhase() != TreePhase.Seedling && !upgrading  && inGame){
			
				// Stages: 0.25 or below is wilt3, 0.5 or below wilt2, 0.75 or below wilt1, above
				// that original. Example: water 0.6 gives wilt1. All three eyebrow textures map to
				// the eyebrow1 wilt variant, so both brows match.
				if(water <= .25f){

					if(waterLevel != "wilt3"){
						waterLevel = "wilt3";
						_animation.SwapTexture("TreeAtlas", "Leaves", atlas, "leaves-wilt3");
						_animation.SwapTexture("TreeAtlas", "eyebrow1", atlas, "eyebrow1-wilt3");
						_animation.SwapTexture("TreeAtlas", "eyebrow1-wilt1", atlas, "eyebrow1-wilt3");
						_animation.SwapTexture("TreeAtlas", "eyebrow2", atlas, "eyebrow1-wilt3");
						_animation.SwapTexture("TreeAtlas", "hand-left", atlas, "hand-left-wilt3");
						_animation.SwapTexture("TreeAtlas", "hand-right", atlas, "hand-right-wilt3");
						_animation.SwapTexture("TreeAtlas", "sap-leaves", atlas, "sap-leaves-wilt3");
						_animation.SwapTexture("TreeAtlas", "sap-eyebrow1", atlas, "sap-eyebrow1-wilt3");
						_animation.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt1", atlas, "sap-eyebrow1-wilt3");
						_animation.SwapTexture("TreeAtlas", "sap-eyebrow2", atlas, "sap-eyebrow1-wilt3");
					}
				}else if(water <= .5f){
					if(waterLevel != "wilt2"){
						waterLevel = "wilt2";
						_animation.SwapTexture("TreeAtlas", "Leaves", atlas, "leaves-wilt2");
						_animation.SwapTexture("TreeAtlas", "eyebrow1", atlas, "eyebrow1-wilt2");
						_animation.SwapTexture("TreeAtlas", "eyebrow1-wilt1", atlas, "eyebrow1-wilt2");
						_animation.SwapTexture("TreeAtlas", "eyebrow2", atlas, "eyebrow1-wilt2");
						_animation.SwapTexture("TreeAtlas", "hand-left", atlas, "hand-left-wilt2");
						_animation.SwapTexture("TreeAtlas", "hand-right", atlas, "hand-right-wilt2");
						_animation.SwapTexture("TreeAtlas", "sap-leaves", atlas, "sap-leaves-wilt2");
						_animation.SwapTexture("TreeAtlas", "sap-eyebrow1", atlas, "sap-eyebrow1-wilt2");
						_animation.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt1", atlas, "sap-eyebrow1-wilt2");
						_animation.SwapTexture("TreeAtlas", "sap-eyebrow2", atlas, "sap-eyebrow1-wilt2");
					}
					
				}else if(water <= .75f){
					if(waterLevel != "wilt1"){
						waterLevel = "wilt1";
						_animation.SwapTexture("TreeAtlas", "Leaves", atlas, "leaves-wilt1");
						_animation.SwapTexture("TreeAtlas", "eyebrow1", atlas, "eyebrow1-wilt1");
						_animation.SwapTexture("TreeAtlas", "eyebrow1-wilt1", atlas, "eyebrow1-wilt1");
						_animation.SwapTexture("TreeAtlas", "eyebrow2", atlas, "eyebrow1-wilt1");
						// At wilt1 the hands go back to their normal textures, since only the
						// wilt2 and wilt3 stages have wilted hands.
						_animation.SwapTexture("TreeAtlas", "hand-left", atlas, "hand-left");
						_animation.SwapTexture("TreeAtlas", "hand-right", atlas, "hand-right");
						_animation.SwapTexture("TreeAtlas", "sap-leaves", atlas, "sap-leaves-wilt1");
						_animation.SwapTexture("TreeAtlas", "sap-eyebrow1", atlas, "sap-eyebrow1-wilt1");
						_animation.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt1", atlas, "sap-eyebrow1-wilt1");
						_animation.SwapTexture("TreeAtlas", "sap-eyebrow2", atlas, "sap-eyebrow1-wilt1");
					}
					
				}else{
					
					if(waterLevel != "original"){
						waterLevel = "original";
						// The base atlas restores the original bone textures directly. Other
						// atlases swap each base name to that atlas's unwilted texture, including
						// the leaf glow.
						if(atlas == "TreeAtlas"){
							_animation.RestoreBoneTexture("LeftEyebrow");
							_animation.RestoreBoneTexture("RightEyebrow");
							_animation.RestoreBoneTexture("Canopy");
							_animation.RestoreBoneTexture("CanopyFX");
							_animation.RestoreBoneTexture("LeftHand");
							_animation.RestoreBoneTexture("RightHand");
						}else{
							_animation.SwapTexture("TreeAtlas", "Leaves", atlas, "leaves");
							_animation.SwapTexture("TreeAtlas", "eyebrow1", atlas, "eyebrow1");
							_animation.SwapTexture("TreeAtlas", "eyebrow1-wilt1", atlas, "eyebrow1-wilt1");
							_animation.SwapTexture("TreeAtlas", "eyebrow2", atlas, "eyebrow2");
							_animation.SwapTexture("TreeAtlas", "hand-left", atlas, "hand-left");
							_animation.SwapTexture("TreeAtlas", "hand-right", atlas, "hand-right");
							_animation.SwapTexture("TreeAtlas", "Leaves-Glow", atlas, "leaves-glow");
							_animation.SwapTexture("TreeAtlas", "sap-leaves", atlas, "sap-leaves");
							_animation.SwapTexture("TreeAtlas", "sap-eyebrow1", atlas, "sap-eyebrow1");
							_animation.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt1", atlas, "sap-eyebrow1-wilt1");
							_animation.SwapTexture("TreeAtlas", "sap-eyebrow2", atlas, "sap-eyebrow2");
							
						}
					}
				}
		}
		
	}// CheckWaterLevels()
	
	public void PlayAnim(string anim){
		// Skips a clip that is already playing. While "gleaning" plays, only the same layer is
		// stopped, so gleaning survives if it lives on another layer. Otherwise everything stops.
		if(!_animation.IsPlaying(anim)){
			if(_animation.IsPlaying("gleaning"))
				_animation.Play(anim, PlayMode.StopSameLayer);
			else
				_animation.Play(anim, PlayMode.StopAll);
		}
	}
	
public void CrossFadeAnim(string anim){
		if(!_animation.IsPlaying(anim)){
			// Fades in over 0.3 seconds, skipped if the clip is already playing.
			_animation.CrossFade(anim, .3f);
		}
	}
	
	private bool IsWatering(){
		// Only the flag set by StartWatering and StopWatering, not the clip state.
		return watering;
	}
	
	private bool IsEating(){
		// True during any of the four feeding clips. It blocks idle selection and the frightened
		// layer.
		return (_animation.IsPlaying("prefeeding") || _animation.IsPlaying("postfeedingtrue") || _animation.IsPlaying ("postfeedingfalse")|| _animation.IsPlaying ("feedingrefuse"));
	}
	
	public void FeedReady(){
		print ("feed ready");
		// Play with no mode leaves other clips running. FeedCancel and RefuseFood stop all, and
		// Chomp stops only its own layer.
		_animation.Play("prefeeding");
	}
	
	public void FeedCancel(){
		_animation.Play("postfeedingfalse", PlayMode.StopAll);
	}
	
	public void Chomp(){
		_animation.Play("postfeedingtrue", PlayMode.StopSameLayer);
	}
	
	public void RefuseFood(){
		pManager.PlayAudio(pManager.sfx_tree_refuse);
		_animation.Play("feedingrefuse", PlayMode.StopAll);
	}
	
	
	//////////////
	///EQUIP
	//////////////
	
	public void HideFacewear(){
		_animation.HideBone("Glasses", true);
	}
	public void EquipFacewear(int ID){
		// IDs of 0 or below hide the glasses. Outside a preview the ID is saved to player data
		// before the lookup.
		if(ID > 0){
			_animation.HideBone("Glasses", false);
			
			if(!purchasePreview){
				pManager.faceWearID = ID;
			}
			string spriteName = string.Empty;
			string atlasName = string.Empty;
			ColorChoice color = ColorChoice.Original;
			// Takes the first item with a matching ID. If none is found, sprite and atlas stay
			// empty and the color stays Original.
			foreach(ClothingItem item in faceWears){
				if(item.itemID == ID){
					spriteName = item.itemSpriteName;
					atlasName = item.itemAtlasName;
					color = item.colorName;
					break;
				}
			
			}
			// "glasses1" is the bone's built-in texture, so it is restored rather than swapped.
			// Any other sprite replaces it within the item's own atlas. An unknown ID hides the
			// bone and saves -1, even during a preview.
			if(spriteName == "glasses1"){
				_animation.RestoreBoneTexture("Glasses");
			}else if(spriteName != string.Empty){
				_animation.SwapTexture(atlasName, "glasses1", atlasName, spriteName);
			}else{
				_animation.HideBone("Glasses", true);
				pManager.faceWearID = -1;
			}
			// ColorChoice is used as an index into ColorList.getColor.
			_animation.SetBoneColor("Glasses", ColorList.getColor[(int)color]);
		}else{
			_animation.HideBone("Glasses", true);
		}
		
	}
	public void HideBodywear(){
		_animation.HideBone("Shirt", true);
	}
	/// <summary>
	/// Same steps as EquipFacewear on the "Shirt" bone, with "shirt1" as the built-in texture.
	/// </summary>
	public void EquipBodywear(int ID){
		if(ID > 0){
			_animation.HideBone("Shirt", false);
			
			if(!purchasePreview){
				pManager.bodyWearID = ID;
			}
			string spriteName = string.Empty;
			string atlasName = string.Empty;
			ColorChoice color = ColorChoice.Original;
			foreach(ClothingItem item in bodyWears){
				if(item.itemID == ID){
					spriteName = item.itemSpriteName;
					atlasName = item.itemAtlasName;
					color = item.colorName;
					break;
				}
				
			}
			if(spriteName == "shirt1"){
				_animation.RestoreBoneTexture("Shirt");
			}else if(spriteName != string.Empty){
				_animation.SwapTexture(atlasName, "shirt1", atlasName, spriteName);
			}else{
				_animation.HideBone("Shirt", true);
				pManager.bodyWearID = -1;
			}
	
			_animation.SetBoneColor("Shirt", ColorList.getColor[(int)color]);
		}else{
			_animation.HideBone("Shirt", true);
		}
	}
	
	public void HideNeckwear(){
		_animation.HideBone("Scarf", true);
	}
	/// <summary>
	/// Same steps on the "Scarf" bone, with "scarf2" as the built-in texture.
	/// </summary>
	public void EquipNeckwear(int ID){
		print ("SHOWING NECKWEAR: " + this.name);
		if(ID > 0){
			_animation.HideBone("Scarf", false);
			if(!purchasePreview){
				pManager.neckWearID = ID;
			}
			string spriteName = string.Empty;
			string atlasName = string.Empty;
			ColorChoice color = ColorChoice.Original;
			foreach(ClothingItem item in neckWears){
				if(item.itemID == ID){
					spriteName = item.itemSpriteName;
					atlasName = item.itemAtlasName;
					color = item.colorName;
					break;
				}
				
			}
			if(spriteName == "scarf2"){
				_animation.RestoreBoneTexture("Scarf");
			}else if(spriteName != string.Empty){
				_animation.SwapTexture(atlasName, "scarf2", atlasName, spriteName);
			}else{
				_animation.HideBone("Scarf", true);
				pManager.neckWearID = -1;
			}
			_animation.SetBoneColor("Scarf", ColorList.getColor[(int)color]);
		}else{
			_animation.HideBone("Scarf", true);
		}
	}
	
	public void HideHeadwear(){
		_animation.HideBone("Hat", true);
	}
	/// <summary>
	/// Same steps on the "Hat" bone, with "hat1" as the built-in texture.
	/// </summary>
	public void EquipHeadwear(int ID){
		if(ID > 0){
			_animation.HideBone("Hat", false);
			if(!purchasePreview){
				pManager.headWearID = ID;
			}
			string spriteName = string.Empty;
			string atlasName = string.Empty;
			ColorChoice color = ColorChoice.Original;
			foreach(ClothingItem item in headWears){
				if(item.itemID == ID){
					spriteName = item.itemSpriteName;
					atlasName = item.itemAtlasName;
					color = item.colorName;
					break;
				}
				
			}
			if(spriteName == "hat1"){
				_animation.RestoreBoneTexture("Hat");
			}else if(spriteName != string.Empty){
				_animation.SwapTexture(atlasName, "hat1", atlasName, spriteName);
			}else{
				_animation.HideBone("Hat", true);
				pManager.headWearID = -1;
			}
			_animation.SetBoneColor("Hat", ColorList.getColor[(int)color]);
		}else{
			_animation.HideBone("Hat", true);
		}
	}
	
	public void HideFrontwear(){
		_animation.HideBone("Frontitem", true);
	}
	/// <summary>
	/// Same steps on the "Frontitem" bone, with "frontitem1" as the built-in texture.
	/// </summary>
	public void EquipFrontwear(int ID){
		if(ID > 0){
			_animation.HideBone("Frontitem", false);
			if(!purchasePreview){
				pManager.frontWearID = ID;
			}
			string spriteName = string.Empty;
			string atlasName = string.Empty;
			ColorChoice color = ColorChoice.Original;
			foreach(ClothingItem item in frontWears){
				if(item.itemID == ID){
					spriteName = item.itemSpriteName;
					atlasName = item.itemAtlasName;
					color = item.colorName;
					break;
				}
				
			}
			if(spriteName == "frontitem1"){
				_animation.RestoreBoneTexture("Frontitem");
			}else if(spriteName != string.Empty){
				_animation.SwapTexture(atlasName, "frontitem1", atlasName, spriteName);
			}else{
				_animation.HideBone("Frontitem", true);
				pManager.frontWearID = -1;
			}
			_animation.SetBoneColor("Frontitem", ColorList.getColor[(int)color]);
		}else{
			_animation.HideBone("Frontitem", true);
		}
	}
	
	public void HideBackwear(){
		_animation.HideBone("Backwear", true);
	}
	/// <summary>
	/// Same steps on the "Backwear" bone, with "backwear2" as the built-in texture.
	/// </summary>
	public void EquipBackwear(int ID){
		if(ID > 0){
			_animation.HideBone("Backwear", false);
			if(!purchasePreview){
				pManager.backWearID = ID;
			}
			string spriteName = string.Empty;
			string atlasName = string.Empty;
			ColorChoice color = ColorChoice.Original;
			foreach(ClothingItem item in backWears){
				if(item.itemID == ID){
					spriteName = item.itemSpriteName;
					atlasName = item.itemAtlasName;
					color = item.colorName;
					break;
				}
				
			}
			if(spriteName == "backwear2"){
				_animation.RestoreBoneTexture("Backwear");
			}else if(spriteName != string.Empty){
				_animation.SwapTexture(atlasName, "backwear2", atlasName, spriteName);
			}else{
				_animation.HideBone("Backwear", true);
				pManager.backWearID = -1;
			}
			_animation.SetBoneColor("Backwear", ColorList.getColor[(int)color]);
		}else{
			_animation.HideBone("Backwear", true);
		}
	}
	
	
	/// <summary>
	/// Dispatches straight to the slot's equip method with no set handling. UnPreview uses it to
	/// put back saved items. Seedlings are skipped.
	/// </summary>
	public void EquipDefinite(int ID, SubCat subCat){
		if(pManager.GetTreePhase() != TreePhase.Seedling){
			if(subCat == SubCat.Bodywear){
				EquipBodywear(ID);
			}else if(subCat == SubCat.Facewear){
				EquipFacewear(ID);
			}else if(subCat == SubCat.Headwear){
				EquipHeadwear(ID);
			}else if(subCat == SubCat.Neckwear){
				EquipNeckwear(ID);
			}else if(subCat == SubCat.Frontwear){
				EquipFrontwear(ID);
			}else if(subCat == SubCat.Backwear){
				EquipBackwear(ID);
			}
		}
	}
	
	public void Equip(int ID, SubCat subCat){
		// Set handling runs only outside a preview. Equipping a set's bodywear first strips every
		// slot. Equipping anything while the current bodywear belongs to a set also strips every
		// slot, so set pieces and loose items never mix.
		if(!purchasePreview){
			// The shop is found per scene: "Shop Bedroom" in CoreGame, the grove's vanityShop in
			// MyGrove. In any other scene the set check is skipped.
			if(Application.loadedLevelName == "CoreGame"){
				if(GameObject.Find ("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(ID, subCat)){
					if(subCat == SubCat.Bodywear){
						UnequipAll();
					}
				}else if(GameObject.Find ("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(pManager.bodyWearID)){
					UnequipAll();
				}
			}else if(Application.loadedLevelName == "MyGrove"){
				if(GameObject.Find ("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(ID, subCat)){
					if(subCat == SubCat.Bodywear){
						UnequipAll();
					}
				}else if(GameObject.Find ("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(pManager.bodyWearID)){
					UnequipAll();
				}
			}
		}
		if(pManager.GetTreePhase() != TreePhase.Seedling){
			if(subCat == SubCat.Bodywear){
				EquipBodywear(ID);
			}else if(subCat == SubCat.Facewear){
				EquipFacewear(ID);
			}else if(subCat == SubCat.Headwear){
				EquipHeadwear(ID);
			}else if(subCat == SubCat.Neckwear){
				EquipNeckwear(ID);
			}else if(subCat == SubCat.Frontwear){
				EquipFrontwear(ID);
			}else if(subCat == SubCat.Backwear){
				EquipBackwear(ID);
			}
		}
	}
	
	public void Equip (int ID){
		
		
		// Same as Equip(ID, subCat), with the slot taken from the ID's hundreds digit.
		SubCat subCat = GetSubmenu(ID);
		if(!purchasePreview)
		{
			if(Application.loadedLevelName == "CoreGame"){
				
				if(GameObject.Find ("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(ID, subCat)){
					
					if(subCat == SubCat.Bodywear){
						UnequipAll();
					}
				}else if(GameObject.Find ("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(pManager.bodyWearID)){
					UnequipAll();
				}
			}else if(Application.loadedLevelName == "MyGrove"){
				if(GameObject.Find ("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(ID, subCat)){
					
					if(subCat == SubCat.Bodywear){
						UnequipAll();
					}
				}else if(GameObject.Find ("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(pManager.bodyWearID)){
					UnequipAll();
				}
			}
		}
		
		if(pManager.GetTreePhase() != TreePhase.Seedling){
			if(subCat == SubCat.Bodywear){
				EquipBodywear(ID);
			}else if(subCat == SubCat.Facewear){
				EquipFacewear(ID);
			}else if(subCat == SubCat.Headwear){
				EquipHeadwear(ID);
			}else if(subCat == SubCat.Neckwear){
				EquipNeckwear(ID);
			}else if(subCat == SubCat.Frontwear){
				EquipFrontwear(ID);
			}else if(subCat == SubCat.Backwear){
				EquipBackwear(ID);
			}
		}
	}// Equip()
	
	public SubCat GetSubmenu(int ID){
		// Integer division reads the hundreds digit. Example: 412 / 100 = 4 gives Neckwear. Digits
		// 0, 3 and 8 or more, and negative IDs such as -1 (which give 0), all fall back to
		// Bodywear.
		if(ID/100 == 1){
			return SubCat.Bodywear;
		}else if(ID/100 == 2){
			return SubCat.Facewear;
		}else if(ID/100 == 4){
			return SubCat.Neckwear;
		}else if(ID/100 == 5){
			return SubCat.Backwear;
		}else if(ID/100 == 6){
			return SubCat.Frontwear;
		}else if(ID/100 == 7){
			return SubCat.Headwear;
		}else{
			return SubCat.Bodywear;
		}
	}
	
	public void Unequip(SubCat subCat){
		// Each branch ends any preview, hides the bone and saves -1 for that slot.
		if(subCat == SubCat.Bodywear){
			purchasePreview = false;
			HideBodywear();
			pManager.bodyWearID = -1;
		}else if(subCat == SubCat.Facewear){
			purchasePreview = false;
			HideFacewear();
			pManager.faceWearID = -1;
		}else if(subCat == SubCat.Headwear){
			purchasePreview = false;
			HideHeadwear();
			pManager.headWearID = -1;
		}else if(subCat == SubCat.Neckwear){
			purchasePreview = false;
			HideNeckwear();
			pManager.neckWearID = -1;
		}else if(subCat == SubCat.Frontwear){
			purchasePreview = false;
			HideFrontwear();
			pManager.frontWearID = -1;
		}else if(subCat == SubCat.Backwear){
			purchasePreview = false;
			HideBackwear();
			pManager.backWearID = -1;
		}
	}
	
	public void Preview(int ID, SubCat subCat){
		// Only the first preview checks sets: if the saved bodywear belongs to a set, all clothing
		// bones are hidden so the previewed item shows alone. Saved IDs are left as they are.
		if(!purchasePreview){
			if(Application.loadedLevelName == "CoreGame"){
				if(GameObject.Find ("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(pManager.bodyWearID)){
					HideAllBones();
				}
			}else if(Application.loadedLevelName == "MyGrove"){
				if(GameObject.Find ("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(pManager.bodyWearID)){
					HideAllBones();
				}
			}
		}
	
		
		// The flag is set before Equip, so Equip skips set stripping and the slot method doesn't
		// overwrite the saved ID.
		purchasePreview = true;
		previewSubCat = subCat;
		Equip(ID, previewSubCat);
	}// Preview()
	
	public void Preview (int ID){
		
		
		
		if(!purchasePreview){
			if(Application.loadedLevelName == "CoreGame"){
				if(GameObject.Find ("Shop Bedroom").GetComponent<ShopMenuController>().IsPartOfSet(pManager.bodyWearID)){
					HideAllBones();
				}
			}else if(Application.loadedLevelName == "MyGrove"){
				if(GameObject.Find ("TheGrove").GetComponent<GroveController>().vanityShop.IsPartOfSet(pManager.bodyWearID)){
					HideAllBones();
				}
			}
		}
		
		
		
		purchasePreview = true;
		// The slot comes from the ID's hundreds digit, as in GetSubmenu.
		previewSubCat = GetSubmenu(ID);
		Equip(ID, previewSubCat);
	}
	
	public void UnPreview(){
		if(purchasePreview){
			// Clearing the flag first means each EquipDefinite call writes the same saved ID back
			// as it re-equips. Every slot is rebuilt from player data, undoing anything previewed.
			purchasePreview = false;
			
			
			EquipDefinite(pManager.bodyWearID, SubCat.Bodywear);
			EquipDefinite(pManager.faceWearID, SubCat.Facewear);
			EquipDefinite(pManager.headWearID, SubCat.Headwear);
			EquipDefinite(pManager.neckWearID, SubCat.Neckwear);
			EquipDefinite(pManager.frontWearID, SubCat.Frontwear);
			EquipDefinite(pManager.backWearID, SubCat.Backwear);
				
		}
	}
	
	public void UnequipAll(){
		// Each Unequip also clears purchasePreview and saves -1 for its slot.
		Unequip(SubCat.Backwear);
		Unequip(SubCat.Bodywear);
		Unequip(SubCat.Frontwear);
		Unequip(SubCat.Neckwear);
		Unequip(SubCat.Headwear);
		Unequip(SubCat.Facewear);
	}
	
	
	/// <summary>
	/// Hides bones only and leaves saved IDs untouched, unlike UnequipAll.
	/// </summary>
	public void HideAllBones(){
		HideBodywear();
		HideHeadwear();
		HideFacewear();
		HideNeckwear();
		HideBackwear();
		HideFrontwear();
	}
	
	
	public void SetTreeType(TreeType tree){
		
		// The base atlas needs no swapping, so a seedling-type tree counts as loaded at once and
		// the loading screen is removed if "UI Root" exists.
		if(tree == TreeType.Seedling){
			treeLoaded = true;
			if(GameObject.Find ("UI Root")){
				GameObject.Find ("UI Root").GetComponent<RoomController>().UnloadLoader();
			}
			
		}
		else{
			string atlas = tree.ToString() + "Atlas";
			
			// Other types are retextured over several frames. treeLoaded becomes true when
			// SwapTextures finishes.
			StartCoroutine(SwapTextures(_animation, atlas, pManager.GetTreePhase()));
		}
	}// SetTreeType()
	
	IEnumerator SwapTextures(BoneAnimation anim, string atlas, TreePhase phase){
		
		// Each swap is followed by a zero-second wait, which resumes on a later frame, so the work
		// spreads over one frame per texture. Eye and eyebrow textures are shared by every phase.
		anim.SwapTexture("TreeAtlas", "iris-left-elm", atlas, "iris-left-elm");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "iris-right-elm", atlas, "iris-right-elm");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyebrow1", atlas, "eyebrow1");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyebrow2", atlas, "eyebrow2");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyebrow1-wilt1", atlas, "eyebrow1-wilt1");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyebrow1-wilt2", atlas, "eyebrow1-wilt2");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyebrow1-wilt3", atlas, "eyebrow1-wilt3");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyelid-blink", atlas, "eyelid-blink");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyelid-dance", atlas, "eyelid-dance");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyelid-refuse", atlas, "eyelid-refuse");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyelid-sad", atlas, "eyelid-sad");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyelid-tired", atlas, "eyelid-tired");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyelid-hungry-wilt", atlas, "eyelid-hungry-wilt");		
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyelid-sunbathing-tickle", atlas, "eyelid-sunbathing-tickle");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyelid-watering", atlas, "eyelid-watering");
		yield return new WaitForSeconds(0.0f);
		anim.SwapTexture("TreeAtlas", "eyelid-tired-blink", atlas, "eyelid-tired-blink");
		yield return new WaitForSeconds(0.0f);
		
		
		
		// Phase-specific textures follow. Seedlings swap body, stem and seed eyelids, saplings
		// swap sap-prefixed parts, and treelings swap full-size parts.
		if(phase == TreePhase.Seedling){
			anim.SwapTexture("TreeAtlas", "Body", atlas, "Body");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "Stem", atlas, "Stem");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "seed-eyelid-blink", atlas, "seed-eyelid-blink");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "seed-eyelid-dance", atlas, "seed-eyelid-dance");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "seed-eyelid-hungry-wilt", atlas, "seed-eyelid-hungry-wilt");		
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "seed-eyelid-refuse", atlas, "seed-eyelid-refuse");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "seed-eyelid-sad", atlas, "seed-eyelid-sad");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "seed-eyelid-sunbathing-tickle", atlas, "seed-eyelid-sunbathing-tickle");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "seed-eyelid-tired", atlas, "seed-eyelid-tired");
			yield return new WaitForSeconds(0.0f);
			
			anim.SwapTexture("TreeAtlas", "seed-eyelid-tired-blink", atlas, "seed-eyelid-tired-blink");
			yield return new WaitForSeconds(0.0f);
			
			anim.SwapTexture("TreeAtlas", "seed-eyelid-watering", atlas, "seed-eyelid-watering");
			yield return new WaitForSeconds(0.0f);
			
			
		}else if(phase == TreePhase.Sapling){
			anim.SwapTexture("TreeAtlas", "sap-trunk", atlas, "sap-trunk");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-foot-left", atlas, "sap-foot-left");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-foot-right", atlas, "sap-foot-right");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "arm-left", atlas, "arm-left");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "arm-right", atlas, "arm-right");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-eyebrow1", atlas, "sap-eyebrow1");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-eyebrow2", atlas, "sap-eyebrow2");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt1", atlas, "sap-eyebrow1-wilt1");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt2", atlas, "sap-eyebrow1-wilt2");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-eyebrow1-wilt3", atlas, "sap-eyebrow1-wilt3");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-leaves", atlas, "sap-leaves");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-leaves-glow", atlas, "sap-leaves-glow");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-leaves-messy", atlas, "sap-leaves-messy");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-leaves-wilt1", atlas, "sap-leaves-wilt1");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-leaves-wilt2", atlas, "sap-leaves-wilt2");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "sap-leaves-wilt3", atlas, "sap-leaves-wilt3");
			yield return new WaitForSeconds(0.0f);
			
		}else if(phase == TreePhase.Treeling){
			anim.SwapTexture("TreeAtlas", "trunk", atlas, "trunk");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "Leaves", atlas, "leaves");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "Leaves-Glow", atlas, "leaves-glow");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "arm-left", atlas, "arm-left");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "arm-right", atlas, "arm-right");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "Foot-Left", atlas, "foot-left");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "Foot-Right", atlas, "foot-right");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "Leaves-Messy", atlas, "leaves-messy");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "leaves-wilt1", atlas, "leaves-wilt1");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "leaves-wilt2", atlas, "leaves-wilt2");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "leaves-wilt3", atlas, "leaves-wilt3");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "hand-left", atlas, "hand-left");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "hand-right", atlas, "hand-right");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "hand-right-wilt2", atlas, "hand-right-wilt2");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "hand-left-wilt2", atlas, "hand-left-wilt2");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "hand-right-wilt3", atlas, "hand-right-wilt3");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "hand-left-wilt3", atlas, "hand-left-wilt3");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "Leaves-Falling1", atlas, "Leaves-Falling1");
			yield return new WaitForSeconds(0.0f);
			anim.SwapTexture("TreeAtlas", "Leaves-Falling2", atlas, "Leaves-Falling2");
			yield return new WaitForSeconds(0.0f);
			
			Debug.Log ("Swap common textures");
		}
		
		
		// Only the retexture of the on-screen tree, matched by object name, marks the tree loaded
		// and removes the loader. PrepNextPhase's run on _nextPhase passes this check only if the
		// two objects share a name.
		if(anim.name == _animation.name){
			
			treeLoaded = true;
			if(GameObject.Find ("UI Root")){
				GameObject.Find ("UI Root").GetComponent<RoomController>().UnloadLoader();
			}
		}
		
		
		
	}// SwapTextures()
	
	public void UpgradeTreeTo(TreePhase phase){
		// The flag freezes per-frame logic until the transition raises the "done" trigger in
		// UpgradeTree.
		upgrading = true;
		
		if(phase == TreePhase.Sapling){
			print ("Play transition to sapling");
			_animation.Play ("transitiontosap");
			// Start events for each phase are reported to the analytics SDK only on iPhone.
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				AppsFlyer.trackEvent("StartSapling", pManager.GetName());
			}
		}else if(phase == TreePhase.Treeling){
			_animation.Play ("transitiontotree");
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				AppsFlyer.trackEvent("StartTreeling", pManager.GetName());
			}
		}
	}// UpgradeTreeTo()
	
	/// <summary>
	/// Registered as the user-trigger handler on both the current and next trees, so it runs for
	/// every trigger either of them raises.
	/// </summary>
	public void UpgradeTree(UserTriggerEvent triggerEvent){
		sheers.isEnabled = true;
		GameObject.Find ("Shop Bathroom").GetComponent<BathShopController>().SetStartup ();
		sheerCatIcon.isEnabled = true;
		sheerIcon.color = new Color(1, 1, 1, 1);
		// "tosap" and "totree" swap in the prepared tree: the references are exchanged, the old
		// tree is destroyed, and the new one moves from its parking spot to origin. While
		// upgrading is still true, CheckWaterLevels only refreshes meters here.
		if(triggerEvent.tag == "tosap"){
			
			BoneAnimation tempAnim = _nextPhase;
			_nextPhase	= _animation;
			_animation = tempAnim;
			Destroy(_nextPhase.gameObject);
			SetTreePosition();
			consumeBoxFood.SetActive(true);
			consumeBoxPotion.SetActive(true);
			// The consume boxes sit 275 above the tree for sapling and treeling sizes. Each is
			// briefly activated to move it, then deactivated again.
			consumeBoxFood.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 275, transform.position.z);
			consumeBoxPotion.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 275, transform.position.z);
			consumeBoxFood.SetActive(false);
			consumeBoxPotion.SetActive(false);
			
			CheckWaterLevels();
			CheckVanityEquips();
			
			_animation.Play ("transitionfromseed", PlayMode.StopAll);			
		}else if(triggerEvent.tag == "totree"){
			
			BoneAnimation tempAnim = _nextPhase;
			_nextPhase	= _animation;
			_animation = tempAnim;
			Destroy(_nextPhase.gameObject);
			SetTreePosition();
			consumeBoxFood.SetActive(true);
			consumeBoxPotion.SetActive(true);
			consumeBoxFood.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 275, transform.position.z);
			consumeBoxPotion.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 275, transform.position.z);
			consumeBoxFood.SetActive(false);
			consumeBoxPotion.SetActive(false);
			CheckWaterLevels();
			CheckVanityEquips();
			
			_animation.Play ("transitionfromsap", PlayMode.StopAll);
		}else if(triggerEvent.tag == "done"){
			// The "done" trigger ends the upgrade, letting Update and LateUpdate run again.
			upgrading = false;
		}
		
		// Runs for every trigger. _animation may have just changed, so materials and iris bones
		// are refreshed, and the finish event is sent to the analytics SDK.
		SwapMats();
		
		leftEye = _animation.GetBoneTransform("LeftEyeIris");
		rightEye = _animation.GetBoneTransform("RightEyeIris");
		
		SwrveComponent.Instance.SDK.NamedEvent("tree.evolutionanim.finish", null);
	}
	
	public void SwapMats(){
		//Change our meshes to the appropriate materials
		pManager.SwapTreeMats(_animation, pineMat, pManager.myABM.mat_pine);
		pManager.SwapTreeMats(_animation, magnoliaMat, pManager.myABM.mat_magnolia);
		pManager.SwapTreeMats(_animation, eucalyptusMat, pManager.myABM.mat_eucalyptus);
		pManager.SwapTreeMats(_animation, cherryMat, pManager.myABM.mat_cherry);
		pManager.SwapTreeMats(_animation, balsamMat, pManager.myABM.mat_balsam);
		pManager.SwapTreeMats(_animation, jacarandaMat, pManager.myABM.mat_jacaranda);
		pManager.SwapTreeMats(_animation, japaneseMapleMat, pManager.myABM.mat_japaneseMaple);
		pManager.SwapTreeMats(_animation, dogwoodMat, pManager.myABM.mat_dogwood);
		pManager.SwapTreeMats(_animation, tulipMat, pManager.myABM.mat_tulip);
	}
	
	public void CreateCharacter(TreePhase phase){
		// Sapling and treeling use full scale. The seedling is scaled to 0.8 in x and y.
		Vector3 scaleSet = new Vector3(1, 1, 1);
		GameObject tree;
		if(phase == TreePhase.Treeling){
			tree = (GameObject)Instantiate(treelingPrefab);
			scaleSet = new Vector3(1, 1, 1);
		}else if(phase == TreePhase.Sapling){
			tree = (GameObject)Instantiate(saplingPrefab);
			scaleSet = new Vector3(1, 1, 1);	
		}else{
			tree = (GameObject)Instantiate(seedlingPrefab);	
			scaleSet = new Vector3(.8f, .8f, 1);
		}
		// Parenting before positioning makes the 20000 offset local to this object, parking the
		// tree off-screen until SetTreePosition moves it to origin.
		tree.transform.parent = transform;
			
		_animation = tree.GetComponent<BoneAnimation>();
		SwapMats();
		
		_animation.gameObject.transform.localPosition = new Vector3(20000 ,20000, 0);
		_animation.gameObject.transform.localScale = scaleSet;
		// Lets transition triggers on this tree reach UpgradeTree.
		_animation.RegisterUserTriggerDelegate(UpgradeTree);
		 
		_animation.Play("idlehappy");
		// Iris bones must be fetched from the new animation before LateUpdate can use them.
		leftEye = _animation.GetBoneTransform("LeftEyeIris");
		rightEye = _animation.GetBoneTransform("RightEyeIris");
	}// CreateCharacter()
	
	public void PrepNextPhase(){
		GameObject infantTree;
		// Seedlings prepare a sapling. Every other phase prepares a treeling.
		if(pManager.GetTreePhase() == TreePhase.Seedling)
			infantTree = (GameObject)Instantiate(saplingPrefab);	
		else
			infantTree = (GameObject)Instantiate(treelingPrefab);	
		infantTree.transform.parent = transform;
		_nextPhase = infantTree.GetComponent<BoneAnimation>();
		_nextPhase.gameObject.transform.localPosition = new Vector3(20000 ,20000, 0);
		_nextPhase.gameObject.transform.localScale = new Vector3(1, 1, 1);
		
		_nextPhase.Play("idlehappy");
		_nextPhase.RegisterUserTriggerDelegate(UpgradeTree);
		TreePhase _tPhase;
		// The target phase, not the current one, picks the phase-specific textures. Seedling-type
		// trees keep the base atlas and skip the swap.
		if(pManager.GetTreePhase() == TreePhase.Seedling)
			_tPhase = TreePhase.Sapling;
		else
			_tPhase = TreePhase.Treeling;
		
		if(pManager.GetTreeType() != TreeType.Seedling){
			string atlas = pManager.GetTreeType().ToString() + "Atlas";
			
			StartCoroutine(SwapTextures(_nextPhase, atlas, _tPhase));
		}
		
	}// PrepNextPhase()
	
	
	public void SetTreePhase(){
		
		print ("SETTING TREE PHASE HERE");
		// Level 2 or below is Seedling, 3–6 is Sapling, 7 and up is Treeling.
		if(pManager.GetLevel() <= 2){
			pManager.SetTreePhase(TreePhase.Seedling);
		}else if(pManager.GetLevel() <= 6){
			pManager.SetTreePhase(TreePhase.Sapling);
		}else{
			pManager.SetTreePhase(TreePhase.Treeling);
		}
		
		///Plant Popup
		if(pManager.GetLevel()% 10 == 1){
			print ("This tree is ready to be planted!");
			GameObject.Find ("UI Root").GetComponent<RoomController>().unLoadMenuScreen();
			
			pManager.AddToPopupsQueue(delegate{
				GameObject.Find ("PlantingPopup1").GetComponent<PlantingPopupController>().Show (2);
			});
			PlayTreeVFX(RoomController.FX_Level11_Celebration, 4, 8, Vector3.one);
		}
		
		// Only the first level of each new phase starts the transition animation. Example:
		// reaching level 7 sets Treeling, then UpgradeTreeTo(Treeling) plays "transitiontotree".
		if(pManager.GetLevel() == 3 || pManager.GetLevel() == 7){
			GameObject.Find ("UI Root").GetComponent<RoomController>().unLoadMenuScreen();
			
			UpgradeTreeTo(pManager.GetTreePhase());
		}
	}// SetTreePhase()
	
	public void SetTreePhase(TreePhase phase){
		
		// Sets up the tree for a phase without a transition. Seedlings put the consume boxes 150
		// above the tree, larger phases put them 275 above, enable the shears and strip every
		// clothing bone.
		_animation.Stop();
		
		if(phase == TreePhase.Seedling){
			consumeBoxFood.SetActive(true);
			consumeBoxPotion.SetActive(true);
			consumeBoxFood.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 150, transform.position.z);
			consumeBoxPotion.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 150, transform.position.z);
			consumeBoxFood.SetActive(false);
			consumeBoxPotion.SetActive(false);
		}else if(phase == TreePhase.Sapling){
			sheers.isEnabled = true;
			sheers2.color = new Color(1, 1, 1, 1);
			
			consumeBoxFood.SetActive(true);
			consumeBoxPotion.SetActive(true);
			consumeBoxFood.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 275, transform.position.z);
			consumeBoxPotion.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 275, transform.position.z);
			consumeBoxFood.SetActive(false);
			consumeBoxPotion.SetActive(false);
			CheckWaterLevels();
			HideFacewear();
			HideHeadwear();
			HideNeckwear();
			HideBodywear();
			HideFrontwear();
			HideBackwear();
			
		}else if(phase == TreePhase.Treeling){
			sheers.isEnabled = true;
			sheers2.color = new Color(1, 1, 1, 1);
			consumeBoxFood.SetActive(true);
			consumeBoxPotion.SetActive(true);
			consumeBoxFood.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 275, transform.position.z);
			consumeBoxPotion.transform.localPosition = new Vector3(transform.position.x, transform.position.y + 275, transform.position.z);
			consumeBoxFood.SetActive(false);
			consumeBoxPotion.SetActive(false);
			CheckWaterLevels();
			HideFacewear();
			HideHeadwear();
			HideNeckwear();
			HideBodywear();
			HideFrontwear();
			HideBackwear();
			
		}
		
		
		// Stopped again after the phase setup, then the iris bones are fetched for LateUpdate.
		_animation.Stop();
		leftEye = _animation.GetBoneTransform("LeftEyeIris");
		rightEye = _animation.GetBoneTransform("RightEyeIris");
	}// SetTreePhase()
	
	public void SetTreePosition(){
		// Moves the parked tree from its off-screen spot to the configured origin.
		_animation.gameObject.transform.localPosition = origin;
	}
	
	public void HideTrees(){
		// Clearing inGame stops frame logic and bug creation before the tree is moved far
		// off-screen.
		inGame = false;
		_animation.gameObject.transform.localPosition = new Vector3(200000 ,200000, 0);
	}
	
	public void HideAndStripTrees(){
		HideTrees();
		// Strips clothing bones without touching saved IDs. Seedlings have none to hide.
		if (pManager.GetTreePhase() != TreePhase.Seedling)
		{
			HideFacewear();
			HideHeadwear();
			HideNeckwear();
			HideBodywear();
			HideFrontwear();
			HideBackwear();
		}
		_animation.Play ("idlehappy");
	}
	
	
	public void CreateBug(int bugNum){
		// Bugs are found globally by the name "bugN", so asking again for a bug that already
		// exists does nothing.
		if(GameObject.Find ("bug" + bugNum) == null){
			GameObject b = (GameObject)Instantiate(bug);
			b.name = "bug" + bugNum;
			b.SetActive(true);
			b.transform.parent = gameObject.transform;
			// Placed at local (0, 275, -1) and scaled 32, then BugController gets the bug number
			// to set its own position.
			b.transform.localPosition = new Vector3(0, 275, -1);
			b.transform.localScale = new Vector3(32, 32, 1);
			b.GetComponent<BugController>().SetPosition(bugNum);
			bugs.Add (b);
			
		}
	}
	
	public void RemoveAllBugs(){
		// Destroys every tracked bug and zeroes the in-memory count. The prefs flags and saved
		// count are not changed here.
		foreach(GameObject b in bugs){
			Destroy(b.gameObject);
		}
		bugs.Clear();
		bugCount = 0;
	}
	
	public void RemoveBug(int current){
		// Clears this bug's flag and saves the lower count. It neither destroys the object nor
		// removes it from the list. Reaching zero reports the removal to player data.
		CryptoPlayerPrefs.SetInt("bug" + current, 0);
		bugCount --;
		CryptoPlayerPrefs.SetInt("bugCount", bugCount);
		
		if(bugCount == 0){
			pManager.AddBugRemoval();
		}
	}
	
	
}
