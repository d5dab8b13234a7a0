// The minigame scenes M3 fire, M5 goal and M6 hoops: controllers, helpers, prefabs with their colliders, inspector values.
using System;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterFireGoalHoopsMinigames(List<Action> scenes)
	{
		scenes.AddRange(new Action[] { MinigameFire, MinigameGoal, MinigameHoops });
	}

	static T AddAt<T>(string name, GameObject parent, Vector3 pos, params Type[] more) where T : Component
	{
		T c = Add<T>(name, parent, more);
		c.transform.position = pos;
		return c;
	}

	static T BoxAt<T>(string name, GameObject parent, Vector3 pos, Vector3 size, bool trigger, params Type[] more) where T : Component
	{
		GameObject go = Go(name, parent, more);
		go.transform.position = pos;
		BoxCollider b = go.AddComponent<BoxCollider>();
		b.size = size; b.isTrigger = trigger;
		return go.GetComponent<T>();
	}

	// ---- M3 fire: hold over the game area to spray; the hose aims above the finger; trees burning out of the grid ----
	static void MinigameFire()
	{
		FireController c = Minigame<FireController>();
		// the hose stands at half the camera's depth range in front of it: on the trees' plane (z 0)
		made.Find(g => g.name == "Main Camera").GetComponent<Camera>().farClipPlane = 20.3f;
		WaterHose hose = Add<WaterHose>("Hose", null, typeof(AudioSource));
		ParticleSystem water = Add<ParticleSystem>("Water", hose.gameObject);
		water.emissionRate = 120f; water.startSpeed = 12f; water.startLifetime = 1f;
		Set(hose, "_water", hose.GetComponent<AudioSource>());
		Set(hose, "_waterParticleSystem", water);
		Set(c, "_hose", hose);

		GameObject tree = Go("FieryTree", null, typeof(FieryTree), typeof(BoxCollider), typeof(AudioSource));
		tree.GetComponent<BoxCollider>().enabled = false;
		FieryTree t = tree.GetComponent<FieryTree>();
		Set(t, "_collider", tree.GetComponent<BoxCollider>());
		Set(t, "_spriteTree", Sprite("TreeSprite", tree));
		Set(t, "_spriteHappy", new Sprite { name = "tree-happy" }); Set(t, "_spriteScared", new Sprite { name = "tree-scared" });
		SpriteRenderer[] fires = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++)
		{
			fires[i] = Sprite("Fire" + i, tree);
			fires[i].gameObject.AddComponent<Animator>();
			fires[i].transform.localPosition = new Vector3(0.2f * (i - 1), 0.2f, 0f);
			fires[i].transform.localScale = Vector3.one * 0.6f;
		}
		Set(t, "_fireVFX", fires);
		Set(t, "_fireCountToExtinguishValue", new[] { 2f, 3f, 4f });
		Set(t, "_defaultExtinguishValue", 4f);
		Set(t, "_periodSpread", new Vector2(6f, 12f));
		Set(t, "_fireShrinkFactor", 3f);
		Set(c, "_treeTemplate", Prefab(tree).GetComponent<FieryTree>());

		GameObject spark = Go("Spark", null, typeof(FireSpark), typeof(SphereCollider));
		FireSpark s = spark.GetComponent<FireSpark>();
		Set(s, "_periodToExtinguish", 0.4f);
		Set(s, "_smokeParticles", Add<ParticleSystem>("Smoke", spark));
		Set(s, "_spriteFire", Sprite("SparkFire", spark));
		Set(c, "_sparkPrefab", Prefab(spark));
		Set(c, "_sparkTweenDuration", 1.5f); Set(c, "_sparkTargetOffsetY", 1.5f);
		Set(c, "_vfxPop", Piece("VfxPop", typeof(ParticleSystem))); Set(c, "_vfxSparkSpawn", Piece("VfxSparkSpawn", typeof(ParticleSystem)));

		// the grid's box is only for aiming (the water passes through it); its size and place are set from the screen
		BoxCollider area = Add<BoxCollider>("GridArea", c.gameObject);
		area.isTrigger = true;
		Set(c, "_gridArea", area);
		Set(c, "_tweenOut", AddAt<Transform>("TweenOut", null, new Vector3(-25f, 0f, 0f)));
		Set(c, "_tweenIn", AddAt<Transform>("TweenIn", null, new Vector3(25f, 0f, 0f)));
		// the upright screen (the tall case): cells 1.7 units wide, a tree 1.3 units wide in each; the aim a unit above the finger
		Set(c, "_cellMarginsTall", 0.2f);
		Set(c, "_worldSpaceFingerOffset", new Vector3(0f, 1f, 0f));
		ParticleSystem rain = Add<ParticleSystem>("EndGameRain", null);
		rain.gameObject.SetActive(false);
		Set(c, "_endGameRain", rain);
		SettlePrivate();
	}

	// ---- M5 goal: flick the ball from the spot into the net (10 units down the pitch) past the goalie ----
	static void MinigameGoal()
	{
		GoalController c = Minigame<GoalController>();
		// the camera frames the pitch on the upright screen: 10 units wide, so the net and its posts (6.5 units) lie on it
		made.Find(g => g.name == "Main Camera").GetComponent<Camera>().orthographicSize = 8.9f;
		Vector3 spot = new Vector3(0f, -3f, 0f);
		GoalFlinger f = AddAt<GoalFlinger>("Flinger", null, spot);
		Set(f, "_controller", c);
		Set(f, "_maxLeft", AddAt<Transform>("MaxLeft", null, new Vector3(-4f, -3f, 10f)));
		Set(f, "_maxRight", AddAt<Transform>("MaxRight", null, new Vector3(4f, -3f, 10f)));
		Set(c, "_flinger", f);

		// the spot's patch of ground, which the ball laid there rests on (out of the flick's aim)
		BoxAt<Transform>("SpotGround", null, spot + new Vector3(0f, -0.75f, 0f), new Vector3(1f, 0.5f, 1f), false).gameObject.layer = 2;
		GameObject ball = Go("Ball", null, typeof(GoalBall), typeof(SphereCollider), typeof(Rigidbody));
		ball.transform.position = spot;
		ball.GetComponent<Rigidbody>().mass = 1.55f;
		GoalBall b = ball.GetComponent<GoalBall>();
		SpriteRenderer look = Sprite("BallSprite", ball);
		Set(b, "_spriteRenderer", look);
		Set(b, "_spriteGolden", new Sprite { name = "ball-golden" });
		look.sprite.name = "ball";
		Set(b, "_sparkleParticleSystem", Add<ParticleSystem>("Sparkle", ball));
		TrailRenderer trail = Add<TrailRenderer>("Trail", ball);
		trail.time = 1f;
		Set(b, "_trailRenderer", trail);
		Set(b, "_deathCurve", Curve(0f, 1f, 0.5f, 0f));
		Set(b, "_spawnCurve", Curve(0f, 0.2f, 0.3f, 1f));
		Set(b, "_timeBeforeFade", 1f);
		Set(c, "_ballPrefab", Prefab(ball).GetComponent<GoalBall>());

		GoalNet net = BoxAt<GoalNet>("Net", null, new Vector3(0f, 2f, 10f), new Vector3(6f, 4f, 1f), true, typeof(GoalNet));
		Set(net, "_controller", c);
		Set(c, "_net", net);
		foreach (float x in new[] { -3.25f, 3.25f }) BoxAt<Transform>("Post", null, new Vector3(x, 2f, 10f), new Vector3(0.5f, 4f, 1f), false).gameObject.tag = "Goal_Post";
		GoalGoalie g = BoxAt<GoalGoalie>("Goalie", null, new Vector3(0f, 1.25f, 9f), new Vector3(1.2f, 2.5f, 1f), false, typeof(GoalGoalie));
		Set(g, "_controller", c);
		Set(g, "_left", AddAt<Transform>("GoalieLeft", null, new Vector3(-2.5f, 1.25f, 9f)));
		Set(g, "_right", AddAt<Transform>("GoalieRight", null, new Vector3(2.5f, 1.25f, 9f)));
		Set(g, "_speedCurve", Curve(0f, 1f, 90f, 4f));
		Set(g, "_jumpCurve", Curve(0f, 0f, 0.3f, 1f, 0.6f, 0f));
		Set(g, "_jumpPeriod", new Vector2(2f, 4f)); Set(g, "_changeDirectionsPeriod", new Vector2(1.5f, 3f));
		Set(g, "_nrmTimeStartRandomDirections", 0.2f); Set(g, "_nrmTimeStartJumping", 0.4f);
		Set(g, "_jumpFactor", 1f); Set(g, "_changeDirectionsEpsilon", 0.5f);
		Set(c, "_goalie", g);
		// the pitch (what a flick's aim is read from), and the misses: over or wide of the net, or short of it
		BoxAt<Transform>("Field", null, new Vector3(0f, 0f, 10.5f), new Vector3(60f, 40f, 1f), true);
		BoxAt<Transform>("MissBack", null, new Vector3(0f, 0f, 12f), new Vector3(60f, 40f, 1f), true);
		BoxAt<Transform>("MissFloor", null, new Vector3(0f, -12f, 6f), new Vector3(60f, 2f, 14f), true);

		GameObject clock = Go("Clock", null, typeof(SphereCollider));
		clock.GetComponent<SphereCollider>().isTrigger = true; clock.GetComponent<SphereCollider>().radius = 0.6f;
		Sprite("ClockSprite", clock);
		Set(c, "_clockPrefab", Prefab(clock));
		Set(c, "_scoreParticle", Piece("ScoreParticle", typeof(ParticleSystem)).GetComponent<ParticleSystem>());
		Set(c, "_fingerTrailTemplate", Piece("FingerTrail", typeof(TrailRenderer)).GetComponent<TrailRenderer>());
		Set(c, "_shakeParametersClear", new CameraShakeParameters());
		SettlePrivate();
	}

	// ---- M6 hoops: drag the bird up past the fling line; it falls through the hoops (2, 4 and 6 units above the flinger), which move
	// across the upright screen's middle (their backboards between x -2 and 2) ----
	static void MinigameHoops()
	{
		HoopsController c = Minigame<HoopsController>();
		HoopsFlinger f = AddAt<HoopsFlinger>("Flinger", null, new Vector3(0f, -3f, 0f));
		Set(f, "_controller", c);
		BoxAt<Transform>("PickTrigger", f.gameObject, f.transform.position, new Vector3(2.5f, 2.5f, 1f), true);
		Set(f, "_ballStartLocator", AddAt<Transform>("BallStart", null, new Vector3(0f, -6f, 0f)));
		Set(f, "_flingLine", AddAt<Transform>("FlingLine", null, new Vector3(0f, -0.5f, 0f)));
		Set(f, "_aimingLine", Add<LineRenderer>("AimingLine", f.gameObject));
		GameObject aim = Go("VfxAiming", f.gameObject);
		Go("AimParticles", aim, typeof(ParticleSystem));
		Set(f, "_vfxAiming", aim);
		Set(f, "_ballFollowSmoothing", new SmoothingParameters { smoothTime = 0.02f, maxSpeed = 200f });
		Set(f, "_minSpeed", 4f); Set(f, "_maxSpeed", 24f);
		Set(f, "_seedlingBallTemplate", HoopsBall("SeedlingBall", false));
		Set(f, "_seedlingBallTemplateSPECIAL", HoopsBall("SeedlingBallSpecial", true));
		Set(c, "_flinger", f);
		// the area a drag is read over (nearest to the camera)
		BoxAt<Transform>("GameInteraction", null, new Vector3(0f, 0f, -5f), new Vector3(40f, 20f, 1f), true);

		UIGrid root = AddAt<UIGrid>("HoopRoot", null, new Vector3(0f, 3.15f, 0f));
		root.arrangement = UIGrid.Arrangement.Vertical; root.cellHeight = 2f; root.cellWidth = 2f;
		Set(c, "_hoopMoverRoot", root);
		Transform left = AddAt<Transform>("HoopsLeft", null, new Vector3(-2f, 0f, 0f)), right = AddAt<Transform>("HoopsRight", null, new Vector3(2f, 0f, 0f));
		HoopsHoopMover m = Add<HoopsHoopMover>("Hoop_0", root.gameObject);
		Set(m, "_controller", c);
		Set(m, "_leftX", left); Set(m, "_rightX", right);
		Set(m, "_speed", 1.5f);
		SpriteRenderer board = Sprite("Backboard", m.gameObject);
		board.transform.localPosition = new Vector3(0f, 0.6f, 0.1f); board.transform.localScale = new Vector3(1.6f, 1.2f, 1f);
		Set(m, "_netBackboard", board);
		SpriteRenderer netSprite = Sprite("Net", m.gameObject);
		netSprite.transform.localPosition = new Vector3(0f, -0.4f, 0f); netSprite.transform.localScale = new Vector3(1f, 0.8f, 1f);
		Set(m, "_netSprite", netSprite);
		GameObject rim = Go("Rim", m.gameObject, typeof(Animation));
		Set(m, "_rimShake", rim.GetComponent<Animation>());
		foreach (float x in new[] { -0.55f, 0.55f })
		{
			BoxCollider2D r = Add<BoxCollider2D>(x < 0 ? "RimLeft" : "RimRight", rim);
			r.transform.localPosition = new Vector3(x, 0f, 0f); r.size = new Vector2(0.15f, 0.15f);
		}
		// the rim's trigger arms the one in the net below it, which scores (the bird must come down through the hoop)
		HoopsHoopTrigger top = Add<HoopsHoopTrigger>("TriggerTop", m.gameObject, typeof(BoxCollider2D)), bottom = Add<HoopsHoopTrigger>("TriggerBottom", m.gameObject, typeof(BoxCollider2D));
		top.GetComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.2f);
		bottom.transform.localPosition = new Vector3(0f, -0.6f, 0f);
		bottom.GetComponent<BoxCollider2D>().size = new Vector2(0.7f, 0.2f);
		foreach (HoopsHoopTrigger h in new[] { top, bottom }) { h.GetComponent<BoxCollider2D>().isTrigger = true; Set(h, "_controller", c); }
		Set(top, "_secondTrigger", bottom);
		m._scoreParticleSys = Add<ParticleSystem>("ScoreParticles", m.gameObject);
		GameObject coin = Go("Coin", null, typeof(CircleCollider2D));
		coin.GetComponent<CircleCollider2D>().isTrigger = true; coin.GetComponent<CircleCollider2D>().radius = 0.3f;
		Sprite("CoinSprite", coin);
		Set(m, "_coinPrefab", Prefab(coin));
		Set(m, "_coinOffset", new Vector3(0f, 1.4f, 0f));
		Set(c, "_hoopMoverTemplate", m);

		foreach (string n in new[] { "WallLeft", "WallRight" })
		{
			BoxCollider2D w = Add<BoxCollider2D>(n, null);
			w.size = new Vector2(1f, 20f); w.sharedMaterial = new PhysicsMaterial2D("Bouncy") { bounciness = 0.8f };
			Set(c, n == "WallLeft" ? "_wallLeft" : "_wallRight", w);
		}
		Set(c, "_clockSpawnArea", BoxAt<BoxCollider>("ClockSpawnArea", null, new Vector3(0f, 0.5f, 5f), new Vector3(5f, 4f, 1f), true));
		GameObject clock = Go("Clock", null, typeof(CircleCollider2D), typeof(HoopsClock));
		clock.GetComponent<CircleCollider2D>().isTrigger = true; clock.GetComponent<CircleCollider2D>().radius = 0.5f;
		Set(clock.GetComponent<HoopsClock>(), "_speed", 1.5f);
		Sprite("ClockSprite", clock);
		c.clock = Prefab(clock);
		Set(c, "_vfxTimeGrab", Piece("VfxTimeGrab", typeof(ParticleSystem)));
		c.specialVFX = Piece("SpecialVFX", typeof(ParticleSystem));
		Set(c, "_killFloorTransform", AddAt<Transform>("KillFloor", null, new Vector3(0f, -7f, 0f)));
		c.scoreFloorTransform = AddAt<Transform>("ScoreFloor", null, new Vector3(0f, -4.5f, 0f));
		c.streakMeter = AddAt<MinigamesStreakController>("StreakMeter", null, new Vector3(-2.2f, -3f, 0f));
		c.streakMeter.meterLevels = new List<GameObject>();
		for (int i = 1; i <= 5; i++) c.streakMeter.meterLevels.Add(Sprite("Level" + i, c.streakMeter.gameObject).gameObject);
		Set(c, "_shakeParametersClear", new CameraShakeParameters { duration = 0.3f });
		Set(c, "_shakeParametersResetBoard", new CameraShakeParameters { duration = 0.3f });
		SettlePrivate();
		Set(bottom, "_secondTrigger", EmptyReference<HoopsHoopTrigger>());
	}

	// A reference the scene file leaves empty: the loader fills every null one, so it gets an object destroyed at the end of the loading frame.
	static T EmptyReference<T>() where T : Component
	{
		GameObject go = new GameObject("None");
		go.SetActive(false);
		UnityEngine.Object.Destroy(go);
		return go.AddComponent<T>();
	}

	// The bird flung in M6: a circle body that gravity leaves alone until it is fired, its look under "Pivot", a trail.
	static SeedlingHoops HoopsBall(string name, bool special)
	{
		GameObject go = Go(name, null, typeof(SeedlingHoops), typeof(CircleCollider2D), typeof(Rigidbody2D));
		go.GetComponent<CircleCollider2D>().radius = 0.35f;
		go.GetComponent<Rigidbody2D>().gravityScale = 0f;
		Go("Pivot", go, typeof(BoneAnimation), typeof(MeshRenderer));
		SeedlingHoops s = go.GetComponent<SeedlingHoops>();
		s.trailRenderer = Add<TrailRenderer>("Trail", go);
		s.trailRenderer.time = 1f;
		s.isSpecial = special;
		Set(s, "_vfxPop", Piece("VfxPop", typeof(ParticleSystem)));
		Set(s, "_scaleUpCurve", Curve(0f, 0.2f, 0.2f, 1f));
		Set(s, "_shrivelCurve", Curve(0f, 1f, 0.3f, 0f));
		Set(s, "_renderQueueRising", 10); Set(s, "_renderQueueFalling", 1);
		return Prefab(go).GetComponent<SeedlingHoops>();
	}
}
