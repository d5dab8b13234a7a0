/*
 * Runs the grove scene. Awake finds or creates the persistent player data manager. LoadAllData
 * then waits for that manager's loading flags to clear and sets a mode string: "viewGrove" centres
 * the player's current tree, and "newPlot" leaves an empty plot. Every stored grove tree is then
 * laid out in a row behind the centre. The mode decides how the tree buttons are set up and which
 * HUD parts HideLoader reveals. UI callbacks open the seed carousel, name a new seedling, bring a
 * grove tree back into play, and edit a stored tree's name or clothes in the save XML. Most panels
 * install a matching handler in PlayerDataController.AndroidBackMethod.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using SmoothMoves;
using ZKWCryptoPlayerPrefs;

public class GroveController : MonoBehaviour
{
	/// <summary>
	/// Horizontal spacing used both to place grove trees and to set the camera scroll limit.
	/// Changing it moves both together: with 200, five trees can scroll to (5 - 2) * 200 = 600.
	/// </summary>
	float xDistBetweenTrees = 200f;
	/// <summary>
	/// Index into both myGrove.plantedTree and groveTrees for the tree whose info menu is open, and
	/// -1 when none is. The two lists share indices because LoadTreesToGrove builds groveTrees in
	/// plantedTree order.
	/// </summary>
	public int selectedTreeIndex = -1;
	string selectedForestName = string.Empty;
	/// <summary>
	/// Fetched by LoadShopData on each scene start and cached as ShopUpdates.xml under the
	/// persistent data path.
	/// </summary>
	string shopDataURL = "http://content.example/Files/XML/ShopUpdates.xml";

	/// <summary>
	/// Instantiated in Awake only when no object named "PlayerDataManager" is found in the scene.
	/// </summary>
	public GameObject playerDataManager;
	public GameObject saplingPrefab;
	public GameObject seedlingPrefab;
	public GameObject treelingPrefab;
	
	public GameObject shadow;

	public GameObject selectPlotMessage;
	public GameObject selectSeedMessage;
	
	public GameObject returnGrove;
	public GameObject foregroundPlane;
	public GameObject midgroundPlane;
	public GameObject sproutShopBtn;
	public GameObject achievementBtn;

	public GameObject sproutShopMenu;
	public GameObject sproutling;

	public GameObject coinVis;
	public UILabel coinVisLabel;
	
	public UILabel loadingTxt;
	public UILabel returnGroveTxt;
	
	public GameObject seedSelectMenu;
	
	public GameObject selectPlot;
	
	public GameObject nameSeedMenu;
	
	public GameObject groveTreeInfoMenu;
	public UILabel groveTreeName;
	public UILabel groveTreeDob;
	public ForestBannerController groveTreeBanner;
	
	public GameObject renameMessagePopup;
	
	public GameObject reclotheMessagePopup;
	public GameObject confirmClotheMessagePopup;
	
	public GameObject IAPMenu;
	
	public List<GameObject> seedTypeButtons;
	public UIToggle muteUIToggle;
	public GameObject rangerPanel;
	public GameObject titleTxt;
	public GameObject MOTD;
	
	public Camera treeCam;
	public Camera fgCam;
	public Camera mgCam;
	public Camera menuCam;
	public Camera treeMenuCam;
	
	public BoneAnimation magnoliaAnim;
	public BoneAnimation elmAnim;
	public BoneAnimation pineAnim;
	public BoneAnimation eucalyptusAnim;
	public BoneAnimation cherryAnim;
	public BoneAnimation jacarandaAnim;
	public BoneAnimation balsamAnim;
	public BoneAnimation japaneseMapleAnim;
	public BoneAnimation dogwoodAnim;
	public BoneAnimation tulipAnim;
	
	public GameObject seedShop;
	public GameObject seedShopIcon;
	public GameObject socialPopup;

	public Material magnoliaMat;
	public Material pineMat;
	public Material eucalyptusMat;
	public Material cherryMat;
	public Material jacarandaMat;
	public Material balsamMat;
	public Material japaneseMapleMat;
	public Material dogwoodMat;
	public Material tulipMat;

	public MyForestItemController myGrove;

	public UI2DSprite icon1;

	public GameObject loadingPanel;
	public GameObject playBtn;
	public UILabel playBtnTxt;
	public UILabel seedName;
	public UIInput seedInput;

	public ShopMenuController vanityShop;

	/// <summary>
	/// Grove tree instances in the same order as myGrove.plantedTree. Each tree's select button is
	/// named with its index here.
	/// </summary>
	public List<GameObject> groveTrees;

	public GameObject HUD;
	public GameObject SettingDropdown;
	public GameObject SettingMenu;
	public GameObject achievementMenu;

	public GameObject shadowMatte;
	
	public GameObject ForestOfTrees;
	
	public UILabel numTreesTxt;

	/// <summary>
	/// Set in Awake and used by almost every method, so Start and all callbacks rely on Awake
	/// having run first.
	/// </summary>
	PlayerDataController pManager;

	Z3Manager m_Z3Manager;

	/// <summary>
	/// Found by clone name after CreateCharacter, so it is set only in viewGrove mode. ReturnToGame
	/// and the daily reward popup read it.
	/// </summary>
	private GameObject activeTree;
	/// <summary>
	/// BoneAnimation of the tree most recently spawned by CreateCharacter. LoadGroveData applies
	/// the tree type and vanity items to it.
	/// </summary>
	private BoneAnimation currentTree;
	
	/// <summary>
	/// Blocks SeedSelector from acting again after a successful pick until HideNameSeedMenu clears
	/// it.
	/// </summary>
	private bool selected = false;
	private int selectedForestID = 0;
	/// <summary>
	/// Either "viewGrove" or "newPlot", set by LoadGroveData. LoadTreesToGrove reads it to set up
	/// buttons, and HideLoader reads it to choose which HUD parts to show.
	/// </summary>
	private string mode;
	
	public GameObject selectBtn;
	
	public GameObject messageObj;
	public UILabel messageTitleTxt;
	public UILabel messageDescriptionTxt;

	public Camera screenShotCam;
	public GameObject BGPanel;
	public UISprite flashSprite;
	public UILabel photoTreeName;
	public GameObject photoProps;
	
	/// <summary>
	/// Awake runs before Start, so pManager is set before Start uses it.
	/// </summary>
	void Awake()
	{
		// Looked up by name. The new instance is renamed to match, so a later Find returns it
		// instead of creating a second one.
		if (!GameObject.Find("PlayerDataManager"))
		{
			Debug.Log("Create Player Data Manager");
			GameObject newManager = (GameObject)Instantiate(playerDataManager, Vector3.zero, Quaternion.identity);
			newManager.name = "PlayerDataManager";
			pManager = newManager.GetComponent<PlayerDataController>();

			// A freshly created manager starts with both loading flags true, and LoadAllData polls
			// them until the manager clears them.
			pManager.loadingData = true;
			pManager.loadingInventory = true;
			SwrveComponent.Instance.SDK.NamedEvent("gameflow.groveopen", new Dictionary<string, string>() {{"timefromlaunch", Time.realtimeSinceStartup.ToString()}});
		}
		else
			pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();

		// An object named "Z3Connector" must exist in the scene; this object is then registered as
		// its three listeners.
		m_Z3Manager = GameObject.Find("Z3Connector").GetComponent<Z3Manager>();

		m_Z3Manager.mainMenuListener = gameObject;
		m_Z3Manager.loginListener = gameObject;
		m_Z3Manager.autoLoginListener = gameObject;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Gives the data manager a back-reference so it can call into this controller.
		pManager.gController = this;
		Utilities.SetActive(treeCam, false);
		
		// Hands the coin label to the manager so later coin changes refresh this scene's display.
		pManager.coinLabel = coinVisLabel;
		pManager.UpdateCoinLabel();

		// Loading runs as a coroutine, so Start returns at once and the loading panel stays up
		// until HideLoader fades it.
		StartCoroutine(LoadAllData());

		SwrveComponent.Instance.SDK.NamedEvent("grove.visit");

		pManager.quitPopup = GameObject.Find("QuitPopup").GetComponent<QuitPopupController>();
		// Clears any back-button handler left over from the previous scene.
		PlayerDataController.AndroidBackMethod = null;
	}

	/// <summary>
	/// Acts only on resume (paused is false) and only if a TimeOnExit timestamp was stored earlier.
	/// </summary>
	void OnApplicationPause(bool paused){
		if(!paused){
			if(CryptoPlayerPrefs.HasKey("TimeOnExit")){
				// The absolute value below keeps the decay positive when the stored time is later
				// than now.
				TimeSpan passsTime = DateTime.Now.Subtract(DateTime.Parse(CryptoPlayerPrefs.GetString("TimeOnExit")));
				// Decay is elapsed minutes times decayRate times decayRateMult. For example, 30
				// minutes with a rate of 0.1 and a multiplier of 2 decays the meters by 6.
				pManager.Decay(Mathf.Abs((float)passsTime.TotalMinutes * (pManager.decayRate * pManager.decayRateMult)));

				print ("Decay meters by: " + Mathf.Abs((float)passsTime.TotalMinutes * (pManager.decayRate * pManager.decayRateMult)) + " for " + passsTime.TotalMinutes + " minutes.");
				// Restamps the time so the next resume counts only from this moment.
				CryptoPlayerPrefs.SetString("TimeOnExit", DateTime.Now.ToString());
			}
		}
	}

	/// <summary>
	/// The shop download is started but not awaited, so it runs alongside the data wait below.
	/// </summary>
	IEnumerator LoadAllData(){
		StartCoroutine(LoadShopData());
		// WaitForSeconds(0) still yields, so the flags are rechecked about once per frame without
		// blocking.
		while(pManager.loadingData || pManager.loadingInventory){
			yield return new WaitForSeconds(0f);
		}
		
		// Copies the manager's cherry flag into the CherryUnlocked preference that SeedSelector
		// checks.
		if(pManager.cherryUnlock)
			CryptoPlayerPrefs.SetInt("CherryUnlocked", 1);

		// The grove is loaded and laid out before the sprout shop controller is looked up and
		// pushed sproutlings are checked.
		yield return StartCoroutine(LoadGroveData());
		// The true argument includes inactive children, because the sprout shop menu may be hidden
		// at this point.
		pManager.shopSproutlings = sproutShopMenu.GetComponentInChildren<SproutShopController>(true);
		pManager.CheckForPushedSproutlings();

		yield return null;
	}

	/// <summary>
	/// Waits for myGrove to report its forest data as loaded, then takes one of two paths based on
	/// the SeedPlanting preference.
	/// </summary>
	IEnumerator LoadGroveData(){
		myGrove.LoadForestTrees();
		while(!myGrove.forestDataLoaded){
			yield return null;
		}
		Debug.Log("Trees in Grove Data Loaded!");
		numTreesTxt.text = pManager.numTreesInMyForest.ToString();

		// A stored "False" means a tree is already in progress, so the grove shows that tree. Any
		// other value opens the empty plot for planting.
		if(CryptoPlayerPrefs.GetString("SeedPlanting") == "False"){
			// The HUD anchor offsets differ between the two modes: -50/-178 here and 128/0 in
			// newPlot mode.
			HUD.GetComponent<UIWidget>().topAnchor.Set(1, -50);
			HUD.GetComponent<UIWidget>().bottomAnchor.Set(1, -178);
			mode = "viewGrove";
			playBtn.SetActive(true);
			selectPlot.SetActive(false);
			// CreateCharacter spawns the prefab for the phase. Unity appends "(Clone)" to instance
			// names, so the lookups below depend on the prefab names. If the phase matches none of
			// the three, activeTree stays null.
			CreateCharacter(pManager.GetTreePhase());
			if(pManager.GetTreePhase() == TreePhase.Seedling){
				activeTree = GameObject.Find("SeedAnim(Clone)");
			}
			else if(pManager.GetTreePhase() == TreePhase.Sapling){
				activeTree = GameObject.Find("SapAnim(Clone)");
			}
			else if(pManager.GetTreePhase() == TreePhase.Treeling){
				activeTree = GameObject.Find("TreeAnim(Clone)");
			}
			// Tree type and vanity items are fully applied before the idle animation starts.
			yield return StartCoroutine(currentTree.gameObject.GetComponent<TreeMaker>().SetTreeType(pManager.GetTreeType()));
			yield return StartCoroutine(currentTree.gameObject.GetComponent<TreeMaker>().CheckVanityEquips());
			currentTree.Play("idlehappy");
			// Not awaited, so the grove trees fill in over later frames while this method
			// finishes.
			StartCoroutine(LoadTreesToGrove());
			Debug.Log("Load the grove with current tree at center and then grove trees in background.");
		}
		else{
			mode = "newPlot";
			HUD.GetComponent<UIWidget>().bottomAnchor.Set(1,0);
			HUD.GetComponent<UIWidget>().topAnchor.Set(1, 128);
			selectPlot.SetActive(true);
			seedShopIcon.SetActive(false);
			StartCoroutine(LoadTreesToGrove());
			Debug.Log("Load the grove with center plot ready to be planted and grove trees in background.");
		}
		yield return null;
	}
	
	/// <summary>
	/// Places each tree relative to ForestOfTrees. With spacing 200: tree 0 goes to x = -200 and
	/// tree 1 to x = 200, both at y -125, z 10 and scale 0.4, flanking the centre. After that, odd
	/// counts stay in that back row (count 3 at x 600) and even counts go to a front row at y -325,
	/// z 0 and scale 0.45 (count 2 at x 400).
	/// </summary>
	IEnumerator LoadTreesToGrove(){
		int count = 0;
		foreach(PlantedTreeController tree in myGrove.plantedTree){
			Debug.Log("SHOWING GROVE TREE #" + (count+1));
			GameObject thisTree = Instantiate(treelingPrefab) as GameObject;
			thisTree.GetComponent<BoneAnimation>().Play("idlehappy");
			// Layer 9 is the one ShowMessageWith switches away from (to 16) and CloseGroveTreeMenu
			// restores.
			thisTree.layer = 9;
			thisTree.name = "TREE" + count.ToString();
			thisTree.transform.parent = ForestOfTrees.transform;
			if(count == 0 || count == 1){
				thisTree.transform.localPosition = new Vector3((count * (2 * xDistBetweenTrees)) - xDistBetweenTrees,-125,10);
				thisTree.transform.localScale = new Vector3(0.4f,0.4f,1);
			}
			else if(count%2 == 1){
				thisTree.transform.localPosition = new Vector3((count * xDistBetweenTrees),-125,10);
				thisTree.transform.localScale = new Vector3(0.4f,0.4f,1);
			}
			else{
				thisTree.transform.localPosition = new Vector3((count * xDistBetweenTrees),-325,0);
				thisTree.transform.localScale = new Vector3(0.45f,0.45f,1);
			}

			// Each tree's type and clothing coroutines finish before the next tree is created, so
			// trees appear one at a time.
			yield return StartCoroutine(thisTree.GetComponent<TreeMaker>().SetTreeTypeGrove(tree.treeType));
			yield return StartCoroutine(thisTree.GetComponent<TreeMaker>().CheckVanityGrove(tree.bodyID,tree.faceID,tree.headID,tree.neckID,tree.frontID,tree.backID));
			GameObject button = Instantiate(selectBtn)as GameObject;
			button.transform.parent = thisTree.transform;
			button.transform.localPosition = new Vector3(0,-76,-10);
			button.transform.localScale = new Vector3(1.5f,1.5f,1);
			// ShowMessageWith parses this name back into the grove index, so it must stay the
			// plain count.
			button.name = count.ToString();
			button.SetActive(true);
			
			// Both branches set the same label, but only viewGrove mode enables the collider here.
			// In newPlot mode the button keeps whatever collider state the selectBtn prefab has.
			if(mode == "viewGrove"){
				button.GetComponentInChildren<UILabel>().text = "VISIT";
				button.GetComponent<BoxCollider>().enabled = true;
			}
			else{
				button.GetComponentInChildren<UILabel>().text = "VISIT";
			}
			
			count += 1;
			// Appended in plantedTree order, which keeps the button name, groveTrees index and
			// plantedTree index equal.
			groveTrees.Add(thisTree);
			yield return null;
		}

		// Integer division gives one extra pair of background panes per three trees, counting the
		// centre. Five trees give (5 + 1) / 3 = 2 panes, and one tree gives 0.
		int bgPanes = (groveTrees.Count + 1)/3;
		for (int i = bgPanes; i > 0 ; i-- ){
			GameObject newPlane = Instantiate(foregroundPlane)as GameObject;
			// Each copy is offset by i times its own width minus 1 from the original foreground
			// plane, so pane i sits i widths to the right.
			newPlane.GetComponent<UISprite>().leftAnchor.SetHorizontal(foregroundPlane.transform, i * newPlane.GetComponent<UISprite>().localSize.x - 1);
			newPlane.GetComponent<UISprite>().rightAnchor.SetHorizontal(foregroundPlane.transform, i * newPlane.GetComponent<UISprite>().localSize.x - 1);
			newPlane.transform.parent = foregroundPlane.transform.parent.transform;
			newPlane.transform.localScale = new Vector3(1,1,1);
			
			newPlane = Instantiate(midgroundPlane)as GameObject;
			newPlane.GetComponent<UISprite>().leftAnchor.SetHorizontal(foregroundPlane.transform, i * newPlane.GetComponent<UISprite>().localSize.x - 1);
			newPlane.GetComponent<UISprite>().rightAnchor.SetHorizontal(foregroundPlane.transform, i * newPlane.GetComponent<UISprite>().localSize.x - 1);
			newPlane.transform.parent = midgroundPlane.transform.parent.transform;
			newPlane.transform.localScale = new Vector3(1,1,1);
		}
		
		// With two or fewer grove trees, every tree already fits on screen, so all three cameras
		// are pinned at 0.
		if(groveTrees.Count <= 2){
			treeCam.GetComponent<GroveCamController>().SetMinMax(0, 0);
			fgCam.GetComponent<GroveCamController>().SetMinMax(0, 0);
			mgCam.GetComponent<GroveCamController>().SetMinMax(0, 0);			
		}
		else{
			treeCam.GetComponent<GroveCamController>().SetMinMax(0, (groveTrees.Count - 2) * xDistBetweenTrees);
			fgCam.GetComponent<GroveCamController>().SetMinMax(0, (groveTrees.Count - 2) * xDistBetweenTrees);
			mgCam.GetComponent<GroveCamController>().SetMinMax(0, (groveTrees.Count - 2) * xDistBetweenTrees);
		}
		
		// After a one-second pause, hides the loader and starts the grove challenge check. Objects
		// named "Achievements Menu" and "DailyRewardPopup" must exist.
		yield return new WaitForSeconds(1f);
		StartCoroutine(HideLoader());
		ChallengeController check = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();
		StartCoroutine (check.CheckGroveChallenge ());

		// activeTree is null in newPlot mode, so the daily reward controller receives null in that
		// case.
		GameObject.Find ("DailyRewardPopup").GetComponent<DailyRewardController> ().currentTree = activeTree;
		GameObject.Find ("DailyRewardPopup").GetComponent<DailyRewardController> ().StartCheck ();
	}
	
	/// <summary>
	/// Only deactivates the instances. groveTrees keeps them, so indices stay valid.
	/// </summary>
	public void HideGroveTrees(){
		foreach(GameObject tree in groveTrees){
			tree.SetActive(false);
		}
	}

	/// <summary>
	/// Writes the file only when the download has no error, so a failed download leaves any earlier
	/// cached copy in place.
	/// </summary>
	IEnumerator LoadShopData (){
		WWW shopDataWWW = new WWW (shopDataURL);
		
		yield return shopDataWWW; 
		
		string shopDataLocalPath = Application.persistentDataPath + "/ShopUpdates.xml";
		
		if (shopDataWWW.error != null){
			Debug.LogError("Error downloading ShopData.xml: " + shopDataWWW.error);
		}
		else if (shopDataWWW.isDone){
			File.WriteAllBytes (shopDataLocalPath, shopDataWWW.bytes);
		}
	}

	/// <summary>
	/// Chooses HUD visibility from the mode and the tree count. The first-ever planting shows and
	/// later pulses the plot prompt. A second planting shows the "grove is growing" message. Later
	/// plantings just hide the main HUD. viewGrove shows the title, shops, achievements and
	/// sproutling.
	/// </summary>
	IEnumerator HideLoader(){
		GameObject objToPulse = null;
		
		if(pManager.numTreesInMyForest == 0 && mode == "newPlot"){
			selectPlotMessage.SetActive(true);
			objToPulse = selectPlotMessage;
			rangerPanel.SetActive(false);
			titleTxt.SetActive(false);
			sproutShopBtn.SetActive(false);
			achievementBtn.SetActive(false);
			sproutling.SetActive(false);
		}
		else if(pManager.numTreesInMyForest == 1 && mode == "newPlot"){
			rangerPanel.SetActive(false);
			returnGrove.SetActive(true);
			returnGroveTxt.text = "Your Grove is growing!\n\nTap the ground to plant another tree";
			titleTxt.SetActive(false);
			sproutShopBtn.SetActive(false);
			achievementBtn.SetActive(false);
			sproutling.SetActive(false);
		}
		else if(mode == "newPlot"){
			titleTxt.SetActive(false);
			sproutShopBtn.SetActive(false);
			achievementBtn.SetActive(false);
			sproutling.SetActive(false);
		}
		else{
			selectPlotMessage.SetActive(false);
			rangerPanel.SetActive(true);
			titleTxt.SetActive(true);
			titleTxt.GetComponent<TweenAlpha>().PlayForward();
			sproutShopBtn.SetActive(true);
			achievementBtn.SetActive(true);
			sproutling.SetActive(true);
			sproutling.GetComponent<GroveSproutlingController>().InitSproutling();
		}
		
		yield return new WaitForSeconds(0.75f);
		
		// While the FirstPlay key is absent, the loading panel stays up for an extra five seconds.
		if(!CryptoPlayerPrefs.HasKey("FirstPlay"))
			yield return new WaitForSeconds(5);

		// The loader is hidden by setting its alpha to 0, not by deactivating it, so LoadCoreGame
		// and ReturnToGameWith can show it again by setting alpha to 1.
		loadingPanel.GetComponent<UIPanel>().alpha = 0;
		
		Utilities.SetActive(treeCam, true);
		
		if(objToPulse != null){
			objToPulse.GetComponent<TweenPosition>().PlayForward();
		}
	}
	
	/// <summary>
	/// Paired with HideSproutShop, which the back handler set here calls.
	/// </summary>
	public void ShowSproutShop(){
		sproutShopMenu.SetActive(true);
		coinVis.SetActive(true);
		pManager.UpdateCoinLabel();
		coinVis.GetComponent<TweenPosition>().PlayForward();
		
		PlayerDataController.AndroidBackMethod = delegate {
			HideSproutShop();
		};
	}
	
	/// <summary>
	/// Resets the coin tween so the next ShowSproutShop slides it in from the start again.
	/// </summary>
	public void HideSproutShop(){
		sproutShopMenu.SetActive(false);
		coinVis.GetComponent<TweenPosition>().ResetToBeginning();
		coinVis.SetActive(false);
		PlayerDataController.AndroidBackMethod = null;
	}
	
	/// <summary>
	/// StartCoroutine runs the coroutine up to its first yield before returning, so this label is
	/// set after that first part.
	/// </summary>
	public void ShowSeedSelect(){
		StartCoroutine(ShowSeedSelectMenu());
		loadingTxt.text = Localization.Get("buttonLoading");
	}
	
	/// <summary>
	/// Builds the seed carousel over many frames. Each yield return null defers the next step to
	/// the following frame. It resets all three cameras to x,y zero with no scroll range, hides
	/// grove trees, shows the species allowed by the manager's show flags, applies materials,
	/// textures and idle animations, and finally opens the seed camera.
	/// </summary>
	IEnumerator ShowSeedSelectMenu()
	{
		pManager.PlayAudio(pManager.sfx_button_okay);
		GetComponent<CarouselController>().InitTreeList();
		Utilities.SetActive(treeCam, false);
		treeCam.transform.localPosition = new Vector3(0,0,treeCam.transform.localPosition.z);
		fgCam.transform.localPosition = new Vector3(0,0,fgCam.transform.localPosition.z);
		mgCam.transform.localPosition = new Vector3(0,0,mgCam.transform.localPosition.z);
		treeCam.GetComponent<GroveCamController>().SetMinMax(0, 0);
		fgCam.GetComponent<GroveCamController>().SetMinMax(0, 0);
		mgCam.GetComponent<GroveCamController>().SetMinMax(0, 0);
		
		HideGroveTrees();
		
		yield return null;
		// Elm, pine, magnolia and eucalyptus are always shown. The other six depend on the
		// manager's show flags.
		Utilities.SetActive(elmAnim, true);
		Utilities.SetActive(pineAnim, true);
		Utilities.SetActive(magnoliaAnim, true);
		Utilities.SetActive(eucalyptusAnim, true);
		if(pManager.showCherry) Utilities.SetActive(cherryAnim, true);
		if(pManager.showBalsam) Utilities.SetActive(balsamAnim, true);
		if(pManager.showJacaranda) Utilities.SetActive(jacarandaAnim, true);
		if(pManager.showJapaneseMaple) Utilities.SetActive(japaneseMapleAnim, true);
		if(pManager.showTulip) Utilities.SetActive(tulipAnim, true);
		if(pManager.showDogwood) Utilities.SetActive(dogwoodAnim, true);
		
		yield return null;
		// Material swaps run for every species except elm, whether or not that species is shown.
		pManager.SwapTreeMats(pineAnim, pineMat, pManager.myABM.mat_pine);
		yield return null;
		pManager.SwapTreeMats(magnoliaAnim, magnoliaMat, pManager.myABM.mat_magnolia);
		yield return null;
		pManager.SwapTreeMats(eucalyptusAnim, eucalyptusMat, pManager.myABM.mat_eucalyptus);
		yield return null;
		pManager.SwapTreeMats(cherryAnim, cherryMat, pManager.myABM.mat_cherry);
		yield return null;
		
		pManager.SwapTreeMats(balsamAnim, balsamMat, pManager.myABM.mat_balsam);
		yield return null;
		pManager.SwapTreeMats(jacarandaAnim, jacarandaMat, pManager.myABM.mat_jacaranda);
		yield return null;
		pManager.SwapTreeMats(japaneseMapleAnim, japaneseMapleMat, pManager.myABM.mat_japaneseMaple);
		yield return null;
		pManager.SwapTreeMats(tulipAnim, tulipMat, pManager.myABM.mat_tulip);
		yield return null;
		pManager.SwapTreeMats(dogwoodAnim, dogwoodMat, pManager.myABM.mat_dogwood);
		yield return null;
		
		elmAnim.Play("idlehappy");
		yield return null;
		pineAnim.Play("idlehappy");
		yield return null;
		magnoliaAnim.Play("idlehappy");
		yield return null;
		eucalyptusAnim.Play("idlehappy");
		yield return null;
		cherryAnim.Play("idlehappy");
		yield return null;
		jacarandaAnim.Play("idlehappy");
		yield return null;
		balsamAnim.Play("idlehappy");
		yield return null;
		japaneseMapleAnim.Play("idlehappy");
		yield return null;
		dogwoodAnim.Play("idlehappy");
		yield return null;
		tulipAnim.Play("idlehappy");
		yield return null;
		
		// Replaces the default TreeAtlas sprites on the body, stem and both eyelid bones with the
		// species atlas. Magnolia, eucalyptus and pine always get this, and the others only when
		// shown.
		magnoliaAnim.SwapBoneTexture("Body","TreeAtlas","Body","MagnoliaAtlas","Body");
		magnoliaAnim.SwapBoneTexture("Stem","TreeAtlas","Stem","MagnoliaAtlas","Stem");
		magnoliaAnim.SwapBoneTexture("LeftEyelid","TreeAtlas","seed-eyelid-blink","MagnoliaAtlas","seed-eyelid-blink");
		magnoliaAnim.SwapBoneTexture("RightEyelid","TreeAtlas","seed-eyelid-blink","MagnoliaAtlas","seed-eyelid-blink");
		yield return null;
		eucalyptusAnim.SwapBoneTexture("Body","TreeAtlas","Body","EucalyptusAtlas","Body");
		eucalyptusAnim.SwapBoneTexture("Stem","TreeAtlas","Stem","EucalyptusAtlas","Stem");
		eucalyptusAnim.SwapBoneTexture("LeftEyelid","TreeAtlas","seed-eyelid-blink","EucalyptusAtlas","seed-eyelid-blink");
		eucalyptusAnim.SwapBoneTexture("RightEyelid","TreeAtlas","seed-eyelid-blink","EucalyptusAtlas","seed-eyelid-blink");
		yield return null;
		pineAnim.SwapBoneTexture("Body","TreeAtlas","Body","PineAtlas","Body");
		pineAnim.SwapBoneTexture("Stem","TreeAtlas","Stem","PineAtlas","Stem");
		pineAnim.SwapBoneTexture("LeftEyelid","TreeAtlas","seed-eyelid-blink","PineAtlas","seed-eyelid-blink");
		pineAnim.SwapBoneTexture("RightEyelid","TreeAtlas","seed-eyelid-blink","PineAtlas","seed-eyelid-blink");
		yield return null;
		if(pManager.showBalsam){
			balsamAnim.SwapBoneTexture("Body","TreeAtlas","Body","BalsamAtlas","Body");
			balsamAnim.SwapBoneTexture("Stem","TreeAtlas","Stem","BalsamAtlas","Stem");
			balsamAnim.SwapBoneTexture("LeftEyelid","TreeAtlas","seed-eyelid-blink","BalsamAtlas","seed-eyelid-blink");
			balsamAnim.SwapBoneTexture("RightEyelid","TreeAtlas","seed-eyelid-blink","BalsamAtlas","seed-eyelid-blink");
		}
		yield return null;
		if(pManager.showJacaranda){
			jacarandaAnim.SwapBoneTexture("Body","TreeAtlas","Body","JacarandaAtlas","Body");
			jacarandaAnim.SwapBoneTexture("Stem","TreeAtlas","Stem","JacarandaAtlas","Stem");
			jacarandaAnim.SwapBoneTexture("LeftEyelid","TreeAtlas","seed-eyelid-blink","JacarandaAtlas","seed-eyelid-blink");
			jacarandaAnim.SwapBoneTexture("RightEyelid","TreeAtlas","seed-eyelid-blink","JacarandaAtlas","seed-eyelid-blink");
		}
		yield return null;
		if(pManager.showCherry){
			cherryAnim.SwapBoneTexture("Body","TreeAtlas","Body","CherryAtlas","Body");
			cherryAnim.SwapBoneTexture("Stem","TreeAtlas","Stem","CherryAtlas","Stem");
			cherryAnim.SwapBoneTexture("LeftEyelid","TreeAtlas","seed-eyelid-blink","CherryAtlas","seed-eyelid-blink");
			cherryAnim.SwapBoneTexture("RightEyelid","TreeAtlas","seed-eyelid-blink","CherryAtlas","seed-eyelid-blink");
		}
		yield return null;
		if(pManager.showJapaneseMaple){
			japaneseMapleAnim.SwapBoneTexture("Body","TreeAtlas","Body","JapaneseMapleAtlas","Body");
			japaneseMapleAnim.SwapBoneTexture("Stem","TreeAtlas","Stem","JapaneseMapleAtlas","Stem");
			japaneseMapleAnim.SwapBoneTexture("LeftEyelid","TreeAtlas","seed-eyelid-blink","JapaneseMapleAtlas","seed-eyelid-blink");
			japaneseMapleAnim.SwapBoneTexture("RightEyelid","TreeAtlas","seed-eyelid-blink","JapaneseMapleAtlas","seed-eyelid-blink");
		}
		if(pManager.showDogwood){
			dogwoodAnim.SwapBoneTexture("Body","TreeAtlas","Body","DogwoodAtlas","Body");
			dogwoodAnim.SwapBoneTexture("Stem","TreeAtlas","Stem","DogwoodAtlas","Stem");
			dogwoodAnim.SwapBoneTexture("LeftEyelid","TreeAtlas","seed-eyelid-blink","DogwoodAtlas","seed-eyelid-blink");
			dogwoodAnim.SwapBoneTexture("RightEyelid","TreeAtlas","seed-eyelid-blink","DogwoodAtlas","seed-eyelid-blink");
		}
		yield return null;
		if(pManager.showTulip){
			tulipAnim.SwapBoneTexture("Body","TreeAtlas","Body","TulipAtlas","Body");
			tulipAnim.SwapBoneTexture("Stem","TreeAtlas","Stem","TulipAtlas","Stem");
			tulipAnim.SwapBoneTexture("LeftEyelid","TreeAtlas","seed-eyelid-blink","TulipAtlas","seed-eyelid-blink");
			tulipAnim.SwapBoneTexture("RightEyelid","TreeAtlas","seed-eyelid-blink","TulipAtlas","seed-eyelid-blink");
		}
		
		// Clears the "Loading" text that ShowSeedSelect set once all species are textured.
		loadingTxt.text = string.Empty;
		
		yield return null;
		magnoliaAnim.Play("idlehappy");
		yield return null;
		pineAnim.Play("idlehappy");
		yield return null;
		elmAnim.Play("idlehappy");
		yield return null;
		eucalyptusAnim.Play("idlehappy");
		yield return null;
		cherryAnim.Play("idlehappy");
		yield return null;
		jacarandaAnim.Play("idlehappy");
		yield return null;
		balsamAnim.Play("idlehappy");
		yield return null;
		japaneseMapleAnim.Play("idlehappy");
		yield return null;
		dogwoodAnim.Play("idlehappy");
		yield return null;
		tulipAnim.Play("idlehappy");
		yield return null;
		// Lets the data manager refresh seedling art after every carousel tree is ready, just
		// before the seed camera opens.
		pManager.UpdateSeedlingArt();
		yield return null;
		StartCoroutine(ShowSeedCam());
		yield return null;
	}
	
	/// <summary>
	/// Hides the seed shop and rebuilds the carousel list, which lets a newly unlocked species show
	/// up.
	/// </summary>
	public void ShowTreeSelect(){
		seedShop.SetActive(false);
		GetComponent<CarouselController>().InitTreeList();
	}
	
	public void ShowSeedlingShop(){
		seedShop.SetActive(true);
	}
	
	/// <summary>
	/// Despite its name, this only closes the seed shop. SeedSelector installs it as the back
	/// handler for every locked species except cherry.
	/// </summary>
	public void HideEucalyptusUnlock(){
		seedShop.SetActive(false);
	}
	
	/// <summary>
	/// Closes the social popup that SeedSelector opens for a locked cherry seed.
	/// </summary>
	public void HideCherryUnlock(){
		socialPopup.SetActive(false);
	}
	
	/// <summary>
	/// Waits one frame, then swaps the plot prompt for the seed menu. The "select a seed" hint
	/// appears only when the grove has no trees yet.
	/// </summary>
	IEnumerator ShowSeedCam(){
		yield return null;
		selectPlot.SetActive(false);
		if(pManager.numTreesInMyForest == 0){
			selectSeedMessage.SetActive(true);
			selectSeedMessage.GetComponent<TweenPosition>().PlayForward();
		}
		selectPlotMessage.SetActive(false);
		returnGrove.SetActive(false);
		seedSelectMenu.SetActive(true);
		Utilities.SetActive(treeCam, true);
	}
	
	/// <summary>
	/// Matches the tapped carousel object by its exact GameObject name. Clothing IDs and level are
	/// reset before the unlock check, so even a tap on a locked seed clears them. Elm, pine and
	/// magnolia need no unlock. Other species need their "...Unlocked" preference to equal 1; if it
	/// doesn't, the cherry seed opens the social popup and the rest open the seed shop. A name
	/// matching no branch changes nothing beyond that reset.
	/// </summary>
	public void SeedSelector(GameObject seedling){
		
		if(!selected){
			pManager.bodyWearID = 0;
			pManager.headWearID = 0;
			pManager.faceWearID = 0;
			pManager.neckWearID = 0;
			pManager.frontWearID = 0;
			pManager.backWearID = 0;
			pManager.SetLevel(0);
			if(seedling.name == "ElmAnim"){
				pManager.SetTreeType(TreeType.Elm);
				selected = true;
			}
			else if(seedling.name == "PineAnim"){
				pManager.SetTreeType(TreeType.Pine);
				selected = true;
			}
			else if(seedling.name == "MagAnim"){
				pManager.SetTreeType(TreeType.Magnolia);
				selected = true;
			}
			else if(seedling.name == "EucalyptusAnim"){
				if(CryptoPlayerPrefs.HasKey("EucalyptusUnlocked") && CryptoPlayerPrefs.GetInt("EucalyptusUnlocked") == 1){
					pManager.SetTreeType(TreeType.Eucalyptus);
					selected = true;
				}
				else{
					seedShop.SetActive(true);
					PlayerDataController.AndroidBackMethod = delegate {
						HideEucalyptusUnlock();
					};
				}
			}
			else if(seedling.name == "CherryAnim"){
				if(CryptoPlayerPrefs.HasKey("CherryUnlocked") && CryptoPlayerPrefs.GetInt("CherryUnlocked") == 1){
					pManager.SetTreeType(TreeType.Cherry);
					selected = true;
				}
				else{
					socialPopup.SetActive(true);
					PlayerDataController.AndroidBackMethod = delegate {
						HideCherryUnlock();
					};
				}
			}
			else if(seedling.name == "JacarandaAnim"){
				if(CryptoPlayerPrefs.HasKey("JacarandaUnlocked") && CryptoPlayerPrefs.GetInt("JacarandaUnlocked") == 1){
					pManager.SetTreeType(TreeType.Jacaranda);
					selected = true;
				}
				else{
					seedShop.SetActive(true);
					PlayerDataController.AndroidBackMethod = delegate {
						HideEucalyptusUnlock();
					};
				}
			}
			else if(seedling.name == "BalsamAnim"){
				if(CryptoPlayerPrefs.HasKey("BalsamUnlocked") && CryptoPlayerPrefs.GetInt("BalsamUnlocked") == 1){
					pManager.SetTreeType(TreeType.Balsam);
					selected = true;
				}
				else{
					seedShop.SetActive(true);
					PlayerDataController.AndroidBackMethod = delegate {
						HideEucalyptusUnlock();
					};
				}
			}
			else if(seedling.name == "JapaneseMapleAnim"){
				if(CryptoPlayerPrefs.HasKey("JapaneseMapleUnlocked") && CryptoPlayerPrefs.GetInt("JapaneseMapleUnlocked") == 1){
					pManager.SetTreeType(TreeType.JapaneseMaple);
					selected = true;
				}
				else{
					seedShop.SetActive(true);
					PlayerDataController.AndroidBackMethod = delegate {
						HideEucalyptusUnlock();
					};
				}
			}
			else if(seedling.name == "DogwoodAnim"){
				if(CryptoPlayerPrefs.HasKey("DogwoodUnlocked") && CryptoPlayerPrefs.GetInt("DogwoodUnlocked") == 1){
					pManager.SetTreeType(TreeType.Dogwood);
					selected = true;
				}
				else{
					seedShop.SetActive(true);
					PlayerDataController.AndroidBackMethod = delegate {
						HideEucalyptusUnlock();
					};
				}
			}
			else if(seedling.name == "TulipAnim"){
				if(CryptoPlayerPrefs.HasKey("TulipUnlocked") && CryptoPlayerPrefs.GetInt("TulipUnlocked") == 1){
					pManager.SetTreeType(TreeType.Tulip);
					selected = true;
				}
				else{
					seedShop.SetActive(true);
					PlayerDataController.AndroidBackMethod = delegate {
						HideEucalyptusUnlock();
					};
				}
			}
			// On a successful pick, the tree is set to the seedling phase. The seedling jumps and
			// then idles, and the shadow and naming menu slide in after 0.75 seconds.
			if(selected){
				pManager.PlayAudio(pManager.sfx_button_okay);
				pManager.SetTreePhase(TreePhase.Seedling);
				seedling.GetComponent<BoneAnimation>().Play("excitedjump");
				seedling.GetComponent<BoneAnimation>().PlayQueued("idlehappy");
				// Indexes the trees list by the TreeType enum's integer value, so that list must
				// follow the enum order.
				icon1.sprite2D = pManager.trees[(int)pManager.GetTreeType()].seedlingIcon;
				shadow.GetComponent<TweenAlpha>().delay = 0.75f;
				shadow.GetComponent<TweenAlpha>().PlayForward();
				nameSeedMenu.GetComponent<TweenPosition>().delay = 0.75f;
				nameSeedMenu.GetComponent<TweenPosition>().PlayForward();
				
				PlayerDataController.AndroidBackMethod = delegate {
					HideNameSeedMenu();
				};
			}
		}
		
	}
	
	/// <summary>
	/// Clears both the shown name and the input value and reverses the tweens with no delay. It
	/// also resets selected so SeedSelector accepts a new pick.
	/// </summary>
	public void HideNameSeedMenu(){
		seedName.text = string.Empty;
		seedInput.value = string.Empty;
		shadow.GetComponent<TweenAlpha>().delay = 0;
		shadow.GetComponent<TweenAlpha>().PlayReverse();
		nameSeedMenu.GetComponent<TweenPosition>().delay = 0;
		nameSeedMenu.GetComponent<TweenPosition>().PlayReverse();
		selected = false;
	}
	
	/// <summary>
	/// Proceeds only when the entered name is at least two characters. Shorter names do nothing,
	/// with no feedback.
	/// </summary>
	public void ShowForestCampaigns(GameObject nameLabel, GameObject thisButtonText){
		if(nameLabel.GetComponent<UILabel>().text.Length > 1){
			pManager.PlayAudio(pManager.sfx_button_okay);
			thisButtonText.GetComponent<UILabel>().text = Localization.Get("buttonLoading") + "...";
			
			pManager.LoadSeedling();
			
			pManager.SetName(nameLabel.GetComponent<UILabel>().text);
			
			StartCoroutine(ActuallyLoadLevel("ForestSelect"));
		}
	}
	
	/// <summary>
	/// Waits half a second of scaled game time, then loads the scene by name.
	/// </summary>
	IEnumerator ActuallyLoadLevel(string sceneName){
		yield return new WaitForSeconds(0.5f);
		
		Application.LoadLevel(sceneName);
	}
	
	/// <summary>
	/// Needs activeTree, so it works only in viewGrove mode. The challenge reward is given right
	/// away, and the scene switch follows two seconds later.
	/// </summary>
	public void ReturnToGame(){
		pManager.PlayAudio(pManager.sfx_button_okay);
		activeTree.GetComponent<BoneAnimation>().Play("dancing");
		playBtnTxt.text = Localization.Get("buttonLoading");
		GameObject.Find("Achievements Menu").GetComponent<ChallengeController>().popout.GiveReward();
		// Invoke calls the method by its string name, so renaming LoadCoreGame breaks this
		// silently.
		Invoke("LoadCoreGame", 2f);
	}
	
	/// <summary>
	/// Prepares the data manager's tree controller with the current phase, type and position before
	/// the core scene loads.
	/// </summary>
	void LoadCoreGame(){
		Utilities.SetActive(treeCam, false);
		Utilities.SetActive(treeMenuCam, false);
		loadingPanel.GetComponent<UIPanel>().alpha = 1;
		
		pManager.tController.CreateCharacter(pManager.GetTreePhase());
		pManager.tController.SetTreeType(pManager.GetTreeType());
		pManager.tController.SetTreePosition();
		
		Application.LoadLevel("CoreGame");
	}
	
	/// <summary>
	/// Parses the button's name into the grove index, then fills the info menu from the stored
	/// tree. The date prints without zero padding, so single-digit months and days print as one
	/// digit. The menu camera centres on the tree, raised by 0.18.
	/// </summary>
	public void ShowMessageWith(GameObject treeIndex){
		selectedTreeIndex = int.Parse(treeIndex.name);
			print ("Show Grove Tree Menu");
			Utilities.SetActive(treeMenuCam, true);
			groveTreeName.text = myGrove.plantedTree[selectedTreeIndex].treeName;
			groveTreeDob.text = "Birthdate: " + myGrove.plantedTree[selectedTreeIndex].dob.Year + "-" + myGrove.plantedTree[selectedTreeIndex].dob.Month + "-" + myGrove.plantedTree[selectedTreeIndex].dob.Day;
			groveTreeBanner.UpdateWithForestInfo(myGrove.plantedTree[selectedTreeIndex].forestID);
			treeMenuCam.transform.position = new Vector3(groveTrees[selectedTreeIndex].transform.position.x, groveTrees[selectedTreeIndex].transform.position.y + 0.18f, treeMenuCam.transform.position.z);
			groveTrees[selectedTreeIndex].layer = 16;
			groveTreeInfoMenu.SetActive(true);

			PlayerDataController.AndroidBackMethod = delegate {
				CloseGroveTreeMenu();
			};

			SwrveComponent.Instance.SDK.NamedEvent("grove.viewoldtree");
	}
	
	/// <summary>
	/// The label differs from the stored name only after a rename, and only then is the save
	/// rewritten. The tree's layer and the selection index are then restored.
	/// </summary>
	public void CloseGroveTreeMenu(){
		if(groveTreeName.GetComponent<UILabel>().text != myGrove.plantedTree[selectedTreeIndex].treeName){
			SaveNewTreeName();
		}
		
		groveTrees[selectedTreeIndex].layer = 9;
		selectedTreeIndex = -1;
		groveTreeInfoMenu.SetActive(false);

		PlayerDataController.AndroidBackMethod = null;
	}
	
	/// <summary>
	/// Unlike CloseGroveTreeMenu, this leaves the tree's layer and the back handler unchanged.
	/// </summary>
	public void CloseMessage(){

		Utilities.SetActive(treeMenuCam, false);
		messageObj.SetActive(false);
		selectedTreeIndex = -1;
	}
	
	/// <summary>
	/// Copies the selected stored tree into the player's active slot as a treeling, keeping its
	/// name, level and six clothing IDs. It then removes the tree from the save and from the
	/// in-memory list and reloads ForestSelect. groveTrees is not trimmed, because the scene is
	/// replaced right after.
	/// </summary>
	public void ReturnToGameWith(){
		int index = selectedTreeIndex;
		print ("Bring Back " + myGrove.plantedTree[index].treeName + "?");
		
		pManager.PlayAudio(pManager.sfx_button_okay);
		Utilities.SetActive(treeCam, false);
		loadingPanel.GetComponent<UIPanel>().alpha = 1;
		pManager.SetTreeType(myGrove.plantedTree[index].treeType);
		pManager.SetTreePhase(TreePhase.Treeling);
		pManager.SetName(myGrove.plantedTree[index].treeName);
		pManager.SetLevel(myGrove.plantedTree[index].level);
		
		pManager.headWearID = myGrove.plantedTree[index].headID;
		pManager.faceWearID = myGrove.plantedTree[index].faceID;
		pManager.neckWearID = myGrove.plantedTree[index].neckID;
		pManager.bodyWearID = myGrove.plantedTree[index].bodyID;
		pManager.frontWearID = myGrove.plantedTree[index].frontID;
		pManager.backWearID = myGrove.plantedTree[index].backID;
		
		print ("Removing tree ID " + myGrove.plantedTree[index].id + " from save data");
		// The save entry is removed by tree id, while the in-memory list is trimmed by index, so
		// both refer to the same tree.
		pManager.RemoveTreeFromMyForest(myGrove.plantedTree[index].id);
		myGrove.plantedTree.RemoveAt(index);
		
		pManager.actualForestCount = myGrove.plantedTree.Count;
		
		pManager.tController.CreateCharacter(pManager.GetTreePhase());
		
		Application.LoadLevel("ForestSelect");
		
	}
	
	/// <summary>
	/// Hides the menu camera while the popup is up. Back closes only the popup.
	/// </summary>
	public void ShowReclothePrompt(){
		reclotheMessagePopup.SetActive(true);
		Utilities.SetActive(treeMenuCam, false);
		
		PlayerDataController.AndroidBackMethod = delegate {
			HideReclothePrompt();
		};
	}
	
	/// <summary>
	/// Back then closes the whole tree info menu.
	/// </summary>
	public void HideReclothePrompt(){
		reclotheMessagePopup.SetActive(false);
		Utilities.SetActive(treeMenuCam, true);

		PlayerDataController.AndroidBackMethod = delegate {
			CloseGroveTreeMenu();
		};
	}
	
	/// <summary>
	/// Reverts any clothing the grove tree is previewing before asking for confirmation.
	/// </summary>
	public void ShowConfirmClothePrompt(){
		confirmClotheMessagePopup.SetActive(true);
		
		groveTrees[selectedTreeIndex].GetComponent<TreeMaker>().UnPreview();
		
		Utilities.SetActive(treeMenuCam, false);
		PlayerDataController.AndroidBackMethod = delegate {
			HideConfirmClothePrompt();
		};
	}
	
	/// <summary>
	/// Back from here reopens the confirmation, so the player can leave the vanity shop only
	/// through that prompt.
	/// </summary>
	public void HideConfirmClothePrompt(){
		confirmClotheMessagePopup.SetActive(false);
		
		Utilities.SetActive(treeMenuCam, true);

		PlayerDataController.AndroidBackMethod = delegate {
			ShowConfirmClothePrompt();
		};
	}
	
	/// <summary>
	/// When the vanity shop is on its index screen, the menu camera stays off. Otherwise it is
	/// turned back on to show the tree.
	/// </summary>
	public void HideConfirmClothePromptCheckingShopState(){
		confirmClotheMessagePopup.SetActive(false);
		if(vanityShop.onIndexScreen){
			Utilities.SetActive(treeMenuCam, false);
		}
		else{
			Utilities.SetActive(treeMenuCam, true);
		}
		PlayerDataController.AndroidBackMethod = delegate {
			ShowConfirmClothePrompt();
		};
	}
	
	/// <summary>
	/// Moves the menu camera by (0.17, -0.025) and zooms to size 0.75. HideVanityShop undoes
	/// exactly this, so the two offsets must stay in step.
	/// </summary>
	public void ShowVanityShop(){
		Utilities.SetActive(vanityShop, true);
		vanityShop.OpenMainMenu();
		coinVis.SetActive(true);
		pManager.UpdateCoinLabel();
		coinVis.GetComponent<TweenPosition>().PlayForward();
		groveTreeInfoMenu.SetActive(false);
		treeMenuCam.transform.Translate(.17f, -0.025f,0);
		treeMenuCam.orthographicSize = 0.75f;

		PlayerDataController.AndroidBackMethod = delegate {
			ShowConfirmClothePrompt();
		};
	}
	
	/// <summary>
	/// Finds the treeitems node whose id equals the selected tree's id and overwrites its six wear
	/// attributes from that grove instance's TreeMaker. The id attribute must fit in a 16-bit
	/// signed integer, or Convert.ToInt16 throws. The save is then closed and the temporary save
	/// removed, in that order.
	/// </summary>
	public void SaveVanityItems(){
		Debug.Log("Save current selected tree vanity list");
		XmlDocument xmlDoc = pManager.GetSaveXml();

		XmlNodeList myForestList = xmlDoc.SelectNodes("player/myforest/treeitems");
		foreach(XmlNode node in myForestList){
			Debug.Log("LOADING TREE #" + node.Attributes["id"].Value);
			if(Convert.ToInt16(node.Attributes["id"].Value) == myGrove.plantedTree[selectedTreeIndex].id){
				node.Attributes["headwearID"].Value =  groveTrees[selectedTreeIndex].GetComponent<TreeMaker>().headwearID.ToString();
				node.Attributes["bodywearID"].Value = groveTrees[selectedTreeIndex].GetComponent<TreeMaker>().bodywearID.ToString();
				node.Attributes["facewearID"].Value = groveTrees[selectedTreeIndex].GetComponent<TreeMaker>().facewearID.ToString();
				node.Attributes["neckwearID"].Value = groveTrees[selectedTreeIndex].GetComponent<TreeMaker>().neckwearID.ToString();
				node.Attributes["frontwearID"].Value = groveTrees[selectedTreeIndex].GetComponent<TreeMaker>().frontwearID.ToString();
				node.Attributes["backwearID"].Value = groveTrees[selectedTreeIndex].GetComponent<TreeMaker>().backwearID.ToString();
			}
		}
		
		print (xmlDoc.OuterXml);
		
		pManager.CloseSaveData();
		pManager.RemoveTempSaveData();
		
		Debug.Log("Save new tree name for selected tree");
	}
	
	/// <summary>
	/// Reverses ShowVanityShop's camera move and sets the size back to 0.65, and reshows the info
	/// menu.
	/// </summary>
	public void HideVanityShop(){
		Utilities.SetActive(vanityShop, false);
		coinVis.GetComponent<TweenPosition>().ResetToBeginning();
		coinVis.SetActive(false);
		groveTreeInfoMenu.SetActive(true);
		treeMenuCam.transform.Translate(-.17f, .025f, 0);
		treeMenuCam.orthographicSize = 0.65f;
	}
	
	/// <summary>
	/// Reclothing costs 500 coins. The check uses &gt;=, so a balance of exactly 500 is accepted
	/// and leaves 0. A lower balance opens the coin purchase menu instead, and the log line prints
	/// either way.
	/// </summary>
	public void ProcessReclothing(){
		if(pManager.GetCoins() >= 500){
			pManager.AddCoins(-500);
			SwrveComponent.Instance.SDK.Purchase("grove.changeclothes", "Coins", 500, 1);
			HideReclothePrompt();
			ShowVanityShop();
			SwrveComponent.Instance.SDK.NamedEvent("grove.changeclothes");
		}
		else
			ShowCoinPurchase();
		
		Debug.Log("Pull up vanity shop for reclothing.");
	}
	
	public void ShowRenamePrompt(){
		renameMessagePopup.SetActive(true);
		Utilities.SetActive(treeMenuCam, false);

		PlayerDataController.AndroidBackMethod = delegate {
			HideRenamePrompt();
		};
	}
	
	public void HideRenamePrompt(){
		renameMessagePopup.SetActive(false);
		Utilities.SetActive(treeMenuCam, true);

		PlayerDataController.AndroidBackMethod = delegate {
			CloseGroveTreeMenu();
		};
	}
	
	/// <summary>
	/// Renaming costs 500 coins on the same rule as reclothing. It unlocks and focuses the name
	/// input and clears it. The name is saved later, when CloseGroveTreeMenu sees the label differ
	/// from the stored name.
	/// </summary>
	public void ProcessRenaming(){
		if(pManager.GetCoins() >= 500){
			pManager.AddCoins(-500);
			SwrveComponent.Instance.SDK.Purchase("grove.changename", "Coins", 500, 1);
			HideRenamePrompt();
			groveTreeName.GetComponent<UIInput>().enabled = true;
			groveTreeName.GetComponent<UIInput>().isSelected = true;
			groveTreeName.text = string.Empty;
			// The chained assignment clears both the label text and the input value.
			groveTreeName.GetComponent<UIInput>().value = groveTreeName.text = string.Empty;
			SwrveComponent.Instance.SDK.NamedEvent("grove.rename");
			PlayerDataController.AndroidBackMethod = delegate {
				CloseGroveTreeMenu();
			};
		}
		else
			ShowCoinPurchase();
	}
	
	/// <summary>
	/// Copies the input into the label, which is what CloseGroveTreeMenu compares against the
	/// stored name.
	/// </summary>
	public void UpdateTreeName(){
		groveTreeName.text = groveTreeName.GetComponent<UIInput>().value;
	}
	
	/// <summary>
	/// Writes the label text to both the in-memory tree and the matching treeitems node's name
	/// attribute, then closes the save and removes the temporary copy. Like SaveVanityItems, it
	/// needs selectedTreeIndex to be valid.
	/// </summary>
	public void SaveNewTreeName(){
		groveTreeName.GetComponent<UIInput>().isSelected = false;
		groveTreeName.GetComponent<UIInput>().enabled = true;
		myGrove.plantedTree[selectedTreeIndex].treeName = groveTreeName.text;
		
		XmlDocument xmlDoc = pManager.GetSaveXml();

		XmlNodeList myForestList = xmlDoc.SelectNodes("player/myforest/treeitems");
		foreach(XmlNode node in myForestList){
			print ("LOADING TREE #" + node.Attributes["id"].Value);
			if(Convert.ToInt16(node.Attributes["id"].Value) == myGrove.plantedTree[selectedTreeIndex].id){
				node.Attributes["name"].Value = groveTreeName.text;
			}
		}
		
		print (xmlDoc.OuterXml);
		
		pManager.CloseSaveData();
		pManager.RemoveTempSaveData();
		
		Debug.Log("Save new tree name for selected tree");
	}
	
	/// <summary>
	/// Treeling and Sapling get their own prefabs, and any other phase gets the seedling prefab.
	/// All three use the same 0.0008 scale. Every species material is swapped on the new tree,
	/// whatever its type.
	/// </summary>
	public void CreateCharacter(TreePhase phase)
	{
		Vector3 scale = new Vector3(1,1,1);
		print ("create character of " + phase);
		GameObject newTree;
		if (phase == TreePhase.Treeling){
			newTree = Instantiate(treelingPrefab) as GameObject;
			scale = new Vector3(0.0008f,0.0008f,1f);
		}
		else if (phase == TreePhase.Sapling){
			newTree = Instantiate(saplingPrefab) as GameObject;
			scale = new Vector3(0.0008f,0.0008f,1f);
		}
		else{
			newTree = Instantiate(seedlingPrefab) as GameObject;
			scale = new Vector3(0.0008f,0.0008f,1f);
		}
		
		currentTree = newTree.GetComponent<BoneAnimation>();
		
		currentTree.gameObject.layer = 9;
		currentTree.gameObject.transform.localPosition = new Vector3(0, -0.51f,0);
		currentTree.gameObject.transform.localScale = scale;
		
		pManager.SwapTreeMats(currentTree, pineMat, pManager.myABM.mat_pine);
		pManager.SwapTreeMats(currentTree, magnoliaMat, pManager.myABM.mat_magnolia);
		pManager.SwapTreeMats(currentTree, eucalyptusMat, pManager.myABM.mat_eucalyptus);
		pManager.SwapTreeMats(currentTree, cherryMat, pManager.myABM.mat_cherry);
		pManager.SwapTreeMats(currentTree, balsamMat, pManager.myABM.mat_balsam);
		pManager.SwapTreeMats(currentTree, jacarandaMat, pManager.myABM.mat_jacaranda);
		pManager.SwapTreeMats(currentTree, japaneseMapleMat, pManager.myABM.mat_japaneseMaple);
		pManager.SwapTreeMats(currentTree, dogwoodMat, pManager.myABM.mat_dogwood);
		pManager.SwapTreeMats(currentTree, tulipMat, pManager.myABM.mat_tulip);
	}
	
	/// <summary>
	/// The menu camera is turned off while the purchase menu covers the screen.
	/// </summary>
	public void ShowCoinPurchase(){
		IAPMenu.SetActive(true);
		Utilities.SetActive(treeMenuCam, false);

		PlayerDataController.AndroidBackMethod = delegate {
			HideCoinPurchase();
		};
	}
	
	/// <summary>
	/// Clears the back handler first. The menu camera comes back only when the tree info menu is up
	/// with no rename or reclothe popup over it, or when the vanity shop is active.
	/// </summary>
	public void HideCoinPurchase(){
		PlayerDataController.AndroidBackMethod = null;
		
		IAPMenu.SetActive(false);
		if(groveTreeInfoMenu.activeSelf && !renameMessagePopup.activeSelf && !reclotheMessagePopup.activeSelf){
			Utilities.SetActive(treeMenuCam, true);
		}
		
		if(vanityShop.gameObject.activeSelf)
			Utilities.SetActive(treeMenuCam, true);
	}
	
	/// <summary>
	/// Valid only while a tree is selected. At -1 the list indexer throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public TreeMaker GetSelectedTree(){
		return groveTrees[selectedTreeIndex].GetComponent<TreeMaker>();
	}
	
	public void CapturePhotoInGrove(){
		StartCoroutine(pManager.CaptureImageInGrove());
	}
	
	public void ToggleSettingDropdown(){
		pManager.PlayAudio(pManager.sfx_menuDrop);
		SettingDropdown.SetActive(!SettingDropdown.activeSelf);
	}
	
	/// <summary>
	/// Creates the effect under the button, then moves it to the button's grandparent so it is no
	/// longer a child of the button.
	/// </summary>
	public void PlayCircleVFX(GameObject buttonGO) {
		GameObject circleVFX = NGUITools.AddChild(buttonGO, RoomController.FX_ButtonPress_Circle);
		circleVFX.transform.SetParent(buttonGO.transform.parent.parent);
	}
	
	public void ShowSettingMenu() {
		pManager.PlayAudio (pManager.sfx_menuDrop);
		SettingMenu.SetActive (true);
		SettingDropdown.SetActive (false);
	}

	/// <summary>
	/// Registers this object again as the three listeners, because another scene may have replaced
	/// them. If the player is logged in, it opens the main menu right away; otherwise it starts
	/// auto-login.
	/// </summary>
	public void ShowZ3Menu () {
		m_Z3Manager.autoLoginListener = gameObject;
		m_Z3Manager.loginListener = gameObject;

		m_Z3Manager.mainMenuListener = gameObject;

		if (m_Z3Manager.LoggedIn == true) {
			SettingDropdown.SetActive (false);
			shadowMatte.SetActive (false);
			Debug.Log ("showing z3 menu");
			m_Z3Manager.Z3MainMenu ();
		} else {
			Debug.Log ("need to log in first before showing z3 menu");
			m_Z3Manager.Z3AutoLogin ();
		}

		PlayerDataController.AndroidBackMethod = delegate {
			OnZ3MainMenuClosed("Tree Story Android- native back-button pressed");
		};
	}
	
	public void OnZ3MainMenuClosed (string info) {
		Debug.Log ("Main Menu closed. Info = " + info);
		shadowMatte.SetActive (false);
	}
	
	/// <summary>
	/// Plays a left or right swish with equal odds, then takes the mute toggle's value as the audio
	/// setting and applies it.
	/// </summary>
	public void ToggleAudio(){
		pManager.PlayAudio(UnityEngine.Random.Range(0f,1f) > 0.5f ? pManager.sfx_swishRight : pManager.sfx_swishLeft);
		
		
		pManager.isAudioOn = muteUIToggle.value;
		
		SetCorrectAudio();
	}
	
	/// <summary>
	/// Mutes or unmutes globally through the audio listener volume, with nothing in between.
	/// </summary>
	public void SetCorrectAudio () {
		AudioListener.volume = pManager.isAudioOn ? 1 : 0;
	}
	
	/// <summary>
	/// Reads the toggle passed in by the UI event, not muteUIToggle.
	/// </summary>
	public void ToggleVibrationSetting(GameObject obj){
		pManager.isVibrationOn = obj.GetComponent<UIToggle>().value;
	}
	
	/// <summary>
	/// Refreshes the achievement list each time the menu slides in. HideAchievementsMenu reverses
	/// the same tween.
	/// </summary>
	public void ShowAchievementsMenu(){
		shadowMatte.SetActive(true);
		achievementMenu.GetComponent<TweenPosition>().PlayForward();
		achievementMenu.GetComponent<AchievementMenuController>().RefreshCurrent();
	}

	public void HideAchievementsMenu(){
		shadowMatte.SetActive(false);
		achievementMenu.GetComponent<TweenPosition>().PlayReverse();
	}
}
