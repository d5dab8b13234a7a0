using UnityEngine;

public class PushPayloadPopupController : MonoBehaviour {
    public UISprite image;
    public UILabel shortdesc;
    private PlayerDataController pManager;

    // Use this for initialization
    void Start () {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();

    }

    public void Hide()
    {
        pManager.PlayAudio(pManager.sfx_button_close);

        GetComponent<TweenAlpha>().PlayReverse();

        if (pManager.rController != null && pManager.rController.GetCurrentMenu() != null)
        {
            // Once the popup is closed, the Android back button closes the open menu, or does
            // nothing when no menu is open.
            PlayerDataController.AndroidBackMethod = delegate ()
            {
                pManager.rController.unLoadMenuScreen();
            };
        }
        else
        {
            PlayerDataController.AndroidBackMethod = null;
        }

        // Shows the next popup waiting in the queue.
        StartCoroutine(pManager.HideAndShowNextInQueue());
    }

    public void Show(string newAtlasName, string newSpriteName, ColorChoice newColorName, string newDesc)
    {
        GetComponent<TweenAlpha>().PlayForward();

        PlayerDataController.AndroidBackMethod = delegate ()
        {
            this.Hide();
        };

        image.atlas = Resources.Load<UIAtlas>("Atlas/" + newAtlasName);
        image.spriteName = newSpriteName;
        // newColorName is used as an index into ColorList.getColor, so its value must be within
        // that list.
        image.color = ColorList.getColor[(int)newColorName];

        //to make the software reposition correctly even if the target sprite had different size
        //unfortunately the snap works only when the widget is full-size, means ratio shrink to 1, needs manually set this
        image.keepAspectRatio = UIWidget.AspectRatioSource.Free;

        image.MakePixelPerfect();
        // Set after MakePixelPerfect so the native aspect ratio is kept when the width is fixed at
        // 172.
        image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
        image.width = 172;
        shortdesc.text = newDesc;

    }
}
