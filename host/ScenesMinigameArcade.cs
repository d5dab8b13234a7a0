// What the minigame scenes M11-M19 hold (the engine's scene files): controllers, helpers, prefabs with their colliders and tags, inspector values.
using System;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterArcadeMinigames(List<Action> scenes)
	{
		scenes.AddRange(new Action[] { MinigameSkyhop, MinigameWater, MinigameWindmill, MinigameBeetleattack, MinigameCloudpass, MinigameJet,
			MinigameRaindrop, MinigamePineball, MinigameQuiz });
	}

	// The scene's main camera (orthographic, 10 units high, looking along +z) and its controller.
	static T ArcadeMinigame<T>(string name) where T : MinigameControllerBase
	{
		Cam("Main Camera").transform.position = new Vector3(0, 0, -10);
		return Add<T>(name, null);
	}

	// A prefab (or scene object) with a tag and a trigger box of the given size.
	static GameObject TaggedTrigger(string name, GameObject parent, string tag, float w, float h, bool prefab, params Type[] comps)
	{
		GameObject go = Go(name, parent, comps);
		go.tag = tag ?? "Untagged";
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = new Vector3(w, h, 1); b.isTrigger = true;
		return prefab ? Prefab(go) : go;
	}

	static GameObject VfxPrefab(string name) { return Prefab(Go(name, null, typeof(ParticleSystem))); }

	// A 2D body: a trigger (or solid) box or circle, with a rigidbody that gravity leaves alone (kinematic unless it must collide).
	static GameObject Body2D(string name, GameObject parent, float w, float h, bool trigger, bool circle = false, bool kinematic = true, params Type[] comps)
	{
		GameObject go = Go(name, parent, comps);
		Collider2D c;
		if (circle) { CircleCollider2D cc = go.AddComponent<CircleCollider2D>(); cc.radius = w / 2; c = cc; }
		else { BoxCollider2D b = go.AddComponent<BoxCollider2D>(); b.size = new Vector2(w, h); c = b; }
		c.isTrigger = trigger;
		Rigidbody2D rb = go.GetComponent<Rigidbody2D>() ?? go.AddComponent<Rigidbody2D>();
		rb.gravityScale = 0; rb.isKinematic = kinematic;
		return go;
	}

	static AudioSource Sfx(string name, GameObject parent) { return Add<AudioSource>(name, parent); }

	static JetPickup FlyerPickup(string name, int score, int coins, float time, float coinPart, float size)
	{
		JetPickup j = Body2D(name, null, size, size, true, true, true, typeof(JetPickup)).GetComponent<JetPickup>();
		j.scoreDelta = score; j.coinDelta = coins; j.timeDelta = time; j.coinPartDelta = coinPart;
		return j;
	}

	// ---- M11 sky hop: blocks two or three wide, the bunny hops down a row to the tapped side ----
	static void MinigameSkyhop()
	{
		SkyHopController c = ArcadeMinigame<SkyHopController>("SkyHopController");
		c.grassBlock = TaggedTrigger("GrassBlock", null, "Ground", 1f, 0.5f, true);
		c.cloudBlock = TaggedTrigger("CloudBlock", null, "Die", 1f, 0.5f, true);
		c.coin = TaggedTrigger("Coin", null, "Coin", 0.3f, 0.3f, true);
		c.clock = TaggedTrigger("Clock", null, "Clock", 3f, 3f, true);
		c._thumbArrows = new[] { Add<SpriteRenderer>("LeftArrow", c.gameObject), Add<SpriteRenderer>("RightArrow", c.gameObject) };
		Go("bg", null);
		GameObject ground = Go("Ground", null, typeof(BoxCollider));
		ground.transform.position = new Vector3(0, -7, 0);
		GameObject bunny = TaggedTrigger("Bunny", null, null, 0.5f, 0.5f, false, typeof(Rigidbody), typeof(LingHopPlayerController));
		bunny.GetComponent<BoxCollider>().isTrigger = false;
		bunny.transform.position = new Vector3(0, -4, 0);
		Rigidbody rb = bunny.GetComponent<Rigidbody>();
		rb.isKinematic = true; rb.useGravity = false;
		LingHopPlayerController p = bunny.GetComponent<LingHopPlayerController>();
		p.gameController = c; p.groundGO = ground;
		p.seedling = Go("Seedling", bunny, typeof(BoneAnimation), typeof(ColorizeSeedling));
		p.tapVFX = VfxPrefab("TapVFX"); p.grassBurstVFX = VfxPrefab("GrassBurstVFX"); p.timeGrabVFX = VfxPrefab("TimeGrabVFX");
	}

	// ---- M19 quiz: a question panel with four options, a poll panel, skip and hint ----
	static void MinigameQuiz()
	{
		QuizController q = ArcadeMinigame<QuizController>("QuizController");
		q.colorDefault = Color.white; q.colorRight = Color.green; q.colorWrong = Color.red;
		GameObject ui = Go("QuizUI", null, typeof(UIPanel));
		q.mainQPanel = QuizPanel("QuestionPanel", ui, "Option", q.OnTapOption);
		q.pollQPanel = QuizPanel("PollPanel", ui, "PollOption", q.OnTapPollOption);
		q.buttonSkip = Button("SkipButton", ui, null, q.SkipQuestion);
		q.buttonHint = Button("HintButton", ui, null, q.GiveHintForQuestion);
		q.buttonSkipLabel = Label("SkipLabel", q.buttonSkip); q.buttonHintLabel = Label("HintLabel", q.buttonHint);
		q._seedling = Add<AnimatedSeedling>("Seedling", null, typeof(BoneAnimation));
	}

	// Options are named ...0 to ...3: the game reads the answer's index from the last letter of the tapped button's name.
	static QuizPanelController QuizPanel(string name, GameObject ui, string option, Action<GameObject> tap)
	{
		GameObject go = W(name, ui, typeof(QuizPanelController));
		QuizPanelController p = go.GetComponent<QuizPanelController>();
		p._tweenPos = go.GetComponent<TweenPosition>(); p._tweenAlpha = go.GetComponent<TweenAlpha>();
		p._tweenPos.duration = 0.5f; p._tweenAlpha.duration = 0.5f; p._tweenAlpha.to = 0f;
		p.questionLabel = Label(name + "Question", go);
		p.AnswerOption = new List<QuizAnswer>();
		for (int i = 0; i < 4; i++)
		{
			GameObject b = null;
			b = Button(option + i, go, null, () => tap(b));
			p.AnswerOption.Add(new QuizAnswer { ansOptGO = b, answerLabel = Label(option + i + "Label", b) });
		}
		return p;
	}

	// ---- M13 windmill: drag round the hub (a 5-unit box across the upright screen) or flick to spin the sails (a 2D body); a clock flies across now and then ----
	static void MinigameWindmill()
	{
		WindmillController c = ArcadeMinigame<WindmillController>("Windmill");
		c.transform.position = new Vector3(0, 0.5f, 0);
		c.gameObject.AddComponent<BoxCollider>().size = new Vector3(5, 5, 1);
		GameObject sp = Go("Spinner", null, typeof(Rigidbody2D), typeof(WindmillSpinner));
		sp.transform.position = c.transform.position;
		Rigidbody2D rb = sp.GetComponent<Rigidbody2D>(); rb.gravityScale = 0; rb.angularDrag = 0.3f;
		WindmillSpinner s = sp.GetComponent<WindmillSpinner>();
		s.sfx_whoosh = Sfx("Whoosh", sp);
		Set(s, "_spriteRenderer", Add<SpriteRenderer>("Sails", sp)); Set(s, "_fastSpriteRenderer", Add<SpriteRenderer>("SailsBlur", sp));
		Set(c, "_spinner", s);
		GameObject area = Go("ClockSpawnArea", null);
		area.transform.position = new Vector3(0, 3.5f, 0);
		BoxCollider ab = area.AddComponent<BoxCollider>(); ab.size = new Vector3(5, 2, 1); ab.isTrigger = true;
		Set(c, "_clockSpawnArea", ab);
		c.clock = TaggedTrigger("Clock", null, "Clock", 1.2f, 1.2f, true, typeof(WindmillClock));
		Set(c, "_vfxPop", VfxPrefab("PopVFX"));
		Set(c, "_fingerTrailTemplate", Add<TrailRenderer>("FingerTrail", null));
		AnimatedSeedling seed = Add<AnimatedSeedling>("Seedling", null, typeof(BoneAnimation), typeof(BoxCollider));
		Set(c, "_seedling", seed);
		Set(c, "_spinTorqueFactor", 100f); Set(c, "_flickTorqueFactor", 2000f); Set(c, "_flickTorqueMax", 36000f);
	}

	// ---- M14 beetle blitz: beetles and ladybugs walk in from the edges; the touch (a 2D body) knocks them off ----
	static void MinigameBeetleattack()
	{
		BeetleAttackGameManager m = ArcadeMinigame<BeetleAttackGameManager>("BeetleAttackGameManager");
		m.beetleTime = new Vector2(0.6f, 1.2f);
		m.beetles = new[] { Beetle("Beetle", 1, 1, 1f), Beetle("Ladybug", -2, 0, -5f) };
		m.beetleWeights = new[] { 3f, 1f };
		// they come in from the upright screen's edges and walk to points inside it
		m.topLeft = new Vector2(-3, 5); m.bottomRight = new Vector2(3, -5);
		m.topLeftInternal = new Vector2(-2, 3); m.bottomRightInternal = new Vector2(2, -3);
		m.clearSfx = Sfx("ClearSfx", m.gameObject);
		GameObject n = Body2D("Ninja", null, 0.8f, 0.8f, false, true, false, typeof(BeetleAttackNinja));
		m.myNinja = n.GetComponent<BeetleAttackNinja>();
		m.myNinja.cameraToUse = Camera.main ?? UnityEngine.Object.FindObjectOfType<Camera>();
		m.myNinja.toPlay = new[] { Sfx("Swish", n) }; m.myNinja.onFlick = new[] { Sfx("Flick", n) }; m.myNinja.onBadFlick = Sfx("BadFlick", n);
	}

	static BeetleHandler Beetle(string name, int points, int coins, float time)
	{
		GameObject go = Body2D(name, null, 0.8f, 0.8f, false, false, true, typeof(AudioSource), typeof(BeetleHandler));
		BeetleHandler b = go.GetComponent<BeetleHandler>();
		b.moveSpeed = 2; b.waitTime = new Vector2(1, 2); b.moveDistance = new Vector2(3, 4);
		b.numPoints = points; b.numCoins = coins; b.amtTime = time;
		b.animationObject = Prefab(Go(name + "Anim", null, typeof(Animation)));
		GameObject fx = Go(name + "Poof", null, typeof(FadeAndScale));
		fx.GetComponent<FadeAndScale>().time = 0.5f;
		b.effect = Prefab(fx).GetComponent<FadeAndScale>();
		return Prefab(go).GetComponent<BeetleHandler>();
	}

	// A seedling that flies: kinematic 2D body; obstacles and pickups are triggers.
	static GameObject Flyer(string name, params Type[] comps)
	{
		GameObject go = Body2D(name, null, 0.6f, 0.6f, false, true, true, comps);
		go.transform.position = new Vector3(-1.8f, 0, 0);
		Go("Seedling", go, typeof(BoneAnimation), typeof(ColorizeSeedling));
		return go;
	}

	static Scroller BackgroundScroller(string name)
	{
		Scroller s = Add<Scroller>(name, null);
		s.next = s; s.cutoffX = -1000;
		return s;
	}

	// ---- M15 cloud pass: hold to rise; clouds and acorn missiles kill, coin fields and pickups pay ----
	static void MinigameCloudpass()
	{
		CloudPassController c = ArcadeMinigame<CloudPassController>("CloudPassController");
		c.startScrollSpeed = 3; c.scrollSpeedDeltaPerSecond = 0.05f; c.maxScrollSpeed = 5; c.pointsPerSecond = 2;
		c.backgroundsToScroll = new[] { BackgroundScroller("Background") };
		c.pickups = new[] { Prefab(FlyerPickup("Clock", 5, 0, 5f, 0, 0.6f).gameObject) };
		c.pickupWeights = new[] { 1f }; c.pickupChance = 0.3f; c.pickupYMinMax = new Vector2(-3, 3);
		GameObject cloud = Body2D("Cloud", null, 1.5f, 2.5f, true, false, true, typeof(CloudPassObstacle));
		cloud.GetComponent<CloudPassObstacle>().minMaxYOffset = new Vector2(-3, 3);
		GameObject field = Go("CoinField", null, typeof(CloudPassCoinField));
		CloudPassCoinField f = field.GetComponent<CloudPassCoinField>();
		f.minRows = 2; f.maxRows = 4; f.minCols = 2; f.maxCols = 4; f.minMaxYOffset = new Vector2(-3, 1);
		f.coinPrefab = Prefab(FlyerPickup("Coin", 1, 0, 0, 0.5f, 0.5f).gameObject);
		foreach (GameObject o in new[] { cloud, field }) o.transform.position = new Vector3(10, 0, 0);
		c.obstacles = new[] { Prefab(cloud).GetComponent<CloudPassObstacle>(), Prefab(field).GetComponent<CloudPassObstacle>() };
		c.maxTimeBetweenObstacles = 4;
		CloudPassAlert al = Add<CloudPassAlert>("Alert", null);
		al.maxSize = new Vector3(1.5f, 1.5f, 1); al.totalTime = 1.5f; al.numPulses = 3;
		c.alert = Prefab(al.gameObject).GetComponent<CloudPassAlert>();
		GameObject mi = Body2D("AcornMissile", null, 0.6f, 0.6f, true, true, true, typeof(CloudPassAcornMissile));
		mi.GetComponent<CloudPassAcornMissile>().speed = 8; mi.GetComponent<CloudPassAcornMissile>().killX = -12;
		c.missile = Prefab(mi).GetComponent<CloudPassAcornMissile>();
		c.minMaxMissileTime = new Vector2(15, 25); c.minMaxMissilePos = new Vector2(-3, 3); c.missleSpawnX = 12;
		c.alertSfx = Sfx("AlertSfx", c.gameObject); c.launchSfx = Sfx("LaunchSfx", c.gameObject);
		c.player = Flyer("Bee", typeof(CloudPassPlayerController), typeof(Animation));
		CloudPassPlayerController p = c.playerController = c.player.GetComponent<CloudPassPlayerController>();
		p.tapForce = 0.3f; p.gravity = 0.3f; p.maxY = 4; p.minY = -3.5f; p.manager = c; p.flapSound = Sfx("Flap", c.player);
		p.anims = c.player.GetComponent<Animation>(); p.color = c.player.GetComponentInChildren<ColorizeSeedling>();
		p.rotationMinMax = new Vector2(-30, 30); p.rotationMinMaxSpeed = new Vector2(-0.1f, 0.1f);
		c.vfxTimeGrab = VfxPrefab("TimeGrabVFX"); c.vfxCoinGrab = VfxPrefab("CoinGrabVFX");
		Body2D("KillZone", null, 40, 1, true, false, true, typeof(CloudPassKillZone)).transform.position = new Vector3(0, -5.5f, 0);
		UnityEngine.Object.FindObjectOfType<CloudPassKillZone>().manager = c;
	}

	// ---- M16 jet: tap to fly up through the gaps (JetObstacle.Set moves each pipe's inner edge to the gap's edge); a gate passed scores, pickups pay; a pipe or the ground ends it ----
	static void MinigameJet()
	{
		JetController c = ArcadeMinigame<JetController>("JetController");
		c.obstacleWidth = 3; c.obstacleYRange = new Vector2(-2, 2);
		c.startScrollSpeed = 3; c.startObstacleDelay = 2.5f; c.maxScrollSpeed = 5; c.scrollSpeedDeltaOnCross = 0.2f;
		c.pickupChance = 0.5f; c.maxY = 5; c.minY = -5;
		c.pickups = new[] { Prefab(FlyerPickup("Coin", 0, 1, 0, 0, 0.6f).gameObject), Prefab(FlyerPickup("Clock", 0, 0, 5f, 0, 0.6f).gameObject) };
		c.pickupWeights = new[] { 3f, 1f };
		GameObject o = Go("Pipes", null, typeof(JetObstacle));
		JetObstacle jo = o.GetComponent<JetObstacle>();
		jo.top = Body2D("Top", o, 1, 10, true); jo.top.transform.localPosition = new Vector3(0, -10, 0);
		jo.bottom = Body2D("Bottom", o, 1, 10, true); jo.bottom.transform.localPosition = new Vector3(0, 10, 0);
		jo.topBox = jo.top.GetComponent<BoxCollider2D>(); jo.topBox.offset = new Vector2(0, 5);
		jo.bottomBox = jo.bottom.GetComponent<BoxCollider2D>(); jo.bottomBox.offset = new Vector2(0, -5);
		GameObject gate = Body2D("Gate", o, 0.2f, 30, true, false, true, typeof(JetCrossPoint), typeof(JetPickup));
		gate.GetComponent<JetPickup>().scoreDelta = 1;
		c.obstacles = new[] { Prefab(o).GetComponent<JetObstacle>() };
		c.player = Flyer("Seed", typeof(JetPlayerController), typeof(Animation));
		JetPlayerController p = c.player.GetComponent<JetPlayerController>();
		p.tapForce = 0.12f; p.gravity = 0.3f; p.manager = c; p.jet = Sfx("JetSfx", c.player);
		p.anims = c.player.GetComponent<Animation>(); p.colors = c.player.GetComponentInChildren<ColorizeSeedling>();
		p.rotatationMinMax = new Vector2(-30, 30); p.rotationMinMaxSpeed = new Vector2(-0.1f, 0.1f);
		c.vfxTimeGrab = VfxPrefab("TimeGrabVFX");
		BackgroundScroller("Background");
		foreach (float y in new[] { -5.5f, 5.5f })
			Body2D("Killzone", null, 40, 1, true, false, true, typeof(JetKillzone)).transform.position = new Vector3(0, y, 0);
		foreach (JetKillzone k in UnityEngine.Object.FindObjectsOfType<JetKillzone>()) k.manager = c;
	}

	// ---- M17 rain drop: drag the seedling under the falling drops; snails cost time ----
	static void MinigameRaindrop()
	{
		RainDropController c = ArcadeMinigame<RainDropController>("RainDropController");
		c.background = Add<SpriteRenderer>("Background", null);
		c.drops = new[] { FallingPickup("Drop", 1, 1, 0), FallingPickup("GoldenDrop", 2, 3, 1), FallingPickup("Snail", -5, 0, 0) };
		c.dropWeights = new[] { 3f, 1f, 1f };
		c.maxDropTime = 1.5f; c.minDropTime = 0.6f; c.dropTimeDecrementPerPickup = 0.05f; c.maxDropX = 2.3f; c.dropY = 5.5f;
		GameObject ch = Body2D("Character", null, 1.6f, 1.6f, false, true, true, typeof(RainDropCharacterController));
		ch.transform.position = new Vector3(0, -3.5f, 0);
		Go("Seedling", ch, typeof(BoneAnimation), typeof(ColorizeSeedling));
		c.character = ch.GetComponent<RainDropCharacterController>();
		c.character.maxX = 2.2f; c.character.splashAnim = Add<ParticleSystem>("Splash", ch);
		c.rainDrops = new[] { Sfx("DropSfx", c.gameObject) }; c.specialDrop = Sfx("SpecialSfx", c.gameObject); c.hitSound = Sfx("HitSfx", c.gameObject);
	}

	static RainDropPickup FallingPickup(string name, float time, int score, int coins)
	{
		GameObject go = Body2D(name, null, 0.6f, 0.6f, false, true, false, typeof(RainDropPickup));
		RainDropPickup d = go.GetComponent<RainDropPickup>();
		d.timeDelta = time; d.scoreDelta = score; d.coinDelta = coins; d.fallSpeed = 3; d.minY = -6;
		return Prefab(go).GetComponent<RainDropPickup>();
	}

	// ---- M18 pinball: a table 1/125 of the code's units (the screen x -351 to 351, y -625 to 625), GameController at its centre; the ball
	// is launched up its lane (x -235 or 235) under a round corner that turns it into the field, and falls onto the guides down to the flippers ----
	static void MinigamePineball()
	{
		Cam("Main Camera").transform.position = new Vector3(0, 0, -10);
		GameObject table = Go("Table", null);
		table.transform.localScale = Vector3.one * 0.008f;
		PineballController c = Add<PineballController>("GameController", table);
		c.launchForce = 45; c.bumperForce = 35; c.ballMass = 10;
		GameObject ball = c.ball = Go("Seedling", c.gameObject, typeof(Rigidbody), typeof(BoneAnimation), typeof(ColorizeSeedling), typeof(TweenScale), typeof(PineballBallController));
		ball.AddComponent<SphereCollider>().radius = 20;
		ball.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
		// the ball waits for the clock: its grow tween still until SetBall plays it, its gravity off until LaunchBall
		ball.GetComponent<Rigidbody>().useGravity = false;
		TweenScale ts = ball.GetComponent<TweenScale>(); ts.from = Vector3.zero; ts.to = Vector3.one; ts.duration = 0.5f; ts.enabled = false;
		ts.onFinished.Add(new EventDelegate(c.LaunchBall));
		c.trail = Add<TrailRenderer>("Trail", ball);
		c.rFlipper = Go("RightFlipper", table, typeof(Rigidbody), typeof(HingeJoint), typeof(BoxCollider));
		c.lFlipper = Go("LeftFlipper", table, typeof(Rigidbody), typeof(HingeJoint), typeof(BoxCollider));
		// Each flipper swings on its spring hinge about its outer end, tip up for a positive angle; the hinge holds it against gravity.
		foreach (GameObject f in new[] { c.rFlipper, c.lFlipper })
		{
			Rigidbody rb = f.GetComponent<Rigidbody>(); rb.useGravity = false; rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			f.GetComponent<BoxCollider>().size = new Vector3(120, 20, 20);
			HingeJoint h = f.GetComponent<HingeJoint>(); h.useSpring = true;
			h.anchor = new Vector3(f == c.rFlipper ? 60 : -60, 0, 0); h.axis = new Vector3(0, 0, f == c.rFlipper ? -1 : 1);
		}
		c.rFlipper.transform.localPosition = new Vector3(90, -560, 0); c.lFlipper.transform.localPosition = new Vector3(-90, -560, 0);
		// the walls round the table, the round corner over each lane, and each guide: a wide round bank from the wall down to a flipper's outer end
		void Wall(string n, Vector3 at, Vector3 size) { BoxCollider b = Add<BoxCollider>(n, table); b.transform.localPosition = at; b.size = size; }
		void Round(string n, Vector3 at, float r) { SphereCollider b = Add<SphereCollider>(n, table); b.transform.localPosition = at; b.radius = r; }
		Wall("Wall", new Vector3(0, 660, 0), new Vector3(700, 70, 100));
		foreach (float x in new[] { -1f, 1f })
		{
			Wall("Wall", new Vector3(300 * x, 0, 0), new Vector3(70, 1400, 100));
			Round("LaneCorner", new Vector3(265 * x, 0, 0), 80);
			Round("Guide", new Vector3(330 * x, -720, 0), 248);
		}
		GameObject bumper = Go("Bumper", null, typeof(PinballBumperController));
		bumper.AddComponent<SphereCollider>().radius = 40;
		PinballBumperController bc = bumper.GetComponent<PinballBumperController>();
		bc.bumper = W("BumperSprite", bumper, typeof(UI2DSprite));
		c.bumper = Prefab(bumper);
		c.coinPrefab = PinballPickup("Coin"); c.timerPrefab = PinballPickup("Timer");
		GameObject dz = Go("DeadZone", table, typeof(BoxCollider));
		dz.transform.localPosition = new Vector3(0, -720, 0);
		BoxCollider db = dz.GetComponent<BoxCollider>(); db.size = new Vector3(1200, 40, 100); db.isTrigger = true;
	}

	static GameObject PinballPickup(string name)
	{
		GameObject go = Go(name, null, typeof(PickupController), typeof(TweenAlpha));
		SphereCollider s = go.AddComponent<SphereCollider>(); s.radius = 30; s.isTrigger = true;
		go.GetComponent<TweenAlpha>().enabled = false;
		go.GetComponent<PickupController>().vfxTimeGrab = VfxPrefab(name + "VFX");
		return Prefab(go);
	}

	// The water meters are widgets under the minigame UI, which refreshes its panel.
	static partial void UISceneWaterMeterPanel(MinigameUIController m, GameObject root)
	{
		if (m.GetComponent<UIPanel>() == null) m.gameObject.AddComponent<UIPanel>();
	}

	// ---- M12 thirsty seed: hold to move the rain cloud (its rain falls straight down) over the queue of seedlings (x -1.8, 0, 1.8) ----
	static void MinigameWater()
	{
		WaterController c = ArcadeMinigame<WaterController>("WaterController");
		c.sfx_watering = Sfx("WateringSfx", c.gameObject);
		GameObject cloud = Go("Cloud", null, typeof(SpriteRenderer), typeof(WaterCloud));
		cloud.transform.position = new Vector3(0, 2, 0);
		GameObject rain = Go("Rain", cloud, typeof(ParticleSystemRenderer), typeof(ParticleSystem));
		rain.transform.localRotation = Quaternion.Euler(90, 0, 0);
		ParticleSystem ps = rain.GetComponent<ParticleSystem>();
		ps.playOnAwake = false; ps.emissionRate = 30; ps.startSpeed = 10; ps.startLifetime = 1;
		Set(cloud.GetComponent<WaterCloud>(), "_spriteRenderer", cloud.GetComponent<SpriteRenderer>());
		Set(cloud.GetComponent<WaterCloud>(), "_rainParticleSystem", ps);
		Set(c, "_cloud", cloud.GetComponent<WaterCloud>());
		GameObject seed = Go("Seedling", null, typeof(BoneAnimation), typeof(BoxCollider), typeof(SeedlingWater));
		seed.transform.position = new Vector3(-1.8f, -3, 0);
		seed.GetComponent<BoxCollider>().size = new Vector3(1.2f, 1.5f, 1);
		SeedlingWater sw = seed.GetComponent<SeedlingWater>();
		Set(sw, "_vfxPop", VfxPrefab("PopVFX")); Set(sw, "_controllerBase", c);
		Set(sw, "_dropsNeededMin", 20); Set(sw, "_dropsNeededMax", 60);
		Set(c, "_seedlingSpacing", 1.8f);
		WaterFillIndicatorUI meter = Add<WaterFillIndicatorUI>("WaterMeter", null);
		foreach (string n in new[] { "_BGSprite", "_fillSprite", "_checkMark", "_xMark" }) Set(meter, n, Add<UISprite>(n.Substring(1), meter.gameObject));
		Set(sw, "_waterFillUIPrefab", Prefab(meter.gameObject).GetComponent<WaterFillIndicatorUI>());
		Set(c, "_seedlingTemplate", Prefab(seed).GetComponent<SeedlingWater>());
	}
}
