/*
 * Per-row component on each instantiated forest list entry. It holds the row's UI references and a
 * copy of its ForestItem's fields. ForestListController fills it when building the list and reads
 * it back to fill the info panel.
 */
using UnityEngine;

public class ForestItemObj : MonoBehaviour {
	public UILabel forestNameObj;
	public UILabel forestLocationObj;
	public UISlider forestMeterObj;
	public UILabel forestGoalObj;
	public UISprite forestBanner;
	public GameObject completedObj;
	public GameObject featuredObj;
	public GameObject commEventObj;

	/// <summary>
	/// The fields below copy the source ForestItem. The intro URL may be rewritten with a language
	/// code.
	/// </summary>
	public int forestID;
	public string forestName;
	public string location;
	public int goal;
	public int progress;
	public int sponsorID;
	public bool complete;
	public bool hidden;
	public bool featured;
	public bool communityEvent;
	public string description;
	public string sponsorIntroURL;
	public string sponsorOutroURL;

}
