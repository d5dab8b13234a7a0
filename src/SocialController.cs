/*
 * Builds share messages for tree growth, tree planting, minigame scores and tree photos, and
 * passes them to the PlayerDataController on the same game object. LoadTweetFormats reads an XML
 * file once. For each message it picks the event_N element named by that message's useevent value,
 * and it keeps the forest-handle nodes. Until then the built-in formats apply. Each Share method
 * fills the *placeholders* in its format, writes the controller's temporary screenshot as a PNG to
 * the controller's save path when one exists, and hands path and text to ts_ShareImage.
 * Share_TreePlanted reads the forest-handle nodes, which only LoadTweetFormats sets, so the loader
 * has to run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

public class SocialController : MonoBehaviour {
	private PlayerDataController pManager;
	/// <summary>
	/// Stays null until LoadTweetFormats parses the file, and that null check makes later calls
	/// skip the parse.
	/// </summary>
	private XmlDocument tweetsXmlDoc = null;
	
	private XmlNodeList forestHandlesNL;
	private Dictionary<string, string> forestHandles;
	
	private static Dictionary<string,int> bmr;

	/// <summary>
	/// These defaults are used until LoadTweetFormats replaces them. The Share methods substitute
	/// the *treetype*, *foresthandle*, *score* and *minigame* markers.
	/// </summary>
	private string levelUpFormat = "My *treetype* Tree just grew up! @treestorygame";
	private string treePlantingFormat = "I planted my *treetype* Tree to the @*foresthandle* campaign! @treestorygame";
	private string minigameScoreFormat = "I just scored *score* in *minigame*! @treestorygame";

	void Awake() {
		// Every Share method dereferences this controller, so it must sit on the same game object.
		pManager = this.gameObject.GetComponent <PlayerDataController> ();
		forestHandles = new Dictionary<string, string> ();
	}

	public IEnumerator LoadTweetFormats() {
		if (tweetsXmlDoc == null) {
			string _contents = File.ReadAllText (RoomController.tsTweetsLocalPath);
			tweetsXmlDoc = new XmlDocument ();
			// With no resolver, the parser fetches no external entities or DTDs that the file
			// refers to.
			tweetsXmlDoc.XmlResolver = null;
			tweetsXmlDoc.LoadXml (_contents);
			// Yielding a plain object pauses the coroutine for one frame before the nodes are
			// read.
			yield return tweetsXmlDoc;

			//set level-up tweet
			XmlNodeList levelUpNL = tweetsXmlDoc.SelectNodes ("treestorytweets/levelup");
			if (levelUpNL != null) {
				int useEvent;
				// A useevent of 2 selects the element event_2. Text that fails to parse leaves
				// useEvent at 0 and so selects event_0.
				int.TryParse(levelUpNL [0] ["useevent"].InnerText, out useEvent);
				levelUpFormat = levelUpNL [0] ["event_" + useEvent.ToString ()].InnerText;
			} else {
				levelUpFormat = "My *treetype* Tree just grew up! @treestorygame";
			}

			//set tree-planting tweet
			XmlNodeList treePlantingNL = tweetsXmlDoc.SelectNodes ("treestorytweets/treeplanting");
			if (treePlantingNL != null) {
				int useEvent;
				int.TryParse(treePlantingNL [0] ["useevent"].InnerText, out useEvent);
				treePlantingFormat = treePlantingNL [0] ["event_" + useEvent.ToString ()].InnerText;
			} else {
				// This fallback has no *foresthandle* marker, unlike the field's initial value.
				treePlantingFormat = "I planted my *treetype* Tree! @treestorygame";
			}

			//set minigame-score tweet
			XmlNodeList minigameScoreNL = tweetsXmlDoc.SelectNodes ("treestorytweets/minigamescore");
			if (minigameScoreNL != null) {
				int useEvent;
				int.TryParse(minigameScoreNL [0] ["useevent"].InnerText, out useEvent);
				minigameScoreFormat = minigameScoreNL [0] ["event_" + useEvent.ToString ()].InnerText;
			} else {
				minigameScoreFormat = "I just scored *score* in *minigame*! @treestorygame";
			}
			// Share_TreePlanted looks up forest names as child elements of the first node in this
			// list.
			forestHandlesNL = tweetsXmlDoc.SelectNodes("treestorytweets/foresthandles");
		}
		Debug.Log("Social Controller formats ready to be used!");
	}

	public void Share_GrowTreeToAge(TreeType tType, TreePhase tPhase) {
		string useTweet = levelUpFormat;

		useTweet=useTweet.Replace ("*treetype*", tType.ToString ());
		// The phase appears only if the loaded format contains *treephase*; the built-in default
		// does not contain it.
		useTweet=useTweet.Replace ("*treephase*", tPhase.ToString ());

		byte[] bytes = pManager._tempScreenshot != null ? pManager._tempScreenshot.EncodeToPNG() : null; 
		string saveLoc = pManager.GetFinalSavePath (true);

		// Without a screenshot, no file is written and null goes to ts_ShareImage in place of a
		// path.
		if (pManager._tempScreenshot != null) {
			File.WriteAllBytes (saveLoc, bytes); 
		} else {
			saveLoc=null;
		}
		pManager.ts_ShareImage(saveLoc,"My tree just grew up!",useTweet,"Share your tree:");
	}
	public void Share_TreePlanted(TreeType treeName, string forestName) {
		string tempHandle= "treestorygameforest";
		
		// The forest name becomes an element name by lowercasing it and dropping spaces, so "Green
		// Valley" becomes greenvalley. A name with no matching element keeps the
		// treestorygameforest handle.
		string foresthandlestring = forestName.ToLower ();
		foresthandlestring = foresthandlestring.Replace (" ", string.Empty);
		if (forestHandlesNL [0] [foresthandlestring] != null) {
			tempHandle = forestHandlesNL [0] [foresthandlestring].InnerText;
		}
		
		string useTweet = treePlantingFormat;
		
		useTweet=useTweet.Replace ("*treetype*", treeName.ToString());
		useTweet=useTweet.Replace ("*foresthandle*", tempHandle);
		
		byte[] bytes = pManager._tempScreenshot != null ? pManager._tempScreenshot.EncodeToPNG() : null; 
		string saveLoc = pManager.GetFinalSavePath (true);
		
		if (pManager._tempScreenshot != null) {
			File.WriteAllBytes (saveLoc, bytes); 
		} else {
			saveLoc=null;
		}
		
		pManager.ts_ShareImage(saveLoc,"I just planted a tree!",useTweet,"Share your planted tree:");
	}
	public void Share_ScoreMinigame(string inPrefPrefix, int score) {
		// Unlike the growth and planting shares, nothing at all is shared when there is no
		// screenshot.
		if (pManager._tempScreenshot != null) {
			Debug.Log ("Share_ScoreMinigame");
			string useTweet = minigameScoreFormat;

			useTweet = useTweet.Replace ("*score*", score.ToString ());
			// The prefix is mapped to a display name here and again for the title below.
			useTweet = useTweet.Replace ("*minigame*", this.GetNewMinigameName(inPrefPrefix));
			
			byte[] bytes = pManager._tempScreenshot.EncodeToPNG(); 
			string saveLoc = pManager.GetFinalSavePath (true);

			File.WriteAllBytes (saveLoc, bytes);

			pManager.ts_ShareImage (saveLoc, "TreeStory " + GetNewMinigameName (inPrefPrefix) + " High-score!", useTweet, "Share TreeStory high-score:");
		}
	}
	public void Share_TreeScreen() {
		// The name from GetName fills the title, the message and the prompt.
		if (pManager._tempScreenshot != null) {
			string saveLoc = pManager.GetFinalSavePath(true);
			File.WriteAllBytes(saveLoc,pManager._tempScreenshot.EncodeToPNG ());
			pManager.ts_ShareImage(saveLoc,pManager.GetName()+" in TreeStory","Take a look at my tree "+pManager.GetName()+"!","Share "+pManager.GetName()+"'s photo:");
		}
	}
	
	/// <summary>
	/// Maps an internal minigame prefix to its display name, so "Jet" gives "Flappy Seed". Any
	/// other string, including null, falls to the default, which still reads correctly after "in"
	/// in the score message.
	/// </summary>
	private string GetNewMinigameName(string oldMinigameName) {
		string newMinigameName= string.Empty;
		switch (oldMinigameName) {
		case "Connecttwo":
			newMinigameName="Seed Link";
			break;
		case "Fire":
			newMinigameName="Hot Heads";
			break;
		case "Flowfree":
			newMinigameName="Grow Free";
			break;
		case "Goal":
			newMinigameName="BeetleBall";
			break;
		case "Hoops":
			newMinigameName="BasketBird";
			break;
		case "Matchtap":
			newMinigameName="Match-a-bird";
			break;
		case "Pipes":
			newMinigameName="Bamboo Blockade";
			break;
		case "Seedlingpopper":
			newMinigameName="Bird Burst";
			break;
		case "Seedlingswap":
			newMinigameName="Swap-a-Bee";
			break;
		case "Skyhop":
			newMinigameName="Bunny Hop";
			break;
		case "Water":
			newMinigameName="Thirsty Seed";
			break;
		case "Windmill":
			newMinigameName="Windy Mill";
			break;
		case "Beetleattack":
			newMinigameName="Beetle Blitz";
			break;
		case "Cloudpass":
			newMinigameName="Bee Booster";
			break;
		case "Colortap":
			newMinigameName="Color Bunny";
			break;
		case "Jet":
			newMinigameName="Flappy Seed";
			break;
		case "Raindrop":
			newMinigameName="Drip Drop";
			break;
		default:
			newMinigameName="a Tree Story minigame";
			break;
		}
		return newMinigameName;
	}
}
