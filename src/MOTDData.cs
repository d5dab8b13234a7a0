using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;

/// <summary>
/// Holds the ticker messages and decides, by hours since the last view, whether one should be
/// shown.
/// </summary>
public class MOTDData : MonoBehaviour {
	private List<string> m_MOTDData;
	private int m_currentEntry;

	///for timer
	private float m_timeBeforeShow = 24;
	public bool bShowMOTD { get; private set; }
	public float TimeBeforeMOTD {
		get {
			return m_timeBeforeShow;
		}
		set {
			m_timeBeforeShow = value;
		}
	}


	// Use this for initialization
	void Start () {

        bShowMOTD = true;

        // The list is reused rather than reallocated, but it is always emptied here and in Init.
        if (null == m_MOTDData)
        {
            m_MOTDData = new List<string>();   //don't want to reallocate on scene transitions
        }
        
        m_MOTDData.Clear();
		m_currentEntry = 0;
	}
	public void Init() {
		m_MOTDData.Clear();
		m_currentEntry = 0;
	}
	public void UpdateMOTDDelay()
    {
		Debug.Log ("update MOTD Delay");
		Debug.Log ("time before show: " + m_timeBeforeShow);
		
		//check the saved prefs key for the time of the last update
		if (CryptoPlayerPrefs.HasKey("TimeOfLastMOTD"))
		{
            System.TimeSpan fromLastShown = DateTime.Now.Subtract(DateTime.Parse(CryptoPlayerPrefs.GetString("TimeOfLastMOTD")));
            //check whether enough hours have passed
            if (fromLastShown.TotalHours < m_timeBeforeShow) {
                Debug.Log ("total hours < timebeforeshow");
				bShowMOTD = false;
				return;
				//too early //not enough time has passed to show it again
			}
		}
		bShowMOTD = true;

	}
	public void AddMOTD(string entry) {
		m_MOTDData.Add (entry);
	}
	public string GetMOTD() {

		

		//if timer for motd expires
		if (bShowMOTD) {
			//once the end of the list has been reached, disable motd
			
			//check to see if the motd has something to show
			if (m_MOTDData.Count > 0) {
				Debug.Log ("ticker data count = " + m_MOTDData.Count);
				//if there is more to see
				if (m_currentEntry < m_MOTDData.Count) {
                    Debug.Log("current entry = " + m_currentEntry);
                    //save the date that we viewed this
                    CryptoPlayerPrefs.SetString("TimeOfLastMOTD", System.DateTime.Now.ToString());
                    UpdateMOTDDelay();


                    //return the string at this index
                    return m_MOTDData[m_currentEntry] ;
				}
				else {
                    //set the motd to not show again the next time
					bShowMOTD = false;
					//return an empty string
					return string.Empty;
				}

			}
			else
					return string.Empty;
			
		} else {
			//return empty string
			return string.Empty;

		}
	}
}
