/*
 * Updates the loading text every frame. It adds a suffix of one to three dots on a three-second
 * cycle. In the Loader scene the phrase follows load progress; in other scenes a random phrase is
 * shown and changed every few seconds.
 */
using UnityEngine;
 
public class LoadingPanelController : MonoBehaviour
{
 
    public UILabel loadingText;
    public UISlider progress;
 
    int dotCount;
    float timer;
    float msgTimer;
    int interval;
    string message;
 
    // Use this for initialization
    void Start ()
    {
        dotCount = 1;
        timer = 0;
        msgTimer = 0f;
        // Random.Range with int bounds gives an interval of 3 or 4 seconds.
        interval = UnityEngine.Random.Range(3,5);
        message = GetRandomMessage();
    }
 
    void Update()
    {
        timer += Time.deltaTime;
        msgTimer += Time.deltaTime;
 
        // At start one dot shows for the first two seconds. After each reset the three dots stay
        // until timer passes 1 second, then one dot shows, and two dots after 2 seconds.
        if(timer > 1f)
        {
            dotCount = 1;
        }
        if(timer > 2f)
        {
            dotCount = 2;
        }
        if(timer > 3)
        {
            dotCount = 3;
            timer = 0;
        }
 
        string loadMessage = string.Empty;
 
        for(int i = 0; i < dotCount; i++)
        {
            loadMessage += ".";
        }
 
        if(Application.loadedLevelName == "Loader")
        {
            // Each quarter of progress picks a phrase, so 0.6 shows the planting text. At exactly
            // 1 no branch matches and the last text stays.
            if(progress.value < 0.25f)
            {
                loadingText.text = Localization.Get("loading_gathering") + loadMessage;
            } 
            else if(progress.value < 0.5f)
            {
                loadingText.text = Localization.Get("loading_digging") + loadMessage;
            }
            else if(progress.value < 0.75f)
            {
                loadingText.text = Localization.Get("loading_planting") + loadMessage;
            }
            else if(progress.value < 1f)
            {
                loadingText.text = Localization.Get("loading_watering") + loadMessage;
            }
        }
        else
        {
            loadingText.text = Localization.Get(message) + loadMessage;
 
            if(msgTimer > interval)
            {
                message = GetRandomMessage();
                msgTimer = 0f;
                interval = UnityEngine.Random.Range(3,5);
            }
        }
    }
 
    string GetRandomMessage()
    {
        // Seven keys with equal odds (0 to 6); the same key can be drawn twice in a row.
        int rand = UnityEngine.Random.Range(0,7);
        if(rand == 0)
        {
            return "loading_gathering";
        }
        else if(rand == 1)
        {
            return "loading_digging";
        }
        else if(rand == 2)
        {
            return "loading_planting";
        }
        else if(rand == 3)
        {
            return "loading_mixing";
        }
        else if(rand == 4)
        {
            return "loading_soiling";
        }
        else if(rand == 5)
        {
            return "loading_mulching";
        }
        else
        {
            return "loading_watering";
        }
    }
}
