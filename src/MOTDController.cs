/*
 * Tracks a once-per-calendar-day reward through the saved keys DateOfLastMOTDView and
 * DailyCollected. Start shows the reward indicator when the reward is still uncollected, clearing
 * the flag after a date change. ShowMOTD runs only when the HUD reports internet access. It
 * applies the same reset, grants 250 coins once, stamps today's date and opens the MOTD page.
 */
using UnityEngine;
using System.Xml.Serialization;
using System;

public class MOTDController : MonoBehaviour {

	public GameObject rewardIndicator;
    public GameObject rewardVisuals;
    // Use this for initialization
    void Start () {
        //first time run
        if (!CryptoPlayerPrefs.HasKey("DateOfLastMOTDView")) {
			// On first run, today's date is saved and the reward marked uncollected.
			CryptoPlayerPrefs.SetString("DateOfLastMOTDView", (DateTime.Today).ToString());
            CryptoPlayerPrefs.SetInt("DailyCollected", 0);
            Debug.Log("First run of MOTD: reward available");
			rewardIndicator.SetActive (true);
		} else {
			// The date is stored with DateTime.ToString and read back with DateTime.Parse, both in
			// the current culture. Because DateTime.Today has no time part, any change of calendar
			// date gives TotalDays of 1 or more.
			TimeSpan differenceInDays = DateTime.Today - DateTime.Parse(CryptoPlayerPrefs.GetString("DateOfLastMOTDView"));
			if (differenceInDays.TotalDays >= 1) {
                CryptoPlayerPrefs.SetInt("DailyCollected", 0);
            } 
            if (CryptoPlayerPrefs.GetInt("DailyCollected") == 0) {
                rewardIndicator.SetActive(true);
            }
            else {
                rewardIndicator.SetActive(false);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
        
	}

    public void ShowMOTD()
    {
        // Without a connection the whole method does nothing, so no reward is granted and the date
        // isn't stamped.
        if (GameObject.Find("HUD").GetComponent<HudController>().isInternetConnected)
        {
            // Points the shared back-button handler at closing this MOTD.
            PlayerDataController.AndroidBackMethod = () => GetComponent<MOTD>().CloseMOTD();

            TimeSpan differenceInDays = DateTime.Today - DateTime.Parse(CryptoPlayerPrefs.GetString("DateOfLastMOTDView"));
            Debug.Log("Time past: " + differenceInDays.TotalDays);
            GameObject newPressCircle = NGUITools.AddChild(gameObject, RoomController.FX_ButtonPress_Circle);

            // Moves the press effect up to the grandparent of this object.
            newPressCircle.transform.SetParent(transform.parent.parent);
            if (differenceInDays.TotalDays >= 1)
            {
                // A last view yesterday gives TotalDays 1, which makes the reward collectable
                // again.
                CryptoPlayerPrefs.SetInt("DailyCollected", 0);
            }
            //daily reward is uncollected
            if (CryptoPlayerPrefs.GetInt("DailyCollected") == 0)
            {
                Debug.Log("Give Daily Reward for MOTD");
                // Marked collected before the coins are added, so a second call on the same day
                // takes the else branch.
                CryptoPlayerPrefs.SetInt("DailyCollected", 1);
                rewardIndicator.SetActive(false);
                rewardVisuals.SetActive(true);
                GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>().AddCoins(250);
            }
            else
            {
                rewardVisuals.SetActive(false);
            }
            
            if (Application.loadedLevelName == "MyGrove")
            {
                SwrveComponent.Instance.SDK.NamedEvent("grove.treenews", null);
            }


            // Stamped on every successful view, so the next day check counts from this view.
            CryptoPlayerPrefs.SetString("DateOfLastMOTDView", (DateTime.Today).ToString());
            GetComponent<MOTD>().ShowPage(this.gameObject);
		}
	}
}
