/*
 * Drives the seed-planting screen before the core game scene loads. Awake finds or creates the
 * shared PlayerDataManager object and keeps its PlayerDataController. Start then calls SeedSelect
 * straight away. At level 0, SeedSelect shows an animated birth certificate for the current tree
 * type; at any other level it goes directly to MakeTreeling. Both make methods store the
 * SeedPlanting preference and load CoreGame, while ShowForestInfo copies the chosen forest's
 * values into the selectedForest fields that SeedSelect sends with its analytics events.
 */
using UnityEngine;
using System.Collections;
using System;
using ZKWCryptoPlayerPrefs;

public class SeedPlantingController : MonoBehaviour
{

	public GameObject forestInfo;
	public GameObject forestInfoPanel;
	public GameObject forestInfoWebPanel;
	public GameObject shadow;
	public GameObject forestView;
	public UILabel title;

	public UILabel treeName;
	public UILabel treeInfo;
	public UILabel nameLabel;
	public UI2DSprite icon2;
	public GameObject bcStamp;
	public GameObject birthCertificate;
	public UILabel bcTreeDescription;
	public GameObject birthCertificateNextBtn;
	public GameObject playerDataManager;

	public GameObject birdMessage;
	public GameObject birdMessageNextBtn;

	public GameObject loadingPanel;

	private MyForestItemController myGrove;

	private int plantedIndex;
	private bool objectsLoaded = false;

	private bool loading = false;

	// Need to have these parallel the latest forest
	private string selectedForestName = string.Empty;
	private int selectedForestID;
	private string selectedForestLocation = string.Empty;
	private int selectedForestGoal;
	private int selectedForestProgress;
	private string selectedForestOutroURL = string.Empty;

	private PlayerDataController pManager;

	private string shopDataURL = "http://updates.example/Files/XML/ShopUpdates.xml";

	void Awake()
	{
		// Only one PlayerDataManager is created here. Naming the instance lets later Find calls
		// locate it, and the fresh instance is flagged as still loading its data and inventory.
		if (!GameObject.Find("PlayerDataManager"))
		{
			GameObject pdm = (GameObject)Instantiate(playerDataManager,Vector3.zero,Quaternion.identity);
			pdm.name = "PlayerDataManager";

			pManager = pdm.GetComponent<PlayerDataController>();

			pManager.loadingData = true;
			pManager.loadingInventory = true;
		}
		else
		{
			pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		}
	}

	// Use this for initialization
	void Start () {

		// This runs before SeedSelect, so its StopCoroutine by name cannot cancel the pulse
		// coroutine that SeedSelect starts.
		HideBirdMessage();

		// The tree type, cast to int, indexes the trees array directly.
		icon2.sprite2D = pManager.trees[(int)pManager.GetTreeType()].seedlingIcon;
		SeedSelect ();

		pManager.quitPopup = GameObject.Find("QuitPopup").GetComponent<QuitPopupController>();

		PlayerDataController.AndroidBackMethod = null;


	}

	public void ShowForestInfo(GameObject obj)
	{

		Debug.LogWarning("ShowForestInfo");

		pManager.PlayAudio(pManager.sfx_button_okay);

		shadow.GetComponent<TweenAlpha>().PlayForward();

		// Each value is copied from the clicked item's ForestItemObj, and the values stay in place
		// after CloseForestInfo.
		selectedForestID = obj.GetComponent<ForestItemObj>().forestID;
		selectedForestName = obj.GetComponent<ForestItemObj>().forestName;
		selectedForestLocation = obj.GetComponent<ForestItemObj>().location;
		selectedForestGoal = obj.GetComponent<ForestItemObj>().goal;
		selectedForestProgress = obj.GetComponent<ForestItemObj>().progress;
		selectedForestOutroURL = obj.GetComponent<ForestItemObj>().sponsorOutroURL;
	}

	public void CloseForestInfo()
	{
		PlayerDataController.AndroidBackMethod = null;

		pManager.PlayAudio(pManager.sfx_button_close);
	
		// Fades the shadow and the info panel back out and hides the web panel.
		shadow.GetComponent<TweenAlpha>().PlayReverse();
		forestInfo.GetComponent<TweenAlpha>().PlayReverse();
		forestInfoWebPanel.SetActive(false);
	}

	public void SeedSelect()
	{
		PlayerDataController.AndroidBackMethod = null;
		
		pManager.PlayAudio(pManager.sfx_button_okay);

		pManager.forestID = 0;
		pManager.forestName = string.Empty;

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// When this runs from Start, selectedForestName is still empty unless ShowForestInfo
			// ran earlier, so the campaign value sent here and below is empty.
			AppsFlyer.trackEvent("CampaignSelected", selectedForestName);
		}

		SwrveComponent.Instance.SDK.NamedEvent("gameflow.campaignselected", new System.Collections.Generic.Dictionary<string, string> { { "timefromlaunch", Time.realtimeSinceStartup.ToString() }, { "campaign", selectedForestName }  });

		//Yes, this magic number here dictates whether we're loading a Seedling exclusively: for guest users who have yet to plant a single seed, or a Treeling, for
		//existing users moving through the rest of the application, of course.

