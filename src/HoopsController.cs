/*
 * Runs a hoops minigame in which balls are flung through moving hoops for points, coins and
 * streaks, and clock pickups add time. Awake builds three hoop movers from a template and keeps
 * them disabled; scoring through a hoop enables it and every later one in the list. InsideHoop
 * adds to _points and sets _pointsMultiplier from the ball's hoop count, AddScore turns them into
 * score, and ReturnBall resets both. Update ends the game when the timer runs out and spawns one
 * clock at a time after a random delay. Start also reads coin settings from an XML file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class HoopsController : MinigameControllerBase
{
	public Transform KillFloorTransform
	{
		get { return _killFloorTransform; }
	}

	[SerializeField]
	HoopsHoopMover _hoopMoverTemplate;

	[SerializeField]
	UIGrid _hoopMoverRoot;

	[SerializeField]
	HoopsFlinger _flinger;

	[SerializeField]
	CameraShakeParameters _shakeParametersClear;

	[SerializeField]
	CameraShakeParameters _shakeParametersResetBoard;

	[SerializeField]
	BoxCollider2D _wallLeft;

	[SerializeField]
	BoxCollider2D _wallRight;

	[SerializeField]
	BoxCollider _clockSpawnArea;

	[SerializeField]
	GameObject _vfxTimeGrab;

	[SerializeField]
	AnimationCurve _timeAccelerationCurve = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(360.0f, 20.0f));

	// Runtime

	GameObject _activeClock;

	/// <summary>
	/// Consecutive baskets; reset only by ReturnBall when a ball traversed no hoop.
	/// </summary>
	public int _inARow;

	[SerializeField]
	float _longShotDist = 3.5f;

	[SerializeField]
	float _nextClockTimeMin = 2f;

	[SerializeField]
	float _nextClockTimeMax = 7f;

	/// <summary>
	/// Counts down only while no clock exists; the first clock appears after 10 seconds.
	/// </summary>
	float _timeUntilNextClock = 10f;

	[SerializeField]
	Transform _killFloorTransform;

	/// <summary>
	/// Points gathered by the current ball, reset each time a ball is returned.
	/// </summary>
	int _points;
	
	int _pointsMultiplier;

	/// <summary>
	/// The template itself plus the clones, in grid order; InsideHoop uses this order to enable the
	/// hoops after the one scored through.
	/// </summary>
	readonly List<HoopsHoopMover> _movers = new List<HoopsHoopMover>();


	public SeedlingHoops GetActiveFlingTarget()
	{
		return _flinger.GetActiveFlingTarget();
	}

	public Transform scoreFloorTransform;
	public GameObject specialVFX;
	public MinigamesStreakController streakMeter;
	#region Coins

	private int coinsPerBasket = 1;
	public Vector2 randomCoinSpawnTimes = new Vector2(5,15);

	[SerializeField]
	float _coinNotificationOffsetFactor = 0.75f;

	#endregion
	// Initialization
	
	protected override void Awake()
	{
		base.Awake();

		// The template takes part as the first hoop.
		_movers.Add(_hoopMoverTemplate);
		for (int i = 0; i < 2; i++)
		{
			HoopsHoopMover newMover = Utilities.Instantiate(_hoopMoverTemplate, _hoopMoverRoot);
			newMover.name = "Hoop_" + (i + 1);
			// Each clone copies the template's speed and scales it, giving Hoop_1 half and Hoop_2
			// a quarter of the template's speed.
			newMover.Speed *= 0.5f / (i + 1);
			_movers.Add(newMover);
		}

		// Lays the hoops out in the grid before their movement is switched off.
		_hoopMoverRoot.Reposition();

		foreach (var mover in _movers)
		{
			if (mover)
			{
				mover.enabled = false;
			}
		}

		// Only the last hoop starts moving on its own, after 5 seconds; the others wait to be
		// enabled by a basket.
		StartCoroutine(EnableAfter_Coroutine(_movers.Count > 0 ? _movers[_movers.Count - 1] : null, 5f));
	}

	IEnumerator EnableAfter_Coroutine(HoopsHoopMover inMover, float inSeconds)
	{
		yield return new WaitForSeconds(inSeconds);

		if (inMover)
		{
			inMover.enabled = true;
		}
	}
		
	protected override void Start()
	{
		base.Start();

		StartTimer();

		_flinger.GiveBall();


		Vector3 wallPosLeft = Camera.main.ViewportToWorldPoint(new Vector3(0f, 1f, 0f));
		Vector3 wallPosRight = Camera.main.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));

		_wallLeft.offset = new Vector2(0f, _wallLeft.offset.y);
		// Puts each wall's center half a width beyond the screen edge, so its inner face lines up
		// with the edge of the view.
		_wallLeft.transform.SetX(wallPosLeft.x - _wallLeft.size.x / 2);
		_wallRight.offset = new Vector2(0f, _wallLeft.offset.y);
		_wallRight.transform.SetX(wallPosRight.x + _wallRight.size.x / 2);
		
		{
			var newSize = _clockSpawnArea.size;
			// Stretches the clock spawn area to the visible width, so clocks spawn exactly at the
			// screen edges.
			newSize.x = wallPosRight.x - wallPosLeft.x;
			_clockSpawnArea.size = newSize;
		}

		_points = 0;
		_pointsMultiplier = 1;

		StartCoroutine(LoadHoopsValues());
	}

	public IEnumerator LoadHoopsValues()
	{
		// Reads the settings file synchronously; the coroutine yields once after parsing, and the
		// values are applied on its next step.
		string conts = System.IO.File.ReadAllText(RoomController.minigameValuesLocalPath);

		System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
		xmlDoc.XmlResolver = null;

		xmlDoc.LoadXml(conts);


		yield return xmlDoc;

		Vector2 randomCoinTimes = Vector2.zero;

		//Grab the number of coinsPerBasket
		System.Xml.XmlNodeList coinsPerBXml = xmlDoc.GetElementsByTagName("coinsPerBasket");
		if (coinsPerBXml != null && coinsPerBXml.Count > 0)
		{
			
			int coinsPerB;
			// If the text doesn't parse, TryParse outputs 0 and that value is still assigned.
			int.TryParse(coinsPerBXml[0].InnerText, out coinsPerB);
			coinsPerBasket = coinsPerB;
		}

		//Grab the number of random coinsSpawnTimes
		System.Xml.XmlNodeList randomCoinTimeXml = xmlDoc.GetElementsByTagName("randomCoinSpawnTimes");
		// Both start and end children must be present, or the default spawn times stay.
		if (randomCoinTimeXml != null && randomCoinTimeXml.Count > 0 && randomCoinTimeXml[0]["start"] != null && randomCoinTimeXml[0]["end"] != null)
		{
			float.TryParse(randomCoinTimeXml[0]["start"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out randomCoinTimes.x);
			float.TryParse(randomCoinTimeXml[0]["end"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out randomCoinTimes.y);
			randomCoinSpawnTimes = randomCoinTimes;
		}
	}
	protected override void Update()
	{
		base.Update();

		// Ends the game when time runs out, but only while a fling target exists.
		if (GetTime() <= 0f && !IsPaused)
		{
			if (GetActiveFlingTarget() != null)
			{
				StartCoroutine(pManager.TakeScreenshot());
				StopTimer();
				StartCoroutine(MinigameComplete());

				if (_activeClock != null)
				{
					Destroy(_activeClock);
					_activeClock = null;
				}
			}
		}

		if (_activeClock == null)
		{
			_timeUntilNextClock -= Time.deltaTime;
		}
		// After a clock is taken or destroyed, the countdown resumes from the value SpawnClock
		// drew.
		if (_timeUntilNextClock <= 0f && _activeClock == null)
		{
			SpawnClock();
		}
	}

	void SpawnClock()
	{
		_timeUntilNextClock = Random.Range(_nextClockTimeMin, _nextClockTimeMax);
		Vector3 position = UtilitiesMath.RandomPoint(_clockSpawnArea.bounds);
		// Forces the clock onto the left or right edge of the area, keeping the random height;
		// HoopsClock then drifts toward the center.
		position.x = Utilities.RandomBool() ? _clockSpawnArea.bounds.min.x : _clockSpawnArea.bounds.max.x;

		GameObject goClock = Instantiate(clock, position, Quaternion.identity) as GameObject;
		goClock.SetActive(true);

		// Clocks pass through the hoops instead of bouncing off them.
		IgnoreAllHoopColliders(goClock.GetComponent<Collider2D>());

		goClock.GetComponentInChildren<HoopsClock>().Controller = this;
		_activeClock = goClock;
	}

	public void AddScore(bool inSpecial)
	{
		// For example, a ball scoring level 1 then level 2 has 3 points and multiplier 2, giving
		// 6, or 16 if special.
		int points = _points * _pointsMultiplier;
		if (inSpecial) points += 10;
		IncrementScore(points);
	}

	public void ReturnBall(SeedlingHoops ball)
	{
		_points = 0;
		_pointsMultiplier = 1;

		// A ball that went through no hoop counts as a miss and breaks the streak.
		if (ball.HoopTraversalCount == 0)
		{
			_inARow = 0;
			streakMeter.SetLevel(0);
		}

		ball.ResetGameState();
		ball.Recycle();
	}

	public void InsideHoop(HoopsHoopMover inMover, SeedlingHoops inSeedling)
	{
		inSeedling.HoopTraversalCount++;

		// Height above the flinger picks a level: about 2 gives 1, about 4 gives 2, about 6 gives
		// 3, and any height outside those bands stays 1.
		float dist = inSeedling.transform.position.y - _flinger.transform.position.y;
		int level = 1;
		if (dist > 1.5f && dist < 2.5f)
		{
			level = 1;
		}
		else if (dist > 3.5f && dist < 4.5f)
		{
			level = 2;
		}
		else if (dist > 5.5f && dist < 6.5f)
		{
			level = 3;
		}

		_inARow++;
		streakMeter.SetLevel(_inARow);

		_points += level;
		inSeedling.canScoreNow = true;

		if (inSeedling.isSpecial) {
			GameObject specialVFXIns = (GameObject)Instantiate(specialVFX,inMover.transform.position,Quaternion.identity);
		}

		// The multiplier equals the number of hoops this ball has passed through.
		_pointsMultiplier = inSeedling.HoopTraversalCount;

		//Add notifications
		{
			bool notified = false;
			// Only the first matching notification is shown, in this order: multi-basket, streak,
			// bank shot.
			if (inSeedling.HoopTraversalCount > 1 && !notified)
			{
				ShowNotification(("x" + inSeedling.HoopTraversalCount + " Multi-Basket!"),inMover.transform.position);
				notified = true;
			}

			if (_inARow > 1 && !inSeedling.IsFancy() && !inSeedling.HitWall && !notified)
			{
				ShowNotification(_inARow.ToString() + " In A Row!", _flinger.transform.position);
				notified = true;
			}
		
			if (inSeedling.HitWall) {
				// The bank-shot bonus is added whether or not its notification is shown.
				_points += 2;
				
				if (!notified) {
					ShowNotification("Bank Shot Bonus!", _flinger.transform.position);
					notified = true;
				}
			}


		}


		//Coin Notification
		IncrementCoins(coinsPerBasket,inMover.transform.position + Vector3.up * _coinNotificationOffsetFactor);
		PlayCoinSFX();


		inMover.JiggleNet();

		int currentIndex = _movers.IndexOf(inMover);
		if (currentIndex >= 0 && currentIndex < _movers.Count)
		{
			// Turns on the scored hoop and all hoops after it in the list.
			for (int i = currentIndex; i < _movers.Count; i++)
			{
				if (_movers[i] && !_movers[i].enabled)
				{
					_movers[i].enabled = true;
				}
			}
		}

		ShakeCamera(_shakeParametersClear);

		inMover._scoreParticleSys.Play();
	}

	void Log(string inMessage)
	{

	}

	public void OnClockHit(HoopsClock inClock)
	{
		// Adds 5 seconds and clears _activeClock so the next clock countdown can run.
		int numSecondsToAdd = 5;

		AddTimer(numSecondsToAdd);
		ShowNotification("+TIME", inClock.transform.position);
		Instantiate(_vfxTimeGrab, inClock.transform.position, Quaternion.identity);
		Destroy(inClock.gameObject);
		_activeClock = null;
	}

	public void OnCoinHit(GameObject inCoin)
	{
		
		int coinsCollected = 1;
		IncrementCoins(coinsCollected, inCoin.transform.position);

		PlayCoinSFX();
		Instantiate(_vfxTimeGrab, inCoin.transform.position, Quaternion.identity);
		Destroy(inCoin);
	}

	protected override float GetTimeScale()
	{
		// With the default curve the time scale rises from 1 at start to 20 after 360 seconds of
		// game time.
		return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Vector3? previous = null;
		// Draws the flinger's recorded positions as spheres joined by lines.
		foreach (var posStamp in _flinger.PositionHistory)
		{
			Gizmos.DrawWireSphere(posStamp.position, 0.1f);
			if (previous != null)
			{
				Gizmos.DrawLine((Vector3)previous, posStamp.position);
			}
			previous = posStamp.position;
		}
	}

	public void IgnoreAllHoopColliders(Collider2D inOther)
	{
		if (inOther)
		{
			foreach (var hoopMover in _movers)
			{
				var colliders = hoopMover.GetComponentsInChildren<Collider2D>(true);
				foreach (var col in colliders)
				{
					Physics2D.IgnoreCollision(col, inOther);
				}
			}
		}
	}
}
