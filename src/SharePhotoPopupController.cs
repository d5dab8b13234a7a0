/*
 * A popup for sharing a tree photo, shown and hidden only by setting its panel's alpha, so the
 * object stays active throughout. It finds the player data manager in Start, and its rController
 * and gController fields, either of which may be null, decide which screen the popup sits over.
 * Show, Hide and the second-menu methods each reassign the static AndroidBackMethod delegate, so
 * whichever runs last decides what the Android back button does. SaveEditedPhoto copies the
 * caption to that screen's photo props and starts the matching capture coroutine.
 */
using UnityEngine;
using System.Collections.Generic;

public class SharePhotoPopupController : MonoBehaviour {

	public UITexture photoTexture;

	public GameObject secondPhotoMenu;
	public UITexture secondPhotoTexture;
	public UILabel customCaption;
	
	public float mainWidth, mainHeight;
	public float secondWidth, secondHeight;
	
	[HideInInspector]
	public Texture2D basePhoto;	// the user-inputted image
	[HideInInspector]
	public Texture2D mainDefaultPhoto;	// the default photo
	
	[HideInInspector]
	public bool editedPhoto;	// does the user want to edit the photo?
	
	/// <summary>
	/// Filled by field initializers, so Localization.Get runs when the component is constructed,
	/// before Awake.
	/// </summary>
	private List<string> presetMessages = new List<string>() {
		Localization.Get("popUp_planting_dedicatePreset1"),
		Localization.Get("popUp_planting_dedicatePreset2"),
		Localization.Get("popUp_planting_dedicatePreset3"),
		Localization.Get("popUp_planting_dedicatePreset4"),
		Localization.Get("popUp_planting_dedicatePreset5"),
		Localization.Get("popUp_planting_dedicatePreset6"),
		Localization.Get("popUp_planting_dedicatePreset7")
	};
	
	private PlayerDataController pManager;
	private UIPanel panel;	// this page's panel


	void Awake() {
		
		// Records the textures' sizes in Awake, ahead of any Start or Show.
		mainWidth = photoTexture.width;	
		mainHeight = photoTexture.height;
		
		secondWidth = secondPhotoTexture.width;
		secondHeight = secondPhotoTexture.height;
		
	}
	
	void Start() {
		// Looked up by object name; every public method dereferences pManager, so none may run
		// before Start.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		
		panel = GetComponent<UIPanel>();
		// The popup starts invisible; showing and hiding change only alpha.
		panel.alpha = 0f;
	}
	
	// Shows this popup
	public void Show() {
		editedPhoto = false;
		
		pManager.PlayAudio(pManager.sfx_menuDrop);
		
		panel.alpha = 1f;
		
		if(pManager.rController != null) {
			// Only when the stored step equals 8 are the share buttons' scale tweens started and
			// the instructions marked finished.
			if(CryptoPlayerPrefs.GetInt("FirstTimeStep") == 8) { // Unlearning of edit tree
				
				foreach(GameObject btn in pManager.rController.new_btnShare) {
					btn.GetComponent<TweenScale>().enabled = true;
				}
				pManager.rController.AllInstructionsFinished();
			}
		
			// A trigger of 1 makes back save the tree through PlantingPopup1 instead of just
			// closing.
			if(pManager.sharePhotoTrigger == 1) {	// if the page is from planting
				PlayerDataController.AndroidBackMethod = delegate{ GameObject.Find("PlantingPopup1").GetComponent<PlantingPopupController>().SaveTree(); };
			}
			else {
				PlayerDataController.AndroidBackMethod = delegate{ Hide(); };	
			}
		}
		
		if(pManager.gController != null) {
			pManager.gController.treeMenuCam.gameObject.SetActive(false);
		}
		
		// Runs last, so its delegate is what back does after Show; with no rController, that
		// delegate is Hide.
		HideSecondPhotoMenu();
	}
	
