/*
 * Drives the level-up popup. Show, or Show(time) after a screen capture and a delay, fills the
 * labels and the coin reward through SetInfo and then fades the popup in through ReallyShow. The
 * reward is kept in a field and in a saved preference until Hide pays it out, clears both and
 * hands control back to the popup queue; if the app quits first, OnApplicationQuit pays it for
 * most levels. ReallyShow may also start a passive ad at level 7, and the ad's completion
 * callbacks record the count and time that limit later ads.
 */
using UnityEngine;
using System.Collections;

public class LevelPopupController : MonoBehaviour
{

    public UILabel levelTxt;
    public UILabel numberTxt;
    public UILabel rewardTxt;
    public UILabel description;
    public UILabel info;
    public GameObject socialBox;
    public Camera levelUpCam;
    public GameObject shadow;
    public GameObject campaignBanner;
    public GameObject okButton;
    public GameObject ribbonParticles;

    /// <summary>
    /// Flipped by each ToggleCam call; Show sets it true so the next toggle frames the camera, and
    /// Hide sets it false.
    /// </summary>
    bool forward = true;
    /// <summary>
    /// Pending coin reward set by SetInfo; zero means nothing is owed, which is the state Hide
    /// leaves behind.
    /// </summary>
    int reward;
    int level;
    bool bShouldShowAd;

    PlayerDataController pManager;

    /// <summary>
    /// Static, so all instances share it; when true, ReallyShow enables the OK button's scale
    /// tween.
    /// </summary>
    private static bool firstLevelUp = true;
 
    void Awake()
    {
        // When the firstLevelUp key is missing, it is written and the flag is true. Otherwise the
        // flag follows the firstAchievement value and is false only when that value is 0.
        if(!CryptoPlayerPrefs.HasKey("firstLevelUp"))
        {
            CryptoPlayerPrefs.SetInt("firstLevelUp", 1);
            firstLevelUp = true;
        }
        else if(CryptoPlayerPrefs.GetInt("firstAchievement") == 0)
        {
            firstLevelUp = false;
        }
        else
        {
            firstLevelUp = true;
        }
    }
 
    void OnApplicationQuit()
    {
        // Pays the pending reward if the app quits while the popup still holds it, except at
        // levels 0, 3, 7 and 11. Level 0 is also the state Hide leaves after paying.
        if(reward > 0 && level != 0 && level != 3 && level != 7 && level != 11)
        {
            pManager.AddCoins(reward);
        }
    }

    // Use this for initialization
    void Start ()
    {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        bShouldShowAd = false;
    }

    /// <summary>
    /// Fills the labels and sets the reward to twice the experience entry for the level. For levels
    /// 1 to 10 the index is level − 1, so level 4 gives 2 × expMaxPerLevel[3]; level 10 shows ":S0"
    /// instead of its number.
    /// </summary>
    void SetInfo()
    {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();

        bShouldShowAd = false;

        if(pManager.GetLevel() == 10)
        {
            levelTxt.text = ":S" + 0;
            reward = pManager.expMaxPerLevel[pManager.GetLevel()-1]*2;
        }
        else if(pManager.GetLevel() < 10)
        {
            levelTxt.text = ":S" + pManager.GetLevel();
            reward = pManager.expMaxPerLevel[pManager.GetLevel()-1]*2;
        }
        else
        {
            // Above level 10 the index comes from the level field, which is assigned further down
            // this method and so holds the value stored by the previous call. A stored 13 gives
            // index 3, and a stored 20 or 0 gives 0, which becomes 10. ReallyShow calls SetInfo a
            // second time, and by then the field holds the current level.
            int levelIndex = this.level % 10;

            if(levelIndex == 0)
            {
                levelIndex = 10;
            }

            levelTxt.text = ":S";
            reward = pManager.expMaxPerLevel[levelIndex]*2;
        }
        
        numberTxt.text = pManager.GetLevel().ToString();
        // The reward is also written to the Coins preference; Hide sets it back to 0 after paying.
        CryptoPlayerPrefs.SetInt("Coins", reward);
        level = pManager.GetLevel();
        rewardTxt.text = ":C+" + this.reward;

        // Levels 3 and 7 get their own description text; every other level gets the generic one.
        if(pManager.GetLevel() == 3)
        {
            description.text = Localization.Get("spanish_exclaim") + pManager.GetName() + Localization.Get("popUp_level_sapling");
            bShouldShowAd = true;
        }
        else if(pManager.GetLevel() == 7)
        {
            description.text = Localization.Get("spanish_exclaim") + pManager.GetName() + Localization.Get("popUp_level_treeling");
            bShouldShowAd = true;
        }
        else
        {
            description.text =  Localization.Get("spanish_exclaim") + pManager.GetName() + Localization.Get("popUp_level_description");
        }
        info.text  =  Localization.Get("spanish_exclaim") + pManager.GetName() + Localization.Get("popUp_level_levelinfo") + pManager.GetLevel() + "!";

        campaignBanner.GetComponent<ForestBannerController>().UpdateWithForestInfo(pManager.forestID);
    }

