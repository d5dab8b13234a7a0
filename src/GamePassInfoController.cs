/*
 * Shows the player's remaining mini-game tickets, read from CryptoPlayerPrefs "MiniGameTickets".
 * OnEnable and UpdateGamePassTickets load the count. Update hides the pass when the count is zero
 * or below and rewrites the label every frame.
 */
using UnityEngine;

public class GamePassInfoController : MonoBehaviour 
{
    public GameObject gamePass;
	public UILabel gamePassTimer;
	/// <summary>
	/// Cached ticket count. Update never reads prefs itself, so the label changes only after
	/// OnEnable, UpdateGamePassTickets or a direct set.
	/// </summary>
	public int tickets;

    PlayerDataController pManager;
	// Use this for initialization
	void Start () 
    {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        UpdateGamePassTickets();

        if (tickets <= 0)
        {
            gamePass.SetActive(false);
        }
        else
        {
            gamePass.SetActive(true);
        }
	}
    public void OnEnable() {
        tickets = CryptoPlayerPrefs.GetInt("MiniGameTickets");
    }
    public void UpdateGamePassTickets()
    {
        tickets = CryptoPlayerPrefs.GetInt("MiniGameTickets");
    }
	// Update is called once per frame
	void Update ()
    {
        if (tickets <= 0)
        {
            gamePass.SetActive(false);
        }
        else
        {
            gamePass.SetActive(true);
        }
        string suffix;
        // Singular wording only for exactly 1; 0, negative and plural counts use the plural key.
        // With 3 tickets the label reads "3 " plus the plural text, a space and the "remaining"
        // text.
        if (tickets == 1)
        {
            suffix = " " + Localization.Get("miniGame_ticket");
        }
        else
        {
            suffix = " " + Localization.Get("miniGame_tickets");
        }
		// The label is still written while the pass is hidden.
		gamePassTimer.text =  tickets + suffix + " " + Localization.Get("miniGame_remaining");

	}
}
