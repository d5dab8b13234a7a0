/*
 * Runs a watering minigame in which a queue of seedlings slides in from the right and the player
 * drags a rain cloud over them. The front seedling pays out once it is watered perfectly. A
 * coroutine keeps the queue topped up to maxSeedlings, while Update moves the cloud, scores the
 * front seedling, drops an overwatered one and re-packs the queue positions. Coin rewards come
 * from the thirstySeed node of the shared minigame values XML, read in Awake. A streak counter
 * raises the score per seedling and switches to the consecutive coin reward, and any overwatered
 * seedling resets it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Linq;

public class WaterController : MinigameControllerBase
{
	[SerializeField] SeedlingWater _seedlingTemplate;
	public AudioSource sfx_watering;
	Vector3 _seedlingPos;
	[SerializeField] WaterCloud _cloud;
	[SerializeField] CameraShakeParameters _shakeParametersClear;
	[SerializeField] CameraShakeParameters _shakeParametersResetBoard;

	/// <summary>
	/// Streak of perfectly watered seedlings; set back to 0 by any overwatering.
	/// </summary>
	int _inARow;

	/// <summary>
	/// Queue order matters: index 0 is the only seedling that can be scored, and each index maps to
	/// an x slot through GetSeedlingQueuePos.
	/// </summary>
	List<SeedlingWater> _seedlings = new List<SeedlingWater>(4);

	[SerializeField] float _seedlingSpacing = 3;
	[SerializeField] int maxSeedlings = 3;
	#region Minigame Score Stuff
	/// <summary>
	/// Time scale grows from 1 at elapsed 0 to 20 at elapsed 360, read through GetTimeScale.
	/// </summary>
	[SerializeField] AnimationCurve _timeAccelerationCurve = new AnimationCurve
		(new Keyframe(0, 1),
		 new Keyframe(360, 20));

	[SerializeField, Range(0, 1)] float _chanceForFancySeedling = 0.1f;
	#endregion
	#region Coin Values
	int _coinsPerSeedling = 1;
	int _coinsPerConsecutiveSeedling = 2;
	#endregion Coin Values

	protected override void Awake()
	{
		base.Awake();
		LoadCoinsAndSpawnBoard();
	}

	public void LoadCoinsAndSpawnBoard() // call when items are updated to update the values of the board pieces
	{
		// grab the file that has the minigame values
		string xmlText = File.ReadAllText(RoomController.minigameValuesLocalPath);

		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xmlText);
		// search the xml file for this minigame's node so we can set its values
		XmlNodeList minigameName = doc.GetElementsByTagName("thirstySeed");

		if (minigameName != null && minigameName.Count > 0)
		{
			int coinsPerSeedling, coinsPerConsecutive;
			// TryParse writes 0 when the text is not a number, so a bad value sets that reward to
			// 0 rather than keeping the default.
			int.TryParse(minigameName[0]["coinsPerSeedling"].InnerText, out coinsPerSeedling);
			int.TryParse(minigameName[0]["coinsPerConsecutiveSeedling"].InnerText, out coinsPerConsecutive);
			_coinsPerSeedling = coinsPerSeedling;
			_coinsPerConsecutiveSeedling = coinsPerConsecutive;
		}
	}

	protected override void Start()
	{
		base.Start();
		StartTimer();
		_seedlingPos = _seedlingTemplate.transform.position;
		StartCoroutine(SpawnSeedlings());
	}

	IEnumerator SpawnSeedlings() // where we will spawn things
	{
		while (true)
		{
			while (IsPaused)
			{
				yield return null;
			}

			if (_seedlings.Count < maxSeedlings)
			{
				var seedling = Utilities.Instantiate(_seedlingTemplate)
					.GetComponent<SeedlingWater>();
				seedling.Controller = this;
				seedling.InitializeCoins();
				Utilities.ParentTo(seedling, this);
				Utilities.SetActive(seedling, true);
				// New seedlings start (maxSeedlings + 2) spacings right of the template, 15 units
				// with the defaults of 3 and 3, then slide to their queue slot.
				Utilities.SetX(seedling.transform, Utilities.GetX(seedling.transform) + _seedlingSpacing * (maxSeedlings + 2));
				seedling.MoveToX(GetSeedlingQueuePos(_seedlings.Count));

				if (UnityEngine.Random.Range(0f, 1f) < _chanceForFancySeedling)
				{
					seedling.SetFancy();
				}

				_seedlings.Add(seedling);
				// The half-second wait only follows a spawn; while the queue is full the loop
				// rechecks every fixed update.
				yield return new WaitForSeconds(.5f); // wait before moving onto next item
			}

			yield return new WaitForFixedUpdate();
		}
	}

	float GetSeedlingQueuePos(int idx)
	{
		return _seedlingPos.x + idx * _seedlingSpacing;
	}

	protected override void Update()
	{
		base.Update();
		if (IsPaused)
		{
			return;
		}
		if (GetTime() <= 0)
		{
			StartCoroutine(pManager.TakeScreenshot());
			StopTimer();
			StartCoroutine(MinigameComplete());
		}

		bool isRaining = false;
		if (!IsPaused && Input.GetMouseButton(0))
		{
			Ray r = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
			var worldPos = r.GetPoint(Utilities.GetZ(_cloud.transform));
			// The cloud is kept no lower than y = -0.7.
			worldPos.y = Mathf.Max(worldPos.y, -.7f);

			_cloud.MoveTo(worldPos);

			isRaining = true;
		}

		_cloud.ToggleRain(isRaining);

		if (isRaining)
		{
			if (!sfx_watering.isPlaying)
			{
				sfx_watering.Play();
			}
		}
		else
		{
			if (sfx_watering.isPlaying)
			{
				sfx_watering.Stop();
			}
		}

		if (_seedlings.Count > 0)
		{
			var s = _seedlings[0];
			bool riseDead = s.WateredPerfectlyAndDoneWaiting;

			bool removedSeedling = false;
			if (riseDead)
			{
				removedSeedling = true;
				// Score is the streak clamped to 1..5 before incrementing: the first two seedlings
				// of a streak score 1, the third scores 2, and the sixth onward scores 5.
				IncrementScore(Mathf.Clamp(_inARow, 1, 5));
				AddTimer(5);
				// The consecutive reward applies from the third seedling of a streak, since
				// _inARow is checked before it is incremented.
				IncrementCoins(_inARow > 1 ? _coinsPerConsecutiveSeedling : _coinsPerSeedling, s.transform.position);
				PlayCoinSFX();
				_inARow++;
				s.LeaveAndBeHappy();
				_seedlings.Remove(s);

				if (_inARow > 1)
				{
					ShowNotification(_inARow.ToString() + " in a Row!", s.transform.position);
				}
			}

			// At most one overwatered seedling is removed per frame; the break also stops the loop
			// over a list that was just shortened.
			for (int i = 0; i < _seedlings.Count; i++)
			{
				if (_seedlings[i].OverWatered)
				{
					_inARow = 0;
					_seedlings[i].Shrivel();
					_seedlings.Remove(_seedlings[i]);
					removedSeedling = true;
					break;
				}
			}

			// After any removal every remaining seedling slides to the slot for its new index,
			// closing the gap.
			if (removedSeedling)
			{
				for (int i = 0; i < _seedlings.Count; i++)
				{
					_seedlings[i].MoveToX(GetSeedlingQueuePos(i));
				}
			}
		}
	}

	protected override float GetTimeScale()
	{
		return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
	}
}
