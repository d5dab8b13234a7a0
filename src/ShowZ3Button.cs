/*
 * On start, finds the PlayerDataManager object and keeps its own game object active only when that
 * controller's PlatformOn flag is set.
 */
using UnityEngine;

public class ShowZ3Button : MonoBehaviour {

	private PlayerDataController pManager;

	void Start () {
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController>();
		if (!pManager.PlatformOn) {
			this.gameObject.SetActive(false);
		} else {
			this.gameObject.SetActive(true);
		}
	}
}
