/*
 * Shows or skips the message-of-the-day panel, and on closing hides it and moves the player data
 * controller's popup queue on. ShowPage saves the time it ran and shows the panel only when a
 * message file is set; with none, it advances the queue at once.
 */
using UnityEngine;
using System;

public class MOTD : MonoBehaviour
{
    public GameObject m_motdBorder;
    public GameObject rewardVisual;
    public GameObject m_collisionBlocker;

    private GameObject m_onCloseListener;
    private PlayerDataController m_pManager;

    void Start()
    {
        m_pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
    }

    public void ShowPage(GameObject listener)
    {
        // Records the date and time of day.
        CryptoPlayerPrefs.SetString("TimeOfLastMOTD",DateTime.Now.ToString());
        // Looked up again so that ShowPage also works before Start has run.
        m_pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        m_onCloseListener = listener;

        Debug.Log("show page: " + m_pManager.motdFile);
 
        // An empty motdFile means there is no message, so the panel is hidden and the queue moves
        // on.
        if(m_pManager.motdFile != string.Empty)
        {
            Debug.Log("really show page");
            m_collisionBlocker.SetActive(true);
            m_motdBorder.SetActive(true);

            Debug.Log("load url");
        }
        else
        {
            StartCoroutine(m_pManager.HideAndShowNextInQueue());
            m_collisionBlocker.SetActive(false);
            m_motdBorder.SetActive(false);
        }
    }

    public void OnMOTDClose()
    {
        StartCoroutine(m_pManager.HideAndShowNextInQueue());
        m_collisionBlocker.SetActive(false);
        m_motdBorder.SetActive(false);
        rewardVisual.SetActive(false);
    }

    /// <summary>
    /// Same as OnMOTDClose, but it also clears the Android back action.
    /// </summary>
    public void CloseMOTD()
    {
        PlayerDataController.AndroidBackMethod = null;
        StartCoroutine(m_pManager.HideAndShowNextInQueue());
        m_collisionBlocker.SetActive(false);
        m_motdBorder.SetActive(false);
        rewardVisual.SetActive(false);
    }
}
