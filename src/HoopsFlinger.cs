/*
 * Spawns a ball, lets the player grab it and drag it with the pointer, then flings it with a force
 * taken from the recent drag motion. A coroutine started in Start calls GiveBall half a second
 * after _aimingBall becomes null. GiveBall spawns and resets the ball, then slides it from the
 * start locator to this object. Update waits for a click on a pick trigger, then drags the ball
 * through MoveBasketball, which fills _positionHistory. It calls Fire once the button is released
 * or the pointer rises past the fling line. Fire turns the history into a force through FireForce
 * and clears _aimingBall, which starts the cycle again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HoopsFlinger : MonoBehaviour
{
	public struct PositionRecord
	{
		public float time;
		public Vector2 position;
	}

	enum State {
		None,
		MovingBall
	}
	State _state;

	[SerializeField]
	HoopsController _controller;
	[SerializeField]
	LineRenderer _aimingLine;
	[SerializeField]
	GameObject _vfxAiming;
	[SerializeField]
	Color _aimingLineColor = Color.red;

	[SerializeField]
	AudioClip _sfxThrow;

	[SerializeField]
	SmoothingParameters _ballFollowSmoothing;

	[SerializeField]
	Transform _flingLine;

	[SerializeField]
	float _minSpeed = 0.1f;
	[SerializeField]
	float _maxSpeed = 0.3f;
	[SerializeField]
	float _minFireForce = 750f;
	[SerializeField]
	float _maxFireForce = 1250f;

	[SerializeField]
	float _minHistoryFactor = 0.1f;
	/// <summary>
	/// Cap on recorded drag positions: MoveBasketball drops the oldest record once the count goes
	/// past this, so FireForce sees at most this many records and one fewer segments.
	/// </summary>
	[SerializeField]
	int _maxPositionHistory = 4;
	/// <summary>
	/// Minimum distance in world units the target must move from the last record before a new
	/// record is added.
	/// </summary>
	[SerializeField]
	float _positionHistoryEpsilon = 0.1f;
	List<PositionRecord> _positionHistory = new List<PositionRecord>();
	[SerializeField]
	SeedlingHoops _seedlingBallTemplate;
	[SerializeField]
	SeedlingHoops _seedlingBallTemplateSPECIAL;

	public List<PositionRecord> PositionHistory {
		get {
			return _positionHistory;
		}
	}

	[SerializeField]
	Transform _ballStartLocator;

	[SerializeField]
	float _gravityScale = 3f;

	/// <summary>
	/// Fetched from the children of _vfxAiming on first access, then cached.
	/// </summary>
	ParticleSystem[] _aimingParticleSystems;
	ParticleSystem[] aimingParticleSystems {
		get {
			if (_aimingParticleSystems == null) {
				_aimingParticleSystems = _vfxAiming.GetComponentsInChildren<ParticleSystem>();
			}
			return _aimingParticleSystems;
		}
	}

	SeedlingHoops _aimingBall = null;
	Vector2 _lastTargetedPosition;

	/// <summary>
	/// Trail time read from the spawned ball in GiveBall, so Fire can restore it after the shorter
	/// trail used while the ball is held.
	/// </summary>
	float _defaultTrailTime = 1f;

	public SeedlingHoops GetActiveFlingTarget() {
		return _aimingBall;
	}

	private void Awake()
	{
		_aimingLine.enabled = false;
		_vfxAiming.SetActive(false);
		Utilities.SetActive(_seedlingBallTemplate, false);
	}

	public void GiveBall()
	{
		if (!_aimingBall)
		{
			// A special ball is given only when the streak is a positive multiple of five, e.g. 5
			// or 10; a streak of 0 falls through to the normal template. Taking it resets the
			// streak and empties the meter.
			if (_controller._inARow % 5 == 0 && _controller._inARow != 0 ) {
				_aimingBall = _seedlingBallTemplateSPECIAL.Spawn<SeedlingHoops>();
				_controller._inARow = 0;
				_controller.streakMeter.SetLevel(0);

			} else {
				_aimingBall = _seedlingBallTemplate.Spawn<SeedlingHoops>();

			}
			Utilities.SetActive(_aimingBall, true);

			// Unparent the trail
			_aimingBall.trailRenderer.transform.parent = null;
			// The trail's own time is saved before it is shortened so Fire can put it back.
			_defaultTrailTime = _aimingBall.trailRenderer.time;
			_aimingBall.trailRenderer.time = 0.5f;

			// Reset the object's rigidbody
			_aimingBall.GetComponent<Rigidbody2D>().gravityScale = 0;
			_aimingBall.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
			_aimingBall.GetComponent<Rigidbody2D>().angularVelocity = 0f;
			Utilities.SetZRotation(_aimingBall.transform, 0);
			_aimingBall.HoopTraversalCount = 0;
			_aimingBall.AppearToFullSize();
			_aimingBall.HitWall = false;

			_aimingBall.OnReset();

			// Update ignores input until this coroutine clears IsMovingInToPlace.
			StartCoroutine(MoveBallInToPlace_Coroutine(_aimingBall));
		}
	}
	private IEnumerator MoveBallInToPlace_Coroutine(SeedlingHoops inBall)
	{

		inBall.IsMovingInToPlace = true;

		Utilities.WarpTo(inBall, _ballStartLocator, AxisFlags.XYZ);

		const float kDuration = 0.25f;
		// Starting one frame below zero makes the first pass evaluate t = 0, so the ball first
		// shows at the locator. The loop ends on the frame t is clamped to 0.25, which gives pct
		// 1.
		float t = -Time.deltaTime;
		while (t < kDuration)
		{
			t += Time.deltaTime;
			t = Mathf.Clamp(t, 0f, kDuration);

			float pct = t / kDuration;

			Vector3 position = Vector3.Slerp(_ballStartLocator.position, transform.position, pct);
			inBall.transform.position = position;

			yield return null;
		}

		inBall.IsMovingInToPlace = false;
	}

	private void Start()
	{
		_aimingLine.material.SetColor("_Color", _aimingLineColor);

		StartCoroutine(GiveBallAfterWait());
	}

	private void Update()
	{
		// Input is read only while a ball is held and that ball is neither interpolating nor still
		// sliding in.
		if (!_controller.IsPaused && _aimingBall != null && !_aimingBall.IsInterpolatingAny() && !_aimingBall.IsMovingInToPlace)
		{
			if (_state == State.None)
			{
				if (Input.GetMouseButtonDown(0))
				{
					var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					var hits = Physics.RaycastAll(ray);

					foreach (var hit in hits)
					{
						// Only a 3D physics hit whose collider name contains one of these strings
						// starts a drag. The history is cleared so records from an earlier throw
						// are not reused.
						if (hit.collider.name.Contains("PickTrigger") || hit.collider.name.Contains("pickTrigger"))
						{
							_state = State.MovingBall;
							_positionHistory.Clear();
							break;
						}
					}
				}
			}
			else if (_state == State.MovingBall)
			{
				float fireYLevel = Utilities.GetY(_flingLine);
				// Dragging goes on while the button is held and the target stays below the fling
				// line; releasing or crossing the line fires. When the pointer is off the game
				// area, this test uses the cached target.
				if (GetTargetedPosition().y < fireYLevel && Input.GetMouseButton(0))
				{
					MoveBasketball();
				}
				else
				{
					Fire();
				}
			}
		}
	}

	/// <summary>
	/// Builds the throw from the position history. dir sums the weighted segment vectors to measure
	/// speed, and avgDir sums the same segments with downward parts clamped to zero to set the
	/// direction. The speed is dir's length over the time since the oldest record. It maps from
	/// _minSpeed.._maxSpeed to a force between _minFireForce and _maxFireForce. With a single
	/// record, both sums stay zero and the result is zero.
	/// </summary>
	private Vector2 FireForce()
	{
		Vector2 dir = Vector2.zero;
		Vector2 avgDir = Vector2.zero;

		int segments = _positionHistory.Count - 1;
		float historyStartTime = 0f;

		// With 4 records there are 3 segments. At _minHistoryFactor 0.1 they are weighted 0.4, 0.7
		// and 1.0 from oldest to newest.
		for (int i = 0; i < segments; i++)
		{
			// The most recent entry in the position history always has the largest effect on the direction.
			float t1 = (float) (i + 1) / segments;
			// Offset from the min to max factor
			float t2 = _minHistoryFactor + t1 * (1f - _minHistoryFactor);

			PositionRecord r = _positionHistory.ElementAt(i);
			PositionRecord r2 = _positionHistory.ElementAt(i + 1);

			Vector2 nextDir = r2.position - r.position;
			nextDir *= t2;
	
			dir += nextDir;

			// Only the direction sum drops downward motion, so a drag that dips before rising
			// still aims upward, while its full length still counts toward speed.
			nextDir.y = Mathf.Max(0, nextDir.y);
			avgDir += nextDir;

			if (i == 0)
			{
				historyStartTime = r.time;
			}
		}

		// Time runs from the oldest record's timestamp to now, both on realtimeSinceStartup, so a
		// pause between the last move and the release lowers the speed.
		float historyTime = Time.realtimeSinceStartup - historyStartTime;

		float speed = 0f;
		float lerpSpeed = 0f;

		if (historyTime > 0)
		{
			speed = dir.magnitude;
			lerpSpeed = speed / historyTime;
		}
		else
		{
			lerpSpeed = _minSpeed;
		}

		// E.g. lerpSpeed 0.2 with the default range 0.1 to 0.3 gives factor 0.5 and force 750 +
		// 0.5 × 500 = 1000. Anything below 0.1 clamps to 750, and anything above 0.3 clamps to
		// 1250.
		float speedFactor = (lerpSpeed - _minSpeed) / (_maxSpeed - _minSpeed);
		speedFactor = Mathf.Clamp01(speedFactor);
		float fireForce = _minFireForce + speedFactor * (_maxFireForce - _minFireForce);

		avgDir /= _positionHistory.Count;
		avgDir.Normalize();

		return avgDir * fireForce;
	}

	private void Fire()
	{
		// This last move can add the release position to the history before the force is computed.
		MoveBasketball();
		// Gravity is restored only now, turning the held ball into a free projectile.
		_aimingBall.GetComponent<Rigidbody2D>().gravityScale = _gravityScale;

		Vector2 force = FireForce();
		_aimingBall.GetComponent<Rigidbody2D>().AddForce(force);
		_aimingBall.GetComponent<Rigidbody2D>().AddTorque(Random.Range(-30f, 30f));

		// Reparent the trail
		Utilities.ParentTo(_aimingBall.trailRenderer, _aimingBall);
		Utilities.DefaultLocalPRButLeaveZ(_aimingBall.trailRenderer.transform);
		_aimingBall.trailRenderer.time = _defaultTrailTime;

		_aimingLine.enabled = false;
		// Clearing the held ball lets GiveBallAfterWait spawn the next one half a second later.
		_aimingBall = null;
		_state = State.None;

		_controller.PlaySound(_sfxThrow, 1f);
	}

	void Log(string inMessage)
	{
		Debug.Log(inMessage, this);
	}

	private IEnumerator GiveBallAfterWait()
	{
		// Runs for this object's lifetime and checks every frame; GiveBall itself does nothing
		// while a ball is already held.
		while (true)
		{
			if (_aimingBall == null)
			{
				yield return new WaitForSeconds(0.5f);
				GiveBall();
			}

			yield return null;
		}
	}

	private void MoveBasketball()
	{
		Vector2 pos = GetTargetedPosition();

		// SmoothDamp eases the ball toward the target and keeps its own z. The damping velocity
		// carries over between frames in the smoothing parameters.
		_aimingBall.transform.position = Vector3.SmoothDamp(_aimingBall.transform.position,
			new Vector3(pos.x, pos.y, Utilities.GetZ(_aimingBall.transform)),
			ref _ballFollowSmoothing.currentVelocityVector,
			_ballFollowSmoothing.smoothTime,
			_ballFollowSmoothing.maxSpeed,
			Time.deltaTime);

		// With no records yet, the comparison is against (10000, 10000), so the first target is
		// recorded.
		Vector2 p = _positionHistory.Count > 0 ? _positionHistory[_positionHistory.Count - 1].position
			: new Vector2(10000, 10000);

		// If we pass a certain threshold, add that position to the history
		float epsilon = (pos - p).magnitude;
		if (epsilon >= _positionHistoryEpsilon)
		{
			_positionHistory.Add(new PositionRecord() {
				position = pos,
				time = Time.realtimeSinceStartup
			});

			// With the default cap of 4, a fifth record evicts the oldest, which keeps the window
			// on the latest moves.
			if (_positionHistory.Count > _maxPositionHistory)
			{
				_positionHistory.RemoveAt(0);
			}
		}
	}

	Vector2 GetTargetedPosition()
	{
		// Outside the game area, or with the button up, the last target is returned unchanged, so
		// the ball holds its aim.
		if (IsHoldingOverGameArea())
		{
			Vector2 v = _lastTargetedPosition;
			v = Input.mousePosition;
			// Assigning to a Vector2 drops the world point's z.
			v = Camera.main.ScreenToWorldPoint(v);
			_lastTargetedPosition = v;

			return v;
		}
		else
		{
			return _lastTargetedPosition;
		}
	}

	bool IsHoldingOverGameArea()
	{
		if (Input.GetMouseButton(0))
		{
			RaycastHit h;
			// This test uses the UI camera, while the pick test in Update uses the main camera;
			// both raycast against 3D colliders.
			bool hadHit = Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), out h);
			bool isNameCorrect = hadHit && (h.collider.name == "GameInteraction" || h.collider.name == "gameInteraction");
			return isNameCorrect;
		}
		else
		{
			return false;
		}
	}
}
