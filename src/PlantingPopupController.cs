/*
 * Runs the popup shown after a tree is planted. It fills in the player's name and the new planted
 * count, captures an image and fades itself in. SaveTree stores the letter, saves the tree, sends
 * analytics events and then loads the MyGrove scene. Show runs at once, while Show(time) raises a
 * lock box and delays ReallyShow by that many seconds. StartNewTree removes the current tree
 * controller before loading the scene, and PostTreeLetter sends the letter and tree details as a
 * JSON POST.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Swrve;
using UnityEngine;
using ZKWCryptoPlayerPrefs;

public class PlantingPopupController : MonoBehaviour {
	public UILabel plantingInfo;
	public UILabel address;
	
	
	public UILabel writeAletter;
	public UILabel message;
	public UILabel dedicateDesc;
	
	public GameObject campaignBanner;
	public GameObject firstTimer;
	/// <summary>
	/// The thank you title.
	/// </summary>
	public UILabel thankYouTitle;
	public UILabel treesPlanted;
	
	public Camera levelUpCam;
	public SharePhotoPopupController finalSharePopup;

	public GameObject thankYouPopup;
	public GameObject thankYouWebPanel;
	public GameObject loadingPanel;
	private PlayerDataController pManager;
	
	public GameObject shadow;
	public GameObject lockBox;
	/// <summary>
	/// A player with no trees yet keeps firstTimer visible, and levelUpCam stays off until
	/// HideFirstTimer turns it on.
	/// </summary>
	void Start(){
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		if(pManager.numTreesInMyForest > 0)
		{
			firstTimer.SetActive(false);
		}
		else
		{
			Utilities.SetActive(levelUpCam, false);
		}
	}
	
	public void HideFirstTimer()
	{
		firstTimer.SetActive(false);
		Utilities.SetActive(levelUpCam, true);
	}
	
	private void SetInfo(){
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		plantingInfo.text = Localization.Get("spanish_exclaim") + pManager.GetName() + Localization.Get("popUp_planting_description");
		
		// The count shown is actualForestCount + 1, so it includes the tree being planted; 4 saved
		// trees give 5.
		treesPlanted.text = Localization.Get("room_theGrove_treesPlanted") + ": " + (pManager.actualForestCount + 1);

        // Runs each time SetInfo does, and ReallyShow calls SetInfo again, so Show clears the
        // queue twice.
        pManager.ClearPopupsQueue();
	}
	
	/// <summary>
	/// Decides whether the next ToggleCam call places the camera; each call flips it.
	/// </summary>
	bool forward = true;
	public void ToggleCam(){
		// On a forward call the camera moves to y -92 and is switched on only if the player has
		// trees; a reverse call only flips the flag.
		if (forward)
			{if(pManager.numTreesInMyForest> 0)
			{
				levelUpCam.gameObject.SetActive(true);
			}
			
			levelUpCam.transform.localPosition = new Vector3(0f, (-92f), 0f);
		}
		
		forward = !forward;
	}
	
	public void Hide(){
		// Hides by alpha instead of deactivating, so the tweens can show it again.
		GetComponent<UIPanel>().alpha = 0f;
		levelUpCam.gameObject.SetActive(false);
		forward = false;
	}
	
	public void Show(){
		forward = true;
		
		SetInfo();
		shadow.GetComponent<TweenAlpha>().PlayForward();
		ReallyShow();
	}
	public void Show(float time){
		forward = true;
		
		SetInfo();

        lockBox.SetActive(true);
		// Invoke finds ReallyShow by name, so renaming that method breaks this call without a
		// compile error.
		Invoke("ReallyShow", time);
	}
	public void ReallyShow(){
	   // Set before CaptureImage starts.
	   pManager.sharePhotoTrigger = 1;

        StartCoroutine(pManager.CaptureImage());
        
        SetInfo();
		lockBox.SetActive(false);
		shadow.GetComponent<TweenAlpha>().PlayForward();
		GetComponent<TweenAlpha>().PlayForward();
	}
	
	public void WriteLetter(){
		Hide();
		finalSharePopup.Show();
	}
	
	public void SaveTree(){
		shadow.GetComponent<TweenAlpha>().PlayForward();
		
		// The letter and forest name are read before the tree is saved.
		pManager.treeForestLetter = message.text;
		thankYouTitle.text = pManager.forestName;
		
		// Only forestID 15 also sets the CherryUnlocked flag.
		if(pManager.forestID == 15)
		{
			CryptoPlayerPrefs.SetInt("CherryUnlocked", 1);
		}
		pManager.SaveTreeToMyForest();
		
        SwrveComponent.Instance.SDK.NamedEvent("tree.planted", null);
        // Sends the tree total as a string user property.
        SwrveComponent.Instance.SDK.UserUpdate(new System.Collections.Generic.Dictionary<string, string>() { { "treesplanted_total", pManager.numTreesInMyForest.ToString() } });

		// This tracking event is sent only on the iPhone player.
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			AppsFlyer.trackEvent("PlantTree", pManager.GetName());
		}
		
		CryptoPlayerPrefs.SetString("SeedPlanting", "True");
		finalSharePopup.Hide();
		// NewTreeData runs before SaveTreeData, and both run before the scene changes.
		pManager.NewTreeData();
		pManager.SaveTreeData();
		
		StartNewTree();
	}
	
    public void StartNewTree()
    {
        // Clears the Android back handler before leaving the scene.
        PlayerDataController.AndroidBackMethod = null;
        GameObject.Find("UI Root").transform.parent = pManager.transform.parent;
        pManager.tController.inGame = false;
        CryptoPlayerPrefs.SetInt("bugCount", 0);
        pManager.tController.RemoveAllBugs();
        pManager.ClearPopupsQueue();
        // Bugs are removed and the popup queue is cleared before the tree controller's GameObject
        // is destroyed.
        Destroy(pManager.tController.gameObject);
        // Shows the loading panel before the scene load begins.
        loadingPanel.GetComponent<UIPanel>().alpha = 1;
        ActuallyLoadGrove();
    }

	/// <summary>
	/// isReward is ignored; the ad is counted and timestamped, then the grove loads.
	/// </summary>
	public void OnAdFinished(bool isReward)
	{
		pManager.passiveAdsShownCount++;
		pManager.lastPassiveAdCheckpoint = DateTime.Now;
		ActuallyLoadGrove();
	}
	
	public void ActuallyLoadGrove(){
		Application.LoadLevel("MyGrove");
	}

    IEnumerator PostTreeLetter()
    {   
        Z3Manager z3man = GameObject.Find("Z3Connector").GetComponent<Z3Manager>();
        
        string url = "http://api.grove-app.example/api/v1/treeLetterRequests/";
       
        Dictionary<string, string> headerinfo = new Dictionary<string, string>();
        headerinfo["Accept"] = "application/xml";
        headerinfo["Content-type"] = "application/json";
		

        string playerid;

        // Without a stored Z3ID, the player id is sent as "0".
        if(CryptoPlayerPrefs.HasKey("Z3ID"))
        {
            playerid = CryptoPlayerPrefs.GetString("Z3ID");
        }
        else
        {
            playerid = "0";
        }
        // The letter and name are escaped, so quotes in them keep the JSON valid.
        string pdata = "{\"body_text\":\"" + JsonEscape(pManager.treeForestLetter) + "\",\"dob\":\"" + pManager.GetDOB() + "\",\"forest_id\":\"" + pManager.forestID + "\",\"player_id\":\"" + playerid + "\",\"tree_id\":\"" + (pManager.numTreesInMyForest + 1) + "\",\"tree_name\":\"" + JsonEscape(pManager.GetName()) + "\"}";
        // Logs the full payload, including the letter text.
        Debug.Log("letter string is: " + pdata);
        // Passing post data and headers makes WWW send a POST request.
        WWW www = new WWW(url, StringToBytes(pdata), headerinfo);
        yield return www;

        // Runs once the request completes, whether it succeeded or failed.
        shadow.GetComponent<TweenAlpha>().PlayReverse();
    }

    static byte[] StringToBytes(string str)
    {
        // Encodes the string as UTF-8, so "ab" becomes two bytes.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
        return bytes;
    }

    private static string JsonEscape(string s)
    {
        // A null input becomes an empty string, so the JSON field stays valid.
        if (s == null) return "";
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char c in s)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        return sb.ToString();
    }
}
