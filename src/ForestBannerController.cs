/*
 * Fills a banner's name, location and progress slider from the player manager's forest list entry
 * whose ID matches. It also stores that forest's outro URL and shows the completion text for
 * finished forests.
 */
using UnityEngine;

public class ForestBannerController : MonoBehaviour {
    public UILabel name;
    public UILabel location;
    public UISlider progress;
    public GameObject completeTxt;
    public string forestOutro;
    PlayerDataController pManager;

    // Use this for initialization
    void Start() {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
    }

    /// <summary>
    /// Fetches the manager again, so this works even if it is called before Start. Only the first
    /// matching forest is used; if no ID matches, nothing changes. progress/goal is float division,
    /// so a goal of 0 gives a non-finite value, not an exception.
    /// </summary>
    public void UpdateWithForestInfo(int forestID) {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        foreach (ForestItem i in pManager.forests) {
            if (i.forestID == forestID) {
                name.text = i.forestName;
                location.text = i.location;
                progress.value = (float)i.progress / (float)i.goal;
                forestOutro = i.sponsorOutroURL;
                // completeTxt is only switched on here; this method never turns it off.
                if(i.complete == true) {
                    completeTxt.SetActive(true);
                }
                break;
            }
        }
    }
}
