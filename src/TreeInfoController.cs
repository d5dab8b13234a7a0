/*
 * Shows the tree's status panel using data from the PlayerDataController on the
 * "PlayerDataManager" object. UpdateTreeInfo rebuilds the name and a multi-line summary (growth
 * stage, level, levels left to the next phase, birth date, trees planted), then refreshes the
 * campaign banner for the tree's forest. Update refreshes the four need meters and their
 * percentage labels every frame.
 */
using UnityEngine;
#pragma warning disable 618

public class TreeInfoController : MonoBehaviour {

	//Slider instantiations
	public UISlider loveMeter;
	public UISlider hungerMeter;
	public UISlider sunMeter;
	public UISlider waterMeter;

	public GameObject campaignBanner;


	//Labels
	public UILabel treeInfo;
	public UILabel treeName;
	public UILabel love;
	public UILabel hunger;
	public UILabel sun;
	public UILabel water;


	private PlayerDataController pManager;

	/// <summary>
	/// Update reads this field every frame, so this lookup must succeed before the first Update.
	/// </summary>
	private void Start(){
		pManager =	GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController> ();
	}

	public void UpdateTreeInfo(){
		// Looked up again so the summary can be built even if called before Start has run.
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController> ();
		treeName.text = pManager.GetName ();
		treeInfo.text = Localization.Get("treeInfo_age");

		int levelDiff = 0;
		if (pManager.GetLevel () <= 2) {
			treeInfo.text += "Seedling\n";
			levelDiff = 3 - pManager.GetLevel ();
		} else if (pManager.GetLevel () > 2 && pManager.GetLevel () <= 6) {
			treeInfo.text += "Sapling\n";
			levelDiff = 7 - pManager.GetLevel ();
		} else if (pManager.GetLevel () > 6 && pManager.GetLevel () <= 10) {
			treeInfo.text += "Treeling\n";
			levelDiff = 11 - pManager.GetLevel ();
		} else if (pManager.GetLevel () > 10) {
			treeInfo.text += "Treeling\n";
			// Counts levels up to the next level of the form ten times n plus one. Level 15 gives
			// 10 + 11 - 15 = 6, and level 20 gives 11, which becomes 1.
			levelDiff = ((pManager.GetLevel()/10) * 10) + 11 - pManager.GetLevel ();
			if (levelDiff == 11) {
				levelDiff = 1;
			}
		}


		treeInfo.text += Localization.Get("treeInfo_level") + pManager.GetLevel() + "\n";
		if (pManager.GetLevel () > 10) {
			treeInfo.text += Localization.Get ("treeInfo_nextPhase") + levelDiff + "\n";
		} else {
			treeInfo.text += Localization.Get ("treeInfo_nextPhase") + levelDiff + "\n";
		}


		treeInfo.text += Localization.Get("treeInfo_dateofBirth") + pManager.GetDOB() + "\n";
		treeInfo.text += Localization.Get("treeInfo_treesPlanted") + pManager.GetPlantedLevel();

		campaignBanner.GetComponent<ForestBannerController> ().UpdateWithForestInfo(pManager.forestID);

	}

	void Update(){
		// Slider values are fractions, and the labels show them as rounded percentages, so 0.456
		// appears as 46%.
		loveMeter.value = pManager.GetLoveLevel ();
		hungerMeter.value = pManager.GetHungerLevel ();
		sunMeter.value = pManager.GetSunLevel ();
		waterMeter.value = pManager.GetWaterLevel ();

		love.text = Localization.Get("treeInfo_love") + (Mathf.Round (pManager.GetLoveLevel () * 100)).ToString () + "%";
		hunger.text = Localization.Get("treeInfo_food") + (Mathf.Round (pManager.GetHungerLevel () * 100)).ToString () + "%";
		sun.text = Localization.Get("treeInfo_energy") + (Mathf.Round (pManager.GetSunLevel () * 100)).ToString () + "%";
		water.text = Localization.Get("treeInfo_water") + (Mathf.Round (pManager.GetWaterLevel () * 100)).ToString () + "%";




	}





}
