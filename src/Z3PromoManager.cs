/*
 * Picks a promotion from a weighted inventory and shows it by turning on a border object and a
 * collision blocker. AddInventory fills the list that Awake creates. ShowPromo then finds the
 * player data controller and starts a coroutine that requests a ping page and picks a promo only
 * if that request succeeds. When the picked promo has a nonzero duration, a timer later hides both
 * objects and asks the player data controller to show the next queued popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Z3PromoManager:MonoBehaviour {
    public GameObject m_border;
    public GameObject m_collisionBlocker;
    GameObject m_onCloseListener;
    PlayerDataController m_pManager;

    string m_currentURL;
    string m_currentTargetURL;
    float m_currentDuration;
    /// <summary>
    /// Filled by AddInventory and created in Awake, so calling AddInventory or ClearInventory
    /// before Awake would hit a null list.
    /// </summary>
    List<Promo> m_inventory;

    public void Awake() {
        m_inventory= new List<Promo>();
        m_inventory.Clear();
    }

    public void ClearInventory() {
        m_inventory.Clear();
    }

    public void AddInventory(string url, int weight, float  duration, string targetURL) {
        Promo promo = new Promo();
        promo.url = url;  
        promo.weight = weight;
        promo.duration = duration;
        promo.targetURL = targetURL;
        m_inventory.Add(promo);
    }

    public void DebugDumpInventory() {
        foreach (Promo p in m_inventory) {
            Debug.Log("promo url = "+p.url);
            Debug.Log("promo weight = "+p.weight);
            Debug.Log("promo duration = "+p.duration);
            Debug.Log("promo target = "+p.targetURL);

        }
    }

    /// <summary>
    /// Weights 3 and 1 give a total of 4, and Random.Range returns 0 to 3: values 0 to 2 pick the
    /// first promo and 3 picks the second. An empty inventory, or one where every weight is zero,
    /// matches nothing and returns "error".
    /// </summary>
    string GetPromo() {
        int totalWeight=0;
        for(int i=0; i<m_inventory.Count; i++) {
            totalWeight=totalWeight+m_inventory[i].weight;
        }
        
        int selectedRnd=Random.Range(0, totalWeight);

        int runningWeight=0;
        for(int i=0; i<m_inventory.Count; i++) {
            runningWeight=runningWeight+m_inventory[i].weight;
            if(selectedRnd<runningWeight) {
                m_currentURL=m_inventory[i].url;
                m_currentTargetURL=m_inventory[i].targetURL;
                m_currentDuration=m_inventory[i].duration;
                return m_inventory[i].url;
            }
        }
        return "error";
    }

	public IEnumerator  CheckInternetAndShowAd () {
        WWW pingwww;
        Debug.Log ("CheckForInternet");
        
        pingwww=new WWW("http://ping.example/tp/pingResponse.html?t="+Random.Range(0,99999));
        yield return pingwww;
        
        // If the ping fails, nothing is shown and no next popup is requested.
        if (pingwww.error == null) {
            string url= GetPromo();
            if(url!="error") {
                m_collisionBlocker.SetActive(true);
                m_border.SetActive(true);
            if (m_currentDuration != 0.0f) {
                StartCoroutine(CloseAfterSeconds(m_currentDuration));
            } 
        } else {
            StartCoroutine(m_pManager.HideAndShowNextInQueue());
                m_collisionBlocker.SetActive(false);
                m_border.SetActive(false);
        }

        }        
	}

	public void ShowPromo(GameObject listener) {
        m_onCloseListener=listener;
        m_pManager=GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        m_currentDuration=0.0f;
		StartCoroutine (CheckInternetAndShowAd ());
	}

	IEnumerator CloseAfterSeconds(float t) {
		yield return new WaitForSeconds(t);
		StartCoroutine(m_pManager.HideAndShowNextInQueue());
		m_collisionBlocker.SetActive(false);
		m_border.SetActive(false);
    }
}
