/*
 * Builds the list of forest campaigns from remote resource attributes and hands it to whichever
 * consumer the current scene has. Start waits one frame, then starts ProcessForests.
 * ProcessForests waits half a second and checks six resource slots, forests.campaign.0 to
 * forests.campaign.5, turning each slot whose valid attribute is "1" into a ForestItem.
 * Community-event forests go to the front of the list. GetForestProgress reads the same slots to
 * turn one forest's progress percentage into a fraction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using ZKWCryptoPlayerPrefs;
using Swrve.ResourceManager;

public class ParserForests : MonoBehaviour {
	string path;
    /// <summary>
    /// Rebuilt on each ProcessForests run; this same list instance is handed to the consumer.
    /// </summary>
    private List<ForestItem> localForests;

	private XmlDocument xmlDoc;

	string fileName = "forests";

	// Use this for initialization
	IEnumerator Start () {
        Debug.Log("ParserForests start");
        yield return null;
        

        StartCoroutine(ProcessForests());
	}

    public float GetForestProgress(int forestid)
    {
        SwrveResourceManager resourceManager = SwrveComponent.Instance.SDK.ResourceManager;

        // Slots are scanned in order, and the first valid slot whose id matches wins.
        for (int i = 0; i < 6; i++)
        {
            if (resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "valid", "-1") == "1")
            {
                int id = -1;
                // An id that is not an integer skips the slot rather than throwing.
                if (int.TryParse(resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "id", "-1"), out id))
                {
                    if (id == forestid)
                    {
                        // progress is a percentage, so "45" gives 45 / 100f = 0.45; dividing by a
                        // float keeps the fraction.
                        return Convert.ToInt16(resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "progress", "0")) / 100f;
                    }
                }
            }
        }

        // Returned when no valid slot carries the given id.
        return 0f;
    }

    IEnumerator ProcessForests()
    {
        yield return new WaitForSeconds(.5f);
        localForests = new List<ForestItem>();

        SwrveResourceManager resourceManager = SwrveComponent.Instance.SDK.ResourceManager;
        for (int i = 0; i < 6; i++)
        {
            if (resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "valid", "-1") == "1")
            {
                ForestItem forest = new ForestItem();
                Debug.Log("new forest");
                // Unlike GetForestProgress, a non-numeric id here makes Convert throw and ends the
                // coroutine.
                forest.forestID = Convert.ToInt16(resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "id", "-1"));
                forest.forestName = resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "forestname", "Please connect to the internet.");
                Debug.Log("new forest name = " + forest.forestName);
                // The COMMUNITYEVENT marker flags the forest and is then removed, so "Oak
                // COMMUNITYEVENT" is shown as "Oak ".
                if (forest.forestName.Contains("COMMUNITYEVENT"))
                {
                    forest.communityEvent = true;
                    forest.forestName = forest.forestName.Replace("COMMUNITYEVENT", string.Empty);
                }
                forest.location = resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "location", "Please connect to the internet.");
                forest.description = resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "forestdesc", "Please connect to the internet.");
                // goal is fixed at 100 to match progress being a percentage.
                forest.goal = 100;
                forest.progress = Convert.ToInt16(resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "progress", "0"));
                // featured is always false here, so only communityEvent moves a forest to the
                // front.
                forest.featured = false;
                // The attribute is stored without a scheme. The fallback ends with a random number
                // from 0 to 99998, which changes the address on each run.
                forest.sponsorIntroURL = "http://" + resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "introurl", "web.grove-app.example/tp/pingResponse.html?t=" + UnityEngine.Random.Range(0, 99999));
                Debug.Log("new forest name = " + forest.sponsorIntroURL);
                forest.sponsorOutroURL = "http://" + resourceManager.GetResourceAttribute<string>("forests.campaign." + i, "outrourl", "web.grove-app.example/tp/pingResponse.html?t=" + UnityEngine.Random.Range(0, 99999));
                // Inserting at index 0 puts later community events ahead of earlier ones.
                if(forest.featured || forest.communityEvent)
                    localForests.Insert(0, forest);
                else
                localForests.Add(forest);
            }
        }

        // The scene name picks the consumer; in ForestSelect this GameObject must also carry a
        // ForestListController.
        if (Application.loadedLevelName == "ForestSelect")
        {
            gameObject.GetComponent<ForestListController>().forests = localForests;

        }
        else
        {
            GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>().forests = localForests;
        }
    }
}
