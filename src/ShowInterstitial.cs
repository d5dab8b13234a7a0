/*
 * Holds a handler that ignores the ad type it receives and only writes a notice to the log.
 */
using UnityEngine;

public class ShowInterstitial : MonoBehaviour
{
	public void OnShowInterstitial (string adtype) {
		Debug.Log("Please remove this method from wherever it's called in inspector or code, as per your knowledge. It is replaced with Swrve-messages.");		
	}
}