		if (pManager.GetLevel() == 0) // Defaults to elm seedling.
		{
			forestInfoWebPanel.SetActive(false);
			pManager.PlayAudio(pManager.sfx_button_okay);
			birthCertificate.GetComponent<TweenPosition>().delay = 0.5f;
			birthCertificate.GetComponent<TweenPosition>().PlayForward();
			bcStamp.GetComponent<TweenAlpha>().PlayForward();
			bcStamp.GetComponent<TweenScale>().PlayForward();

			DateTime time = DateTime.Now;
			// The month and day are not zero-padded.
			string format = time.Year.ToString() + "-" + time.Month.ToString() + "-" + time.Day.ToString();

			treeInfo.text = Localization.Get("birthCertificate_dob") + format + "\n\n" + Localization.Get("birthCertificate_treeType") + pManager.trees[(int)pManager.GetTreeType()].name;

			nameLabel.text = pManager.GetName();

			// A tree type with no branch in this chain leaves bcTreeDescription showing its
			// previous text.
			if (pManager.GetTreeType() == TreeType.Elm)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_elm");
			}
			else if (pManager.GetTreeType() == TreeType.Pine)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_pine");
			}
			else if (pManager.GetTreeType() == TreeType.Magnolia)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_magnolia");
			}
			else if (pManager.GetTreeType() == TreeType.Eucalyptus)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_eucalyptus");
			}
			else if  (pManager.GetTreeType() == TreeType.Cherry)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_cherry");
			}
			else if (pManager.GetTreeType() == TreeType.Balsam)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_balsam");
			}
			else if  (pManager.GetTreeType() == TreeType.Jacaranda)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_jacaranda");
			}
			else if (pManager.GetTreeType() == TreeType.Dogwood)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_dogwood");
			}
			else if (pManager.GetTreeType() == TreeType.JapaneseMaple)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_japaneseMaple");
			}
			else if (pManager.GetTreeType() == TreeType.Tulip)
			{
				bcTreeDescription.text = Localization.Get ("seedDescription_tulip");
			}

			// The coroutine is started by name so that HideBirdMessage can stop it with
			// StopCoroutine using the same name.
			StartCoroutine("PulseNextBtnAfterDelay", birthCertificateNextBtn);

		}
		else
		{
			
			MakeTreeling();
		}


	}

	public void MakeSeedling()
	{
		pManager.PlayAudio(pManager.sfx_button_okay);

		// The loading panel is made fully opaque before the scene load begins.
		loadingPanel.GetComponent<UIPanel>().alpha = 1;

		// Load the seedling model and first scene in the game.
		pManager.MakeSeedling();

		// The SeedPlanting flag is stored in encrypted preferences as the string False before the
		// scene switch.
		CryptoPlayerPrefs.SetString("SeedPlanting", "False");
		Application.LoadLevel("CoreGame");

	}

	//Called from outside, within SeedSelect() from SeedPlanting, whenever data.homeLevel is greater than zero.
	public void MakeTreeling()
	{
		// The stored date of birth is parsed with DateTime.Parse. A string it cannot read throws a
		// FormatException, and the scene does not load.
		pManager.PlayAudio(pManager.sfx_button_okay);

		loadingPanel.GetComponent<UIPanel>().alpha = 1;

		// Load the seedling model and first scene in the game.
		pManager.MakeTreeling(DateTime.Parse(pManager.GetDOB()));

		CryptoPlayerPrefs.SetString("SeedPlanting", "False");
		Application.LoadLevel("CoreGame");
	}

	public void ShowBirdMessage()
	{

		// Dims the background with the shadow at 70 percent alpha, then pulses the Next button if
		// it is still showing after the delay.
		shadow.GetComponent<UISprite>().alpha = 0.7f;
		birdMessage.SetActive(true);

		StartCoroutine("PulseNextBtnAfterDelay", birdMessageNextBtn);

	}

	public void HideBirdMessage()
	{
		pManager.PlayAudio(pManager.sfx_button_okay);

		shadow.GetComponent<UISprite>().alpha = 0;

		// Stopping by name ends every PulseNextBtnAfterDelay started by this component, including
		// the birth certificate one. The bird button's scale is then reset.
		StopCoroutine("PulseNextBtnAfterDelay");
		birdMessageNextBtn.GetComponent<TweenScale>().enabled = false;
		birdMessageNextBtn.transform.localScale = Vector3.one;
		birdMessage.SetActive(false);

	}






	

	/// <summary>
	/// Waits 15 seconds of real time, which Time.timeScale does not slow, then enables the button's
	/// TweenScale only if the button is still active.
	/// </summary>
	private IEnumerator PulseNextBtnAfterDelay (GameObject buttonGO)
	{
		float delayCheckpoint = Time.realtimeSinceStartup + 15;
		
		while (Time.realtimeSinceStartup < delayCheckpoint)
		{
			yield return null;
		}
		
		if (buttonGO.activeSelf)
		{
			buttonGO.GetComponent<TweenScale>().enabled = true;
		}
		
	}






}
