/*
 * Builds a popup that lists achievements which are complete but not yet collected, reading them
 * from an XML file in persistent storage, and pays out a reward when a row's button is tapped.
 * Show reads the group named by its first argument, clones one row per qualifying node under the
 * grid, and fills each row with localized text. It then sizes the background by row count, starts
 * a re-layout that FixedUpdate runs for 25 physics steps, and points the Android back handler at
 * Hide. AwardAndRemove reloads the file, adds coins and experience for matching uncollected nodes,
 * marks them collected and saves the file. A static flag loaded in Awake decides whether reward
 * buttons pulse, and the first payout turns it off.
 */
using UnityEngine;
using System.Collections.Generic;

using System.Xml;
using System.IO;

public class AchievementPopupController : MonoBehaviour {
	/// <summary>
	/// Template row that Show clones once for each listed achievement; each clone must carry an
	/// AchievementItemController with an icon, button and buttonText.
	/// </summary>
	public GameObject item;
	/// <summary>
	/// Background whose height and position Show sets from the number of rows created.
	/// </summary>
	public UISprite menuBG;
	public UIGrid grid;
	public UIScrollView scrollview;
	public UIWidget closeBtn;
	public GameObject shadow;

	/// <summary>
	/// Replaced by a freshly parsed document on every LoadXML; if the file does not exist, the
	/// previous document stays in use (an empty one right after Start), so queries find nothing and
	/// no rows appear.
	/// </summary>
	private XmlDocument xmlDoc;
	/// <summary>
	/// Appended to persistentDataPath with no separator, and ".txt" is added on load and save, so a
	/// persistentDataPath of /p gives /pachievements.txt.
	/// </summary>
	private string fileName = "achievements";
	private string path;
	/// <summary>
	/// Rows created by the last Show; the next Show destroys all of them before building new ones.
	/// </summary>
	private List<GameObject> currentList;
	/// <summary>
	/// Number of rows the current Show created; a value of exactly 1 selects the short background.
	/// </summary>
	private int count;
	private UIPanel panel;
	private string trigger;
	private PlayerDataController pManager;

	/// <summary>
	/// While true, FixedUpdate keeps resetting the scroll view and re-laying out the grid;
	/// repoCount counts those steps.
	/// </summary>
	private bool reposition = false;
	private int repoCount = 0;

	/// <summary>
	/// Static, so every instance of this popup shares it; true makes new reward buttons pulse
	/// through their TweenScale.
	/// </summary>
	private static bool firstAchievement = true;

	// Use this for initialization
	void Awake () {
		// No stored key means no payout has happened yet, so it stores 1 and treats the player as
		// new; only a stored 0, written by AwardAndRemove, turns pulsing off, and any other stored
		// value counts as true.
		if(!CryptoPlayerPrefs.HasKey("firstAchievement")){
			CryptoPlayerPrefs.SetInt("firstAchievement", 1);
			firstAchievement = true;
		} else if (CryptoPlayerPrefs.GetInt("firstAchievement") == 0){
			firstAchievement = false;
		} else {
			firstAchievement = true;
		}

	}

	/// <summary>
	/// Caches the player data manager, which must exist as an object named PlayerDataManager, and
	/// hides the panel with alpha 0 until a TweenAlpha fades it in.
	/// </summary>
	void Start () {
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		panel = GetComponent<UIPanel>();
		panel.alpha = 0;

		// Starts with an empty document so that queries before any file exists return no nodes
		// instead of failing on null.
		xmlDoc = new XmlDocument();
		path = getPath();
	}

	/// <summary>
	/// Runs after Show: every physics step resets the scroll view and asks the grid to reposition,
	/// so the rows placed off-screen settle into place even if their sizes change over several
	/// frames.
	/// </summary>
	void FixedUpdate(){
		if(reposition){
			repoCount++;
			scrollview.ResetPosition();
			grid.repositionNow = true;

			// repoCount goes 1, 2 … 25; the test passes on the 25th step, which ends the loop and
			// resets the counter for the next Show.
			if(repoCount > 24){
				repoCount = 0;
				reposition = false;
			}
		}
	}

