// The room's menus (achievements and challenges, minigames, forest, tree info, coins, energy, settings, tutorial): the objects and inspector values their jobs need.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// Minigame buttons, named as the scenes (Minigame<Name>) and their lock keys (<Name>LevelLock).
	static readonly string[] RmMinigames = { "Connecttwo", "Fire", "Flowfree", "Goal", "Hoops", "Matchtap", "Pipes", "Seedlingpopper", "Seedlingswap",
		"Skyhop", "Water", "Windmill", "Beetleattack", "Cloudpass", "Colortap", "Jet", "Raindrop", "Pineball", "Quiz", "Twenty48" };

	static T RmFind<T>(GameObject root, string name) where T : Component
	{
		return root.GetComponentsInChildren<T>(true).First(c => c.name == name);
	}

	// A list inside a scroll view (the grid the code fills).
	static UIScrollView RmList(string name, GameObject parent)
	{
		GameObject go = Go(name, parent, typeof(UIScrollView), typeof(UIPanel));
		Go(name + "Grid", go, typeof(UIGrid));
		return go.GetComponent<UIScrollView>();
	}

	static GameObject RmBanner(string name, GameObject parent)
	{
		GameObject go = W(name, parent, typeof(ForestBannerController));
		Ui(go.GetComponent<ForestBannerController>());
		return go;
	}

	static partial void CoreGameMenus(RoomController r, GameObject root)
	{
		// achievements and the daily challenges
		GameObject am = r.achievementMenu;
		AchievementMenuController a = am.GetComponent<AchievementMenuController>();
		a.grid = a.completeScrollview.GetComponentInChildren<UIGrid>();
		Ui(a.item.GetComponent<AchievementItemController>());
		a.lockedItem = a.completeItem = Prefab(W("AchievementProgressItem", null, typeof(AchievementCompleteController)));
		Ui(a.lockedItem.GetComponent<AchievementCompleteController>());
		a.lockedItem.GetComponent<AchievementCompleteController>().progressBar = Add<UIProgressBar>("progressBar", a.lockedItem);
		foreach (string n in new[] { "Tree", "Food", "Pruning", "Bugs", "Potions", "Games" }) W("Sprite", W(n, a.subcatScrollview.gameObject), typeof(UISprite));
		GameObject popup = root.transform.Find("AchievementPopup").gameObject;
		a.popup = popup;
		AchievementPopupController ap = popup.GetComponent<AchievementPopupController>();
		ap.scrollview = RmList("PopupScroll", popup);
		ap.grid = ap.scrollview.GetComponentInChildren<UIGrid>();
		ap.item = Prefab(W("AchievementPopupItem", null, typeof(AchievementItemController)));
		Ui(ap.item.GetComponent<AchievementItemController>());
		ChallengeController c = am.GetComponent<ChallengeController>();
		Func<int, AchievementItemController> challenge = i =>
		{
			AchievementItemController it = Add<AchievementItemController>("Challenge" + i, a.challengeScrollview.gameObject, Widget);
			Ui(it);
			return it;
		};
		c.challengeItem1 = challenge(1); c.challengeItem2 = challenge(2); c.challengeItem3 = challenge(3);

		// the forest in the room: the planted trees read from the save, shown in two slots
		Add<MyForestItemController>("MyGroveData", root).loadData = true;
		MyForestController f = r.myForestScroller.GetComponent<MyForestController>();
		Ui(f);
		f.campaignBanner = RmBanner("ForestBanner", r.myForestScroller);
		TreeInfoController ti = RmFind<TreeInfoController>(root, "TreeInfo");
		ti.campaignBanner = RmBanner("TreeInfoBanner", ti.gameObject);

		// minigame menu: one button per game with its lock cover; the launcher shows the chosen one
		foreach (string n in RmMinigames)
		{
			GameObject b = W(n, r.miniGameMenu, typeof(MiniGameLockController), typeof(UIButton), typeof(BoxCollider));
			MiniGameLockController l = b.GetComponent<MiniGameLockController>();
			l.LockCover = W("LockCover", b); l.newTag = W("NewTag", b); l.LockLabel = Label("LockLabel", l.LockCover);
		}
		GameObject launcher = r.miniGameLauncher;
		W("Thumb", launcher);
		foreach (string n in new[] { "Title", "HighScore", "Description" }) Label(n, launcher);
		r.playBtnLabel = Label("PlayLabel", Button("PlayButton", launcher, null, null), "Play");
		r.minigameInstructionImg = RmMinigames.Select(n => W("Img_" + n, launcher)).ToArray();

		// coins, game pass, out of energy
		GameObject pass = W("GamePassInfo", r.iapMenu, typeof(GamePassInfoController));
		Ui(pass.GetComponent<GamePassInfoController>());
		root.transform.Find("IAP").GetComponent<IAPProcessor>().gamePassPanel = pass.GetComponent<GamePassInfoController>();
		RmFind<EnergyPopupController>(root, "EnergyPopup").coinMenu = r.iapMenu;
		foreach (PopupController p in root.GetComponentsInChildren<PopupController>(true)) p.purchaseGoldMenu = r.iapMenu;

		// settings, the how-to-play pages
		W("Settings Menu", root, typeof(SettingsController));
		Ui(RmFind<SettingsController>(root, "Settings Menu"));
		r.SettingDropdown.SetActive(false);
		r.tutorialMenu = W("HowToPlay Menu", root, typeof(HowToPlayMenuController));
		HowToPlayMenuController h = r.tutorialMenu.GetComponent<HowToPlayMenuController>();
		h.screens = Enumerable.Range(1, 4).Select(i => W("HowToPlayScreen" + i, r.tutorialMenu)).ToArray();
		GameObject dots = Go("Dots", r.tutorialMenu, typeof(UIGrid));
		h.grid = dots.GetComponent<UIGrid>();
		h.indicatorDot = W("indicator", dots);
		Ui(h);
	}
}
