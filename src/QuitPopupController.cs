using System;
using UnityEngine;
using ZKWCryptoPlayerPrefs; // Use this instead of PlayerPrefs to encrypt saved data

/// <summary>
/// Quit popup controller. Shows the quit confirmation and saves before quitting.
/// </summary>
public class QuitPopupController : MonoBehaviour {

	
	private PlayerDataController pManager;
	private UIPanel panel;

    // Use this for initialization
    void Start () {
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        panel = GetComponent<UIPanel>();
        panel.alpha = 0;
    }

   
	public void Show()
	{
        panel.alpha = 1;
        // While the popup is visible, the Android back button closes it instead of leaving the
        // game.
        PlayerDataController.AndroidBackMethod = delegate ()
        {
            this.Hide();
        };
    }


	public void Hide()
	{
		pManager.PlayAudio(pManager.sfx_button_close);
        // The panel is hidden through its alpha, so the object stays active.
        panel.alpha = 0;

        if(pManager.rController != null && pManager.rController.GetCurrentMenu() != null)
        {
            PlayerDataController.AndroidBackMethod = delegate ()
            {
                pManager.rController.unLoadMenuScreen();
            };
        }
        else
        {
            PlayerDataController.AndroidBackMethod = null;
        }
    }
    public void QuitGame()
    {
        // Saves tree data and records the exit time before quitting, since Application.Quit ends
        // the app.
        pManager.SaveTreeData();
        CryptoPlayerPrefs.SetString("TimeOnExit", DateTime.Now.ToString());
        Application.Quit();
    }

}
