/*
 * Builds the scrollable forest list from the ForestItem records collected through AddForest. Each
 * visible forest gets a ForestItemObj row. The controller also fills the info panel from a chosen
 * row and slides the map bar in and out. Start must run before AddForest, because it replaces the
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ForestListController : MonoBehaviour {
	public UIGrid grid;
	public GameObject forestItem;

	public List<ForestItem> forests;
	public UIScrollView scroll;

	public UILabel forestInfoName;
	public UILabel infoLocation;
	public UILabel infoDescription;
	public UISprite sponsor;
	public UISprite partner;
	public UISlider infoMeter;
	public GameObject map_BottomBar;
	public GameObject bottomPanel;
	public GameObject map_BarArrow;
	public GameObject map_BackBlocker;
	/// <summary>
	/// Tracks the map bar's tween direction; ToggleMap flips it.
	/// </summary>
	private bool isShowingMap;
	public GameObject map_ArrowDefault;
    
    #region DataManager
    public GameObject PlayerDataManager;
    public PlayerDataController pManager;
    #endregion
    
    void Start(){
        // Any forests added before this point are discarded.
        forests = new List<ForestItem>();
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		isShowingMap = false;
	}

	public void AddForest(ForestItem forest){
		forests.Add(forest);
	}

	public void LoadForestList(){
		//Loops through all forests in list. If forest is not hidden or complete, load the prefab object to display
		int order = 50;
		// Featured rows get name prefixes counting up from 10, and other rows from 50. A featured
		// "Oak" becomes "10Oak" and the first plain "Pine" becomes "50Pine", so featured names
		// come first in string order.
		int order1 = 10;
		for(int i = 0; i < forests.Count; i++){
			// Hidden and completed forests get no row, but they stay in the list passed on to the
			// manager.
			if(forests[i].hidden == false && forests[i].complete == false){
				Debug.Log("well");
				GameObject f = (GameObject)Instantiate(forestItem);
				f.transform.parent = grid.transform;
				f.transform.localScale = new Vector3(1, 1, 1);
				f.SetActive(true);
			
				ForestItemObj fobj = f.GetComponent<ForestItemObj>();
				fobj.forestID = forests[i].forestID;
				// Setting a component's name renames its GameObject; the order prefix is added
				// below.
				fobj.name = forests[i].forestName;
				fobj.forestName = forests[i].forestName;
				fobj.forestNameObj.text = forests[i].forestName;
				fobj.goal = forests[i].goal;
				fobj.progress = forests[i].progress;
				if(forests[i].featured == true){
					fobj.featuredObj.SetActive(true);
					fobj.name = order1.ToString() + fobj.name;
					order1++;
				}else{
					fobj.name = order.ToString() + fobj.name;
					order++;
				}
				fobj.communityEvent = forests[i].communityEvent;
				fobj.location = forests[i].location;
				fobj.forestLocationObj.text = forests[i].location;
				// Float division, so a goal of 0 leaves the meter at a non-finite value.
				fobj.forestMeterObj.value = (float)forests[i].progress/(float)forests[i].goal;
				fobj.description = forests[i].description;
				fobj.sponsorIntroURL = forests[i].sponsorIntroURL;
				// Inserts the localization "Code" before every ".html". For example, "park.html"
				// with code "en" becomes "park-en.html".
				fobj.sponsorIntroURL = fobj.sponsorIntroURL.Replace(".html", "-" + Localization.Get ("Code") + ".html");
				fobj.sponsorOutroURL = forests[i].sponsorOutroURL;
				fobj.sponsorID = forests[i].sponsorID;
				fobj.complete = forests[i].complete;
				fobj.featured = forests[i].featured;
				fobj.hidden = forests[i].hidden;
				// Every row starts with the green banner and darker press/hover tints. Community
				// events then get gold colours, their event marker and a moved name label with no
				// location.
				fobj.forestBanner.color = new Color(0.53f,0.86f,0.35f,1);
				fobj.forestBanner.GetComponent<UIButton>().pressed = new Color(0.463f,0.75f,0.3f,1);
				fobj.forestBanner.GetComponent<UIButton>().hover = new Color(0.463f,0.75f,0.3f,1);

				if(forests[i].communityEvent == true){
					fobj.forestBanner.color = new Color(0.95f,0.8f,0.41f,1);
					fobj.forestBanner.GetComponent<UIButton>().pressed = new Color(0.73f,0.616f,0.314f,1);
					fobj.forestBanner.GetComponent<UIButton>().hover = new Color(0.73f,0.616f,0.314f,1);
					fobj.commEventObj.SetActive(true);
					fobj.forestLocationObj.gameObject.SetActive(false);
					fobj.forestNameObj.transform.localPosition = new Vector3(1.99f, 8f, 0f);
				}

				Debug.Log("Create forest object: " + forests[i].forestName);
			}

		}
		grid.repositionNow = true;
		// The scroll view is reset 0.1 s later, after the grid has been asked to reposition.
		StartCoroutine(RefreshList());

        // Gives the manager the same list instance, including the hidden and completed forests.
        pManager.forests = forests;
	}

	IEnumerator RefreshList(){
		yield return new WaitForSeconds(0.1f);
		scroll.ResetPosition();
	}

	public void LoadForestInfo(GameObject forest){
		forestInfoName.text = forest.GetComponent<ForestItemObj>().forestName;
		infoLocation.text = forest.GetComponent<ForestItemObj>().location;
		infoDescription.text = forest.GetComponent<ForestItemObj>().description;
		// Reads everything from the clicked row's ForestItemObj, not from the forests list.
		infoMeter.value = (float)forest.GetComponent<ForestItemObj>().progress/(float)forest.GetComponent<ForestItemObj>().goal;
	}

	/// <summary>
	/// Opening plays the bar tween forward, blocks the background and turns the arrow to 90°.
	/// Closing reverses all three and turns the arrow to -90°.
	/// </summary>
	public void ToggleMap(){
		if(isShowingMap == false){
			map_BottomBar.GetComponent<TweenPosition>().PlayForward();
			map_BackBlocker.SetActive(true);
		    Utilities.SetZRotation(map_BarArrow.transform, 90);
			isShowingMap = true;
		}else{
			map_BottomBar.GetComponent<TweenPosition>().PlayReverse();
			map_BackBlocker.SetActive(false);
            Utilities.SetZRotation(map_BarArrow.transform, -90);
			isShowingMap = false;
		}
	}

	public void HideWebview(){
		
	}

}