    /// <summary>
    /// Only calls made while forward is true turn on the level-up camera and frame it for the tree
    /// phase. Every call flips forward, so the framing happens on alternate calls. Phases other
    /// than the three listed keep the camera's previous size and position.
    /// </summary>
    public void ToggleCam()
    {
        if(forward)
        {
            levelUpCam.gameObject.SetActive(true);

            if(pManager.GetTreePhase() == TreePhase.Seedling)
            {
                levelUpCam.orthographicSize = 1.2f;
                levelUpCam.transform.localPosition = new Vector3(0, -200, 0);
            }
            else if(pManager.GetTreePhase() == TreePhase.Sapling)
            {
                levelUpCam.orthographicSize = 1.5f;
                levelUpCam.transform.localPosition = new Vector3(0, -145, 0);
            }
            else if(pManager.GetTreePhase() == TreePhase.Treeling)
            {
                levelUpCam.orthographicSize = 1.5f;
                levelUpCam.transform.localPosition = new Vector3(0, -118, 0);
            }

        }

        forward = !forward;
    }

    /// <summary>
    /// Pays the reward, then zeroes the reward, the level and the Coins preference so that
    /// OnApplicationQuit has nothing left to pay. It also clears the static flag, so the OK button
    /// no longer pulses on later level-ups in this session.
    /// </summary>
    public void Hide()
    {
        okButton.GetComponent<TweenScale>().enabled = false;
        CryptoPlayerPrefs.SetInt("firstLevelUp", 1);
        firstLevelUp = false;
        ribbonParticles.SetActive(false);
        // Cancels a pending invoke of CheckAndShowPassiveAd that was scheduled on the TweenAlpha
        // component.
        GetComponent<TweenAlpha>().CancelInvoke("CheckAndShowPassiveAd");

        levelUpCam.gameObject.SetActive(false);

        pManager.AddCoins(reward);
        pManager.SetCheckLevelUp(true); // Check for another level up too

        NGUITools.AddChild(okButton.gameObject, RoomController.FX_UICollectCoins);

        CryptoPlayerPrefs.SetInt("Coins", 0);
        reward = 0;
        level = 0;

        forward = false;

        shadow.GetComponent<TweenAlpha>().PlayReverse();

        // When a menu is open, the Android back action is pointed at unloading it; otherwise it is
        // cleared. Either way this replaces the Hide handler that ReallyShow installed.
        if(pManager.rController.GetCurrentMenu() != null)
        {
            PlayerDataController.AndroidBackMethod = delegate {
                pManager.rController.unLoadMenuScreen();
            };
            // extra unloadmenuscreen required for level up scenarios
        }
        else
        {
            PlayerDataController.AndroidBackMethod = null;
        }

        // Hands control to the next queued popup.
        StartCoroutine(pManager.HideAndShowNextInQueue());
 
        GameObject.Find("Tree").GetComponent<TreeAnimationController>().SetTreePhase();

        GetComponent<TweenAlpha>().PlayReverse();

        // The fireworks are moved up one level out of their parent, and a coroutine destroys them
        // after 5 seconds.
        GameObject newVfx = pManager.tController.PlayTreeVFX(RoomController.FX_Fireworks, 3f, 8f, new Vector3(568f,568f,1f));
        newVfx.transform.SetParent(newVfx.transform.parent.parent);
        StartCoroutine(pManager.WaitAndDestroyTempVFX(5f,newVfx));

        if(pManager.GetLevel() == 3 || pManager.GetLevel() == 7)
        {
            // Started by name so that the string form of StopCoroutine can cancel a run still
            // waiting from an earlier Hide.
            StopCoroutine("DelayAndShowLeavesExplosion");
            StartCoroutine("DelayAndShowLeavesExplosion");
        }
    }

