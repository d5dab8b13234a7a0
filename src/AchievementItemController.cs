/*
 * Fills one row of an achievement list with an icon, a description and an action button whose
 * state and text are given by the caller. A row whose button text matches the localized
 * "buttonComplete" string is locked into a completed look. One overload also sets the icon, and
 * the other changes only the description and the button.
 */
using UnityEngine;

public class AchievementItemController : MonoBehaviour {
	
	public UISprite icon;
	public UILabel description;
	public UIButton button;
	public UILabel buttonText;
	public string value;
	public string achievement;
	public string type;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetData(UIAtlas myAtlas, string spriteName, float ar, string descrip, bool buttonOn, string buttontxt){
		icon.atlas = myAtlas;
		icon.spriteName = spriteName;
		icon.aspectRatio = ar;
		description.text = descrip;
		buttonText.text = buttontxt;
		// An enabled button gets opaque white text, and a disabled one gets white text at 25%
		// alpha.
		if(buttonOn){
			button.isEnabled = true;
			buttonText.color = new Color(1,1,1,1);
		}else{
			button.isEnabled = false;
			buttonText.color = new Color(1,1,1,.25f);
		}
		// The match is an exact string comparison against the current localization. It overrides
		// the buttonOn branch: the button is disabled, but all of its colours are white, so it
		// shows at full white instead of faded. UpdateColor(true) applies the colour right away
		// rather than tweening to it.
		if(buttontxt == Localization.Get("buttonComplete")){
			button.isEnabled = false;
			button.defaultColor = Color.white;
			button.disabledColor = Color.white;
			buttonText.color = Color.white;
			button.UpdateColor(true);
		}
	}
	
	/// <summary>
	/// Leaves the icon as it was, for rows whose icon is already set.
	/// </summary>
	public void SetData(string descrip, bool buttonOn, string buttontxt){
		description.text = descrip;
		buttonText.text = buttontxt;
		if(buttonOn){
			button.isEnabled = true;
			buttonText.color = new Color(1,1,1,1);
		}else{
			button.isEnabled = false;
			buttonText.color = new Color(1,1,1,.25f);
		}
		if(buttontxt == Localization.Get("buttonComplete")){
			button.isEnabled = false;
			button.defaultColor = Color.white;
			button.disabledColor = Color.white;
			buttonText.color = Color.white;
			button.UpdateColor(true);
		}
	}
}
