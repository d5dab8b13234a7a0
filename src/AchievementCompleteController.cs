/*
 * Fills the UI widgets of one achievement-complete panel: the icon, the description, the progress
 * bar and its label, the step counter and the reward text. One SetData overload takes a finished
 * fraction and label. The other derives both from whole counts. The reward text always comes from
 * the value field, so value must be assigned before either SetData call.
 */
using UnityEngine;

public class AchievementCompleteController : MonoBehaviour {
	
	public UISprite icon;
	public UILabel description;
	public UILabel rewardLabel;
	public UIProgressBar progressBar;
	public UILabel progressLabel;
	public UILabel steps;
	public string value;
	public string achievement;
	public string type;
	private int stepsComplete;
	private int stepsTotal;
	
	public void SetData(UIAtlas myAtlas, string spriteName, float ar, string descrip, float progress, string progressText){
		icon.atlas = myAtlas;
		icon.spriteName = spriteName;
		icon.aspectRatio = ar;
		description.text = descrip;
		progressBar.value = progress;
		progressLabel.text = progressText;
		// The reward comes from the value field and not from a parameter, and ToString on a null
		// value throws.
		rewardLabel.text = value.ToString();
	}
	
	public void SetData(UIAtlas myAtlas, string spriteName, float ar, string descrip, int progress, int progressTotal){
		icon.atlas = myAtlas;
		icon.spriteName = spriteName;
		icon.aspectRatio = ar;
		description.text = descrip;
		// The casts force float division, so 3 of 4 gives a bar of 0.75 and the label "3/4". A
		// total of 0 does not throw; it yields Infinity or NaN.
		progressBar.value = ((float)progress)/((float)progressTotal);
		progressLabel.text = progress.ToString() + "/" + progressTotal.ToString();
		rewardLabel.text = value.ToString();
	}
	
	/// <summary>
	/// The counts are kept in fields, and the label breaks the line after "Step:", so 2 of 5 shows
	/// as "Step:" above "2/5".
	/// </summary>
	public void SetSteps(int complete, int total){
		stepsComplete = complete;
		stepsTotal = total;
		steps.text = "Step:\n" + stepsComplete.ToString() + "/" + stepsTotal.ToString();
	}
}