    IEnumerator DelayAndShowLeavesExplosion()
    {
        yield return new WaitForSeconds(0.5f);
        // The level is checked again after the half-second wait.
        if(pManager.GetLevel() == 3 || pManager.GetLevel() == 7) {
            GameObject tempVFX = pManager.tController.PlayTreeVFX(RoomController.FX_PhaseUp_Generic, 3f, -8f, Vector3.one);
            // Every referenced particle system is tinted with the colour of the player's tree
            // type.
            foreach(ReferenceObject reference in tempVFX.GetComponent<ObjectReference>().referencedObjects) {
                reference.GO.GetComponent<ParticleSystem>().startColor = PlayerDataController.GetColorOfTree(pManager.GetTreeType());
            }
            tempVFX.transform.SetParent(tempVFX.transform.parent.parent);
            StartCoroutine(pManager.WaitAndDestroyTempVFX(5f,tempVFX));
        }

        yield return null;
    }

    /// <summary>
    /// Plays a passive ad only at level 7, while fewer than 2 have been shown and at least
    /// delayForPassiveAd seconds have passed since the last checkpoint. Z3AdColonyManager is tried
    /// first and Z3UnityAdsManager second; when neither is ready, nothing plays.
    /// </summary>
    public void CheckAndShowPassiveAd()
    {
        if(pManager.GetLevel() == 7 && pManager.passiveAdsShownCount < 2)
        {
            if(System.DateTime.Now.Subtract(pManager.lastPassiveAdCheckpoint).TotalSeconds >= pManager.delayForPassiveAd)
            {
                if (Z3AdColonyManager.IsAdAvailable())
                {
                    Z3AdColonyManager.PlayAVideo(OnAdFinished);
                }
                else if (Z3UnityAdsManager.IsReady())
                {
                    Z3UnityAdsManager.ShowAd(OnUnityAdsFinished);
                }
            }
        }
    }

    /// <summary>
    /// The Unity Ads completion carries no flag, so it is forwarded as true.
    /// </summary>
    public void OnUnityAdsFinished()
    {
        OnAdFinished(true);
    }

    /// <summary>
    /// Counting the ad and moving the checkpoint to now is what enforces the two-ad cap and the
    /// spacing checked in CheckAndShowPassiveAd; isReward is not read.
    /// </summary>
    public void OnAdFinished(bool isReward)
    {
        pManager.passiveAdsShownCount++;
        pManager.lastPassiveAdCheckpoint = System.DateTime.Now;
    }

    IEnumerator DelayedShowAd()
    {
        yield return null;
        Debug.Log("Please remove this method from wherever it's called in inspector or code, as per your knowledge. It is replaced with Swrve-messages.");
    }

    public void Show()
    {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        this.forward = true;
        pManager.SaveTreeData();
        this.SetInfo();
        shadow.GetComponent<TweenAlpha>().PlayForward();

        ReallyShow();
    }

    /// <summary>
    /// Like Show, but it also turns on the flash sprite, starts the capture coroutine and waits
    /// time seconds before ReallyShow; Invoke finds ReallyShow by its name.
    /// </summary>
    public void Show(float time)
    {
        pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
        this.forward = true;
        pManager.SaveTreeData();
        this.SetInfo();

        pManager.rController.flashSprite.gameObject.SetActive(true);
        StartCoroutine(pManager.CaptureImageWithoutToys());

        shadow.GetComponent<TweenAlpha>().PlayForward();
 
        this.Invoke("ReallyShow", time);
    }

    /// <summary>
    /// Runs SetInfo again before fading in, then makes the Android back action close the popup
    /// through Hide.
    /// </summary>
    public void ReallyShow()
    {
        CheckAndShowPassiveAd();

        this.SetInfo();

        GetComponent<TweenAlpha>().PlayForward();
        ribbonParticles.SetActive(true);

        if(firstLevelUp)
        {
            okButton.GetComponent<TweenScale>().enabled = true;
        }

        PlayerDataController.AndroidBackMethod = delegate {
            Hide();
        };
    }
}
