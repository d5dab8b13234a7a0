/*
 * Popup that fades itself and a shadow sprite in and out with TweenAlpha. While it is shown, it is
 * registered as the Android back handler. Hiding it clears that handler and lets
 * PlayerDataController show the next queued item.
 */
using UnityEngine;

public class TreePlantedMsgPopupController : MonoBehaviour {

    public UISprite shadow;
    private PlayerDataController pManager;

	// Use this for initialization
	void Start () {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
    }

    public void Hide()
    {
        pManager.PlayAudio(pManager.sfx_button_close);
        shadow.GetComponent<TweenAlpha>().PlayReverse();
        GetComponent<TweenAlpha>().PlayReverse();
        StartCoroutine(pManager.HideAndShowNextInQueue());
        PlayerDataController.AndroidBackMethod = null;
    }

    /// <summary>
    /// Only a fully transparent panel, with alpha exactly 0, schedules ReallyShow. Repeated calls
    /// made before it appears each schedule another Invoke.
    /// </summary>
    public void Show(float timer)
    {
        if (GetComponent<UIPanel>().alpha == 0)
        {
            Invoke("ReallyShow", timer);
        }
    }

    public void Show()
    {
        if (GetComponent<UIPanel>().alpha == 0)
        {
            Invoke("ReallyShow", 0.25f);
        }
    }

    public void ReallyShow()
    {


        shadow.GetComponent<TweenAlpha>().PlayForward();
        GameObject.Find("UI Root").GetComponent<RoomController>().unLoadMenuScreen();
        GetComponent<TweenAlpha>().PlayForward();
        // Lets the Android back action close this popup, and Hide clears the handler again.
        PlayerDataController.AndroidBackMethod = delegate()
        {
            this.Hide();
        };

    }
}
