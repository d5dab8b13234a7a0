/*
 * Runs a windmill minigame: the player drags around the spinner to add torque, and a fast release
 * adds a flick. Each full turn of the spinner scores a point, with a coin every
 * _revolutionsForCoin turns. Update also counts down to bonus clocks, keeps at most one alive in
 * _clockSpawnArea, and tapping one adds ten seconds. The revolutions-per-coin value comes from the
 * windyMill node of the shared minigame values XML in Awake, and Start resets the countdown from
 * it. While paused, the spinner is stopped and its sound cut each frame.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;

public class WindmillController : MinigameControllerBase
{
	[SerializeField] WindmillSpinner _spinner;
	/// <summary>
	/// Turns left until the next coin; reset to _revolutionsForCoin after each coin.
	/// </summary>
	int _revolutionsUntilNextCoin;

	Vector2 _startTouchPos;
	float _startTouchTime;
	float _startTouchAngle;
	Vector2 _lastTouchPos;
	float _lastTouchAngle;

	float _lastSpinnerAngle;
	/// <summary>
	/// Accumulated absolute rotation in degrees; Update converts each full 360 into one revolution.
	/// </summary>
	float _spinnerAngleDist;

	[SerializeField] BoxCollider _clockSpawnArea;
	GameObject _activeClock;
	[SerializeField] GameObject _vfxPop;
	[SerializeField] TrailRenderer _fingerTrailTemplate;
	TrailRenderer _fingerTrail;
	[SerializeField] AnimatedSeedling _seedling;

	#region Minigame Score Stuff
	[SerializeField] AnimationCurve _timeAccelerationCurve = new AnimationCurve
		(new Keyframe(0, 1),
		 new Keyframe(360, 20));

	[SerializeField] float _spinTorqueFactor = 1;
	[SerializeField] float _flickTorqueFactor = 1;
	[SerializeField] float _flickTorqueMax = 100;
	[SerializeField] int _revolutionsForCoin = 5;
	[SerializeField] float _nextClockTimeMin = 2;
	[SerializeField] float _nextClockTimeMax = 7;
	/// <summary>
	/// The first clock comes after 10 seconds of unpaused play with no clock; later gaps are random
	/// between the min and max.
	/// </summary>
	float _timeUntilNextClock = 10;
	#endregion

	protected override void Awake()
	{
		base.Awake();
		LoadCoinsAndSpawnBoard();
	}

	public void LoadCoinsAndSpawnBoard()
	{
		// grab the file that has the minigame values
		string xmlText = File.ReadAllText(RoomController.minigameValuesLocalPath);

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xmlText);
		// search the xml file for this minigame's node so we can set its values
		XmlNodeList minigameName = doc.GetElementsByTagName("windyMill");

		if (minigameName != null && minigameName.Count > 0)
		{
			int revolutionsForCoin;
			// A non-numeric value parses as 0, which makes every revolution pay a coin because the
			// countdown check is <= 0.
			int.TryParse(minigameName[0]["revolutionsForCoin"].InnerText, out revolutionsForCoin);
			_revolutionsForCoin = revolutionsForCoin;
			_revolutionsUntilNextCoin = revolutionsForCoin;
		}

		clock.SetActive(false);
		Utilities.SetActive(_fingerTrailTemplate, false);
	}

	protected override void Start()
	{
		base.Start();
		StartTimer();
		_revolutionsUntilNextCoin = _revolutionsForCoin;
		StartCoroutine(SizeThings());
	}

	IEnumerator SizeThings()
	{
		// Runs one frame after Start before reading the bottom matte's bounds.
		yield return null;

		// place the seedling just above the bottom matte of the UI
		Vector3 trBotMatte = NGUIMath.CalculateAbsoluteWidgetBounds(MinigameUIController.bottomMatte.transform).max;
		// Converts the matte's top corner from UI camera space into the main camera's world
		// through viewport coordinates.
		Vector3 botView = UICamera.mainCamera.WorldToViewportPoint(trBotMatte);
		Vector3 seedlingPosition = Camera.main.ViewportToWorldPoint(botView);

		Vector3 seedlingSize = _seedling.GetComponent<Collider>().bounds.size;
		// Offsets the seedling left by half its width and up by half its height, scaled by 1.5,
		// with 1.5 added on z.
		_seedling.transform.position = seedlingPosition + new Vector3(-seedlingSize.x / 2, seedlingSize.y / 2, 1) * 1.5f;
		_seedling.PlayAnimation(SeedlingAnimation.Idle, 0);
	}

	protected override void Update()
	{
		base.Update();
		if (IsPaused)
		{
			if (_spinner.sfx_whoosh.isPlaying)
			{
				_spinner.sfx_whoosh.Stop();
			}
			_spinner.GetComponent<Rigidbody2D>().angularVelocity = 0;
			return;
		}
		if (GetTime() <= 0)
		{
			StartCoroutine(pManager.TakeScreenshot());
			StopTimer();
			StartCoroutine(MinigameComplete());
		}

		if (_activeClock == null)
		{
			// The countdown only runs while no clock is active.
			_timeUntilNextClock -= Time.deltaTime;
		}

		if (_timeUntilNextClock <= 0 && _activeClock == null)
		{
			_timeUntilNextClock = Random.Range(_nextClockTimeMin, _nextClockTimeMax);
			_activeClock = WindmillClock.CreateClock(_clockSpawnArea.bounds, clock, this);
		}

		if (Input.GetMouseButton(0))
		{
			bool touchStarted = Input.GetMouseButtonDown(0);
			Ray r = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			// Touch points are taken 5 units along the ray.
			var worldPos = r.GetPoint(5);

			if (_fingerTrail == null)
			{
				_fingerTrail = (Instantiate(_fingerTrailTemplate.gameObject, worldPos, Quaternion.identity) as GameObject)
					.GetComponent<TrailRenderer>();
				Utilities.SetActive(_fingerTrail, true);
			}
			_fingerTrail.transform.position = worldPos;

			RaycastHit[] hits = Physics.RaycastAll(r);
			if (hits != null && hits.Length > 0)
			{
				foreach (RaycastHit hit in hits)
				{
					// Tapping a clock adds 10 seconds and clears _activeClock so the next
					// countdown can start.
					if (Input.GetMouseButtonDown(0) && hit.collider.tag == "Clock")
					{
						int bonusTime = 10;
						AddTimer(bonusTime);
						ShowNotification("+TIME!", hit.point);
						Instantiate(_vfxPop, hit.point, Quaternion.identity);
						Destroy(hit.collider.gameObject);
						_seedling.PlayAnimation(SeedlingAnimation.Happy, 0);
						_activeClock = null;
					}

					// Torque is only applied for hits on an object with a WindmillController on
					// itself or a child; other hits are skipped.
					var windmill = hit.collider.GetComponentInChildren<WindmillController>();
					if (windmill == null)
					{
						continue;
					}

					Vector3 touchPos = hit.point;
					float touchAngle = UtilitiesMath.AngleOfSlopeBetween(touchPos, windmill.transform.position);

					if (touchStarted)
					{
						_lastTouchAngle = touchAngle;
						_lastTouchPos = touchPos;
						_startTouchPos = touchPos;
						_startTouchTime = Time.timeSinceLevelLoad;
						_startTouchAngle = touchAngle;
					}

					// Adds torque opposite to the signed angle change since the last sample:
					// moving the touch from 10 to 30 degrees gives a delta of -20 and a torque of
					// +20 times _spinTorqueFactor.
					float angleDelta = Mathf.DeltaAngle(touchAngle, _lastTouchAngle);
					_spinner.GetComponent<Rigidbody2D>().AddTorque(-angleDelta * _spinTorqueFactor);

					if (!_spinner.sfx_whoosh.isPlaying)
					{
						_spinner.sfx_whoosh.Play();
					}

					_lastTouchAngle = touchAngle;
					_lastTouchPos = touchPos;
				}
			}
		}

		if (Input.GetMouseButtonUp(0))
		{
			float touchDuration = Time.timeSinceLevelLoad - _startTouchTime;
			float touchDistance = (_lastTouchPos - _startTouchPos).magnitude;
			float distanceFromCenter = (_lastTouchPos - new Vector2(Utilities.GetX(_spinner.transform), Utilities.GetY(_spinner.transform))).magnitude;

			// a quick swipe away from the center counts as a flick
			if (touchDuration < 1 && touchDistance > .5f && distanceFromCenter > .5f)
			{
				// Flick torque is swipe speed times the factor, signed by the turn from start
				// angle to end angle, then clamped to plus or minus _flickTorqueMax; a 2 unit
				// swipe in 0.25 s with factor 1 gives 8.
				float direction = Mathf.Sign(Mathf.DeltaAngle(_startTouchAngle, _lastTouchAngle));
				float flickTorque = touchDistance / touchDuration * _flickTorqueFactor * direction;
				flickTorque = Mathf.Clamp(flickTorque, -_flickTorqueMax, _flickTorqueMax);
				_spinner.GetComponent<Rigidbody2D>().AddTorque(flickTorque);

				if (_fingerTrail != null)
				{
					Destroy(_fingerTrail.gameObject);
					_fingerTrail = null;
				}
			}

			// On a release without a flick the trail object stays and only the reference is
			// dropped, so the next touch creates a new trail.
			if (_fingerTrail != null)
			{
				_fingerTrail = null;
			}
		}

		float spinnerAngle = Utilities.GetZRotation(_spinner.transform);
		// Uses the shortest angle between frames, so each frame's turn counts as at most 180
		// degrees.
		_spinnerAngleDist += Mathf.Abs(Mathf.DeltaAngle(spinnerAngle, _lastSpinnerAngle));
		_lastSpinnerAngle = spinnerAngle;

		// A loop handles several revolutions in one frame: 750 degrees gives two points and leaves
		// 30.
		while (_spinnerAngleDist > 360)
		{
			_spinnerAngleDist -= 360;
			IncrementScore(1);
			_revolutionsUntilNextCoin--;

			if (_revolutionsUntilNextCoin <= 0)
			{
				IncrementCoins(1, _spinner.transform.position + Random.insideUnitSphere);
				PlayCoinSFX();
				_revolutionsUntilNextCoin = _revolutionsForCoin;
				_seedling.PlayAnimation(SeedlingAnimation.Happy, 0);
			}
		}
	}

	protected override float GetTimeScale()
	{
		return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
	}
}
