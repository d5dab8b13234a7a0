/*
 * On each enable, hides the lock cover when the minigame's stored level requirement is 0 or the
 * player's forest already holds that many trees. Otherwise it shows the requirement on the label.
 * It also hides the new tag once a played key exists. Both keys are built from this GameObject's
 * name.
 */
using UnityEngine;

public class MiniGameLockController : MonoBehaviour {

    public GameObject LockCover;
    public GameObject newTag;
    public UILabel LockLabel;
    PlayerDataController pManager;

	// Use this for initialization
	void Start () {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
	}

    void OnEnable() {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        // The key is this object's name plus "LevelLock"; for a requirement of 5 with 3 trees the
        // label becomes ":L5".
        int lockValue = CryptoPlayerPrefs.GetInt(transform.name + "LevelLock");

        // The cover is only ever hidden here, so it must start active in the scene for a lock to
        // show.
        if (lockValue == 0 || GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>().numTreesInMyForest >= lockValue)
        {
            LockCover.SetActive(false);
        }
        else
        {
            LockLabel.text = ":L" + lockValue;
        }

        // The played key is "Minigame" followed by the object name and "Played"; only its
        // existence is checked.
        if (CryptoPlayerPrefs.HasKey("Minigame" + transform.name.ToString() + "Played"))
        {
            newTag.SetActive(false);
        }

    }

    public void UnlockMiniGame() { 
        // Passes this object's name to the PopupController on the object named Popup.
        GameObject.Find("Popup").GetComponent<PopupController>().MiniGameLocked(name);
    }
}