	/// <summary>
	/// Turns the manager's level-up check off when the given panel is fully visible and on
	/// otherwise; the test is exact, so a panel still fading at alpha 0.5 counts as not visible.
	/// </summary>
	public void SetCheckLevelUp(GameObject obj) {
		if(obj.GetComponent<UIPanel>().alpha == 1){
			pManager.SetCheckLevelUp(false);
		} else {
			pManager.SetCheckLevelUp(true);
		}
	}

	/// <summary>
	/// Fades the popup and its shadow out by reversing their tweens, then hands control back: the
	/// back button unloads the open menu screen if there is one, or does nothing otherwise.
	/// </summary>
	public void Hide () {
		scrollview.ResetPosition();
		pManager.PlayAudio(pManager.sfx_button_close);
		shadow.GetComponent<TweenAlpha>().PlayReverse();
		GetComponent<TweenAlpha>().PlayReverse();

		if(pManager.rController.GetCurrentMenu() != null){
			PlayerDataController.AndroidBackMethod = delegate{
				pManager.rController.unLoadMenuScreen();
			};
		}
		else{
			PlayerDataController.AndroidBackMethod = null;
		}

		// The coroutine belongs to the manager but is started on this component, so it runs only
		// while this component's object stays active.
		StartCoroutine(pManager.HideAndShowNextInQueue());

	}
	
