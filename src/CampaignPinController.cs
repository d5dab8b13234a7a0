/*
 * Toggles the size tween on labelBG, shrinking it in reverse at start, and tracks its shown state
 * in isShowing so each ToggleLabel call flips it.
 */
using UnityEngine;

public class CampaignPinController : MonoBehaviour
{
	public GameObject labelBG;
	public UILabel label;

	private bool isShowing;

	void Start()
	{
		isShowing = false;
		labelBG.GetComponent<TweenScale> ().PlayReverse ();
	}
	public void ToggleLabel() 
	{
		if (!isShowing) 
		{
			labelBG.GetComponent<TweenScale> ().PlayForward ();
			isShowing = true;
		} 
		else 
		{
			labelBG.GetComponent<TweenScale> ().PlayReverse ();
			isShowing = false;
		}
	}
}
