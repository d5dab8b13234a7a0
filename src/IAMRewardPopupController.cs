/*
 * Fades a reward popup in and out. It also sets PlayerDataController.AndroidBackMethod so the back
 * button closes the popup while it is open.
 */
using UnityEngine;

public class IAMRewardPopupController : MonoBehaviour {
	public UILabel title;
	public UISprite image;
	public UILabel shortdesc;
	public UILabel mainDesc;

	
	PlayerDataController pManager;
	
	// Use this for initialization
	void Start () {
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
	}
	
	public void Hide() {
		pManager.PlayAudio(pManager.sfx_button_close);
		this.GetComponent<TweenAlpha>().PlayReverse();
		
		// After hiding, the back button unloads the open menu if there is one. Otherwise it is
		// cleared.
		if(pManager.rController != null && pManager.rController.GetCurrentMenu() != null) {
			PlayerDataController.AndroidBackMethod = delegate() {
				pManager.rController.unLoadMenuScreen();
			};
		} else {
			PlayerDataController.AndroidBackMethod = null;
		}
		
		// Lets PlayerDataController show the next queued popup.
		StartCoroutine(pManager.HideAndShowNextInQueue());
	}
	
	public void Show(string newAtlasName, string newSpriteName, ColorChoice newColorName, string newDesc) {
		this.GetComponent<TweenAlpha>().PlayForward();
		
		PlayerDataController.AndroidBackMethod = delegate() {
			Hide();
		};	
		
		image.atlas = Resources.Load<UIAtlas>("Atlas/"+newAtlasName);
		image.spriteName = newSpriteName;
		// The enum's integer value indexes into ColorList.getColor.
		image.color = ColorList.getColor[(int)newColorName];
		// Sizes the image like the sproutling button does: native size first, then width 172 with
		// the height kept in proportion.
		image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		image.MakePixelPerfect();
		image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		image.width = 172;
		
		
		shortdesc.text = newDesc;
	}
}