	// Hides this popup
	public void Hide() {
		ChallengeController chalController = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();			
        StartCoroutine( chalController.CheckCameraChallenge() ); 
            
		editedPhoto = false;
		
		HideSecondPhotoMenu();
		pManager.PlayAudio(pManager.sfx_button_close);
		
		panel.alpha = 0f;
		
		// Cleared first; the branches below may replace it, and with a non-null gController the
		// grove-menu close wins over the rController branch.
		PlayerDataController.AndroidBackMethod = null;
		
		if(pManager.rController != null) {
			if(pManager.sharePhotoTrigger == 1) {	// Was from planting a tree? Don't do anything here
			}
			else {
				foreach(GameObject btn in pManager.rController.new_btnShare) {
					// Restores full scale, since a disabled tween would otherwise leave the button
					// at whatever scale it had reached.
					btn.transform.localScale = Vector3.one;
					btn.GetComponent<TweenScale>().enabled = false;
				}	
				
				if( pManager.rController.GetCurrentMenu() != null ) {
					PlayerDataController.AndroidBackMethod = delegate{ pManager.rController.unLoadMenuScreen(); };	
				} else {
					PlayerDataController.AndroidBackMethod = null;
				}
			}
		}
		
		if(pManager.gController != null) {
			Debug.Log("turning treemenucam on");
			pManager.gController.treeMenuCam.gameObject.SetActive(true);
			PlayerDataController.AndroidBackMethod = delegate{ pManager.gController.CloseGroveTreeMenu(); };
		}
			
		StartCoroutine( pManager.HideAndShowNextInQueue() );
	}
	
	// Go to SharenTreeScreen
	public void ScreenToShare() {
		
		ChallengeController chalController = GameObject.Find("Achievements Menu").GetComponent<ChallengeController>();			
        StartCoroutine( chalController.CheckCameraChallenge() ); 
	
        if(pManager.rController != null) {
			foreach(GameObject btn in pManager.rController.new_btnShare) {
				btn.transform.localScale = Vector3.one;
				btn.GetComponent<TweenScale>().enabled = false;
			}	
		}
		
		pManager.m_socController.Share_TreeScreen();
		
		// The analytics event name follows the same trigger: 1 sends the planted event, anything
		// else the camera event.
		if( pManager.sharePhotoTrigger == 1) {
			SwrveComponent.Instance.SDK.NamedEvent("share.treeplanted", null);
		} else {
			SwrveComponent.Instance.SDK.NamedEvent("share.camera", null);
		}
	}
	
	public void ScreenToCameraRoll() {
		
		if(pManager.rController != null) {
			foreach(GameObject btn in pManager.rController.new_btnShare) {
				btn.transform.localScale = Vector3.one;
				btn.GetComponent<TweenScale>().enabled = false;
			}
		}
		
		pManager.PostCameraRoll_TreeScreen();
	}
	
	public void ShowSecondPhotoMenu() {
		secondPhotoMenu.SetActive(true);
		
		// While the submenu is open, back closes only the submenu.
		PlayerDataController.AndroidBackMethod = delegate{ HideSecondPhotoMenu(); };
	}
	
	public void HideSecondPhotoMenu() {
		secondPhotoMenu.SetActive(false);
		
		if(pManager.rController != null) {
			if(pManager.sharePhotoTrigger == 1) {
				PlayerDataController.AndroidBackMethod = delegate{ GameObject.Find("PlantingPopup1").GetComponent<PlantingPopupController>().SaveTree(); };	
			}
			else {
				PlayerDataController.AndroidBackMethod = delegate{ Hide(); };
			}
		}
		else {
			PlayerDataController.AndroidBackMethod = delegate{ Hide(); };
		}
	}
	
	public void RandomizeCustomText() {
		// Picks one of the seven localized presets for the caption.
		customCaption.text = Utilities.RandomElement(presetMessages);
	}
	
	public void SaveEditedPhoto() {
		// The flag is set before capture starts; HideSecondPhotoMenu then restores the popup's own
		// back behaviour.
		editedPhoto = true;
		HideSecondPhotoMenu();
		
		// rController is checked first, so if both controllers exist only the non-grove capture
		// runs.
		if(pManager.rController != null) {
			pManager.rController.photoProps.GetComponent<SharePhotoPropsController>().customTitle.text = customCaption.text;
			StartCoroutine( pManager.CaptureImage() );
		}
		else if(pManager.gController != null) {
			pManager.gController.photoProps.GetComponent<SharePhotoPropsController>().customTitle.text = customCaption.text;
			StartCoroutine( pManager.CaptureImageInGrove() );
		}
	}
}