	/// <summary>
	/// The type argument filters nodes only in the Potion and Game groups; Bugs, Pruning, Potion
	/// and Game rows store it as their type, while Forest and Food rows take their type from the
	/// node. AwardAndRemove pays only nodes whose type equals the row's type.
	/// </summary>
	public void Show (string achievement, string type)
	{
		// Looks up the manager again so the reference exists even if Show runs before this
		// component's Start.
		pManager = GameObject.Find("PlayerDataManager").GetComponent<PlayerDataController>();
		// Keeps the level-up check off while the popup is open; SetCheckLevelUp can turn it back
		// on.
		pManager.SetCheckLevelUp(false);
		shadow.GetComponent<TweenAlpha>().PlayForward();
		GetComponent<TweenAlpha>().PlayForward();

		// Each Show starts from an empty list: it resets the count and destroys and forgets the
		// previous rows, so calling Show twice never stacks rows.
		count = 0;
		if(currentList == null){
			currentList = new List<GameObject>();
		}
		for(int i = 0; i < currentList.Count; i++){
			Destroy(currentList[i].gameObject);
		}
		currentList.Clear();


		// Sends an analytics event each time the popup is built, whether or not any rows qualify.
		SwrveComponent.Instance.SDK.NamedEvent("popup_achievement", null);

		if(achievement == "ForestAchievement"){ //FOREST ACHIEVEMENTS!!!


			// Each group reloads the file, so the rows reflect the latest saved state, including
			// collections made since the last Show.
			LoadXML();
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/ForestAchievement");
			foreach (XmlNode node in nodes){

				// A node is listed only when its complete text is exactly "true" and its collected
				// text exactly "false"; other spellings such as "True" leave it out.
				if(node.SelectSingleNode("complete").InnerText == "true" && node.SelectSingleNode("collected").InnerText == "false"){
					
					GameObject temp = Instantiate(item) as GameObject;
					temp.SetActive(true);
					temp.transform.parent = grid.transform;
					temp.transform.localScale = new Vector3(1, 1, 1);
					// Starts the row far away so it is not seen at a stray spot before the grid
					// lays it out.
					temp.transform.position = new Vector3(1000, 1000, 0);
					// rewardValue is kept as text; AwardAndRemove uses it both to find the node
					// again and as the coin amount.
					temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementItemController>().achievement = achievement;
					temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
					temp.GetComponent<AchievementItemController>().icon.spriteName = "forestIcon";

					// Enables the pulse tween on the reward button only while no achievement has
					// ever been collected.
					if(firstAchievement){
						temp.GetComponent<AchievementItemController>().button.GetComponent<TweenScale>().enabled = true;
					}

					bool stat = false;
					string but = "";
					// The enclosing test already requires collected to be "false", so rows built
					// here get the reward label, for example the buttonReward text, a newline, ":C
					// " and 50 for a rewardValue of 50, with stat true.
					if(node.SelectSingleNode("collected").InnerText == "false"){
						but = Localization.Get("buttonReward") + "\n:C " + node.SelectSingleNode("rewardValue").InnerText;
						stat = true;
					} else {
						but = Localization.Get("buttonComplete");
						stat = false;
					}

					string word = string.Empty;

					// A value of "1" selects first-time wording, and any other value puts the
					// number into the sentence; for example, type Plant with value 10 gives the
					// greenskeeper title, a newline, then grove_plantX, 10 and grove_trees. A type
					// with no branch here leaves the text empty.
					if (node.SelectSingleNode("value").InnerText == "1") {
						if (node.SelectSingleNode ("type").InnerText == "Plant") {
							word = Localization.Get ("grove_plant1stTree");
						} else if (node.SelectSingleNode ("type").InnerText == "PlantAll") {
							word = Localization.Get ("grove_plantEachSpecies")+ " " + "1 " + Localization.Get ("achievement_time");
						}
					} else {
						if (node.SelectSingleNode ("type").InnerText == "Plant") {
							word = Localization.Get ("greenskeeper") + "\n" + Localization.Get ("grove_plantX") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("grove_trees");
						} else if (node.SelectSingleNode ("type").InnerText == "PlantMag") {
							word = Localization.Get ("magnolialover") + "\n" + Localization.Get ("grove_plantX") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("grove_plantMagnolia");
						} else if (node.SelectSingleNode ("type").InnerText == "PlantElm") {
							word = Localization.Get ("elmlover") + "\n" + Localization.Get ("grove_plantX") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("grove_plantElm");
						} else if (node.SelectSingleNode ("type").InnerText == "PlantPine") {
							word = Localization.Get ("pinelover") + "\n" + Localization.Get ("grove_plantX") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("grove_plantPine");
						} else if (node.SelectSingleNode ("type").InnerText == "PlantEuc") {
							word = Localization.Get ("eucalyptuslover") + "\n" + Localization.Get ("grove_plantX") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("grove_plantEucalyptus");
						} else if (node.SelectSingleNode ("type").InnerText == "PlantAll") {
							word = Localization.Get ("masterarborist") + "\n" + Localization.Get ("grove_plantEachSpecies") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
						}
					}

					// Passes the row's own icon atlas, sprite name and aspect ratio back in along
					// with the text and reward label, so SetData applies the forest sprite set
					// just above.
					temp.GetComponent<AchievementItemController>().SetData(temp.GetComponent<AchievementItemController>().icon.atlas, temp.GetComponent<AchievementItemController>().icon.spriteName, temp.GetComponent<AchievementItemController>().icon.aspectRatio, word, stat, but);
					count++;
					currentList.Add(temp);
				}
			}
		}


		// Potion rows must also match the requested type, so one call lists only potions of that
		// kind.
		if(achievement == "PotionAchievement"){ //POTION ACHIEVEMENTS!!!


			LoadXML();
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PotionAchievement");
			foreach (XmlNode node in nodes){
				if(node.SelectSingleNode("type").InnerText == type && 
				   node.SelectSingleNode("complete").InnerText == "true" && node.SelectSingleNode("collected").InnerText == "false"){
					
					GameObject temp = Instantiate(item) as GameObject;
					temp.SetActive(true);
					temp.transform.parent = grid.transform;
					temp.transform.localScale = new Vector3(1, 1, 1);
					temp.transform.position = new Vector3(1000, 1000, 0);
					temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementItemController>().achievement = achievement;
					// Equal to the node's type here because of the filter, which lets
					// AwardAndRemove find the same node later.
					temp.GetComponent<AchievementItemController>().type = type;
					temp.GetComponent<AchievementItemController>().icon.spriteName = "achievementLab";

					if(firstAchievement){
						temp.GetComponent<AchievementItemController>().button.GetComponent<TweenScale>().enabled = true;
					}
					
					bool stat = false;
					string but = "";
					if(node.SelectSingleNode("collected").InnerText == "false"){
						but = Localization.Get("buttonReward") + "\n:C " + node.SelectSingleNode("rewardValue").InnerText;
						stat = true;
					} else {
						but = Localization.Get("buttonComplete");
						stat = false;
					}
					
					string word = string.Empty;

					// Love, Food, Sun and Water each have a title line followed by either
					// first-time wording or a use count; other types leave the text empty.
					if (node.SelectSingleNode("value").InnerText == "1") {
						if (node.SelectSingleNode ("type").InnerText == "Love") {
							word = Localization.Get ("lovepotion9") + "\n" + Localization.Get ("potion_love_1stTime");
						} else if (node.SelectSingleNode ("type").InnerText == "Food") {
							word = Localization.Get ("hungerbegone") + "\n" + Localization.Get ("potion_nutrient_1stTime");
						} else if (node.SelectSingleNode ("type").InnerText == "Sun") {
							word = Localization.Get ("purephotosynthesis") + "\n" + Localization.Get ("potion_energy_1stTime");
						} else if (node.SelectSingleNode ("type").InnerText == "Water") {
							word = Localization.Get ("aquadoctor") + "\n" + Localization.Get ("potion_water_1stTime");
						}
					} else {
						if (node.SelectSingleNode ("type").InnerText == "Love") {
							word = Localization.Get ("lovepotion9") + "\n" + Localization.Get ("achievement_use") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("potion_love");
						} else if (node.SelectSingleNode ("type").InnerText == "Food") {
							word = Localization.Get ("hungerbegone") + "\n" + Localization.Get ("achievement_use") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("potion_nutrient");
						} else if (node.SelectSingleNode ("type").InnerText == "Sun") {
							word = Localization.Get ("purephotosynthesis") + "\n" + Localization.Get ("achievement_use") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("potion_energy");
						} else if (node.SelectSingleNode ("type").InnerText == "Water") {
							word = Localization.Get ("aquadoctor") + "\n" + Localization.Get ("achievement_use") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("potion_water");
						}
					}

					temp.GetComponent<AchievementItemController>().SetData(temp.GetComponent<AchievementItemController>().icon.atlas, temp.GetComponent<AchievementItemController>().icon.spriteName, temp.GetComponent<AchievementItemController>().icon.aspectRatio, word, stat, but);

					count++;
					currentList.Add(temp);
				}
			}
		}


		// Bug rows are not filtered by type; every complete, uncollected bug node gets a row.
		if(achievement == "BugsAchievement"){ //BUGS ACHIEVEMENTS!!!


			LoadXML();
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/BugsAchievement");
			foreach (XmlNode node in nodes){
				if(node.SelectSingleNode("complete").InnerText == "true" && node.SelectSingleNode("collected").InnerText == "false"){
					
					GameObject temp = Instantiate(item) as GameObject;
					temp.SetActive(true);
					temp.transform.parent = grid.transform;
					temp.transform.localScale = new Vector3(1, 1, 1);
					temp.transform.position = new Vector3(1000, 1000, 0);
					temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementItemController>().achievement = achievement;
					temp.GetComponent<AchievementItemController>().type = type;
					temp.GetComponent<AchievementItemController>().icon.spriteName = "achievementBug";

					if(firstAchievement){
						temp.GetComponent<AchievementItemController>().button.GetComponent<TweenScale>().enabled = true;
					}
					
					bool stat = false;
					string but = "";
					if(node.SelectSingleNode("collected").InnerText == "false"){
						but = Localization.Get("buttonReward") + "\n:C " + node.SelectSingleNode("rewardValue").InnerText;
						stat = true;
					} else {
						but = Localization.Get("buttonComplete");
						stat = false;
					}
					
					string word = string.Empty;

					// A value of 1 gives the first-time line; otherwise, for example with 5, the
					// line reads removeBugs_xTimes, 5, achievement_times.
					if (node.SelectSingleNode("value").InnerText == "1") {
						word = Localization.Get ("bugbanisher") + "\n" + Localization.Get ("removeBugs_1stTime");
					} else {
						word = Localization.Get ("bugbanisher") + "\n" + Localization.Get ("removeBugs_xTimes")+ " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
					}

					temp.GetComponent<AchievementItemController>().SetData(temp.GetComponent<AchievementItemController>().icon.atlas, temp.GetComponent<AchievementItemController>().icon.spriteName, temp.GetComponent<AchievementItemController>().icon.aspectRatio, word, stat, but);
					
					count++;
					currentList.Add(temp);
				}
			}
		}


		// Same pattern as the bug group, with pruning wording and sprite.
		if(achievement == "PruningAchievement"){ //PRUNING ACHIEVEMENTS!!!


			LoadXML();
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/PruningAchievement");
			foreach (XmlNode node in nodes){
				
				if(node.SelectSingleNode("complete").InnerText == "true" && node.SelectSingleNode("collected").InnerText == "false"){
					
					GameObject temp = Instantiate(item) as GameObject;
					temp.SetActive(true);
					temp.transform.parent = grid.transform;
					temp.transform.localScale = new Vector3(1, 1, 1);
					temp.transform.position = new Vector3(1000, 1000, 0);
					temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementItemController>().achievement = achievement;
					temp.GetComponent<AchievementItemController>().type = type;
					temp.GetComponent<AchievementItemController>().icon.spriteName = "achievementPruning";

					if(firstAchievement){
						temp.GetComponent<AchievementItemController>().button.GetComponent<TweenScale>().enabled = true;
					}
					
					bool stat = false;
					string but = "";
					if(node.SelectSingleNode("collected").InnerText == "false"){
						but = Localization.Get("buttonReward") + "\n:C " + node.SelectSingleNode("rewardValue").InnerText;
						stat = true;
					} else {
						but = Localization.Get("buttonComplete");
						stat = false;
					}
					
					string word = "";

					if (node.SelectSingleNode("value").InnerText == "1") {
						word = Localization.Get ("leafstylist") + "\n" + Localization.Get ("prune_1stTime");
					} else {
						word = Localization.Get ("leafstylist") + "\n" + Localization.Get ("prune_xTimes")+ " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
					}

					temp.GetComponent<AchievementItemController>().SetData(temp.GetComponent<AchievementItemController>().icon.atlas, temp.GetComponent<AchievementItemController>().icon.spriteName, temp.GetComponent<AchievementItemController>().icon.aspectRatio, word, stat, but);
					count++;
					currentList.Add(temp);
				}
			}
		}


		// Food rows take their type from the node, so one call can list food, drink, fruit and
		// other kinds together.
		if(achievement == "FoodAchievement"){ //FOOD ACHIEVEMENTS!!!


			LoadXML();
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/FoodAchievement");
			foreach (XmlNode node in nodes){
				
				if(node.SelectSingleNode("complete").InnerText == "true" && node.SelectSingleNode("collected").InnerText == "false"){
					
					GameObject temp = Instantiate(item) as GameObject;
					temp.SetActive(true);
					temp.transform.parent = grid.transform;
					temp.transform.localScale = new Vector3(1, 1, 1);
					temp.transform.position = new Vector3(1000, 1000, 0);
					temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
					temp.GetComponent<AchievementItemController>().achievement = achievement;
					temp.GetComponent<AchievementItemController>().type = node.SelectSingleNode("type").InnerText;
					temp.GetComponent<AchievementItemController>().icon.spriteName = "achievementFood";

					if(firstAchievement){
						temp.GetComponent<AchievementItemController>().button.GetComponent<TweenScale>().enabled = true;
					}
					
					bool stat = false;
					string but = "";
					if(node.SelectSingleNode("collected").InnerText == "false"){
						but = Localization.Get("buttonReward") + "\n:C " + node.SelectSingleNode("rewardValue").InnerText;
						stat = true;
					} else {
						but = Localization.Get("buttonComplete");
						stat = false;
					}
					
					string word = string.Empty;

					if (node.SelectSingleNode("value").InnerText == "1") {
						if (node.SelectSingleNode ("type").InnerText == "Food") {
							word = Localization.Get ("foodie") + "\n" + Localization.Get ("eat_1stTime");
						} else if (node.SelectSingleNode ("type").InnerText == "Breakfast") {
							// Breakfast is the only food type without a title line, so its text is
							// just the count sentence.
							word = Localization.Get ("eat_breakfast_xTimes") + " " + "1 " + Localization.Get ("achievement_time");
						} else if (node.SelectSingleNode ("type").InnerText == "Meal") {
							word = Localization.Get ("mealtamer") + "\n" + Localization.Get ("eat_meal_xTimes") + " " + "1 " + Localization.Get ("achievement_time");
						} else if (node.SelectSingleNode ("type").InnerText == "Drink") {
							word = Localization.Get ("thirstquencher") + "\n" + Localization.Get ("drink_xTimes") + " " + "1 " + Localization.Get ("achievement_time");
						} else if (node.SelectSingleNode ("type").InnerText == "Fruit") {
							word = Localization.Get ("applesandoranges") + "\n" + Localization.Get ("eat_fruit_xTimes") + " " + "1 " + Localization.Get ("achievement_time");
						} else if (node.SelectSingleNode ("type").InnerText == "Veggie") {
							word = Localization.Get ("coolasacucumber") + "\n" + Localization.Get ("eat_veggie_xTimes") + " " + "1 " + Localization.Get ("achievement_time");
						} else if (node.SelectSingleNode ("type").InnerText == "Dessert") {
							word = Localization.Get ("sweettooth") + "\n" + Localization.Get ("eat_dessert_xTimes") + " " + "1 " + Localization.Get ("achievement_time");
						} else if (node.SelectSingleNode ("type").InnerText == "AllFood") {
							word = Localization.Get ("connoissuer") + "\n" + Localization.Get ("eat_everything_xTimes") + " " + "1 " + Localization.Get ("achievement_time");
						}
					} else {
						if (node.SelectSingleNode ("type").InnerText == "Food") {
							word = Localization.Get ("foodie") + "\n" + Localization.Get ("eat_xTimes") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
						} else if (node.SelectSingleNode ("type").InnerText == "Breakfast") {
							word = Localization.Get ("eat_breakfast_xTimes") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
						} else if (node.SelectSingleNode ("type").InnerText == "Meal") {
							word = Localization.Get ("mealtamer") + "\n" + Localization.Get ("eat_meal_xTimes") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
						} else if (node.SelectSingleNode ("type").InnerText == "Drink") {
							word = Localization.Get ("thirstquencher") + "\n" + Localization.Get ("drink_xTimes") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
						} else if (node.SelectSingleNode ("type").InnerText == "Fruit") {
							word = Localization.Get ("applesandoranges") + "\n" + Localization.Get ("eat_fruit_xTimes") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
						} else if (node.SelectSingleNode ("type").InnerText == "Veggie") {
							word = Localization.Get ("coolasacucumber") + "\n" + Localization.Get ("eat_veggie_xTimes") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
						} else if (node.SelectSingleNode ("type").InnerText == "Dessert") {
							word = Localization.Get ("sweettooth") + "\n" + Localization.Get ("eat_dessert_xTimes") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
						} else if (node.SelectSingleNode ("type").InnerText == "AllFood") {
							word = Localization.Get ("connoissuer") + "\n" + Localization.Get ("eat_everything_xTimes") + " " + node.SelectSingleNode ("value").InnerText + " " + Localization.Get ("achievement_times");
						}
					}

					temp.GetComponent<AchievementItemController>().SetData(temp.GetComponent<AchievementItemController>().icon.atlas, temp.GetComponent<AchievementItemController>().icon.spriteName, temp.GetComponent<AchievementItemController>().icon.aspectRatio, word, stat, but);
					
					count++;
					currentList.Add(temp);
				}
			}
		}


		// Minigame rows must match the requested game type before the complete and collected test.
		if(achievement == "GameAchievement"){ //MINIGAME ACHIEVEMENTS!!!

			LoadXML();
			XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/GameAchievement");
			foreach (XmlNode node in nodes){
				
				if(node.SelectSingleNode("type").InnerText == type){

					// Logs the requested type once for every node of that type, collected or not.
					print(type);
					if(node.SelectSingleNode("complete").InnerText == "true" && node.SelectSingleNode("collected").InnerText == "false"){
						
						GameObject temp = Instantiate(item) as GameObject;
						temp.SetActive(true);
						temp.transform.parent = grid.transform;
						temp.transform.localScale = new Vector3(1, 1, 1);
						temp.transform.position = new Vector3(1000, 1000, 0);
						temp.GetComponent<AchievementItemController>().value = node.SelectSingleNode("rewardValue").InnerText;
						temp.GetComponent<AchievementItemController>().achievement = achievement;
						temp.GetComponent<AchievementItemController>().type = type;
						temp.GetComponent<AchievementItemController>().icon.spriteName = "Joystick";

						if(firstAchievement){
							temp.GetComponent<AchievementItemController>().button.GetComponent<TweenScale>().enabled = true;
						}
						
						bool stat = false;
						string but = "";
						if(node.SelectSingleNode("collected").InnerText == "false"){
							but = Localization.Get("buttonReward") + "\n:C " + node.SelectSingleNode("rewardValue").InnerText;
							stat = true;
						} else {
							but = Localization.Get("buttonComplete");
							stat = false;
						}
						
						string word = string.Empty;
						
						// Each game's localized prefix is followed directly by the value with no
						// space, then a unit word; Beetleattack and Fire use fixed English text
						// rather than localization keys.
						if(node.SelectSingleNode("type").InnerText == "Skyhop"){
							word = Localization.Get("miniGames_bunnyHop_achievement") + node.SelectSingleNode("value").InnerText + " " + Localization.Get("achievement_meters");
						} else if (node.SelectSingleNode("type").InnerText == "Matchtap"){
							word = Localization.Get("miniGames_matchBird_achievement") + node.SelectSingleNode("value").InnerText + " " + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Connecttwo"){
							word = Localization.Get("miniGames_seedLink_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Seedlingswap"){
							word = Localization.Get("miniGames_swapBee_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Seedlingpopper"){
							word = Localization.Get("miniGames_birdBurst_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Hoops"){
							word = Localization.Get("miniGames_basketbird_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Goal"){
							word = Localization.Get("miniGames_beetleball_achievement") + node.SelectSingleNode("value").InnerText + " " + Localization.Get("achievement_goals");
						} else if (node.SelectSingleNode("type").InnerText == "Colortap"){
							word = Localization.Get("miniGames_colorBunny_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Cloudpass"){
							word = Localization.Get("miniGames_beeBooster_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Beetleattack"){
							word =  "Beetle Blitz: Clear " + node.SelectSingleNode("value").InnerText + " beetles";
						} else if (node.SelectSingleNode("type").InnerText == "Pipes"){
							word = Localization.Get("miniGames_bambooBlockade_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Water"){
							word = Localization.Get("miniGames_thirstySeed_achievement") + node.SelectSingleNode("value").InnerText + " " + Localization.Get("achievement_trees");
						} else if (node.SelectSingleNode("type").InnerText == "Fire"){
							word = "Hot Heads: Put out " + node.SelectSingleNode("value").InnerText + " fires";
						} else if (node.SelectSingleNode("type").InnerText == "Windmill"){
							word = Localization.Get("miniGames_windyMill_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Flowfree"){
							word = Localization.Get("miniGames_growFree_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Jet"){
							word = Localization.Get("miniGames_flappySeed_achievement") + node.SelectSingleNode("value").InnerText + " "  + Localization.Get("achievement_points");
						} else if (node.SelectSingleNode("type").InnerText == "Raindrop"){
							word = Localization.Get("miniGames_dripDrop_achievement") + node.SelectSingleNode("value").InnerText + " " + Localization.Get("achievement_raindrops");
						}

						// Same hand-off to SetData as the other groups, here with the joystick
						// sprite.
						temp.GetComponent<AchievementItemController>().SetData(temp.GetComponent<AchievementItemController>().icon.atlas, temp.GetComponent<AchievementItemController>().icon.spriteName, temp.GetComponent<AchievementItemController>().icon.aspectRatio, word, stat, but);
						count++;
						currentList.Add(temp);
					}
				}
			}
		}


		// Exactly one row gets the short background (515 high at y -12); zero rows and two or more
		// rows both get the tall one (650 high at y -80).
		if(count == 1){
			menuBG.height = 515;
			menuBG.transform.localPosition = new Vector3(0, -12, 0);
		} else {
			menuBG.height = 650;
			menuBG.transform.localPosition = new Vector3(0, -80, 0);
		}

		// Restarts the 25-step re-layout in FixedUpdate and also lays out the grid at once, so the
		// first frame already shows the rows in order.
		repoCount = 0;
		reposition = true;
		grid.repositionNow = true;
		grid.Reposition();

		// While the popup is open, the back button closes it through Hide.
		PlayerDataController.AndroidBackMethod = delegate{
			Hide();
		};

	}

	/// <summary>
	/// Fades only this panel back in, without the shadow and without rebuilding rows, and makes the
	/// back button close it again.
	/// </summary>
	public void ReallyShow(){
		GetComponent<TweenAlpha>().PlayForward();

		PlayerDataController.AndroidBackMethod = delegate{
			Hide();
		};
	}

	/// <summary>
	/// Pays for the tapped row and marks the matching node collected. Every uncollected node in the
	/// group with the same type and rewardValue is paid and marked, so such duplicates pay more than once.
	/// </summary>
	public void AwardAndRemove (GameObject temp)
	{

		// The row's achievement, type and value fields, set in Show, are the keys used to find its
		// node again.
		AchievementItemController item = temp.GetComponent<AchievementItemController>();

		// Reloads before changing anything and selects the group whose element name equals the
		// row's achievement string.
		LoadXML();
		XmlNodeList nodes = xmlDoc.SelectNodes("Achievements/"+item.achievement);
		foreach (XmlNode node in nodes){
			// Requires text equality on all three fields, so a node whose rewardValue differs from
			// the row's value, even only in format, is not paid.
			if(node.SelectSingleNode("type").InnerText == item.type && 
			   node.SelectSingleNode("rewardValue").InnerText == item.value &&
			   node.SelectSingleNode("collected").InnerText == "false"){
					
				pManager.PlayAudio(pManager.sfx_button_okay);
				
				// Convert.ToInt16 parses the text as a 16-bit integer; a value that is not a
				// number throws a FormatException, and one outside -32768 to 32767 throws an
				// OverflowException.
				pManager.AddCoins(System.Convert.ToInt16(item.value));
				NGUITools.AddChild(item.button.gameObject, RoomController.FX_UICollectCoins);
				// Experience is the reward times the achievement rate, then scaled by the
				// multiplier for 0, 1 or 2 trees; with three or more trees no multiplier applies.
				// For example, a value of 50 at a rate of 2 with one tree gives 100 times
				// OneTreeMult.
				float exp = System.Convert.ToInt16(item.value) * pManager.XPAchievementsRate;

				if(pManager.numTreesInMyForest == 0){
					exp *= pManager.ZeroTreeMult;
				} else if(pManager.numTreesInMyForest == 1){
					exp *= pManager.OneTreeMult;
				} else if(pManager.numTreesInMyForest == 2){
					exp *= pManager.TwoTreeMult;
				}

				print("ADDING ACHIEVEMENT XP: " + exp);

				// The cast to int drops the fraction, so 12.7 experience adds 12.
				pManager.AddExp((int)exp);
				// Marks the node collected only in memory; SaveXML after the loop writes it to
				// disk.
				node.SelectSingleNode("collected").InnerText = "true";
				// Greys the label so the row stays visible but shows that its reward has been
				// taken.
				item.buttonText.text = Localization.Get("buttonComplete");
				item.buttonText.color = new Color(1, 1, 1, 0.3f);

				// Any payout clears the flag both for this session and in stored prefs, so Awake
				// reads 0 on the next launch and later rows do not pulse.
				firstAchievement = false;
				CryptoPlayerPrefs.SetInt("firstAchievement", 0);

				// Stops the pulse, restores normal scale and disables the button so it cannot be
				// tapped again.
				item.button.transform.localScale = Vector3.one;
				item.button.GetComponent<TweenScale>().enabled = false;
				item.button.isEnabled = false;
				item.button.UpdateColor(true);
			}
		}
		
		// Writes the whole document back even when no node matched, which leaves the file's
		// content unchanged in that case.
		SaveXML();

		// Refreshes the achievements menu; an object named "Achievements Menu" with an
		// AchievementMenuController must exist.
		GameObject.Find("Achievements Menu").GetComponent<AchievementMenuController>().SetActiveAchievements();

	}
	
	/// <summary>
	/// Rebuilds the path and replaces the document only when the file exists, and closes the reader
	/// once it has loaded.
	/// </summary>
	private void LoadXML ()
	{ //Load the data
		path = getPath();
		if(File.Exists(path+".txt")){
			XmlReader reader = XmlReader.Create(path+".txt");
			xmlDoc = new XmlDocument();
			xmlDoc.Load(reader);
			reader.Close();
		}		
	}
	
	private void SaveXML ()
	{ //save the data
		// Uses the path last set by Start or LoadXML; CreateText creates the file or overwrites it
		// in full.
		StreamWriter writer = System.IO.File.CreateText(path+".txt");
		xmlDoc.Save(writer);
		writer.Close();
	}
	
	/// <summary>
	/// Concatenates directly with no directory separator between the storage path and the file
	/// name.
	/// </summary>
	private string getPath(){
		return Application.persistentDataPath + fileName;
	}
}
