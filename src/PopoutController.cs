/*
 * Shows a challenge-complete banner that slides in from the left, pays a coin reward and slides
 * back out. Start takes the resting position as the tween's end and parks the widget 1100 units to
 * its left. Set fills the labels, marks the reward pending, plays the tween forward and schedules
 * GiveReward five seconds later. GiveReward pays at most once per Set and plays the tween in
 * reverse.
 */
using UnityEngine;

public class PopoutController : MonoBehaviour {

	public UISprite icon;
	public UILabel description;
	public UILabel reward;
	public int rewardValue;
	private bool rewarded = true;

	PlayerDataController pManager;

	void Start () {
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController> ();
		GetComponent<TweenPosition> ().to = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		GetComponent<TweenPosition> ().from = new Vector3 (transform.localPosition.x-1100, transform.localPosition.y, transform.localPosition.z);
		// The anchor is cleared before the move so the shifted position is not pulled back to the
		// anchored spot.
		transform.GetComponent<UIWidget> ().SetAnchor((Transform)null);
		transform.localPosition = new Vector3 (transform.localPosition.x-1100, transform.localPosition.y, transform.localPosition.z);
		GetComponent<UISprite> ().alpha = 1;
	}

	void Update () {

	}

	public void GiveReward(){
		if(!rewarded)
		{
			pManager.AddCoins(rewardValue);
			pManager.PlayAudio(pManager.sfx_purchase);
			// Experience is 40% of the coins, rounded: a reward of 13 gives RoundToInt(5.2) = 5.
			pManager.AddExp(Mathf.RoundToInt(rewardValue*0.4f));
			NGUITools.AddChild (GameObject.Find ("GoldCount"), RoomController.FX_UICollectCoins);
			GetComponent<TweenPosition>().PlayReverse();
			pManager.PlayAudio(pManager.sfx_swish);
			rewarded = true;
		}
	}

	public void Set(UIAtlas atlas, string spriteName, float ar, string str, int rewardVal){
		
		// A reward still pending from the previous Set is paid at once, without the slide-out,
		// before the banner is reused.
		if(!rewarded)
		{
			pManager.AddCoins(rewardValue);
			pManager.PlayAudio(pManager.sfx_purchase);
			pManager.AddExp(Mathf.RoundToInt(rewardValue*0.4f));
			NGUITools.AddChild (GameObject.Find ("GoldCount"), RoomController.FX_UICollectCoins);
			pManager.PlayAudio(pManager.sfx_swish);
			rewarded = true;
		}
		
		icon.atlas = atlas;
		icon.spriteName = spriteName;
		icon.aspectRatio = ar;
		description.text = "CHALLENGE COMPLETE:\n" + str;
		rewardValue = rewardVal;
		reward.text = Localization.Get ("buttonReward") + "\n:C " + rewardValue.ToString ();

		rewarded = false;
		Invoke ("GiveReward", 5.0f);
		pManager.PlayAudio(pManager.sfx_swish);
		GetComponent<TweenPosition>().PlayForward();
	}
}
