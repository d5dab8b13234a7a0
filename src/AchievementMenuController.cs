/*
 * Keeps the player's achievements in an XML file in persistent storage and drives the achievement
 * menu built from that file. Every method that reads or changes progress first reloads the whole
 * file with LoadXML, edits the in-memory XmlDocument and writes it back with SaveXML, so the file,
 * not the document field, is the state shared between calls. The Check methods set a tier's
 * complete flag when a counter reaches its threshold. AwardAndRemove sets collected and pays out
 * coins and experience. The three Show methods rebuild one scroll view of rows from those two
 * flags, and Start seeds and upgrades the file, guarded by preference keys, before the first tab
 * is drawn.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Which of the three tab buttons is disabled marks the current tab. ShowUnlocked, ShowLocked and
/// ShowComplete each disable their own button and enable the other two, and RefreshCurrent and
/// MoveIndicator read that state back to decide what to redraw.
/// </summary>
public class AchievementMenuController : MonoBehaviour {
	/// <summary>
	/// selectionIndicator is reparented under the chosen category button by MoveIndicator.
	/// activeIndicator is shown while at least one achievement is complete but not yet collected.
	/// </summary>
	public GameObject selectionIndicator, activeIndicator;
	/// <summary>
	/// Parent for the rows built by LoadAchievementList; the Show methods instead use the UIGrid
	/// found inside their own scroll view.
	/// </summary>
	public UIGrid grid;
	/// <summary>
	/// Only one of the unlocked, locked and complete views is active at a time. subcatScrollview
	/// holds the category buttons and is hidden on the unlocked tab, where challengeScrollview is
	/// shown in its place.
	/// </summary>
	public UIScrollView subcatScrollview, unlockedScrollview, challengeScrollview, lockedScrollview, completeScrollview;
	public UIButton unlockedBtn, lockedBtn, completeBtn;
	public UILabel unlockedTxt;
	/// <summary>
	/// Target of the popup callbacks that the Check methods queue when new tiers complete.
	/// </summary>
	public GameObject popup;
	/// <summary>
	/// Row prefab with an AchievementItemController and a claim button. It is cloned for each
	/// unlocked-tab row and in LoadAchievementList, and Start reads its icon into tempIcon.
	/// </summary>
	public GameObject item;
	public GameObject unlockedItem;
	/// <summary>
	/// Cloned by SetData for the single progress row shown per achievement type on the locked tab.
	/// </summary>
	public GameObject lockedItem;
	/// <summary>
	/// Cloned once for each collected tier on the complete tab.
	/// </summary>
	public GameObject completeItem;
	/// <summary>
	/// Icon used by LoadAchievementList. It starts as the item prefab's icon and is replaced by the
	/// Sprite child of whichever category button MoveIndicator selects.
	/// </summary>
	public UISprite tempIcon;
	public UILabel debug;
	/// <summary>
	/// Moved to the claimed row's button in AwardAndRemove so that the coin effect spawns at that
	/// spot.
	/// </summary>
	public GameObject vfxAnchor;

	/// <summary>
	/// Per-category sprites whose atlas, sprite name and aspect ratio are copied into rows. The
	/// tabs choose among tree, food, bugs, potions, prune and games.
	/// </summary>
	public UISprite tree;
	public UISprite food;
	public UISprite bugs;
	public UISprite potions;
	public UISprite prune;
	public UISprite games;
	public UISprite sun;
	public UISprite toy;
	public UISprite watercan;
	public UISprite camera;
	public UISprite mic;
	
	/// <summary>
	/// Scroll view that Update switches on and resets once the frame delay runs out. A Show method
	/// sets it only when it produces at least one row.
	/// </summary>
	private UIScrollView activeScroller;
	
	/// <summary>
	/// Full path of the achievements file, built in Start from fileName. backup names the bundled
	/// resource copied to that path on first run.
	/// </summary>
	private string path;
	private string backup = "achievements backup";
	private string fileName = "achievements.txt";
	/// <summary>
	/// Selected category, taken from the clicked button's object name. ShowLocked and ShowComplete
	/// compare it with Tree, Food, Pruning, Bugs, Potions and Games, and any other value leaves
	/// their tab empty.
	/// </summary>
	private string subcat;
	/// <summary>
	/// In-memory copy of the file. LoadXML replaces the whole object, so nodes held from an earlier
	/// load are detached from it after any later reload.
	/// </summary>
	private XmlDocument xmlDoc;
	/// <summary>
	/// Rows built by the last rebuild. Each Show method and LoadAchievementList destroys these
	/// first, so old rows never stack under new ones.
	/// </summary>
	private List<GameObject> currentList;
	/// <summary>
	/// Scratch list of the tiers of one achievement type in document order. ShowLocked refills it
	/// for each type, and SetData reads it by index and by count.
	/// </summary>
	private List<CheveData> cheveList;
	/// <summary>
	/// reposition and repoCount form a frame delay: a rebuild sets the flag, and Update counts
	/// frames before resetting the active scroll view.
	/// </summary>
	private bool reposition;
	private int repoCount;

	/// <summary>
	/// Found by object name in Start. It supplies the progress counters, coin and experience
	/// awards, audio and the popup queue used throughout.
	/// </summary>
	private PlayerDataController pManager;
	private static PlayerDataController.MyFunction mf, mg, mh;

	// Events
	void Start() 
	{
		// This must run first, because the tree messages, CheckForestAchievements and the menus
		// all read counters from this component. If no PlayerDataManager object exists, Find
		// returns null and the GetComponent call throws, ending Start here.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		xmlDoc = new XmlDocument();
		// path must be set before any LoadXML or SaveXML call, since both use it exactly as
		// stored.
		path = getPath(fileName);

		if(Application.loadedLevelName=="CoreGame")
		{
			scrollOff();
		}

		// First-run seeding: when the flag is absent, the bundled backup resource is written over
		// the file byte for byte. The flag is set only after the write succeeds, so an exception
		// during the copy leaves it unset and the copy runs again on the next Start.
		if( !CryptoPlayerPrefs.HasKey("AchievementsExist") )
		{
			TextAsset t = (TextAsset)Resources.Load(backup, typeof(TextAsset));  
			// File.Create truncates an existing file. If this key were cleared, all saved progress
			// would be replaced by the bundled copy.
			BinaryWriter writer = new BinaryWriter(File.Create(path)); 
			writer.Write(t.bytes);
			writer.Flush();
			writer.Close();
			
			// With this key present and the file missing, no copy is made and LoadXML leaves the
			// current document untouched.
			CryptoPlayerPrefs.SetInt("AchievementsExist",1);
		}

		// v106 assets update
		if( !CryptoPlayerPrefs.HasKey("achievementsv106") )
		{
			// Reloading makes the append work on what is on disk, including anything the seeding
			// step just wrote.
			LoadXML();

			XmlDocument tempXML = new XmlDocument();
			// With no resolver, the parser does not fetch any DTD or external entity that the
			// resource text might reference.
			tempXML.XmlResolver = null;
			TextAsset t = (TextAsset)Resources.Load("achievementsv106", typeof(TextAsset));  
			tempXML.Load(new StringReader(t.text));
			// SelectSingleNode returns null when the resource has no Achievements root, and
			// reading ChildNodes from it would then throw.
			XmlNodeList nodes = tempXML.SelectSingleNode("Achievements").ChildNodes;

			foreach(XmlNode node in nodes)
			{
				// ImportNode with deep set to true copies the node and its subtree into xmlDoc.
				// Appending a node that still belongs to tempXML would throw, because a node can
				// only be inserted into the document that owns it.
				XmlNode impNode = xmlDoc.ImportNode(node,true);
				Debug.Log("Adding node " + node.InnerXml);
				// Appended nodes go after all existing children, so ShowLocked treats them as
				// later tiers of their type.
				xmlDoc.DocumentElement.AppendChild(impNode);
			}

			CryptoPlayerPrefs.SetInt("achievementsv106",1);
			// Saving writes the merged document back, so the next LoadXML sees the appended nodes.
			SaveXML();
		}

		// v108 assets update
		if( !CryptoPlayerPrefs.HasKey("achievementsv108") )
		{
			LoadXML();

			XmlDocument tempXML = new XmlDocument();
			tempXML.XmlResolver = null;
			TextAsset t = (TextAsset)Resources.Load("achievementsv108", typeof(TextAsset));  
			tempXML.Load(new StringReader(t.text));
			XmlNodeList nodes = tempXML.SelectSingleNode("Achievements").ChildNodes;

			foreach(XmlNode node in nodes)
			{
				XmlNode impNode = xmlDoc.ImportNode(node,true);
				Debug.Log("Adding node " + node.InnerXml);
				xmlDoc.DocumentElement.AppendChild(impNode);
			}

			CryptoPlayerPrefs.SetInt("achievementsv108",1);
			SaveXML();
		}
		// v108 buggy assets patch
		if( !CryptoPlayerPrefs.HasKey("achievementsv108patch") )
		{
			LoadXML();

			int fiftyCount = 0;
			int twentyfiveCount = 0;

			// Each pass removes at most one node and breaks at once, so enumeration never
			// continues past a removal. The next pass then selects a fresh list.
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
			XmlElement root = xmlDoc.DocumentElement;
			foreach(XmlNode node in nodes) // handle potential duplicate 25s
			{
				// The count is checked after the increment, so the node removed is the second
				// Matchtap tier valued 25. With three such tiers, the first raises the count to 1
				// and stays, the second raises it to 2 and is removed, and the third is never
				// reached.
				if( node.SelectSingleNode("type").InnerText=="Matchtap" && node.SelectSingleNode("value").InnerText=="25" )
				{
					twentyfiveCount++;
				}
				if( twentyfiveCount > 1 )
				{
					root.RemoveChild(node);
					twentyfiveCount = -5;
					break;
				}
			}
			// Re-selecting after a removal gives a list that reflects the document as it now
			// stands.
			nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
			root = xmlDoc.DocumentElement;
			foreach(XmlNode node in nodes) // handle potential duplicate 50s
			{
				// The same rule applies for the value 50: the first match stays and only the
				// second one is removed.
				if( node.SelectSingleNode("type").InnerText=="Matchtap" && node.SelectSingleNode("value").InnerText=="50" )
				{
					fiftyCount++;
				}
				if( fiftyCount > 1 )
				{
					root.RemoveChild(node);
					fiftyCount = -5;
					break;
				}
			}

			nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
			root = xmlDoc.DocumentElement;
			// Unlike the duplicate passes, this removes the first Matchtap tier valued 100
			// outright. If there is none, the loop ends without changes.
			foreach(XmlNode node in nodes) // remove 100 point match tap achievement
			{
				if( node.SelectSingleNode("type").InnerText=="Matchtap" && node.SelectSingleNode("value").InnerText=="100" )
				{
					root.RemoveChild(node);
					break;
				}
			}
			nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
			root = xmlDoc.DocumentElement;
			foreach(XmlNode node in nodes) // remove 150 point match tap achievement
			{
				if( node.SelectSingleNode("type").InnerText=="Matchtap" && node.SelectSingleNode("value").InnerText=="150" )
				{
					root.RemoveChild(node);
					break;
				}
			}
			nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
			root = xmlDoc.DocumentElement;
			foreach(XmlNode node in nodes) // remove 200 point match tap achievement
			{
				if( node.SelectSingleNode("type").InnerText=="Matchtap" && node.SelectSingleNode("value").InnerText=="200" )
				{
					root.RemoveChild(node);
					break;
				}
			}

			CryptoPlayerPrefs.SetInt("achievementsv108patch",1);
			SaveXML();
		}

	
		// At most one tree message is queued per Start, chosen by an exact forest size of 1, 2 or
		// 3. Each message is queued at most once ever, because its key is set before queuing.
		if (pManager.numTreesInMyForest == 1 && !CryptoPlayerPrefs.HasKey("OneTreeMsg") && Application.loadedLevelName=="CoreGame")
		{
			CryptoPlayerPrefs.SetInt("OneTreeMsg",1);
			// AddToPopupsQueue takes a callback, so the message object is looked up by name when
			// the queue runs it, not at this point.
			pManager.AddToPopupsQueue(() => { GameObject.Find("TreePlantedMessage1").GetComponent<TreePlantedMsgPopupController>().Show(); });
		}
		else if (pManager.numTreesInMyForest == 2 && !CryptoPlayerPrefs.HasKey("TwoTreeMsg") && Application.loadedLevelName=="CoreGame")
		{
			CryptoPlayerPrefs.SetInt("TwoTreeMsg",1);
			pManager.AddToPopupsQueue(() => { GameObject.Find("TreePlantedMessage2").GetComponent<TreePlantedMsgPopupController>().Show(); });
		}
		else if (pManager.numTreesInMyForest == 3 && !CryptoPlayerPrefs.HasKey("ThreeTreeMsg") && Application.loadedLevelName=="CoreGame")
		{
			CryptoPlayerPrefs.SetInt("ThreeTreeMsg",1);
			pManager.AddToPopupsQueue(() => { GameObject.Find("TreePlantedMessage3").GetComponent<TreePlantedMsgPopupController>().Show(); });
		}

		// Forest tiers are re-evaluated only in the CoreGame scene. Other scenes skip this check
		// but still draw the menu from the file below.
		if(Application.loadedLevelName=="CoreGame")
		{
			CheckForestAchievements();
		}
		// The rest of Start must follow the file setup above, because the calls below reload the
		// file. Tree is preselected as the category for the locked and complete tabs.
		tempIcon = item.GetComponent<AchievementItemController>().icon;
		// Re-checks the tiers of the minigame type reported by the player data component against
		// that game's stored high score.
		CheckMinigameAchievements(pManager.MinigameAchievement);
		SetActiveAchievements();
		pManager.AddMinigameXP();
		subcat = "Tree";
		// unlockedBtn is disabled here and again inside ShowUnlocked; either one marks the
		// unlocked tab as current.
		unlockedBtn.isEnabled = false;
		ShowUnlocked();
	}

	/// <summary>
	/// Once a rebuild sets reposition, the counter rises by one each frame. When it reaches 6, the
	/// active scroll view is switched on and reset, and the flag and counter clear. The reset
	/// therefore runs after the grid has repositioned the new rows, and activeScroller must be set
	/// whenever reposition is.
	/// </summary>
	void Update()
	{
		if(reposition)
		{
			repoCount++;
			if(repoCount>5)
			{
				// ShowComplete switches its scroll view off after filling it, so this is where
				// that view becomes visible again.
				Utilities.SetActive(activeScroller,true);
				activeScroller.ResetPosition();
				repoCount = 0;
				reposition = false;
			}
		}
	}

	/// <summary>
	/// Redraws the tab whose button is disabled, checking locked first, then complete, then
	/// unlocked. If all three buttons are enabled, nothing is redrawn.
	/// </summary>
	public void RefreshCurrent()
	{
		if(!lockedBtn.isEnabled)
		{
			ShowLocked();
		}
		else if(!completeBtn.isEnabled)
		{
			ShowComplete();
		}
		else if(!unlockedBtn.isEnabled)
		{
			ShowUnlocked();
		}
	}

	/// <summary>
	/// Switches category when a button other than the current one is clicked. It plays a random
	/// swish, moves the indicator under the button at its local origin, takes the button's Sprite
	/// child as tempIcon and its name as subcat, and redraws the locked or complete tab. The
	/// unlocked tab is not redrawn because it lists every category regardless of subcat.
	/// </summary>
	public void MoveIndicator(GameObject obj)
	{
		// Clicking the button that is already selected does nothing, not even the sound.
		if(selectionIndicator.transform.parent!=obj.transform)
		{
			if(Application.loadedLevelName=="CoreGame")
				NGUITools.AddChild(obj,RoomController.FX_ButtonPress);
			// A Random.Range(0f,1f) result above 0.5 picks the right swish and any other result
			// picks the left, so each has about even odds.
			pManager.PlayAudio(UnityEngine.Random.Range(0f,1f)>0.5f?pManager.sfx_swishRight:pManager.sfx_swishLeft);
			selectionIndicator.transform.parent = obj.transform;
			selectionIndicator.transform.localPosition = Vector3.zero;
			// Find returns null when the button has no child named Sprite, and the .gameObject
			// access then throws.
			tempIcon = obj.transform.Find("Sprite").gameObject.GetComponent<UISprite>();
			subcat = obj.name;

			if(!lockedBtn.isEnabled)
			{
				ShowLocked();
			}
			else if(!completeBtn.isEnabled)
			{
				ShowComplete();
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the unlocked tab. Every tier in all six categories that is complete but not yet
	/// collected becomes a claimable row, whatever category is selected. The file is reloaded, old
	/// rows are destroyed, and new rows are added category by category in document order.
	/// </summary>
	public void ShowUnlocked()
	{
		unlockedBtn.isEnabled = false;
		lockedBtn.isEnabled = true;
		completeBtn.isEnabled = true;

		// Category buttons are hidden on this tab, and the challenge list takes their place after
		// the ChallengeController on this same object refreshes it.
		Utilities.SetActive(subcatScrollview,false);
		Utilities.SetActive(challengeScrollview,true);
		
		GetComponent<ChallengeController>().RefreshChallengeMenu();
		
		Utilities.SetActive(unlockedScrollview,true);
		Utilities.SetActive(lockedScrollview,false);
		Utilities.SetActive(completeScrollview,false);
		
		LoadXML();
		// The list is created on the first rebuild and reused by every later one.
		if(currentList==null)
		{
			currentList = new List<GameObject>();
		}
		// Destroy takes effect at the end of the frame, so the old rows still exist while new ones
		// are added. After Clear, however, they are no longer tracked.
		for(int i=0;i<currentList.Count;i++)
		{
			Destroy(currentList[i].gameObject);
		}
		currentList.Clear();
		
		// Rows are added in the order forest, food, pruning, bugs, potions, then games.
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/ForestAchievement");
		// description is only overwritten when a type matches, so a node whose type matches no
		// branch reuses the text of the previous row.
		string description = string.Empty;
		string buttonText;
		bool active;
		foreach(XmlNode node in nodes)
		{
			// A row qualifies only when complete reads "true" and collected reads "false". The
			// comparison is on exact lowercase text, so any other spelling in the file keeps the
			// row off this tab.
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
			{
				active = true;
				// The button text is the localized reward label, a line break, then ":C " and the
				// reward value. For example, a rewardValue of 25 puts ":C 25" under the label.
				buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				
				// Each row is a clone of item placed in the grid inside the unlocked view. Scale
				// is reset to 1 because assigning transform.parent keeps the world scale. The
				// value, achievement and type fields set next are what AwardAndRemove uses to find
				// this node again.
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = unlockedScrollview.GetComponentInChildren<UIGrid>().transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(0,0,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				// This is the XML element name; AwardAndRemove appends it to "Achievements/" to
				// select the matching nodes.
				temp.GetComponent<AchievementItemController>().achievement = "ForestAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				// A tier with value 1 gets the first-time wording; any other tier puts the value
				// into the sentence. For example, a Plant tier with value 10 reads as the plant-X
				// text, 10, then the trees text.
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					if(node.SelectSingleNode("type").InnerText=="Plant")
					{
						description = Localization.Get("greenskeeper")+"\n"+Localization.Get("grove_plant1stTree");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantAll")
					{
						description = Localization.Get("masterarborist")+"\n"+Localization.Get("grove_plantEachSpecies")+" 1 "+Localization.Get("achievement_time");
					}
				}
				else
				{
					if(node.SelectSingleNode("type").InnerText=="Plant")
					{
						description = Localization.Get("greenskeeper")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_trees");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantMag")
					{
						description = Localization.Get("magnolialover")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantMagnolia");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantElm")
					{
						description = Localization.Get("elmlover")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantElm");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantPine")
					{
						description = Localization.Get("pinelover")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantPine");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantEuc")
					{
						description = Localization.Get("eucalyptuslover")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantEucalyptus");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantAll")
					{
						description = Localization.Get("masterarborist")+"\n"+Localization.Get("grove_plantEachSpecies")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
				}
				// Forest rows always use the tree sprite. active is true for every row on this
				// tab, so each row is passed as claimable.
				temp.GetComponent<AchievementItemController>().SetData(tree.atlas,tree.spriteName,tree.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		
		// buttonText and description are reset per category, but not per node within a category.
		nodes = xmlDoc.SelectNodes("Achievements/FoodAchievement");
		buttonText = string.Empty;
		description = string.Empty;
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
			{
				active = true;
				buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = unlockedScrollview.GetComponentInChildren<UIGrid>().transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(0,0,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "FoodAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				// Food tiers follow the same split between value 1 and other values across eight
				// types. At value 1, the Food type uses its own first-time text instead of the
				// times phrasing.
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					if(node.SelectSingleNode("type").InnerText=="Food")
					{
						description = Localization.Get("foodie")+"\n"+Localization.Get("eat_1stTime");
					}
					else if(node.SelectSingleNode("type").InnerText=="Breakfast")
					{
						description = Localization.Get("breakfastchampion")+"\n"+Localization.Get("eat_breakfast_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Meal")
					{
						description = Localization.Get("mealtamer")+"\n"+Localization.Get("eat_meal_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Drink")
					{
						description = Localization.Get("thirstquencher")+"\n"+Localization.Get("drink_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Fruit")
					{
						description = Localization.Get("applesandoranges")+"\n"+Localization.Get("eat_fruit_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Veggie")
					{
						description = Localization.Get("coolasacucumber")+"\n"+Localization.Get("eat_veggie_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Dessert")
					{
						description = Localization.Get("sweettooth")+"\n"+Localization.Get("eat_dessert_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="AllFood")
					{
						description = Localization.Get("connoissuer")+"\n"+Localization.Get("eat_everything_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
				}
				else
				{
					if(node.SelectSingleNode("type").InnerText=="Food")
					{
						description = Localization.Get("foodie")+"\n"+Localization.Get("eat_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Breakfast")
					{
						description = Localization.Get("breakfastchampion")+"\n"+Localization.Get("eat_breakfast_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Meal")
					{
						description = Localization.Get("mealtamer")+"\n"+Localization.Get("eat_meal_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Drink")
					{
						description = Localization.Get("thirstquencher")+"\n"+Localization.Get("drink_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Fruit")
					{
						description = Localization.Get("applesandoranges")+"\n"+Localization.Get("eat_fruit_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Veggie")
					{
						description = Localization.Get("coolasacucumber")+"\n"+Localization.Get("eat_veggie_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Dessert")
					{
						description = Localization.Get("sweettooth")+"\n"+Localization.Get("eat_dessert_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="AllFood")
					{
						description = Localization.Get("connoissuer")+"\n"+Localization.Get("eat_everything_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
				}
				temp.GetComponent<AchievementItemController>().SetData(food.atlas,food.spriteName,food.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		
		nodes = xmlDoc.SelectNodes("Achievements/PruningAchievement");
		buttonText = string.Empty;
		description = string.Empty;
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
			{
				active = true;
				buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = unlockedScrollview.GetComponentInChildren<UIGrid>().transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(0,0,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "PruningAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				// Pruning and bug tiers have a single kind each, so their wording depends only on
				// whether the value is 1.
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					description = Localization.Get("leafstylist")+"\n"+Localization.Get("prune_1stTime");
				}
				else
				{
					description = Localization.Get("leafstylist")+"\n"+Localization.Get("prune_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
				}
				temp.GetComponent<AchievementItemController>().SetData(prune.atlas,prune.spriteName,prune.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		
		nodes = xmlDoc.SelectNodes("Achievements/BugsAchievement");
		buttonText = string.Empty;
		description = string.Empty;
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
			{
				active = true;
				buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = unlockedScrollview.GetComponentInChildren<UIGrid>().transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(0,0,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "BugsAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					description = Localization.Get("bugbanisher")+"\n"+Localization.Get("removeBugs_1stTime");
				}
				else
				{
					description = Localization.Get("bugbanisher")+"\n"+Localization.Get("removeBugs_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
				}
				temp.GetComponent<AchievementItemController>().SetData(bugs.atlas,bugs.spriteName,bugs.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		
		nodes = xmlDoc.SelectNodes("Achievements/PotionAchievement");
		buttonText = string.Empty;
		description = string.Empty;
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
			{
				active = true;
				buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = unlockedScrollview.GetComponentInChildren<UIGrid>().transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(0,0,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "PotionAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				// Potion tiers are told apart by type: Love, Food, Sun or Water. This Food is a
				// potion type, since the lookup here only covers PotionAchievement nodes.
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					if(node.SelectSingleNode("type").InnerText=="Love")
					{
						description = Localization.Get("lovepotion9")+"\n"+Localization.Get("potion_love_1stTime");
					}
					else if(node.SelectSingleNode("type").InnerText=="Food")
					{
						description = Localization.Get("hungerbegone")+"\n"+Localization.Get("potion_nutrient_1stTime");
					}
					else if(node.SelectSingleNode("type").InnerText=="Sun")
					{
						description = Localization.Get("purephotosynthesis")+"\n"+Localization.Get("potion_energy_1stTime");
					}
					else if(node.SelectSingleNode("type").InnerText=="Water")
					{
						description = Localization.Get("aquadoctor")+"\n"+Localization.Get("potion_water_1stTime");
					}
				}
				else
				{
					if(node.SelectSingleNode("type").InnerText=="Love")
					{
						description = Localization.Get("lovepotion9")+"\n"+Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_love");
					}
					else if(node.SelectSingleNode("type").InnerText=="Food")
					{
						description = Localization.Get("hungerbegone")+"\n"+Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_nutrient");
					}
					else if(node.SelectSingleNode("type").InnerText=="Sun")
					{
						description = Localization.Get("purephotosynthesis")+"\n"+Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_energy");
					}
					else if(node.SelectSingleNode("type").InnerText=="Water")
					{
						description = Localization.Get("aquadoctor")+"\n"+Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_water");
					}
				}
				temp.GetComponent<AchievementItemController>().SetData(potions.atlas,potions.spriteName,potions.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		
		nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
		buttonText = string.Empty;
		description = string.Empty;
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
			{
				active = true;
				buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = unlockedScrollview.GetComponentInChildren<UIGrid>().transform;
				temp.transform.localScale = new Vector3(1,1,1);
				// Game rows start at y=1000 in world space; the grid reposition at the end of this
				// method moves them into place.
				temp.transform.position = new Vector3(0,1000,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "GameAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				// Game wording has no split for value 1: the localized prefix is followed directly
				// by the value and a unit such as meters, points, goals, trees or raindrops.
				// Beetleattack and Fire use fixed English text instead of Localization.
				if(node.SelectSingleNode("type").InnerText=="Skyhop")
				{
					description = Localization.Get("miniGames_bunnyHop_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_meters");
				}
				else if(node.SelectSingleNode("type").InnerText=="Matchtap")
				{
					description = Localization.Get("miniGames_matchBird_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Connecttwo")
				{
					description = Localization.Get("miniGames_seedLink_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Seedlingswap")
				{
					description = Localization.Get("miniGames_swapBee_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Seedlingpopper")
				{
					description = Localization.Get("miniGames_birdBurst_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Hoops")
				{
					description = Localization.Get("miniGames_basketbird_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Goal")
				{
					description = Localization.Get("miniGames_beetleball_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_goals");
				}
				else if(node.SelectSingleNode("type").InnerText=="Colortap")
				{
					description = Localization.Get("miniGames_colorBunny_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Cloudpass")
				{
					description = Localization.Get("miniGames_beeBooster_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Beetleattack")
				{
					description = "Beetle Blitz: Clear "+node.SelectSingleNode("value").InnerText+" beetles";
				}
				else if(node.SelectSingleNode("type").InnerText=="Pipes")
				{
					description = Localization.Get("miniGames_bambooBlockade_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Water")
				{
					description = Localization.Get("miniGames_thirstySeed_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_trees");
				}
				else if(node.SelectSingleNode("type").InnerText=="Fire")
				{
					description = "Hot Heads: Put out "+node.SelectSingleNode("value").InnerText+" fires";
				}
				else if(node.SelectSingleNode("type").InnerText=="Windmill")
				{
					description = Localization.Get("miniGames_windyMill_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Flowfree")
				{
					description = Localization.Get("miniGames_growFree_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Jet")
				{
					description = Localization.Get("miniGames_flappySeed_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Raindrop")
				{
					description = Localization.Get("miniGames_dripDrop_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_raindrops");
				}
				temp.GetComponent<AchievementItemController>().SetData(games.atlas,games.spriteName,games.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		
		// The Unlocked heading is blanked when nothing can be claimed, so an empty tab shows no
		// title.
		if(currentList.Count<=0)
		{
			unlockedTxt.text = string.Empty;
		}
		else
		{
			unlockedTxt.text = Localization.Get("buttonUnlocked");
		}
				
		// Layout and the delayed reset in Update are scheduled only when there is at least one
		// row. With none, activeScroller keeps whatever value it had before.
		if(currentList.Count>0)
		{
			unlockedScrollview.ResetPosition();
			unlockedScrollview.GetComponentInChildren<UIGrid>().repositionNow = true;
			unlockedScrollview.GetComponentInChildren<UIGrid>().Reposition();
			activeScroller = unlockedScrollview;
			reposition = true;
		}
	}
	
	/// <summary>
	/// Rebuilds the locked tab for the selected category. For each achievement type it shows one
	/// row with progress for the first tier in document order that is not yet complete. A type
	/// whose tiers are all complete shows nothing, so the tier order in the file decides which goal
	/// comes next.
	/// </summary>
	public void ShowLocked()
	{
		unlockedBtn.isEnabled = true;
		lockedBtn.isEnabled = false;
		completeBtn.isEnabled = true;
		
		Utilities.SetActive(subcatScrollview,true);
		Utilities.SetActive(challengeScrollview,false);
		Utilities.SetActive(unlockedScrollview,false);
		Utilities.SetActive(lockedScrollview,true);
		Utilities.SetActive(completeScrollview,false);

		LoadXML();
		
		if(currentList==null)
		{
			currentList = new List<GameObject>();
		}
		for(int i=0;i<currentList.Count;i++)
		{
			Destroy(currentList[i].gameObject);
		}
		currentList.Clear();
		
		// cheveList is emptied here and again before each type. SetData reads both the chosen tier
		// and the list's count from it.
		if(cheveList==null)
		{
			cheveList = new List<CheveData>();
		}
		cheveList.Clear();
		
		if(subcat=="Tree")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/ForestAchievement");
			string description = string.Empty;
			// counter holds the index of the first incomplete tier, or -1 while none has been
			// found. For example, Plant tiers valued 1, 5 and 10 with only the first complete give
			// counter 1, so SetData shows the 5-tree goal as step 2 of 3.
			int counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Plant")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					// Convert.ToInt16 throws on text that is not a whole number or lies outside
					// -32768 to 32767, and that ends the whole rebuild.
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				// Progress toward the overall planting goal is the forest's current tree count,
				// and the goal is the tier's value.
				SetData(counter,"Plant","ForestAchievement",Localization.Get("greenskeeper")+"\n"+Localization.Get("grove_plant1stTree"),Localization.Get("greenskeeper")+"\n"+Localization.Get("grove_plantX")+" "+cheveList[counter].value+" "+Localization.Get("grove_trees"),pManager.numTreesInMyForest,cheveList[counter].value);
			}
			// Each later type repeats the same collect, choose and SetData steps on a freshly
			// cleared list.
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="PlantElm")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				// Species tiers read their progress from the ElmPlanted, PinePlanted,
				// MagnoliaPlanted and EucalyptusPlanted preference counters. Their single and
				// multi texts are identical, so a value of 1 still uses the plant-X wording.
				SetData(counter,"PlantElm","ForestAchievement",Localization.Get("elmlover")+"\n"+Localization.Get("grove_plantX")+" "+cheveList[counter].value+" "+Localization.Get("grove_plantElm"),Localization.Get("elmlover")+"\n"+Localization.Get("grove_plantX")+" "+cheveList[counter].value+" "+Localization.Get("grove_plantElm"),CryptoPlayerPrefs.GetInt("ElmPlanted"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="PlantPine")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"PlantPine","ForestAchievement",Localization.Get("pinelover")+"\n"+Localization.Get("grove_plantX")+" "+cheveList[counter].value+" "+Localization.Get("grove_plantPine"),Localization.Get("pinelover")+"\n"+Localization.Get("grove_plantX")+" "+cheveList[counter].value+" "+Localization.Get("grove_plantPine"),CryptoPlayerPrefs.GetInt("PinePlanted"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="PlantMag")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"PlantMag","ForestAchievement",Localization.Get("magnolialover")+"\n"+Localization.Get("grove_plantX")+" "+cheveList[counter].value+" "+Localization.Get("grove_plantMagnolia"),Localization.Get("magnolialover")+"\n"+Localization.Get("grove_plantX")+" "+cheveList[counter].value+" "+Localization.Get("grove_plantMagnolia"),CryptoPlayerPrefs.GetInt("MagnoliaPlanted"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="PlantEuc")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"PlantEuc","ForestAchievement",Localization.Get("eucalyptuslover")+"\n"+Localization.Get("grove_plantX")+" "+cheveList[counter].value+" "+Localization.Get("grove_plantEucalyptus"),Localization.Get("eucalyptuslover")+"\n"+Localization.Get("grove_plantX")+" "+cheveList[counter].value+" "+Localization.Get("grove_plantEucalyptus"),CryptoPlayerPrefs.GetInt("EucalyptusPlanted"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="PlantAll")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				// PlantAll progress is the smallest of the elm, pine and magnolia counters;
				// eucalyptus is not included. For example, 4 elms, 2 pines and 3 magnolias give
				// progress 2.
				SetData(counter,"PlantAll","ForestAchievement",Localization.Get("masterarborist")+"\n"+Localization.Get("grove_plantEachSpecies")+" 1 "+Localization.Get("achievement_time"),Localization.Get("masterarborist")+"\n"+Localization.Get("grove_plantEachSpecies")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),Mathf.Min(new int[3]{CryptoPlayerPrefs.GetInt("ElmPlanted"),CryptoPlayerPrefs.GetInt("PinePlanted"),CryptoPlayerPrefs.GetInt("MagnoliaPlanted")}),cheveList[counter].value);
			}
		}
		else if(subcat=="Food")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/FoodAchievement");
			string description = string.Empty;
			int counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Food")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				// Overall food progress is allFoodsTotal, measured against the tier value.
				SetData(counter,"Food","FoodAchievement",Localization.Get("foodie")+"\n"+Localization.Get("eat_1stTime"),Localization.Get("foodie")+"\n"+Localization.Get("eat_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),pManager.allFoodsTotal,cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Breakfast")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			// Per-item food goals choose their progress counter by the position of the next tier:
			// the first tier uses uniqueBreakfastEaten, the second the 3x counter and the third
			// the 9x counter. A fourth or later tier, or counter -1, leaves ctr at 0.
			int ctr = 0;
			if(counter+1==1)
			{
				ctr = pManager.uniqueBreakfastEaten;
			}
			else if(counter+1==2)
			{
				ctr = pManager.uniqueBreakfastEaten3x;
			}
			else if(counter+1==3)
			{
				ctr = pManager.uniqueBreakfastEaten9x;
			}
			if(cheveList.Count>0 && counter>=0)
			{
				// The goal is the tier value times the number of breakfast entries. For example,
				// value 3 with 4 entries in breakfastCount gives a goal of 12, measured against
				// ctr.
				SetData(counter,"Breakfast","FoodAchievement",Localization.Get("breakfastchampion")+"\n"+Localization.Get("eat_breakfast_xTimes")+" 1 "+Localization.Get("achievement_time"),Localization.Get("breakfastchampion")+"\n"+Localization.Get("eat_breakfast_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),ctr,cheveList[counter].value*pManager.breakfastCount.Count);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Meal")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			ctr = 0;
			if(counter+1==1)
			{
				ctr = pManager.uniqueMealsEaten;
			}
			else if(counter+1==2)
			{
				ctr = pManager.uniqueMealsEaten3x;
			}
			else if(counter+1==3)
			{
				ctr = pManager.uniqueMealsEaten9x;
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"Meal","FoodAchievement",Localization.Get("mealtamer")+"\n"+Localization.Get("eat_meal_xTimes")+" 1 "+Localization.Get("achievement_time"),Localization.Get("mealtamer")+"\n"+Localization.Get("eat_meal_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),ctr,cheveList[counter].value*pManager.mealCount.Count);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Drink")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			ctr = 0;
			if(counter+1==1)
			{
				ctr = pManager.uniqueDrinkEaten;
			}
			else if(counter+1==2)
			{
				ctr = pManager.uniqueDrinkEaten3x;
			}
			else if(counter+1==3)
			{
				ctr = pManager.uniqueDrinkEaten9x;
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"Drink","FoodAchievement",Localization.Get("thirstquencher")+"\n"+Localization.Get("drink_xTimes")+" 1 "+Localization.Get("achievement_time"),Localization.Get("thirstquencher")+"\n"+Localization.Get("drink_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),ctr,cheveList[counter].value*pManager.drinkCount.Count);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Fruit")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			ctr = 0;
			if(counter+1==1)
			{
				ctr = pManager.uniqueFruitsEaten;
			}
			else if(counter+1==2)
			{
				ctr = pManager.uniqueFruitsEaten3x;
			}
			else if(counter+1==3)
			{
				ctr = pManager.uniqueFruitsEaten9x;
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"Fruit","FoodAchievement",Localization.Get("applesandoranges")+"\n"+Localization.Get("eat_fruit_xTimes")+" 1 "+Localization.Get("achievement_time"),Localization.Get("applesandoranges")+"\n"+Localization.Get("eat_fruit_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),ctr,cheveList[counter].value*pManager.fruitCount.Count);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Veggie")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			ctr = 0;
			if(counter+1==1)
			{
				ctr = pManager.uniqueVeggiesEaten;
			}
			else if(counter+1==2)
			{
				ctr = pManager.uniqueVeggiesEaten3x;
			}
			else if(counter+1==3)
			{
				ctr = pManager.uniqueVeggiesEaten9x;
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"Veggie","FoodAchievement",Localization.Get("coolasacucumber")+"\n"+Localization.Get("eat_veggie_xTimes")+" 1 "+Localization.Get("achievement_time"),Localization.Get("coolasacucumber")+"\n"+Localization.Get("eat_veggie_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),ctr,cheveList[counter].value*pManager.veggieCount.Count);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Dessert")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			ctr = 0;
			if(counter+1==1)
			{
				ctr = pManager.uniqueDessertsEaten;
			}
			else if(counter+1==2)
			{
				ctr = pManager.uniqueDessertsEaten3x;
			}
			else if(counter+1==3)
			{
				ctr = pManager.uniqueDessertsEaten9x;
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"Dessert","FoodAchievement",Localization.Get("sweettooth")+"\n"+Localization.Get("eat_dessert_xTimes")+" 1 "+Localization.Get("achievement_time"),Localization.Get("sweettooth")+"\n"+Localization.Get("eat_dessert_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),ctr,cheveList[counter].value*pManager.dessertCount.Count);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="AllFood")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			ctr = 0;
			if(counter+1==1)
			{
				ctr = pManager.uniqueFoodsEaten;
			}
			else if(counter+1==2)
			{
				ctr = pManager.uniqueFoodsEaten3x;
			}
			else if(counter+1==3)
			{
				ctr = pManager.uniqueFoodsEaten9x;
			}
			if(cheveList.Count>0 && counter>=0)
			{
				// The AllFood goal multiplies the tier value by the item count across all six food
				// lists. For example, value 1 with 5, 5, 4, 6, 3 and 2 entries gives 25.
				SetData(counter,"AllFood","FoodAchievement",Localization.Get("connoissuer")+"\n"+Localization.Get("eat_everything_xTimes")+" 1 "+Localization.Get("achievement_time"),Localization.Get("connoissuer")+"\n"+Localization.Get("eat_everything_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),ctr,cheveList[counter].value*(pManager.veggieCount.Count+pManager.fruitCount.Count+pManager.drinkCount.Count+pManager.mealCount.Count+pManager.breakfastCount.Count+pManager.dessertCount.Count));
			}
		}
		else if(subcat=="Pruning")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PruningAchievement");
			string description = string.Empty;
			int counter = -1;
			// Pruning tiers all go into one list with no type check, and SetData receives an empty
			// type. Progress is pruneCount.
			foreach(XmlNode node in nodes)
			{
				CheveData temp = new CheveData();
				temp.complete = node.SelectSingleNode("complete").InnerText=="true";
				temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
				temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
				if(counter==-1 && !temp.complete)
				{
					counter = cheveList.Count;
				}
				cheveList.Add(temp);
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,string.Empty,"PruningAchievement",Localization.Get("leafstylist")+"\n"+Localization.Get("prune_1stTime"),Localization.Get("leafstylist")+"\n"+Localization.Get("prune_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),pManager.pruneCount,cheveList[counter].value);
			}
		}
		else if(subcat=="Bugs")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/BugsAchievement");
			string description = string.Empty;
			int counter = -1;
			foreach(XmlNode node in nodes)
			{
				CheveData temp = new CheveData();
				temp.complete = node.SelectSingleNode("complete").InnerText=="true";
				temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
				temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
				if(counter==-1 && !temp.complete)
				{
					counter = cheveList.Count;
				}
				cheveList.Add(temp);
			}
			if(cheveList.Count>0 && counter>=0)
			{
				// Bug tiers, like pruning, are not filtered by type, and their progress is
				// removeBugCount.
				SetData(counter,string.Empty,"BugsAchievement",Localization.Get("bugbanisher")+"\n"+Localization.Get("removeBugs_1stTime"),Localization.Get("bugbanisher")+"\n"+Localization.Get("removeBugs_xTimes")+" "+cheveList[counter].value+" "+Localization.Get("achievement_times"),pManager.removeBugCount,cheveList[counter].value);
			}
		}
		else if(subcat=="Potions")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PotionAchievement");
			string description = string.Empty;
			int counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Love")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				// Each potion type measures its tiers against its own counter on the player data
				// component: lovePotionCount, foodPotionCount, sunPotionCount or waterPotionCount.
				SetData(counter,"Love","PotionAchievement",Localization.Get("lovepotion9")+"\n"+Localization.Get("potion_love_1stTime"),Localization.Get("lovepotion9")+"\n"+Localization.Get("achievement_use")+" "+cheveList[counter].value+" "+Localization.Get("potion_love"),pManager.lovePotionCount,cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Food")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"Food","PotionAchievement",Localization.Get("hungerbegone")+"\n"+Localization.Get("potion_nutrient_1stTime"),Localization.Get("hungerbegone")+"\n"+Localization.Get("achievement_use")+" "+cheveList[counter].value+" "+Localization.Get("potion_nutrient"),pManager.foodPotionCount,cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Sun")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"Sun","PotionAchievement",Localization.Get("purephotosynthesis")+"\n"+Localization.Get("potion_energy_1stTime"),Localization.Get("purephotosynthesis")+"\n"+Localization.Get("achievement_use")+" "+cheveList[counter].value+" "+Localization.Get("potion_energy"),pManager.sunPotionCount,cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Water")
				{					
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				SetData(counter,"Water","PotionAchievement",Localization.Get("aquadoctor")+"\n"+Localization.Get("potion_water_1stTime"),Localization.Get("aquadoctor")+"\n"+Localization.Get("achievement_use")+" "+cheveList[counter].value+" "+Localization.Get("potion_water"),pManager.waterPotionCount,cheveList[counter].value);
			}
		}
		else if(subcat=="Games")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
			string description = string.Empty;
			string description2 = string.Empty;
			int counter = -1;
			// Every game type is collected the same way. description2 holds the type text, so the
			// high score key becomes the type plus HighScore, for example SkyhopHighScore. If no
			// node has that type, the list stays empty and no row is built.
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Skyhop")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_bunnyHop_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_meters");
				// text is passed as both the single and the multi description, so game rows read
				// the same whether the value is 1 or more.
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Matchtap")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_matchBird_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Connecttwo")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_seedLink_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Seedlingswap")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_swapBee_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Seedlingpopper")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_birdBurst_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Hoops")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_basketbird_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Goal")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_beetleball_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_goals");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Colortap")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_colorBunny_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Cloudpass")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_beeBooster_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Beetleattack")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				// Beetleattack and Fire build fixed English strings here as well.
				string text = "Beetle Blitz: Clear "+cheveList[counter].value+" beetles";
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Pipes")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_bambooBlockade_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Water")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_thirstySeed_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_trees");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Fire")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = "Hot Heads: Put out "+cheveList[counter].value+" fires";
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Windmill")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_windyMill_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Flowfree")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_growFree_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Jet")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_flappySeed_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_points");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
			cheveList.Clear();
			description = string.Empty;
			description2 = string.Empty;
			counter = -1;
			foreach(XmlNode node in nodes)
			{
				if(node.SelectSingleNode("type").InnerText=="Raindrop")
				{					
					description2 = node.SelectSingleNode("type").InnerText;
					CheveData temp = new CheveData();
					temp.complete = node.SelectSingleNode("complete").InnerText=="true";
					temp.reward = Convert.ToInt16(node.SelectSingleNode("rewardValue").InnerText);
					temp.value = Convert.ToInt16(node.SelectSingleNode("value").InnerText);
					if(counter==-1 && !temp.complete)
					{
						counter = cheveList.Count;
					}
					cheveList.Add(temp);
				}
			}
			if(cheveList.Count>0 && counter>=0)
			{
				string text = Localization.Get("miniGames_dripDrop_achievement")+cheveList[counter].value+" "+Localization.Get("achievement_raindrops");
				SetData(counter,description2,"GameAchievement",text,text,CryptoPlayerPrefs.GetInt(description2+"HighScore"),cheveList[counter].value);
			}
		}
		
		// This uses the same layout and delayed reset as the unlocked tab, and only when at least
		// one row was added.
		if(currentList.Count>0)
		{
			lockedScrollview.ResetPosition();
			lockedScrollview.GetComponentInChildren<UIGrid>().repositionNow = true;
			lockedScrollview.GetComponentInChildren<UIGrid>().Reposition();
			reposition = true;
			activeScroller = lockedScrollview;
		}
	}
	
	/// <summary>
	/// Builds one locked-tab row from cheveList[index]. It chooses the single text when the tier
	/// value is exactly 1, copies the reward and identifiers onto an AchievementCompleteController
	/// clone, passes progress and goal, and shows the step as index+1 of the list count. Callers
	/// must fill cheveList for the same type and pass an index inside it.
	/// </summary>
	private void SetData(int index, string type, string achievement, string singleDescription, string multiDescription, int progress, int total)
	{
		string description = string.Empty;
		// Exactly 1 selects singleDescription; any other value, including 0, selects the multi
		// text.
		if(cheveList[index].value==1)
		{
			description = singleDescription;
		}
		else
		{
			description = multiDescription;
		}
		
		GameObject temp = UnityEngine.Object.Instantiate(lockedItem) as GameObject;
		// Locked rows go into the grid inside lockedScrollview whatever the category.
		temp.transform.parent = lockedScrollview.GetComponentInChildren<UIGrid>().transform;
		temp.transform.localScale = new Vector3(1,1,1);
		temp.transform.position = new Vector3(0,0,0);
		// The reward is stored as text, matching the string values the other row kinds carry.
		temp.GetComponent<AchievementCompleteController>().value = cheveList[index].reward.ToString();
		temp.GetComponent<AchievementCompleteController>().achievement = achievement;
		temp.GetComponent<AchievementCompleteController>().type = type;
		// The icon starts as the tree sprite and keeps it when the achievement string matches none
		// of the branches. ShowLocked passes ForestAchievement for trees, which takes that
		// default.
		UISprite icon = tree;
		if(achievement=="TreeAchievement")
		{
			icon = tree;
		}
		else if(achievement=="FoodAchievement")
		{
			icon = food;
		}
		else if(achievement=="PruningAchievement")
		{
			icon = prune;
		}
		else if(achievement=="BugsAchievement")
		{
			icon = bugs;
		}
		else if(achievement=="PotionAchievement")
		{
			icon = potions;
		}
		else if(achievement=="GameAchievement")
		{
			icon = games;
		}
		// progress and total are passed through unchanged; this method does not clamp progress to
		// the goal.
		temp.GetComponent<AchievementCompleteController>().SetData(icon.atlas,icon.spriteName,icon.aspectRatio,description,progress,total);
		// For example, index 1 in a list of 3 tiers shows step 2 of 3.
		temp.GetComponent<AchievementCompleteController>().SetSteps(index+1,cheveList.Count);
		temp.SetActive(true);
		currentList.Add(temp);
	}
	
	/// <summary>
	/// Rebuilds the complete tab for the selected category. Every tier that is both complete and
	/// collected is shown as finished, with progress 1 and a value/value label such as "25/25".
	/// </summary>
	public void ShowComplete()
	{
		unlockedBtn.isEnabled = true;
		lockedBtn.isEnabled = true;
		completeBtn.isEnabled = false;
		
		Utilities.SetActive(subcatScrollview,true);
		Utilities.SetActive(challengeScrollview,false);
		Utilities.SetActive(unlockedScrollview,false);
		Utilities.SetActive(lockedScrollview,false);
		Utilities.SetActive(completeScrollview,true);
		

		LoadXML();
		if(currentList==null)
		{
			currentList = new List<GameObject>();
		}
		for(int i=0;i<currentList.Count;i++)
		{
			Destroy(currentList[i].gameObject);
		}
		currentList.Clear();

		// Unlike the unlocked tab, only the selected category is listed here.
		if(subcat=="Tree")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/ForestAchievement");
			string description = string.Empty;
			foreach(XmlNode node in nodes)
			{
				// Both flags must read "true". Tiers that are complete but uncollected appear on
				// the unlocked tab instead.
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true" )
				{				
					GameObject temp = UnityEngine.Object.Instantiate(completeItem) as GameObject;
					temp.transform.parent = completeScrollview.GetComponentInChildren<UIGrid>().transform;
					temp.transform.localScale = new Vector3(1,1,1);
					temp.transform.position = new Vector3(0,0,0);
					temp.GetComponent<AchievementCompleteController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementCompleteController>().achievement = "ForestAchievement";
					temp.GetComponent<AchievementCompleteController>().type = node.SelectSingleNode("type").InnerText;
					if(node.SelectSingleNode("value").InnerText =="1")
					{
						if(node.SelectSingleNode("type").InnerText=="Plant")
						{
							description = Localization.Get("greenskeeper")+"\n"+Localization.Get("grove_plant1stTree");
						}
						else if(node.SelectSingleNode("type").InnerText=="PlantAll")
						{
							description = Localization.Get("masterarborist")+"\n"+Localization.Get("grove_plantEachSpecies")+" 1 "+Localization.Get("achievement_time");
						}
					}
					else
					{
						if(node.SelectSingleNode("type").InnerText=="Plant")
						{
							description = Localization.Get("greenskeeper")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_trees");
						}
						else if(node.SelectSingleNode("type").InnerText=="PlantMag")
						{
							description = Localization.Get("magnolialover")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantMagnolia");
						}
						else if(node.SelectSingleNode("type").InnerText=="PlantElm")
						{
							description = Localization.Get("elmlover")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantElm");
						}
						else if(node.SelectSingleNode("type").InnerText=="PlantPine")
						{
							description = Localization.Get("pinelover")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantPine");
						}
						else if(node.SelectSingleNode("type").InnerText=="PlantEuc")
						{
							description = Localization.Get("eucalyptuslover")+"\n"+Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantEucalyptus");
						}
						else if(node.SelectSingleNode("type").InnerText=="PlantAll")
						{
							description = Localization.Get("masterarborist")+"\n"+Localization.Get("grove_plantEachSpecies")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
						}
					}
					// The last two arguments are 1 and the tier value written twice around a
					// slash, so value 10 gives "10/10".
					temp.GetComponent<AchievementCompleteController>().SetData(tree.atlas,tree.spriteName,tree.aspectRatio,description,1, node.SelectSingleNode("value").InnerText+"/"+node.SelectSingleNode("value").InnerText);
					temp.SetActive(true);
					currentList.Add(temp);
				}
			}
		}
		else if(subcat=="Food")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/FoodAchievement");
			string description = string.Empty;
			foreach(XmlNode node in nodes)
			{
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true" )
				{				
					GameObject temp = UnityEngine.Object.Instantiate(completeItem) as GameObject;
					temp.transform.parent = completeScrollview.GetComponentInChildren<UIGrid>().transform;
					temp.transform.localScale = new Vector3(1,1,1);
					temp.transform.position = new Vector3(0,0,0);
					temp.GetComponent<AchievementCompleteController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementCompleteController>().achievement = "FoodAchievement";
					temp.GetComponent<AchievementCompleteController>().type = node.SelectSingleNode("type").InnerText;
					if(node.SelectSingleNode("value").InnerText =="1")
					{
						if(node.SelectSingleNode("type").InnerText=="Food")
						{
							description = Localization.Get("foodie")+"\n"+Localization.Get("eat_1stTime");
						}
						else if(node.SelectSingleNode("type").InnerText=="Breakfast")
						{
							description = Localization.Get("breakfastchampion")+"\n"+Localization.Get("eat_breakfast_xTimes")+" 1 "+Localization.Get("achievement_time");
						}
						else if(node.SelectSingleNode("type").InnerText=="Meal")
						{
							description = Localization.Get("mealtamer")+"\n"+Localization.Get("eat_meal_xTimes")+" 1 "+Localization.Get("achievement_time");
						}
						else if(node.SelectSingleNode("type").InnerText=="Drink")
						{
							description = Localization.Get("thirstquencher")+"\n"+Localization.Get("drink_xTimes")+" 1 "+Localization.Get("achievement_time");
						}
						else if(node.SelectSingleNode("type").InnerText=="Fruit")
						{
							description = Localization.Get("applesandoranges")+"\n"+Localization.Get("eat_fruit_xTimes")+" 1 "+Localization.Get("achievement_time");
						}
						else if(node.SelectSingleNode("type").InnerText=="Veggie")
						{
							description = Localization.Get("coolasacucumber")+"\n"+Localization.Get("eat_veggie_xTimes")+" 1 "+Localization.Get("achievement_time");
						}
						else if(node.SelectSingleNode("type").InnerText=="Dessert")
						{
							description = Localization.Get("sweettooth")+"\n"+Localization.Get("eat_dessert_xTimes")+" 1 "+Localization.Get("achievement_time");
						}
						else if(node.SelectSingleNode("type").InnerText=="AllFood")
						{
							description = Localization.Get("connoissuer")+"\n"+Localization.Get("eat_everything_xTimes")+" 1 "+Localization.Get("achievement_time");
						}
					}
					else
					{
						if(node.SelectSingleNode("type").InnerText=="Food")
						{
							description = Localization.Get("foodie")+"\n"+Localization.Get("eat_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
						}
						else if(node.SelectSingleNode("type").InnerText=="Breakfast")
						{
							description = Localization.Get("breakfastchampion")+"\n"+Localization.Get("eat_breakfast_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
						}
						else if(node.SelectSingleNode("type").InnerText=="Meal")
						{
							description = Localization.Get("mealtamer")+"\n"+Localization.Get("eat_meal_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
						}
						else if(node.SelectSingleNode("type").InnerText=="Drink")
						{
							description = Localization.Get("thirstquencher")+"\n"+Localization.Get("drink_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
						}
						else if(node.SelectSingleNode("type").InnerText=="Fruit")
						{
							description = Localization.Get("applesandoranges")+"\n"+Localization.Get("eat_fruit_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
						}
						else if(node.SelectSingleNode("type").InnerText=="Veggie")
						{
							description = Localization.Get("coolasacucumber")+"\n"+Localization.Get("eat_veggie_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
						}
						else if(node.SelectSingleNode("type").InnerText=="Dessert")
						{
							description = Localization.Get("sweettooth")+"\n"+Localization.Get("eat_dessert_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
						}
						else if(node.SelectSingleNode("type").InnerText=="AllFood")
						{
							description = Localization.Get("connoissuer")+"\n"+Localization.Get("eat_everything_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
						}
					}
					temp.GetComponent<AchievementCompleteController>().SetData(food.atlas,food.spriteName,food.aspectRatio,description,1, node.SelectSingleNode("value").InnerText+"/"+node.SelectSingleNode("value").InnerText);
					temp.SetActive(true);
					currentList.Add(temp);
				}
			}
		}
		else if(subcat=="Pruning")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PruningAchievement");
			string description = string.Empty;
			foreach(XmlNode node in nodes)
			{
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true" )
				{				
					GameObject temp = UnityEngine.Object.Instantiate(completeItem) as GameObject;
					temp.transform.parent = completeScrollview.GetComponentInChildren<UIGrid>().transform;
					temp.transform.localScale = new Vector3(1,1,1);
					temp.transform.position = new Vector3(0,0,0);
					temp.GetComponent<AchievementCompleteController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementCompleteController>().achievement = "PruningAchievement";
					temp.GetComponent<AchievementCompleteController>().type = node.SelectSingleNode("type").InnerText;
					if(node.SelectSingleNode("value").InnerText =="1")
					{
						description = Localization.Get("leafstylist")+"\n"+Localization.Get("prune_1stTime");
					}
					else
					{
						description = Localization.Get("leafstylist")+"\n"+Localization.Get("prune_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					temp.GetComponent<AchievementCompleteController>().SetData(prune.atlas,prune.spriteName,prune.aspectRatio,description, 1, node.SelectSingleNode("value").InnerText+"/"+node.SelectSingleNode("value").InnerText);
					temp.SetActive(true);
					currentList.Add(temp);
				}
			}
		}
		else if(subcat=="Bugs")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/BugsAchievement");
			string description = string.Empty;
			foreach(XmlNode node in nodes)
			{
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true" )
				{				
					GameObject temp = UnityEngine.Object.Instantiate(completeItem) as GameObject;
					temp.transform.parent = completeScrollview.GetComponentInChildren<UIGrid>().transform;
					temp.transform.localScale = new Vector3(1,1,1);
					temp.transform.position = new Vector3(0,0,0);
					temp.GetComponent<AchievementCompleteController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementCompleteController>().achievement = "BugsAchievement";
					temp.GetComponent<AchievementCompleteController>().type = node.SelectSingleNode("type").InnerText;
					if(node.SelectSingleNode("value").InnerText =="1")
					{
						description = Localization.Get("bugbanisher")+"\n"+Localization.Get("removeBugs_1stTime");
					}
					else
					{
						description = Localization.Get("bugbanisher")+"\n"+Localization.Get("removeBugs_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					temp.GetComponent<AchievementCompleteController>().SetData(bugs.atlas,bugs.spriteName,bugs.aspectRatio,description, 1, node.SelectSingleNode("value").InnerText+"/"+node.SelectSingleNode("value").InnerText);
					temp.SetActive(true);
					currentList.Add(temp);
				}
			}
		}
		else if(subcat=="Potions")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PotionAchievement");
			string description = string.Empty;
			foreach(XmlNode node in nodes)
			{
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true" )
				{				
					GameObject temp = UnityEngine.Object.Instantiate(completeItem) as GameObject;
					temp.transform.parent = completeScrollview.GetComponentInChildren<UIGrid>().transform;
					temp.transform.localScale = new Vector3(1,1,1);
					temp.transform.position = new Vector3(0,0,0);
					temp.GetComponent<AchievementCompleteController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementCompleteController>().achievement = "PotionAchievement";
					temp.GetComponent<AchievementCompleteController>().type = node.SelectSingleNode("type").InnerText;
					if(node.SelectSingleNode("value").InnerText =="1")
					{
						if(node.SelectSingleNode("type").InnerText=="Love")
						{
							description = Localization.Get("lovepotion9")+"\n"+Localization.Get("potion_love_1stTime");
						}
						else if(node.SelectSingleNode("type").InnerText=="Food")
						{
							description = Localization.Get("hungerbegone")+"\n"+Localization.Get("potion_nutrient_1stTime");
						}
						else if(node.SelectSingleNode("type").InnerText=="Sun")
						{
							description = Localization.Get("purephotosynthesis")+"\n"+Localization.Get("potion_energy_1stTime");
						}
						else if(node.SelectSingleNode("type").InnerText=="Water")
						{
							description = Localization.Get("aquadoctor")+"\n"+Localization.Get("potion_water_1stTime");
						}
					}
					else
					{
						if(node.SelectSingleNode("type").InnerText=="Love")
						{
							description = Localization.Get("lovepotion9")+"\n"+Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_love");
						}
						else if(node.SelectSingleNode("type").InnerText=="Food")
						{
							description = Localization.Get("hungerbegone")+"\n"+Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_nutrient");
						}
						else if(node.SelectSingleNode("type").InnerText=="Sun")
						{
							description = Localization.Get("purephotosynthesis")+"\n"+Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_energy");
						}
						else if(node.SelectSingleNode("type").InnerText=="Water")
						{
							description = Localization.Get("aquadoctor")+"\n"+Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_water");
						}
					}
					temp.GetComponent<AchievementCompleteController>().SetData(potions.atlas,potions.spriteName,potions.aspectRatio,description, 1, node.SelectSingleNode("value").InnerText+"/"+node.SelectSingleNode("value").InnerText);
					temp.SetActive(true);
					currentList.Add(temp);
				}
			}
		}
		else if(subcat=="Games")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
			string description = string.Empty;
			foreach(XmlNode node in nodes)
			{
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true" )
				{				
					GameObject temp = UnityEngine.Object.Instantiate(completeItem) as GameObject;
					temp.transform.parent = completeScrollview.GetComponentInChildren<UIGrid>().transform;
					temp.transform.localScale = new Vector3(1,1,1);
					// Game rows start at y=1000, as on the unlocked tab, until the grid moves
					// them.
					temp.transform.position = new Vector3(0,1000,0);
					temp.GetComponent<AchievementCompleteController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementCompleteController>().achievement = "GameAchievement";
					temp.GetComponent<AchievementCompleteController>().type = node.SelectSingleNode("type").InnerText;
					if(node.SelectSingleNode("type").InnerText=="Skyhop")
					{
						description = Localization.Get("miniGames_bunnyHop_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_meters");
					}
					else if(node.SelectSingleNode("type").InnerText=="Matchtap")
					{
						description = Localization.Get("miniGames_matchBird_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Connecttwo")
					{
						description = Localization.Get("miniGames_seedLink_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Seedlingswap")
					{
						description = Localization.Get("miniGames_swapBee_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Seedlingpopper")
					{
						description = Localization.Get("miniGames_birdBurst_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Hoops")
					{
						description = Localization.Get("miniGames_basketbird_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Goal")
					{
						description = Localization.Get("miniGames_beetleball_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_goals");
					}
					else if(node.SelectSingleNode("type").InnerText=="Colortap")
					{
						description = Localization.Get("miniGames_colorBunny_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Cloudpass")
					{
						description = Localization.Get("miniGames_beeBooster_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Beetleattack")
					{
						description = "Beetle Blitz: Clear "+node.SelectSingleNode("value").InnerText+" beetles";
					}
					else if(node.SelectSingleNode("type").InnerText=="Pipes")
					{
						description = Localization.Get("miniGames_bambooBlockade_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Water")
					{
						description = Localization.Get("miniGames_thirstySeed_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_trees");
					}
					else if(node.SelectSingleNode("type").InnerText=="Fire")
					{
						description = "Hot Heads: Put out "+node.SelectSingleNode("value").InnerText+" fires";
					}
					else if(node.SelectSingleNode("type").InnerText=="Windmill")
					{
						description = Localization.Get("miniGames_windyMill_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Flowfree")
					{
						description = Localization.Get("miniGames_growFree_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Jet")
					{
						description = Localization.Get("miniGames_flappySeed_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
					}
					else if(node.SelectSingleNode("type").InnerText=="Raindrop")
					{
						description = Localization.Get("miniGames_dripDrop_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_raindrops");
					}
					temp.GetComponent<AchievementCompleteController>().SetData(games.atlas,games.spriteName,games.aspectRatio,description, 1, node.SelectSingleNode("value").InnerText+"/"+node.SelectSingleNode("value").InnerText);
					temp.SetActive(true);
					currentList.Add(temp);
				}
			}
		}
		
		if(currentList.Count>0)
		{
			completeScrollview.ResetPosition();
			completeScrollview.GetComponentInChildren<UIGrid>().repositionNow = true;
			completeScrollview.GetComponentInChildren<UIGrid>().Reposition();
			reposition = true;
			activeScroller = completeScrollview;
			// The view is switched off right after the reposition. Update switches it back on and
			// resets it once the frame delay passes, so the rows appear only after layout.
			Utilities.SetActive(activeScroller,false);
		}
	}
	
	/// <summary>
	/// Builds every tier of one category into grid, whether claimable or not, and uses tempIcon for
	/// every row. There are three button states: complete and uncollected passes active with the
	/// reward text; complete and collected passes the complete label; anything else passes the
	/// reward text with active false. These descriptions leave out the title line that the tabs put
	/// first.
	/// </summary>
	private void LoadAchievementList(string name)
	{
		LoadXML();
		
		if(currentList==null)
		{
			currentList = new List<GameObject>();
		}
		for(int i=0;i<currentList.Count;i++)
		{
			Destroy(currentList[i].gameObject);
		}
		currentList.Clear();
		
		if(name=="Tree")
		{	
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/ForestAchievement");
			string description = string.Empty;
			string buttonText;
			bool active;
			foreach(XmlNode node in nodes)
			{
				// A row is built for every node, so this list mixes claimable, finished and
				// pending tiers.
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = grid.transform;
				temp.transform.localScale = new Vector3(1,1,1);
				// Rows start far off at (1000,1000) and are placed by the grid reposition at the
				// end of the method.
				temp.transform.position = new Vector3(1000,1000,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "ForestAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
				{
					active = true;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				else if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true"  )
				{
					active = false;
					buttonText = Localization.Get("buttonComplete");
				}
				else
				{
					active = false;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					if(node.SelectSingleNode("type").InnerText=="Plant")
					{
						description = Localization.Get("grove_plant1stTree");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantAll")
					{
						description = Localization.Get("grove_plantEachSpecies")+" 1 "+Localization.Get("achievement_time");
					}
				}
				else
				{
					if(node.SelectSingleNode("type").InnerText=="Plant")
					{
						description = Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_trees");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantMag")
					{
						description = Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantMagnolia");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantElm")
					{
						description = Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantElm");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantPine")
					{
						description = Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantPine");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantEuc")
					{
						description = Localization.Get("grove_plantX")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("grove_plantEucalyptus");
					}
					else if(node.SelectSingleNode("type").InnerText=="PlantAll")
					{
						description = Localization.Get("grove_plantEachSpecies")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
				}
				// All rows of the category share tempIcon, the sprite of the selected category
				// button, rather than the fixed category sprites the tabs use.
				temp.GetComponent<AchievementItemController>().SetData(tempIcon.atlas,tempIcon.spriteName,tempIcon.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		else if(name=="Food")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/FoodAchievement");
			string description = string.Empty;
			string buttonText;
			bool active;
			foreach(XmlNode node in nodes)
			{
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = grid.transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(1000,1000,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "FoodAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
				{
					active = true;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				else if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true"  )
				{
					active = false;
					buttonText = Localization.Get("buttonComplete");
				}
				else
				{
					active = false;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					if(node.SelectSingleNode("type").InnerText=="Food")
					{
						description = Localization.Get("eat_1stTime");
					}
					else if(node.SelectSingleNode("type").InnerText=="Breakfast")
					{
						description = Localization.Get("eat_breakfast_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Meal")
					{
						description = Localization.Get("eat_meal_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Drink")
					{
						description = Localization.Get("drink_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Fruit")
					{
						description = Localization.Get("eat_fruit_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Veggie")
					{
						description = Localization.Get("eat_veggie_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="Dessert")
					{
						description = Localization.Get("eat_dessert_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
					else if(node.SelectSingleNode("type").InnerText=="AllFood")
					{
						description = Localization.Get("eat_everything_xTimes")+" 1 "+Localization.Get("achievement_time");
					}
				}
				else
				{
					if(node.SelectSingleNode("type").InnerText=="Food")
					{
						description = Localization.Get("eat_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Breakfast")
					{
						description = Localization.Get("eat_breakfast_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Meal")
					{
						description = Localization.Get("eat_meal_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Drink")
					{
						description = Localization.Get("drink_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Fruit")
					{
						description = Localization.Get("eat_fruit_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Veggie")
					{
						description = Localization.Get("eat_veggie_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="Dessert")
					{
						description = Localization.Get("eat_dessert_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
					else if(node.SelectSingleNode("type").InnerText=="AllFood")
					{
						description = Localization.Get("eat_everything_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
					}
				}
				temp.GetComponent<AchievementItemController>().SetData(tempIcon.atlas,tempIcon.spriteName,tempIcon.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		else if(name=="Pruning")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PruningAchievement");
			string description = string.Empty;
			string buttonText;
			bool active;
			foreach(XmlNode node in nodes)
			{
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = grid.transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(1000,1000,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "PruningAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
				{
					active = true;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				else if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true"  )
				{
					active = false;
					buttonText = Localization.Get("buttonComplete");
				}
				else
				{
					active = false;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					description = Localization.Get("prune_1stTime");
				}
				else
				{
					description = Localization.Get("prune_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
				}
				temp.GetComponent<AchievementItemController>().SetData(tempIcon.atlas,tempIcon.spriteName,tempIcon.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		else if(name=="Bugs")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/BugsAchievement");
			string description = string.Empty;
			string buttonText;
			bool active;
			foreach(XmlNode node in nodes)
			{
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = grid.transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(1000,1000,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "BugsAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
				{
					active = true;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				else if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true"  )
				{
					active = false;
					buttonText = Localization.Get("buttonComplete");
				}
				else
				{
					active = false;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					description = Localization.Get("removeBugs_1stTime");
				}
				else
				{
					description = Localization.Get("removeBugs_xTimes")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_times");
				}
				temp.GetComponent<AchievementItemController>().SetData(tempIcon.atlas,tempIcon.spriteName,tempIcon.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		else if(name=="Potions")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PotionAchievement");
			string description = string.Empty;
			string buttonText;
			bool active;
			foreach(XmlNode node in nodes)
			{
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = grid.transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(1000,1000,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "PotionAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
				{
					active = true;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				else if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true"  )
				{
					active = false;
					buttonText = Localization.Get("buttonComplete");
				}
				else
				{
					active = false;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				if(node.SelectSingleNode("value").InnerText =="1")
				{
					if(node.SelectSingleNode("type").InnerText=="Love")
					{
						description = Localization.Get("potion_love_1stTime");
					}
					else if(node.SelectSingleNode("type").InnerText=="Food")
					{
						description = Localization.Get("potion_nutrient_1stTime");
					}
					else if(node.SelectSingleNode("type").InnerText=="Sun")
					{
						description = Localization.Get("potion_energy_1stTime");
					}
					else if(node.SelectSingleNode("type").InnerText=="Water")
					{
						description = Localization.Get("potion_water_1stTime");
					}
				}
				else
				{
					if(node.SelectSingleNode("type").InnerText=="Love")
					{
						description = Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_love");
					}
					else if(node.SelectSingleNode("type").InnerText=="Food")
					{
						description = Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_nutrient");
					}
					else if(node.SelectSingleNode("type").InnerText=="Sun")
					{
						description = Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_energy");
					}
					else if(node.SelectSingleNode("type").InnerText=="Water")
					{
						description = Localization.Get("achievement_use")+" "+node.SelectSingleNode("value").InnerText+" "+Localization.Get("potion_water");
					}
				}
				temp.GetComponent<AchievementItemController>().SetData(tempIcon.atlas,tempIcon.spriteName,tempIcon.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}
		else if(name=="Games")
		{
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
			string description = string.Empty;
			string buttonText;
			bool active;
			foreach(XmlNode node in nodes)
			{
				GameObject temp = UnityEngine.Object.Instantiate(item) as GameObject;
				temp.transform.parent = grid.transform;
				temp.transform.localScale = new Vector3(1,1,1);
				temp.transform.position = new Vector3(1000,1000,0);
				temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
				temp.GetComponent<AchievementItemController>().achievement = "GameAchievement";
				temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
				if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false"  )
				{
					active = true;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				else if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="true"  )
				{
					active = false;
					buttonText = Localization.Get("buttonComplete");
				}
				else
				{
					active = false;
					buttonText = Localization.Get("buttonReward")+"\n:C "+node.SelectSingleNode("rewardValue").InnerText;
				}
				if(node.SelectSingleNode("type").InnerText=="Skyhop")
				{
					description = Localization.Get("miniGames_bunnyHop_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_meters");
				}
				else if(node.SelectSingleNode("type").InnerText=="Matchtap")
				{
					description = Localization.Get("miniGames_matchBird_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Connecttwo")
				{
					description = Localization.Get("miniGames_seedLink_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Seedlingswap")
				{
					description = Localization.Get("miniGames_swapBee_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Seedlingpopper")
				{
					description = Localization.Get("miniGames_birdBurst_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Hoops")
				{
					description = Localization.Get("miniGames_basketbird_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Goal")
				{
					description = Localization.Get("miniGames_beetleball_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_goals");
				}
				else if(node.SelectSingleNode("type").InnerText=="Colortap")
				{
					description = Localization.Get("miniGames_colorBunny_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Cloudpass")
				{
					description = Localization.Get("miniGames_beeBooster_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Beetleattack")
				{
					description = "Beetle Blitz: Clear "+node.SelectSingleNode("value").InnerText+" beetles";
				}
				else if(node.SelectSingleNode("type").InnerText=="Pipes")
				{
					description = Localization.Get("miniGames_bambooBlockade_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Water")
				{
					description = Localization.Get("miniGames_thirstySeed_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_trees");
				}
				else if(node.SelectSingleNode("type").InnerText=="Fire")
				{
					description = "Hot Heads: Put out "+node.SelectSingleNode("value").InnerText+" fires";
				}
				else if(node.SelectSingleNode("type").InnerText=="Windmill")
				{
					description = Localization.Get("miniGames_windyMill_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Flowfree")
				{
					description = Localization.Get("miniGames_growFree_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Jet")
				{
					description = Localization.Get("miniGames_flappySeed_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_points");
				}
				else if(node.SelectSingleNode("type").InnerText=="Raindrop")
				{
					description = Localization.Get("miniGames_dripDrop_achievement")+node.SelectSingleNode("value").InnerText+" "+Localization.Get("achievement_raindrops");
				}
				temp.GetComponent<AchievementItemController>().SetData(tempIcon.atlas,tempIcon.spriteName,tempIcon.aspectRatio,description,active,buttonText);
				temp.SetActive(true);
				currentList.Add(temp);
			}
		}

		// The indicator refresh reloads the file; it runs after the rows have been built from the
		// earlier load.
		SetActiveAchievements();
		
		// reposition is set without touching activeScroller, so Update resets whichever scroll
		// view a Show method set last.
		grid.repositionNow = true;
		grid.Reposition();
		reposition = true;
	}

	/// <summary>
	/// Reads the tree count from the player data and the four species counters from preferences,
	/// then evaluates all forest tiers against them.
	/// </summary>
	public void CheckForestAchievements()
	{
		CheckPlantingAchievements(pManager.numTreesInMyForest,CryptoPlayerPrefs.GetInt("ElmPlanted"),CryptoPlayerPrefs.GetInt("PinePlanted"),CryptoPlayerPrefs.GetInt("MagnoliaPlanted"),CryptoPlayerPrefs.GetInt("EucalyptusPlanted"));
		SetActiveAchievements();
	}

	// count planting, elm planting, pine, mag
	private void CheckPlantingAchievements(int plantCount, int elmCount, int pineCount, int magCount, int eucCount)
	{
		LoadXML();
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/ForestAchievement");
		int counter = 0;
		// planters is the lowest of the elm, pine and magnolia counts, so PlantAll tier n
		// completes only once each of those three species reaches n.
		int planters = Mathf.Min(new int[3]{elmCount,pineCount,magCount});
		foreach(XmlNode node in nodes)
		{
			if(node.SelectSingleNode("type").InnerText == "Plant" )
			{
				// Tier values are parsed with Convert.ToInt16. A value outside the 16-bit range
				// throws and stops the check before anything is saved.
				if(plantCount>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "PlantElm" )
			{
				if(elmCount>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "PlantPine" )
			{
				if(pineCount>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "PlantMag" )
			{
				if(magCount>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "PlantEuc" )
			{
				if(eucCount>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "PlantAll" )
			{
				if(planters>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
		}
		// The save comes before the popup is queued, so the popup and any later reload see the new
		// flags.
		SaveXML();
		if(counter>0 && Application.loadedLevelName=="CoreGame")
		{
			// The popup is always given type Plant, whichever forest type actually completed.
			pManager.AddToPopupsQueue(() => { popup.GetComponent<AchievementPopupController>().Show("ForestAchievement","Plant"); } );
			pManager.PlayAudio(pManager.sfx_achievement);
		}
		SetActiveAchievements();
	}

	/// <summary>
	/// Only tiers whose type equals the given string are checked. A type that matches no node still
	/// saves the file and refreshes the indicator, but queues nothing.
	/// </summary>
	public void CheckPotionAchievements(string type, int potCount)
	{
		LoadXML();
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PotionAchievement");
		int counter = 0;
		foreach(XmlNode node in nodes)
		{
			if(node.SelectSingleNode("type").InnerText == type )
			{					
				Debug.Log("FOUND "+type+" ACHIEVEMENT");
				if(potCount>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
		}
		SaveXML();
		if(counter>0 && Application.loadedLevelName=="CoreGame")
		{
			// The lambda captures type, so the popup shows the potion type from this call when the
			// queue runs it.
			pManager.AddToPopupsQueue(() => { popup.GetComponent<AchievementPopupController>().Show("PotionAchievement",type); } );
			pManager.PlayAudio(pManager.sfx_achievement);
		}
		SetActiveAchievements();
	}

	/// <summary>
	/// Pruning tiers are checked by value alone, with no type filter. Every incomplete tier at or
	/// below pruneCount becomes complete.
	/// </summary>
	public void CheckPruneAchievements(int pruneCount)
	{
		LoadXML();
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PruningAchievement");
		int counter = 0;
		foreach(XmlNode node in nodes)
		{
			if(pruneCount>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
			   && node.SelectSingleNode("complete").InnerText == "false" )
			{
				node.SelectSingleNode("complete").InnerText = "true";
				counter++;
			}
		}
		SaveXML();
		if(counter>0 && Application.loadedLevelName=="CoreGame")
		{
			pManager.AddToPopupsQueue(() => { popup.GetComponent<AchievementPopupController>().Show("PruningAchievement",string.Empty); } );
			pManager.PlayAudio(pManager.sfx_achievement);
		}
		SetActiveAchievements();
	}

	/// <summary>
	/// Bug tiers follow the same threshold rule. Here the parameter named counter is the bug count,
	/// and ctr counts the tiers newly completed.
	/// </summary>
	public void CheckBugAchievements(int counter)
	{
		LoadXML();
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/BugsAchievement");
		int ctr = 0;
		foreach(XmlNode node in nodes)
		{
			if(counter>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
			   && node.SelectSingleNode("complete").InnerText == "false" )
			{
				node.SelectSingleNode("complete").InnerText = "true";
				ctr++;
			}
		}
		print(ctr+" achievements completed. sending to popup controller");
		SaveXML();
		if(ctr>0 && Application.loadedLevelName=="CoreGame")
		{
			pManager.AddToPopupsQueue(() => { popup.GetComponent<AchievementPopupController>().Show("BugsAchievement",string.Empty); } );
			pManager.PlayAudio(pManager.sfx_achievement);
		}
		SetActiveAchievements();
	}

	/// <summary>
	/// Each of the eight food types is measured against its own argument, and nodes of any other
	/// type are skipped. The popup is always queued with type Food.
	/// </summary>
	public void CheckFoodAchievements(int foods,int breakfast, int meal, int drink, int fruit, int veggie, int dessert, int allFood)
	{
		LoadXML();
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/FoodAchievement");
		int counter = 0;
		foreach(XmlNode node in nodes)
		{
			if(node.SelectSingleNode("type").InnerText == "Food" )
			{
				if(foods>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "Breakfast" )
			{
				if(breakfast>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "Meal" )
			{
				if(meal>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "Drink" )
			{
				if(drink>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "Fruit" )
			{
				if(fruit>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "Veggie" )
			{
				if(veggie>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "Dessert" )
			{
				if(dessert>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
			else if(node.SelectSingleNode("type").InnerText == "AllFood" )
			{
				if(allFood>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					counter++;
				}
			}
		}
		SaveXML();
		if(counter>0 && Application.loadedLevelName=="CoreGame")
		{
			pManager.AddToPopupsQueue(() => { popup.GetComponent<AchievementPopupController>().Show("FoodAchievement","Food"); } );
			pManager.PlayAudio(pManager.sfx_achievement);
		}
		SetActiveAchievements();
	}

	/// <summary>
	/// Reads the high score for the given game from the preference key formed by the type plus
	/// HighScore, for example HoopsHighScore. Every incomplete tier of that type at or below the
	/// score is then completed.
	/// </summary>
	public void CheckMinigameAchievements(string type)
	{
		LoadXML();
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
		int counter = 0;
		foreach(XmlNode node in nodes)
		{
			if(node.SelectSingleNode("type").InnerText == type )
			{
				// The comparison is >=, so reaching the exact threshold completes a tier. For
				// example, a score of 50 completes tiers at 25 and 50 but not 100.
				if(CryptoPlayerPrefs.GetInt(type+"HighScore")>=Convert.ToInt16(node.SelectSingleNode("value").InnerText)
				   && node.SelectSingleNode("complete").InnerText == "false" )
				{
					node.SelectSingleNode("complete").InnerText = "true";
					UnityEngine.MonoBehaviour.print("Game achievement for "+type);
					counter++;
				}
			}
		}
		SaveXML();
		if(counter>0 && Application.loadedLevelName=="CoreGame")
		{
			pManager.AddToPopupsQueue(() => { popup.GetComponent<AchievementPopupController>().Show("GameAchievement",type); } );
			pManager.PlayAudio(pManager.sfx_achievement);
		}
		SetActiveAchievements();
	}

	/// <summary>
	/// Shows activeIndicator exactly when GetActiveAchievements finds at least one claimable tier.
	/// Each call reloads the file.
	/// </summary>
	public void SetActiveAchievements()
	{
		if(GetActiveAchievements())
		{
			activeIndicator.SetActive(true);
		}
		else
		{
			activeIndicator.SetActive(false);
		}
	}

	/// <summary>
	/// Counts tiers that are complete and not collected across all six categories and returns true
	/// for any count above zero. It reloads the file first and writes the unchanged document back
	/// with SaveXML before returning.
	/// </summary>
	public bool GetActiveAchievements()
	{
		int counter = 0;
		LoadXML();
		
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/ForestAchievement");
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false" )
			{
				counter++;
			}
		}
		
		nodes = xmlDoc.SelectNodes("Achievements/FoodAchievement");
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false" )
			{
				counter++;
			}
		}
		
		nodes = xmlDoc.SelectNodes("Achievements/PruningAchievement");
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false" )
			{
				counter++;
			}
		}
		
		nodes = xmlDoc.SelectNodes("Achievements/BugsAchievement");
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false" )
			{
				counter++;
			}
		}
		
		nodes = xmlDoc.SelectNodes("Achievements/PotionAchievement");
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false" )
			{
				counter++;
			}
		}

		nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("complete").InnerText=="true" && node.SelectSingleNode("collected").InnerText=="false" )
			{
				counter++;
			}
		}

		SaveXML();

		if(counter>0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Claims a row: it finds the uncollected node whose category, type and rewardValue match the
	/// row, marks it collected, and pays the reward as coins and experience. It then gives the
	/// button its finished look, saves, and rebuilds the unlocked tab. Matching uses the reward
	/// text, so two uncollected tiers of one type with the same reward are both paid in one call.
	/// </summary>
	public void AwardAndRemove(GameObject temp)
	{
		AchievementItemController temp2 = temp.GetComponent<AchievementItemController>();
		LoadXML();
		// temp2.achievement is the element name set when the row was built, such as
		// FoodAchievement, which makes the XPath Achievements/FoodAchievement.
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/"+temp2.achievement);
		foreach(XmlNode node in nodes)
		{
			if( node.SelectSingleNode("type").InnerText==temp2.type
               	&& node.SelectSingleNode("rewardValue").InnerText==temp2.value
               	&& node.SelectSingleNode("collected").InnerText=="false" )
			{
				node.SelectSingleNode("collected").InnerText = "true";
				// Coins equal the reward value. Convert.ToInt16 throws for text that is not a
				// 16-bit whole number.
				pManager.AddCoins(Convert.ToInt16(temp2.value));

				// The anchor is first parented to the button to take its position, then moved
				// under the row's grandparent. Reparenting keeps the world position, so the effect
				// spawns at the button but lives outside the row that ShowUnlocked destroys at the
				// end of this method.
				vfxAnchor.transform.parent = temp2.button.transform;
				vfxAnchor.transform.localPosition = new Vector3(0,0,0);
				vfxAnchor.transform.parent = temp2.transform.parent.parent.transform;
				NGUITools.AddChild(vfxAnchor, RoomController.FX_UICollectCoins);
				// Experience is the reward times XPAchievementsRate, scaled by the multiplier for
				// a forest of 0, 1 or 2 trees; with 3 or more trees no multiplier applies. The int
				// cast truncates: reward 25 at rate 0.5 gives 12.5, which becomes 12 alone, or 25
				// after a OneTreeMult of 2.
				float exp = Convert.ToInt16(temp2.value)*pManager.XPAchievementsRate;
				if(pManager.numTreesInMyForest==0)
				{
					exp *= pManager.ZeroTreeMult;
				}
				else if(pManager.numTreesInMyForest==1)
				{
					exp *= pManager.OneTreeMult;
				}
				else if(pManager.numTreesInMyForest==2)
				{
					exp *= pManager.TwoTreeMult;
				}
				MonoBehaviour.print("ADDING ACHIEVEMENT XP: "+exp);
				pManager.AddExp((int)exp);
				// These button changes last only until ShowUnlocked below destroys the row, since
				// a collected tier no longer qualifies for that tab.
				temp2.buttonText.text = Localization.Get("buttonComplete");
				temp2.button.isEnabled = false;
				// The disabled and default colors are both set to white and the color is updated
				// at once, so the disabled button keeps a white look.
				temp2.button.disabledColor = Color.white;
				temp2.button.defaultColor = Color.white;
				temp2.buttonText.color = Color.white;
				temp2.button.UpdateColor(true);
			}
		}
		// The save must come before the rebuild, because ShowUnlocked reloads from the file and
		// would otherwise still list the claimed tier.
		SaveXML();
		SetActiveAchievements();
		ShowUnlocked();
	}

	public void scrollOn()
	{
	}
	public void scrollOff()
	{
	}

	/// <summary>
	/// Replaces the document with a fresh parse of the file. When the file is missing, the previous
	/// document is kept as it is. Unsaved edits are discarded, which is why every method that
	/// changes flags saves before the next reload.
	/// </summary>
	private void LoadXML() // load but does not save current changes!
	{
		Debug.Log( "inside LoadXML, loading from path: "+path );
		if(File.Exists(path) )
		{
			string data = File.ReadAllText( path );
			Debug.Log("achievement doc looks like: "+data);
			xmlDoc = new XmlDocument();
			// With no resolver, any DTD or external entity referenced in the file is not fetched.
			xmlDoc.XmlResolver = null;
			// Malformed XML throws here, after xmlDoc has already been replaced by a new empty
			// document.
			xmlDoc.Load(new StringReader(data));
		}
	}

	/// <summary>
	/// File.CreateText creates the file or truncates an existing one, then the whole current
	/// document is written to it.
	/// </summary>
	private void SaveXML() // replace data file with new xml
	{
		StreamWriter sw = File.CreateText( path );
		xmlDoc.Save( sw );
		sw.Close();
	}

	/// <summary>
	/// Joins persistentDataPath and the file name by plain concatenation, with no separator added
	/// between them.
	/// </summary>
	private string getPath(string file)
	{
		return Application.persistentDataPath + file;
	}
}
