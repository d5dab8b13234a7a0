// The board minigame scenes M1 colour tap, M2 seed link, M4 flow, M7 match tap, M8 pipes and M10 swap (their controllers, pieces with colliders, prefabs and inspector values), the shared minigame helpers, and what UIScene holds for every minigame.
using System;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterBoardMinigames(List<Action> scenes)
	{
		scenes.AddRange(new Action[] { MinigameColortap, MinigameConnecttwo, MinigameMatchtap, MinigameSeedlingswap, MinigamePipes, MinigameFlowfree });
	}

	static partial void UISceneLayout(MinigameUIController m, GameObject root)
	{
		// the HUD, pause and results widgets sit on their panels, so that only the shown panel's labels are on screen
		foreach (System.Reflection.FieldInfo f in typeof(MinigameUIController).GetFields())
		{
			Component w = f.GetValue(m) as Component;
			string n = f.Name;
			GameObject panel = n.StartsWith("HUD_") ? m.hud : n.StartsWith("Pause_") ? m.pause : n.StartsWith("Results_") || n.StartsWith("Reward_") ? m.results : n.StartsWith("AdButton") ? m.Results_AdButton.gameObject : null;
			GameObject go = w != null ? w.gameObject : f.GetValue(m) as GameObject;
			if (panel != null && go != null && go.transform.parent == m.transform) go.transform.SetParent(panel.transform, false);
		}
		m.ReadySetGoGO.text = "Tap to start";
		// the UI camera sees what the game's camera sees (10 units high); the mattes are the HUD's top and bottom bands, the screen's
		// width and 128 pixels (1 unit) high, in UI pixels (1280 to the screen's height)
		Camera ui = root.GetComponentInChildren<Camera>();
		ui.orthographicSize = 5f;
		m.topMatte.transform.position = new Vector3(0f, 4.5f, 0f); m.bottomMatte.transform.position = new Vector3(0f, -4.5f, 0f);
		foreach (UIWidget mw in new[] { m.topMatte, m.bottomMatte })
		{
			foreach (UIWidget w in mw.GetComponents<UIWidget>()) { w.width = 1280 * Screen.width / Screen.height; w.height = 128; }
			mw.transform.localScale = Vector3.one / 128f;
		}
		m.Results_CoinsLabel.GetComponent<CoinsCounter>().thisLabel = m.Results_CoinsLabel;
		m.Results_CoinsLabel.GetComponent<CoinsCounter>().countRate = 60f;
		m.HUD_Timer.foregroundWidget = W("TimerBar", m.HUD_Timer.gameObject).GetComponent<UISprite>();
		m.HUD_ExtraTimer.gameObject.SetActive(false);
	}

	// The minigame's camera (orthographic, 10 units high, looking down +z from z=-10) and its controller.
	static T Minigame<T>() where T : MinigameControllerBase
	{
		Camera cam = Cam("Main Camera");
		cam.orthographicSize = 5f;
		cam.transform.position = new Vector3(0f, 0f, -10f);
		return Add<T>(typeof(T).Name, null, typeof(AudioSource));
	}

	static GameObject Piece(string name, params Type[] comps)
	{
		GameObject go = Go(name, null, comps);
		return Prefab(go);
	}

	// A sprite of 1x1 unit (the art's size is what the games scale their cells by).
	static SpriteRenderer Sprite(string name, GameObject parent)
	{
		SpriteRenderer r = Add<SpriteRenderer>(name, parent);
		r.sprite = new Sprite { name = name };
		return r;
	}

	// A seedling look (bone animation + colours), as the games instantiate it.
	static ColorizeSeedling SeedlingLook()
	{
		return Prefab(Go("SeedlingLook", null, typeof(BoneAnimation), typeof(ColorizeSeedling))).GetComponent<ColorizeSeedling>();
	}

	// An inspector value of a script's private serialized field.
	static void Set(object o, string field, object v)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType)
		{
			System.Reflection.FieldInfo f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(o, v); return; }
		}
		throw new MissingFieldException(o.GetType().Name, field);
	}

	static AnimationCurve Curve(params float[] tv)
	{
		AnimationCurve c = new AnimationCurve();
		for (int i = 0; i + 1 < tv.Length; i += 2) c.AddKey(tv[i], tv[i + 1]);
		return c;
	}

	// Private serialized references to the game's scripts that the builder left unset: the one such script in the scene (the
	// minigame's controller), else a dormant stand-in, as Settle does for public ones (a live placeholder would wake up per clone).
	static void SettlePrivate()
	{
		System.Reflection.BindingFlags bf = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
		foreach (GameObject go in made.ToArray())
			foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
				for (Type t = c == null ? null : c.GetType(); t != null && t.Assembly == typeof(SplashManager).Assembly; t = t.BaseType)
					foreach (System.Reflection.FieldInfo f in t.GetFields(bf))
					{
						if (!f.IsDefined(typeof(SerializeField), true) || !typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)
							|| f.FieldType.Assembly != t.Assembly || f.GetValue(c) as UnityEngine.Object != null) continue;
						UnityEngine.Object[] all = UnityEngine.Object.FindObjectsOfType(f.FieldType);
						if (all.Length == 1) { f.SetValue(c, all[0]); continue; }
						GameObject d = new GameObject(f.Name);
						d.SetActive(false);
						d.transform.SetParent(go.transform, false);
						f.SetValue(c, d.AddComponent(f.FieldType));
					}
	}

	// A board seedling prefab: collider of the given size, bones under "Pivot", three coins under "CoinsRoot".
	static T Seedling<T>(string name, float size) where T : SeedlingBase
	{
		GameObject go = Go(name, null, typeof(T), typeof(BoxCollider), typeof(AudioSource));
		go.GetComponent<BoxCollider>().size = new Vector3(size, size, 1f);
		Go("Pivot", go, typeof(BoneAnimation));
		GameObject coins = Go("CoinsRoot", go);
		for (int i = 0; i < 3; i++) Go("Coin" + i, coins, typeof(Animation));
		T s = go.GetComponent<T>();
		Set(s, "_popAudioSource", go.GetComponent<AudioSource>());
		Set(s, "_springCurve", Curve(0f, 0f, 0.1f, 0.1f, 0.2f, 0f));
		Set(s, "_vfxPop", Piece("VfxPop", typeof(ParticleSystem)));
		return Prefab(go).GetComponent<T>();
	}

	// ---- M1 colour tap: tap bunnies until the board is one colour ----
	static void MinigameColortap()
	{
		ColorTapController c = Minigame<ColorTapController>();
		c.boardSizes = new[] { new BoardSize { width = 2, height = 2 }, new BoardSize { width = 3, height = 2 } };
		c.progressions = new[] { new ColorTapProgressionSetting { numBoards = 2, numColors = 2, givenTime = 3f, coinsGiven = 2 },
			new ColorTapProgressionSetting { numBoards = 3, numColors = 3, givenTime = 2f, coinsGiven = 3 } };
		c.spriteSize = new Vector3(1.5f, 1.5f, 0f);
		c.padding = Vector3.zero;
		c.congratulationStrings = new[] { "Great!", "Super!" };
		c.timeUntilHint = 5f;
		c.hintMaxSize = new Vector3(1.2f, 1.2f, 1f);
		GameObject t = Piece("Bunny", typeof(TapColorChange), typeof(BoxCollider), typeof(SpriteRenderer), typeof(SquashStretch));
		t.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1f);
		TapColorChange tc = t.GetComponent<TapColorChange>();
		tc.colors = Add<ColorizeSeedling>("Look", t, typeof(BoneAnimation), typeof(ColorizeSeedling)); tc.anims = tc.colors.GetComponent<BoneAnimation>();
		tc.prefab = SeedlingLook(); tc.prefabScale = Vector3.one; tc.blinkTime = new Vector2(1f, 3f);
		SquashStretch ss = t.GetComponent<SquashStretch>(); ss.maxDeform = Vector3.one; ss.maxDeformSpeed = 1f;
		c.prefabToUse = tc;
		c.tapEffect = Piece("TapEffect", typeof(SpriteRenderer), typeof(FadeAndScale)).GetComponent<FadeAndScale>();
		c.tapVFX = Piece("TapVFX", typeof(SpriteRenderer));
		c.changeColor = Add<AudioSource>("ChangeColor", c.gameObject); c.levelComplete = Add<AudioSource>("LevelComplete", c.gameObject);
		SettlePrivate();
	}

	// ---- M2 seed link: drag a chain of same-coloured neighbours on a 6x6 board (0.9 units a cell) ----
	static void MinigameConnecttwo()
	{
		ConnectTwoController c = Minigame<ConnectTwoController>();
		SeedlingConnector s = Seedling<SeedlingConnector>("SeedTemplate", 0.9f);
		Set(s, "_pulseScale", Curve(0f, 1f, 0.2f, 1.2f, 0.4f, 1f));
		Set(s, "_disappearScaleFast", Curve(0f, 1f, 0.15f, 0f));
		Set(s, "_disappearScaleSlow", Curve(0f, 1f, 0.4f, 0f));
		Set(c, "_seedlingTemplate", s);
		BoxCollider area = Add<BoxCollider>("GridArea", c.gameObject);
		area.center = new Vector3(0f, -0.5f, 0f); area.size = new Vector3(4.5f, 4.5f, 1f);
		Set(c, "_gridArea", area);
		Set(c, "_lineRendererTemplate", Add<LineRenderer>("LineTemplate", c.gameObject));
		SettlePrivate();
	}

	// The board games: a seedling template as big as a cell and the board's area (centred below the HUD, the cells' centres 4.5 units
	// apart from the first to the last, so that the board lies on the upright screen's 5.6 units of width).
	static T Board<T>(MinigameControllerBase c, float pulse, float shrink, float cell) where T : SeedlingBase
	{
		T s = Seedling<T>("SeedTemplate", cell);
		foreach (string f in new[] { "_pulseScale", "_disappearScale", "_disappearScaleFast", "_disappearScaleSlow", "_popInScale", "_absorbedScaleCurve" })
			if (s.GetType().GetField(f, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic) != null)
				Set(s, f, f == "_pulseScale" ? Curve(0f, 1f, pulse / 2, 1.2f, pulse, 1f) : f == "_popInScale" ? Curve(0f, 0f, shrink, 1f) : Curve(0f, 1f, shrink, 0f));
		Set(c, "_seedlingTemplate", s);
		BoxCollider area = Add<BoxCollider>("GridArea", c.gameObject);
		area.center = new Vector3(0f, -0.5f, 0f); area.size = new Vector3(4.5f, 4.5f, 1f);
		Set(c, "_gridArea", area);
		return s;
	}

	// ---- M7 match tap: tap a group of three or more ----
	static void MinigameMatchtap()
	{
		MatchTapController c = Minigame<MatchTapController>();
		Board<SeedlingMatcher>(c, 0.4f, 0.2f, 0.9f);
		c.sfx_clearBoard = Add<AudioSource>("ClearBoard", c.gameObject);
		SettlePrivate();
	}

	// ---- M10 swap: drag a bee onto a neighbour on a 7x7 board; lines of three clear ----
	static void MinigameSeedlingswap()
	{
		SeedlingSwapController c = Minigame<SeedlingSwapController>();
		SeedlingSwapper s = Board<SeedlingSwapper>(c, 0.4f, 0.2f, 0.75f);
		Set(c, "_swapAttemptSpeed", 8f);
		Set(s, "_specialSprite", Add<SpriteRenderer>("Special", s.gameObject));
		Set(s, "_sfxMakeSpecial", s.GetComponent<AudioSource>());
		Type dt = typeof(SeedlingSwapper).GetNestedType("SpecialSeedlingData", System.Reflection.BindingFlags.NonPublic);
		System.Collections.IList data = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(dt));
		foreach (SpecialSeedling k in new[] { SpecialSeedling.Bomb, SpecialSeedling.HorizontalLine, SpecialSeedling.Cross })
		{
			object d = Activator.CreateInstance(dt, true);
			Set(d, "type", k); Set(d, "vfx", Piece("Vfx" + k, typeof(ParticleSystem)));
			data.Add(d);
		}
		Set(s, "_specialSeedlingData", data);
		SettlePrivate();
	}

	// ---- M8 pipes: tap bamboo pieces to turn them until water runs from the valve to the hose ----
	static void MinigamePipes()
	{
		PipesController c = Minigame<PipesController>();
		Func<PipesController.PipeType, GridDirection[], PipesController.SpriteToDirection> pipe = (k, d) =>
			new PipesController.SpriteToDirection { sprite = new Sprite { name = k.ToString() }, pipeType = k, directions = d };
		Set(c, "_spriteToDirections", new[] { pipe(PipesController.PipeType.Straight, new[] { GridDirection.Left, GridDirection.Right }),
			pipe(PipesController.PipeType.Elbow, new[] { GridDirection.Up, GridDirection.Right }),
			pipe(PipesController.PipeType.Cross, new[] { GridDirection.Left, GridDirection.Right, GridDirection.Up, GridDirection.Down }) });
		GameObject slot = Piece("SlotTemplate", typeof(PipeSlot), typeof(BoxCollider));
		slot.GetComponent<BoxCollider>().size = new Vector3(1.4f, 1.4f, 1f);
		PipeSlot ps = slot.GetComponent<PipeSlot>();
		Set(ps, "_spriteGrid", Sprite("Grid", slot));
		Set(ps, "_spritePipe", Sprite("Pipe", slot));
		Set(ps, "_cornerGridSprite", new Sprite()); Set(ps, "_defaultGridSprite", new Sprite());
		Set(ps, "_rotationCurve", Curve(0f, 0f, 0.15f, 1f));
		Set(ps, "_controller", c);
		Set(c, "_slotTemplate", ps);
		BoxCollider area = Add<BoxCollider>("GridArea", c.gameObject);
		area.center = new Vector3(0f, -0.5f, 0f); area.size = new Vector3(6f, 7f, 1f);
		Set(c, "_gridArea", area);
		Set(c, "_rotateAudioSource", c.GetComponent<AudioSource>());
		Set(c, "_vfxRotate", Piece("VfxRotate", typeof(ParticleSystem)));
		Set(c, "_particleSystem", Add<ParticleSystem>("Water", c.gameObject));
		Set(c, "_spriteStartValve", Add<SpriteRenderer>("StartValve", c.gameObject));
		Set(c, "_spriteEndHose", Add<SpriteRenderer>("EndHose", c.gameObject));
		Set(c, "_waterFlowLineRendererTemplate", Add<LineRenderer>("WaterFlow", c.gameObject));
		Set(c, "_waterWidth", 0.3f); Set(c, "_waterFlowSpeed", 6f);
		c.sfx_water = Add<AudioSource>("WaterSfx", c.gameObject);
		SettlePrivate();
	}

	// ---- M4 flow: drag a path between the two seedlings of each colour; the board is full when all are joined ----
	// Start layouts, one letter a cell (R G B Y O a seedling of that colour, . empty), rows from the bottom.
	static readonly string[][] FlowLayouts = {
		new[] { "R...R", "G...G", "B...B", "Y...Y", "O...O" },
		new[] { "RGBYO", ".....", ".....", ".....", "RGBYO" },
		new[] { "R.G.B", "..G.B", "R....", "Y...O", "Y...O" },
		new[] { "R....R", "G....G", "B....B", "Y....Y", "O....O", "......" } };

	static void MinigameFlowfree()
	{
		FlowfreeController c = Minigame<FlowfreeController>();
		GameObject slot = Go("SlotTemplate", c.gameObject, typeof(FlowSlot), typeof(BoxCollider));
		Go("Pivot", slot);
		Set(slot.GetComponent<FlowSlot>(), "_spriteGrid", Sprite("Grid", slot));
		Set(slot.GetComponent<FlowSlot>(), "_smoothMovesPayloadPrefab", Prefab(Go("SeedlingPayload", null, typeof(BoneAnimation))));
		Set(c, "_slotTemplate", slot.GetComponent<FlowSlot>());
		Set(c, "_gridArea", Add<BoxCollider>("GridArea", c.gameObject));
		List<FlowStartTemplate> templates = new List<FlowStartTemplate>();
		foreach (string[] rows in FlowLayouts)
		{
			FlowLayout l = new FlowLayout { Size = rows.Length };
			for (int j = 0; j < rows.Length; j++)
				for (int i = 0; i < rows.Length; i++)
				{
					int k = "RGBYO".IndexOf(rows[j][i]);
					l.rows[j].columns[i].Color = k < 0 ? FlowColor.None : (FlowColor)k;
					l.rows[j].columns[i].IsSeedling = k >= 0;
				}
			FlowStartTemplate t = ScriptableObject.CreateInstance<FlowStartTemplate>();
			Set(t, "_layout", l);
			templates.Add(t);
		}
		Set(c, "_startLayoutTemplates", templates.ToArray());
		Set(c, "_lineRendererTemplate", Add<LineRenderer>("LineTemplate", c.gameObject));
		Set(c, "_popAudioSource", c.GetComponent<AudioSource>());
		Set(c, "_vfxPop", Piece("VfxPop", typeof(ParticleSystem)));
		Set(c, "_spriteCircleTemplate", Add<SpriteRenderer>("CircleTemplate", c.gameObject));
		SettlePrivate();
	}
}
