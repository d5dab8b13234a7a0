/*
 * Switches a day marker's check mark and its background on or off together.
 */
using UnityEngine;

public class DailyItemController : MonoBehaviour 
{
	public GameObject checkMark;
	public GameObject checkbg;
	
	public void Check()
	{
		checkMark.SetActive(true);
		checkbg.SetActive(true);
	}
	
	public void UnCheck()
	{
		checkMark.SetActive(false);
		checkbg.SetActive(false);
	}
}
