// The room's care jobs (tools, food, potions, toys, bugs, shops, unlock popups, microphone, photo, level-up): the objects and inspector values they need.
using System;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

public static partial class Scenes
{
	static partial void CoreGameCare(RoomController r, GameObject root)
	{
		// the rooms in the tutorial's order (water, food, sun, play, potions, grove); a room's slide ends in TweenComplete
		string[] order = { "Bathroom", "Kitchen", "Bedroom", "GameRoom", "Lab", "Hall" };
		r.roomList = Array.ConvertAll(order, n => Array.Find(r.roomList, o => o.name == n));
		foreach (RoomsObj o in r.roomList)
		{
			EventDelegate done = new EventDelegate(r, "TweenComplete");
			done.parameters[0].obj = o.roomObj;
			o.roomObj.GetComponent<TweenPosition>().onFinished.Add(done);
		}
		Func<string, GameObject> room = n => Array.Find(r.roomList, o => o.name == n).roomObj;
		// the watering can and the shears below the tree: their tilt tweens, the water and prune areas over the tree (each tool turns its own on, the other's off), the shears' blades
		GameObject water = Go("WaterHitbox", root, typeof(BoxCollider)), prune = Go("PruneHitbox", root, typeof(BoxCollider));
		water.transform.localPosition = new Vector3(0, 150, 0);
		water.GetComponent<BoxCollider>().size = new Vector3(400, 400, 1);
		prune.SetActive(false);
		r.WaterSpout.transform.localPosition = new Vector3(-250, -450, 0); r.Pruner.transform.localPosition = new Vector3(250, -450, 0);
		foreach (GameObject t in new[] { r.WaterSpout, r.Pruner })
		{
			t.AddComponent<TweenRotation>();
			t.GetComponent<BoxCollider>().size = new Vector3(150, 150, 1);
			ToolController tc = t.GetComponent<ToolController>();
			tc.hitbox = water; tc.hitbox2 = prune;
		}
		ToolController can = r.WaterSpout.GetComponent<ToolController>(), pr = r.Pruner.GetComponent<ToolController>();
		pr.PruneControl = Go("PruneControl", root, typeof(TweenRotation));
		Go("PruneVFX", root);
		pr.love = 2f;
		// the tools' event triggers: the can is held on press and pours over the tree; the shears (locked for a seedling) prune over it
		UIEventTrigger et = r.WaterSpout.AddComponent<UIEventTrigger>();
		et.onPress.Add(Call(can, "Attach", r.WaterSpout)); et.onRelease.Add(Call(can, "Detach"));
		et = water.AddComponent<UIEventTrigger>();
		et.onDragOver.Add(Call(can, "Pour")); et.onDragOver.Add(Call(can, "ShowWater", Go("Rain", root, typeof(ParticleSystem)))); et.onDragOut.Add(Call(can, "unPour"));
		et = r.Pruner.AddComponent<UIEventTrigger>();
		et.onPress.Add(Call(pr, "CheckClipperAction", r.Pruner, root.transform.Find("Popup").gameObject)); et.onRelease.Add(Call(pr, "DetachPruner"));
		et = prune.AddComponent<UIEventTrigger>();
		et.onDragOver.Add(Call(pr, "Prune")); et.onDragOut.Add(Call(pr, "UnPrune"));
		// the arrows and the Bedroom's sun button (their On Click lists)
		r.next.AddComponent<UIButton>().onClick.Add(Call(r, "NextRoom", r.next));
		r.prev.AddComponent<UIButton>().onClick.Add(Call(r, "PrevRoom", r.prev));
		r.sun = Button("Sun", room("Bedroom"), null, null);
		r.sun.GetComponent<UIButton>().onClick.Add(Call(r, "Charge", r.sun));
		W("FX_SunPress", r.sun).SetActive(false);
		foreach (GameObject g in new[] { r.shadowMatte, r.popupShadow })
		{
			g.GetComponent<UISprite>().alpha = 0f;
			TweenAlpha ta = g.GetComponent<TweenAlpha>();
			ta.from = 0f; ta.to = 0.6f;
		}

		// the catalogues (inspector lists): meter values, prices; the kitchen's ids as the challenges count them (a hundred a category, a deluxe item +10)
		KitchenShopController k = r.shopKitchen.GetComponent<KitchenShopController>();
		Func<int, string, SubCat, List<InventoryItemBase>> food = (id, n, c) => new List<InventoryItemBase> {
			Meters(Item(id, n, ItemTypes.Foods, c, 50), 0.25f, 0f, 0f, 0.05f), Meters(Item(id + 10, n + " Deluxe", ItemTypes.Foods, c, 120), 0.5f, 0.1f, 0f, 0.1f) };
		k.breakfast = food(0, "Pancakes", SubCat.Breakfast); k.meals = food(100, "Soup", SubCat.Meals); k.fruits = food(200, "Apple", SubCat.Fruits);
		k.vegetables = food(300, "Carrot", SubCat.Vegetables); k.drinks = food(400, "Juice", SubCat.Drinks); k.desserts = food(500, "Cookie", SubCat.Desserts);
		PotionShopController lab = r.shopLab.GetComponent<PotionShopController>();
		lab.potions = new List<InventoryItemBase> {
			Meters(Item(0, "aquapotion", ItemTypes.Potions, SubCat.Breakfast, 100), 0f, 0.5f, 0f, 0f), Meters(Item(1, "nutrientpotion", ItemTypes.Potions, SubCat.Breakfast, 100), 0.5f, 0f, 0f, 0f),
			Meters(Item(2, "lovepotion", ItemTypes.Potions, SubCat.Breakfast, 100), 0f, 0f, 0f, 0.5f), Meters(Item(3, "Energy Potion", ItemTypes.Potions, SubCat.Breakfast, 150), 0f, 0f, 1f, 0f),
			Meters(Item(4, "masterpill", ItemTypes.Potions, SubCat.Breakfast, 400), 1f, 1f, 1f, 1f), Meters(Item(5, "wondergrow", ItemTypes.Potions, SubCat.Breakfast, 250), 1f, 1f, 1f, 1f) };
		lab.potions[5].phaseUp = true;
		BallShopController balls = r.shopGameRoom.GetComponent<BallShopController>();
		balls.balls = Items(ItemTypes.Balls, "Ball", "Plush", "Soccer Ball", "Beach Ball");
		foreach (InventoryItemBase b in balls.balls) { b.love = 5f; b.coins = 5; }
		BathShopController bath = r.shopBathroom.GetComponent<BathShopController>();
		foreach (InventoryItemBase w in bath.waterSpouts) w.water = 0.1f;
		foreach (InventoryItemBase c in bath.clippers) c.love = 2f;
		// one item of each catalogue waits for a second planted tree (the lab's shop never reads its lock)
		k.desserts[1].levelLock = lab.potions[4].levelLock = balls.balls[3].levelLock = bath.clippers[2].levelLock = 2;

		// the shops' rows, grids and tabs; a row's buy button clicks the row in its shop
		foreach (MonoBehaviour s in new MonoBehaviour[] { k, lab, balls, bath })
		{
			GameObject grid = Go("Grid", s.gameObject, typeof(UIGrid));
			UIScrollView sv = Add<UIScrollView>("Scroll", s.gameObject, typeof(UIPanel));
			GameObject row = ShopRow();
			row.GetComponent<ShopItemController>().button.onClick.Add(Call(s, "ItemClicked", row));
			if (s is KitchenShopController) { k.grid = grid; k.scroll = sv; k.item = row; }
			else if (s is PotionShopController) { lab.grid = grid; lab.scroll = sv; lab.item = row; }
			else if (s is BallShopController) { balls.grid = grid; balls.scroll = sv; balls.item = row; }
			else { bath.grid = grid; bath.scroll = sv; bath.item = row; }
		}
		foreach (string n in new[] { "Breakfast", "Meals", "Fruits", "Vegetables", "Drinks", "Desserts" })
		{
			GameObject tab = W(n, r.shopKitchen, typeof(UIButton), typeof(BoxCollider));
			tab.GetComponent<UIButton>().onClick.Add(Call(k, "MoveIndicator", tab));
		}
		k.selectionIndicator.transform.SetParent(r.shopKitchen.transform.Find("Breakfast"), false);
		// the bath shop's tabs: the shears' tab is the room's sheerCatIcon (off for a seedling)
		r.sheerCatIcon.name = "Clippers"; r.sheerCatIcon.transform.SetParent(r.shopBathroom.transform, false);
		foreach (GameObject tab in new[] { W("Watercans", r.shopBathroom), r.sheerCatIcon.gameObject }) Click(tab, bath, "MoveIndicator", tab);
		// each room's shop button opens its shop (the bedroom's closet opens from a sapling on, else the locked popup); the lab shop's ad row plays an ad
		foreach ((string n, GameObject b, GameObject shop) in new[] { ("Kitchen", r.new_FoodShop, r.shopKitchen), ("Lab", r.new_PotionsShop, r.shopLab),
			("Bathroom", W("new_BathShop", root), r.shopBathroom), ("GameRoom", W("new_BallShop", root), r.shopGameRoom) })
		{
			b.transform.SetParent(room(n).transform, false);
			Click(b, r, "LoadMenuScreen", shop);
		}
		r.new_ClothesShop.transform.SetParent(room("Bedroom").transform, false);
		Click(r.new_ClothesShop.gameObject, r, "CheckVanityShopAction", r.shopBedroom, root.transform.Find("Popup").gameObject);
		Click(lab.ad_itemGO, lab, "ShowAd");

		// the lists in the rooms: food in the kitchen, potions in the lab, toys in the game room
		ItemScroller fl = Scroller("FoodList", room("Kitchen"), ItemTypes.Foods, "AttachFood", r.FoodItem);
		fl.foodShop = k; k.foodList = fl;
		ItemScroller pl = Scroller("PotionList", room("Lab"), ItemTypes.Potions, "AttachPotion", r.PotionItem);
		pl.potionShop = lab; lab.potionList = pl;
		r.ballController.name = "PlayBall";
		ItemScroller bl = Scroller("BallList", room("GameRoom"), ItemTypes.Balls, "AttachBall", r.ballController);
		bl.ballShop = balls; balls.gameRoomBallList = bl;
		foreach (ItemScroller l in new[] { fl, pl, bl }) l.playBall = r.ballController;
		fl.foodItemGhost = W("FoodItemGhost", root); pl.potionItemGhost = W("PotionItemGhost", root);
		fl.foodItemGhost.SetActive(false); pl.potionItemGhost.SetActive(false);

		FoodItemController fi = r.FoodItem.AddComponent<FoodItemController>();
		fi.scroller = fl; fi.shop = k; fi.consumeBox = r.consumeBoxFood; fi.foodItemGhost = fl.foodItemGhost;
		PotionItemController pi = r.PotionItem.AddComponent<PotionItemController>();
		pi.scroller = pl; pi.shop = lab; pi.consumeBox = r.consumeBoxPotion; pi.potionItemGhost = pl.potionItemGhost;
		// the tree's mouth boxes: a dragged food or potion gets ready over one, cancels out of it, is eaten when dropped on it
		foreach ((GameObject box, MonoBehaviour item) in new (GameObject, MonoBehaviour)[] { (r.consumeBoxFood, fi), (r.consumeBoxPotion, pi) })
		{
			box.AddComponent<BoxCollider>().size = new Vector3(200, 200, 1);
			et = box.AddComponent<UIEventTrigger>();
			et.onDragOver.Add(Call(item, "ConsumeReady")); et.onDragOut.Add(Call(item, "ConsumeReadyCancel")); et.onDrop.Add(Call(item, "Consume"));
		}
		// the toy ball: tapped in the air it is kicked; it lands on "UI Root"'s collider under the screen's bottom edge
		PlayBallController ball = r.ballController.AddComponent<PlayBallController>();
		r.ballController.AddComponent<Rigidbody>(); r.ballController.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		BoxCollider floor = root.AddComponent<BoxCollider>();
		floor.center = new Vector3(0, -Screen.height / 2f - 50, 0); floor.size = new Vector3(Screen.width, 100, 100);
		ball.scroller = bl;
		// a dragged copy goes back to its list when its return (or eating) slide ends
		r.FoodItem.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(fi, "HideShow"));
		r.PotionItem.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(pi, "HideShow"));
		r.ballController.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(ball, "HideShow"));
		foreach (GameObject g in new[] { r.FoodItem, r.PotionItem, r.ballController, r.consumeBoxFood, r.consumeBoxPotion }) g.SetActive(false);

		// the tree's rigs: the mouth bone the food flies to, the phase-change clips and their user triggers
		TreeAnimationController tree = GameObject.Find("Tree").GetComponent<TreeAnimationController>();
		foreach (GameObject g in new[] { tree.seedlingPrefab, tree.saplingPrefab, tree.treelingPrefab }) TreeRig(g);
		foreach (BoneAnimation b in tree.GetComponentsInChildren<BoneAnimation>(true)) TreeRig(b.gameObject);

		// the bugs' paths on the tree (start and end points)
		BugController bug = tree.bug.GetComponent<BugController>();
		GameObject paths = Go("BugPaths", root);
		Func<int, Transform> at = i => { GameObject m = Go("BugPoint" + i, paths); m.transform.localPosition = new Vector3(60 * (i % 5) - 120, 150 + 40 * (i / 5), 0); return m.transform; };
		bug.start1 = at(0); bug.start2 = at(1); bug.start3 = at(2); bug.start4 = at(3); bug.start5 = at(4);
		bug.end1 = at(5); bug.end2 = at(6); bug.end3 = at(7); bug.end4 = at(8); bug.end5 = at(9);
		// the tree (kept across loads) is tickled by a stroke; a bug is flicked off by a swipe from it and is 50 UI pixels wide (scaled 32 on the tree, which has no UI scale)
		if (tree.GetComponent<UIEventTrigger>() == null)
		{
			et = tree.gameObject.AddComponent<UIEventTrigger>();
			et.onPress.Add(Call(tree, "TickleReady")); et.onDrag.Add(Call(tree, "Tickle"));
			tree.bug.AddComponent<Rigidbody>().useGravity = false;
			tree.bug.AddComponent<UIEventTrigger>().onDrag.Add(Call(bug, "FlickBug"));
			tree.bug.GetComponent<BoxCollider>().size = Vector3.one * 50f * root.transform.localScale.x / 32f;
			// a trigger: the tree's solid box must not push a walking bug off its path
			tree.bug.GetComponent<BoxCollider>().isTrigger = true;
		}

		// the photo: its own camera, the flash, the props drawn over the picture, the share popup's pictures
		r.screenShotCam = Cam("ScreenShotCam", root, false);
		r.photoProps.AddComponent<SharePhotoPropsController>();
		Ui(r.photoProps.GetComponent<SharePhotoPropsController>());
		r.photoProps.SetActive(false); r.flashSprite.gameObject.SetActive(false);
		foreach (SharePhotoPopupController s in new[] { r.cameraSPController, r.plantingSPController })
		{ s.mainWidth = 640; s.mainHeight = 360; s.secondWidth = 320; s.secondHeight = 180; s.secondPhotoMenu.SetActive(false); }
		SharePhotoPopupController sp = r.cameraSPController;
		// the Hall's camera button; the share popup's buttons: share, edit (caption, random caption, save the edited photo, back)
		r.new_GroveCamera.transform.SetParent(room("Hall").transform, false);
		Click(r.new_GroveCamera, r, "CapturePhoto");
		r.new_btnShare = new[] { SharePhotoButtons(sp) };
		Add<UIInput>("CaptionInput", sp.secondPhotoMenu, typeof(BoxCollider)).label = sp.customCaption;
		// the level-up popup's close-up camera; the microphone's play button
		GameObject.Find("LevelPopup").GetComponent<LevelPopupController>().levelUpCam = Cam("LevelUpCam", root, false);
		GameObject.Find("PlantingPopup1").GetComponent<PlantingPopupController>().levelUpCam = Cam("PlantingCam", root, false);
		MicController mic = GameObject.Find("MicManager").GetComponent<MicController>();
		mic._asource = mic.GetComponent<AudioSource>();
		mic.playBtn = Add<UISprite>("PlayRecording", room("Hall"), Widget[0], typeof(UIButton), typeof(BoxCollider));
		mic.spritePlay = "btnPlay"; mic.spriteStop = "btnStop";
		mic.playBtn.GetComponent<UIButton>().onClick.Add(Call(mic, "TogglePlayStop"));
		mic.playBtn.transform.localPosition = new Vector3(280, 450, 0);
		// the mic button records while held, keeps the recording when let go, drops it when the finger slides off
		GameObject micBtn = Go("Mic", room("Hall"), typeof(BoxCollider));
		micBtn.transform.localPosition = new Vector3(-280, 450, 0);
		micBtn.GetComponent<BoxCollider>().size = new Vector3(120, 120, 1);
		et = micBtn.AddComponent<UIEventTrigger>();
		et.onPress.Add(Call(mic, "Record", micBtn, micBtn)); et.onClick.Add(Call(mic, "StopRecording")); et.onDragStart.Add(Call(mic, "CancelRecording"));

		// the effects whose particles the code tints keep their particle list (the effect art itself is missing)
		foreach (string fx in new[] { "FX/FX_PotionMagic", "FX/FX_PhaseUp_Generic" })
		{
			GameObject g = Resources.Load(fx) as GameObject;
			if (g != null && g.GetComponent<ObjectReference>() == null) g.AddComponent<ObjectReference>().referencedObjects = new List<ReferenceObject>();
		}
	}

	static void TreeRig(GameObject g)
	{
		Transform t = g.transform;
		foreach (string bone in new[] { "Root", "Body", "Face", "Mouth" }) t = t.Find(bone) ?? Go(bone, t.gameObject).transform;
		BoneAnimation a = g.GetComponent<BoneAnimation>();
		if (a == null || a.clips != null && a.clips.Count > 0) return;
		a.SetClip("transitiontosap", 2f, (1f, "tosap"));
		a.SetClip("transitiontotree", 2f, (1f, "totree"));
		a.SetClip("transitionfromseed", 2f, (1.9f, "done"));
		a.SetClip("transitionfromsap", 2f, (1.9f, "done"));
	}

	static InventoryItemBase Meters(InventoryItemBase i, float food, float water, float sun, float love)
	{
		i.food = food; i.water = water; i.sun = sun; i.love = love;
		return i;
	}

	// A share popup's buttons (the room's and the grove's): share, edit (random caption, save the edited photo, back); gives the share button.
	static GameObject SharePhotoButtons(SharePhotoPopupController sp)
	{
		Click(W("EditButton", sp.gameObject), sp, "ShowSecondPhotoMenu");
		Click(W("RandomCaption", sp.secondPhotoMenu), sp, "RandomizeCustomText");
		Click(W("SaveEdit", sp.secondPhotoMenu), sp, "SaveEditedPhoto");
		Click(W("EditBack", sp.secondPhotoMenu), sp, "HideSecondPhotoMenu");
		return Click(W("ShareButton", sp.gameObject), sp, "ScreenToShare");
	}

	// A shop's row (prefab): title, description, stock and price labels, its icon and buy button.
	static GameObject ShopRow()
	{
		GameObject row = W("ShopRow", null, typeof(ShopItemController), typeof(BoxCollider));
		ShopItemController s = row.GetComponent<ShopItemController>();
		s.button = Add<UIButton>("BuyMe", row, Widget);
		Ui(s);
		return Prefab(row);
	}

	// An inventory carousel: each entry (a tool) picks up the room's dragged copy when pressed; its arrows scroll it.
	static ItemScroller Scroller(string name, GameObject parent, ItemTypes type, string attach, GameObject dragged)
	{
		ItemScroller s = Add<ItemScroller>(name, parent, typeof(UIPanel));
		s.type = type;
		s.scroll = Add<UIScrollView>(name + "Scroll", s.gameObject, typeof(UIPanel));
		s.itemLabel = Label(name + "Label", s.gameObject);
		s.leftArrow = Click(W(name + "Left", s.gameObject), s, "PrevItem"); s.rightArrow = Click(W(name + "Right", s.gameObject), s, "NextItem");
		// an arrow slides the next entry to the slot its list shows the current one at (the food and potion drags start there)
		s.GetComponent<UIPanel>().clipOffset = type == ItemTypes.Balls ? new Vector2(0, 60) : new Vector2(145, 85);
		GameObject e = W(name + "Entry", null, typeof(ToolController), typeof(TweenRotation), typeof(UIButton), typeof(BoxCollider));
		ToolController tc = e.GetComponent<ToolController>();
		tc.itemInfoTxt = s.itemLabel;
		// an entry is picked up on the press: food and potions are dragged to the mouth, a toy is thrown
		e.GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		e.AddComponent<UIEventTrigger>().onPress.Add(Call(tc, attach, dragged));
		e.GetComponent<TweenPosition>().onFinished.Add(new EventDelegate(s, "TweenComplete"));
		s.itemObj = Prefab(e);
		return s;
	}
}
