/*
 * Drives a tutorial popup that shows one room picture at a time, with localized title and
 * description text, and fades in and out with its shadow. Each Show method fills in the text,
 * swaps the picture, fades in the shadow and schedules ReallyShow, which closes any open menu and
 * fades the panel in. Hide fades both out and asks the player data controller to show the next
 * queued popup. The Android back button is pointed at Hide while the popup is up, and is handed
 * back to the menu, or cleared, once it closes. The player data controller is looked up in Start,
 * so no other method works before Start has run.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class HowToPlayPopupController : MonoBehaviour 
{
	public UILabel title;
	public UILabel description;
	public UISprite image;
	public UISprite shadow;
	
	private PlayerDataController pManager;

//	Starting Methods
	void Start()
	{
		// Found by object name, so the scene must have an object called PlayerDataManager that
		// holds a PlayerDataController.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
	}
	
//	Close this pop up
	public void Hide()
	{
		pManager.PlayAudio(pManager.sfx_button_close);
		shadow.GetComponent<TweenAlpha>().PlayReverse();
		GetComponent<TweenAlpha>().PlayReverse();
		
		//		Android Support
		if(pManager.rController.GetCurrentMenu() != null)
		{
			// Back is handed to the open menu only if one is still loaded; otherwise it is
			// cleared, so it no longer closes this popup.
			PlayerDataController.AndroidBackMethod = delegate{pManager.rController.unLoadMenuScreen();};
		}
		else
		{
			PlayerDataController.AndroidBackMethod = null;
		}
		
		// The fade-out has only just started, so the queued popup follows this hide rather than
		// waiting for the fade to end.
		StartCoroutine(pManager.HideAndShowNextInQueue());
	}	
	
	public IEnumerator ShowWateringCanGhost(float delay)
	{
		//	Turn on watering can button
		yield return new WaitForSeconds(delay);
		// The ghost is shown only while the saved FirstTimeStep value is 0, and only after the
		// given delay in seconds.
		if(CryptoPlayerPrefs.GetInt("FirstTimeStep") == 0)
		{
			pManager.rController.new_WateringCanGhost.GetComponent<TweenPosition>().enabled = true;
			pManager.rController.new_WateringCanGhost.SetActive(true);
		}
	}

	public void Show(float timer)
	{
		// Alpha 0 means the panel is fully hidden. If it is still visible or fading, nothing is
		// scheduled, so repeated calls never stack up ReallyShow. Unlike the other Show methods,
		// this one does not fade the shadow in first.
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", timer);
		}	
	}
	
	public void Show()
	{
		shadow.GetComponent<TweenAlpha>().PlayForward();

		if (GetComponent<UIPanel>().alpha == 0)
		{
			// The shadow fades in at once and the panel follows 0.25 s later.
			Invoke("ReallyShow", 0.25f);
		}	
	}

	public GameObject image_Bedroom;
	public GameObject image_Bathroom;
	public GameObject image_Kitchen;
	public GameObject image_Gameroom;
	public GameObject image_Lab;
	public GameObject image_Hall;
	public GameObject image_TutorialFinished;
	public GameObject image_Timeboosts;
	public GameObject image_Startup;

//	If we have to show ANY image
	public void ShowImage(GameObject _thisImage)
	{
		// image_Startup is not switched off here, so it stays as it is until HideAndShowBathroom
		// turns it off.
		image_Bedroom.SetActive(false);
		image_Bathroom.SetActive(false);
		image_Kitchen.SetActive(false);
		image_Gameroom.SetActive(false);
		image_Lab.SetActive(false);
		image_Hall.SetActive(false);
		image_TutorialFinished.SetActive(false);
		image_Timeboosts.SetActive(false);
		
		_thisImage.SetActive(true);
	}
	
//	Return the REAL name of the loaded image
	public string GetCurrentImage()
	{
		// The checks run in a fixed order and return the first active picture. If none of the
		// first seven is active, for example when only the startup picture is up, Timeboosts is
		// reported whether it is active or not.
		if(image_Bedroom.activeSelf)
		{
			return image_Bedroom.name;
		}
		else if(image_Bathroom.activeSelf)
		{
			return image_Bathroom.name;
		}
		else if(image_Kitchen.activeSelf)
		{
			return image_Kitchen.name;
		}
		else if(image_Gameroom.activeSelf)
		{
			return image_Gameroom.name;
		}
		else if(image_Lab.activeSelf)
		{
			return image_Lab.name;
		}
		else if(image_Hall.activeSelf)
		{
			return image_Hall.name;
		}
		else if(image_TutorialFinished.activeSelf)
		{
			return image_TutorialFinished.name;
		}
		else
		{
			return image_Timeboosts.name;
		}
	}

// Public methods
	public void ShowBedroom()
	{
		title.text = Localization.Get("nue_howtoPlay_title");
		description.text = Localization.Get("nue_howtoPlay_energy");
		ShowImage(image_Bedroom);
		
		shadow.GetComponent<TweenAlpha>().PlayForward();
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", 0.3f);
		}
		
		// Back is set right away, before the delayed ReallyShow, so back closes the popup even
		// during the 0.3 s wait.
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}

	public void ShowStartup()
	{
		title.text = Localization.Get("nue_howtoPlay_title");
		// The startup picture carries its own content, so it has no description.
		description.text = "";
		ShowImage(image_Startup);
		
		shadow.GetComponent<TweenAlpha>().PlayForward();
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", 0.3f);
		}
		
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}
	
	/// <summary>
	/// The bathroom popup must be queued before Hide is called, because Hide starts the coroutine
	/// that shows the next queued popup. The popup is found by name when the queued call runs.
	/// </summary>
	public void HideAndShowBathroom()
	{
		// Show the next popup in queue when this one closes
		pManager.AddToPopupsQueue(delegate{GameObject.Find("HowToPlayPopup").GetComponent<HowToPlayPopupController>().ShowBathroom();});
		
		//	Now hide this popup
		Hide();
		
		//	Hides startup popup
		image_Startup.SetActive(false);
	}

	public void ShowBathroom()
	{
		title.text = Localization.Get("nue_howtoPlay_title");
		description.text = Localization.Get("nue_howtoPlay_water");
		ShowImage(image_Bathroom);
		
		shadow.GetComponent<TweenAlpha>().PlayForward();
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", 0.3f);
		}
		
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}

	public void ShowKitchen()
	{
		title.text = Localization.Get("nue_howtoPlay_title");
		description.text = Localization.Get("nue_howtoPlay_feed");
		ShowImage(image_Kitchen);
		
		shadow.GetComponent<TweenAlpha>().PlayForward();
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", 0.3f);
		}
		
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}

	public void ShowGameRoom()
	{
		title.text = Localization.Get("nue_howtoPlay_title");
		description.text = Localization.Get("nue_howtoPlay_games");
		ShowImage(image_Gameroom);
		
		shadow.GetComponent<TweenAlpha>().PlayForward();
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", 0.3f);
		}
		
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}

	public void ShowLab()
	{
		title.text = Localization.Get("nue_howtoPlay_title");
		description.text = Localization.Get("nue_howtoPlay_potions");
		ShowImage(image_Lab);
		
		shadow.GetComponent<TweenAlpha>().PlayForward();
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", 0.3f);
		}
		
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}

	public void ShowHall()
	{
		title.text = Localization.Get("nue_howtoPlay_title");
		description.text = Localization.Get("nue_howtoPlay_grove");
		ShowImage(image_Hall);
		
		shadow.GetComponent<TweenAlpha>().PlayForward();
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", 0.3f);
		}
		
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}

	public void ShowTutorialsFinished()
	{
		title.text = Localization.Get("nue_howtoPlay_title");
		description.text = Localization.Get("nue_howtoPlay_finish");
		ShowImage(image_TutorialFinished);
		
		shadow.GetComponent<TweenAlpha>().PlayForward();
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", 0.3f);
		}
		
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}

	public void ShowTimeboosts()
	{
		title.text = Localization.Get("nue_howtoPlay_title");
		description.text = Localization.Get("nue_howtoPlay_timeBoosts");
		ShowImage(image_Timeboosts);
		
		shadow.GetComponent<TweenAlpha>().PlayForward();
		if (GetComponent<UIPanel>().alpha == 0)
		{
			Invoke("ReallyShow", 0.3f);
		}
		
		//	Add TimeBoosts
		pManager.timeBoosts += 3;
		
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}

	public void ReallyShow()
	{
		shadow.GetComponent<TweenAlpha>().PlayForward();
		
		// Any open room menu is unloaded just as the panel fades in, so the two never show
		// together.
		GameObject.Find("UI Root").GetComponent<RoomController>().unLoadMenuScreen();

		GetComponent<TweenAlpha>().PlayForward();
		
//		Android Support
		PlayerDataController.AndroidBackMethod = delegate{Hide();};
	}
	
	public void ShowInterstitial(){
		StartCoroutine(ShowInterstitialAfterDelay());
	}

	public IEnumerator ShowInterstitialAfterDelay() {
		yield return null;
		Debug.Log("Please remove this method from wherever it's called in inspector or code, as per your knowledge. It is replaced with Swrve-messages.");
	}
}
