// The minigame scene M9 (bird burst): its controller, flinger and sling, walls, the seedling prefab with its 2D colliders, inspector values.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterPopperMinigame(List<Action> scenes)
	{
		scenes.Add(MinigameSeedlingpopper);
	}

	static Transform PopperAt(string name, GameObject parent, float x, float y)
	{
		Transform t = Go(name, parent).transform;
		t.localPosition = new Vector3(x, y, 0f);
		return t;
	}

	static BoxCollider2D PopperBox(string name, GameObject parent, float x, float y, float w, float h)
	{
		BoxCollider2D b = PopperAt(name, parent, x, y).gameObject.AddComponent<BoxCollider2D>();
		b.size = new Vector2(w, h);
		return b;
	}

	// ---- M9 popper: aim the sling and release; three or more birds of a colour pop, cut-off ones fall ----
	// The board hangs from the top (rows 0.67 apart from y 3.5), the sling sits at the bottom; the thin walls are the screen's edges.
	static void MinigameSeedlingpopper()
	{
		SeedlingPopperController c = Minigame<SeedlingPopperController>();
		GameObject root = c.gameObject;
		SeedlingPopper s = Seedling<SeedlingPopper>("SeedTemplate", 0.75f);
		// birds are hit by 2D rays only: the shared helper's 3D box would stop the sling's 3D rays short of GameInteraction
		UnityEngine.Object.DestroyImmediate(s.GetComponent<BoxCollider>());
		s.gameObject.AddComponent<CircleCollider2D>().radius = 0.375f;
		s.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		Set(s, "_specialColliderLeft", PopperBox("SeedlingColliderLeft", s.gameObject, -0.5f, 0f, 0.25f, 0.75f));
		Set(s, "_specialColliderRight", PopperBox("SeedlingColliderRight", s.gameObject, 0.5f, 0f, 0.25f, 0.75f));
		s.specialSparkles = Go("SpecialSparkles", s.gameObject, typeof(ParticleSystem));
		s.specialSparkles.SetActive(false);
		Set(s, "_scaleUpCurve", Curve(0f, 0f, 0.2f, 1f));
		Set(s, "_flingFirstAppearCurve", Curve(0f, 0f, 0.2f, 0.8f));
		Set(s, "_flingMoveToActiveCurve", Curve(0f, 0.8f, 0.25f, 1f));
		Set(s, "_shrivelCurve", Curve(0f, 1f, 0.3f, 0f));
		Set(s, "_popCurve", Curve(0f, 1f, 0.1f, 1.2f, 0.2f, 0f));
		Set(s, "_popWaitTime", new Vector2(0f, 0.2f));
		Set(s, "_minForcePhysicsInit", new Vector2(-100f, 100f)); Set(s, "_maxForcePhysicsInit", new Vector2(100f, 200f));
		Set(c, "_template", s);
		Set(c, "_margin", 0.02f);
		BoxCollider2D bounds = PopperBox("Bounds", root, 0f, 3f, 1f, 1f);
		bounds.enabled = false;
		Set(c, "_bounds", bounds);
		Set(c, "_topAnchorTemplate", Go("TopAnchor", root).transform);
		Set(c, "_bottomLine", PopperAt("BottomLine", root, 0f, -2.5f));
		Set(c, "_killFloorTransform", PopperAt("KillFloor", root, 0f, -7f));
		Set(c, "_shakeParametersClear", new CameraShakeParameters { intensity = 0.05f, duration = 0.2f });
		Set(c, "_shakeParametersResetBoard", new CameraShakeParameters { intensity = 0.1f, duration = 0.5f });
		BoxCollider2D left = PopperBox("WallLeft", root, -9f, 0f, 0.05f, 12f), right = PopperBox("WallRight", root, 9f, 0f, 0.05f, 12f);
		PopperBox("WallTop", root, 0f, 4.25f, 20f, 0.5f);
		Set(c, "_wallLeft", left); Set(c, "_wallRight", right);
		c.streakMeter = Add<MinigamesStreakController>("StreakMeter", root);
		c.streakMeter.transform.localPosition = new Vector3(-7f, -3.5f, 0f);
		c.streakMeter.meterLevels = new List<GameObject>();
		for (int i = 0; i < 4; i++) c.streakMeter.meterLevels.Add(Sprite("Level" + i, c.streakMeter.gameObject).gameObject);

		// the sling: the bird sits on the rotator, pulled from the loose to the tense locator while aiming
		SeedlingPopperFlinger f = Add<SeedlingPopperFlinger>("Flinger", root);
		f.transform.localPosition = new Vector3(0f, -3.5f, 0f);
		Set(c, "_flinger", f);
		Set(f, "_controller", c);
		Func<string, float, float, Transform> at = (n, x, y) => PopperAt(n, f.gameObject, x, y);
		Set(f, "_queuedSeedlingLocator", at("QueuedSeedlingLocator", -1.5f, -0.3f));
		Set(f, "_slingRotator", at("SlingRotator", 0f, 0f));
		Set(f, "_locatorSlingLoose", at("SlingLoose", 0f, 0f));
		Set(f, "_locatorSlingTense", at("SlingTense", 0f, -0.6f));
		Set(f, "_slingCurveTensionControlPoint", Add<CurvySplineSegment>("SlingTension", f.gameObject));
		Set(f, "_slingMeshToTenseSmoothing", new SmoothingParameters { smoothTime = 0.05f });
		Set(f, "_slingMeshToLooseSmoothing", new SmoothingParameters { smoothTime = 0.1f });
		Set(f, "_tensionControlPointTangentMagnitude", new Vector2(0.2f, 1f));
		Set(f, "_lineRendererTemplate", Add<LineRenderer>("AimLine", f.gameObject));
		Set(f, "_vfxAiming", Go("VfxAiming", f.gameObject, typeof(ParticleSystem)));
		Set(f, "_sfxBounce", new AudioClip { name = "Bounce" }); Set(f, "_sfxSlingshotRelease", new AudioClip { name = "SlingshotRelease" });
		Set(f, "_flingSpeed", 10f);
		Set(f, "_wallLeft", left); Set(f, "_wallRight", right);
		// taps: the queued bird swaps in (ray from the game's camera); a hold anywhere else over the game aims (ray from the UI camera)
		BoxCollider swap = Add<BoxCollider>("SecondBirdSwap", root);
		swap.transform.localPosition = new Vector3(-1.5f, -3.8f, 0f); swap.size = new Vector3(1f, 1f, 1f);
		BoxCollider area = Add<BoxCollider>("GameInteraction", root);
		area.transform.localPosition = new Vector3(0f, 0f, 5f); area.size = new Vector3(20f, 12f, 1f);
		SettlePrivate();
	}
}
