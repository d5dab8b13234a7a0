/*
 * Loads the player's planted trees from the save XML into PlantedTreeController components on this
 * GameObject, and writes back any attribute a node lacks. LoadForestTrees starts the
 * LoadForestData coroutine, which does nothing unless loadData is set. The coroutine reads every
 * player/myforest/treeitems node from the PlayerDataController's save document and adds one
 * component per node, but lists only active trees in plantedTree. It then closes the save data and
 * copies the active count to the manager. forestDataLoaded turns true only after that pass
 * finishes, so other code can poll it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
[Serializable]
public class MyForestItemController : MonoBehaviour
{
    /// <summary>
    /// loadData gates the whole load; forestDataLoaded is set true once the coroutine completes and
    /// is never reset here.
    /// </summary>
    public bool loadData; public bool forestDataLoaded;
    
    // Misc data
    public List<PlantedTreeController> plantedTree;		// User's Planted Trees

    void Start()
    {
       
    }
   

    public void LoadForestTrees()
    {
        StartCoroutine(LoadForestData());
    }

   IEnumerator LoadForestData()
   {
        // With loadData false the coroutine ends at once, leaving plantedTree and forestDataLoaded
        // as they were.
        if(loadData)
        {
            
            plantedTree = new List<PlantedTreeController>();
            yield return new WaitForSeconds(0);
            // Needs a GameObject named PlayerDataManager carrying a PlayerDataController; if none
            // exists, Find returns null and this line throws.
            PlayerDataController pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
            XmlDocument xmlDoc = pManager.GetSaveXml();
            // counter is the 1-based position of the node; a node with no id takes it, so the
            // third node gets id 3.
            int counter = 1;
            XmlNodeList treeItems = xmlDoc.SelectNodes("player/myforest/treeitems");
                
            foreach (XmlNode node in treeItems)
            {
                Debug.Log("LOADING TREE #" + counter);
                PlantedTreeController temp = gameObject.AddComponent<PlantedTreeController>() as PlantedTreeController;
                temp.treeName = node.Attributes["name"].Value;
                // The type text is parsed as a short and cast to TreeType; non-numeric or
                // overflowing text throws and ends the coroutine.
                temp.treeType = (global::TreeType)Convert.ToInt16(node.Attributes["type"].Value);
                XmlNode newNode = node.Attributes["dob"];

                // A node without dob must carry dobyear, dobmonth and dobday; the date is rebuilt
                // from them and stored back as dob, so the next load takes this branch.
                if (newNode != null)
                {
                    temp.dob = DateTime.Parse(node.Attributes["dob"].Value);
                }
                else {

                    int year = Convert.ToInt16(node.Attributes["dobyear"].Value);
                    int month = Convert.ToInt16(node.Attributes["dobmonth"].Value);
                    int day = Convert.ToInt16(node.Attributes["dobday"].Value);

                    DateTime bday = new DateTime(year, month, day);
                    temp.dob = bday;

                    XmlDocument doc = node.OwnerDocument;
                    XmlAttribute attr = doc.CreateAttribute("dob");
                    // The date is written with the current culture's format, which DateTime.Parse
                    // also reads, so both must use the same culture.
                    attr.Value = bday.ToString();
                    node.Attributes.SetNamedItem(attr);

                }

                newNode = node.Attributes["level"];
                // A missing level defaults to 11 and is written back to the node.
                if (newNode != null)
                {
                    temp.level = Convert.ToInt16(newNode.Value);
                }
                else
                {
                    temp.level = 11;
                    XmlDocument doc = node.OwnerDocument;
                    XmlAttribute attr = doc.CreateAttribute("level");
                    attr.Value = "11";
                    node.Attributes.SetNamedItem(attr);
                }

                newNode = node.Attributes["id"];
                if (newNode != null)
                {
                    temp.id = Convert.ToInt16(newNode.Value);
                }
                else
                {
                    temp.id = counter;
                    XmlDocument doc = node.OwnerDocument;
                    XmlAttribute attr = doc.CreateAttribute("id");
                    attr.Value = counter.ToString();
                    node.Attributes.SetNamedItem(attr);
                }

                newNode = node.Attributes["active"];
                // Only the exact text "True" counts as active, so "true" reads as inactive; a
                // missing attribute defaults to active.
                if (newNode != null)
                {
                    temp.active = newNode.Value =="True"? true:false;
                }
                else
                {
                    temp.active = true;
                    XmlDocument doc = node.OwnerDocument;
                    XmlAttribute attr = doc.CreateAttribute("active");
                    attr.Value = "True";
                    node.Attributes.SetNamedItem(attr);
                }

                // These attributes have no fallback: if one is missing, the indexer returns null
                // and reading Value throws.
                temp.headID = Convert.ToInt16(node.Attributes["headwearID"].Value);
                temp.faceID = Convert.ToInt16(node.Attributes["facewearID"].Value);
                temp.neckID = Convert.ToInt16(node.Attributes["neckwearID"].Value);
                temp.bodyID = Convert.ToInt16(node.Attributes["bodywearID"].Value);
                temp.frontID = Convert.ToInt16(node.Attributes["frontwearID"].Value);
                temp.backID = Convert.ToInt16(node.Attributes["backwearID"].Value);
                temp.forestID = Convert.ToInt16(node.Attributes["forestID"].Value);

                if (temp.active)
                {
                    plantedTree.Add(temp);
                }

                counter++;
            }

            // Reached only if every node parsed; an exception above skips these calls and leaves
            // forestDataLoaded false.
            pManager.CloseSaveData();
            pManager.RemoveTempSaveData();
            // Both counts include only active trees.
            pManager.actualForestCount = plantedTree.Count;
            pManager.numTreesInMyForest = plantedTree.Count;
            forestDataLoaded = true;
            
            yield return new WaitForSeconds(0);
        }

   }

    /// <summary>
    /// Any number outside 1 to 12 returns "ERR"; the labels are not all three letters, as 7 gives
    /// "JULY" and 9 gives "SEPT".
    /// </summary>
    public string GetMonth(int num)
    {
        if (num == 1)
            return "JAN";
        if (num == 2)
            return "FEB";
        if (num == 3)
            return "MAR";
        if (num == 4)
            return "APR";
        if (num == 5)
            return "MAY";
        if (num == 6)
            return "JUN";
        if (num == 7)
            return "JULY";
        if (num == 8)
            return "AUG";
        if (num == 9)
            return "SEPT";
        if (num == 10)
            return "OCT";
        if (num == 11)
            return "NOV";
        if (num == 12)
            return "DEC";
        return "ERR";
    }
}
