/*
 * Drives one thrown ball. It passes up through the hoops without colliding, then collides with
 * them once it is falling. It scores when it drops below the score floor while canScoreNow is set,
 * and is handed back to the controller below the kill floor. A static set of live balls keeps
 * every pair of balls from colliding with each other. FixedUpdate follows the controller's pause
 * by zeroing and later restoring gravity and velocity, and it pushes a ball that has stalled.
 * Triggers and collisions report coins, clocks, walls and rims.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SeedlingHoops : SeedlingBase
{
	private HoopsController _controller;
	private HoopsController controller {
		get {
			if (!_controller) {
				_controller = FindObjectOfType<HoopsController>();
			}
			return _controller;
		}
	}

	[SerializeField]
	public TrailRenderer trailRenderer;

	/// <summary>
	/// Hoops and score triggers are looked up once on first use and cached for the ball's life.
	/// </summary>
	HoopsHoopMover[] _hoops;
	HoopsHoopMover[] hoops {
		get {
			if (_hoops == null) {
				_hoops = FindObjectsOfType<HoopsHoopMover>();
			}
			return _hoops;
		}
	}

	HoopsHoopTrigger[] _scoreTriggers;
	HoopsHoopTrigger[] scoreTriggers {
		get {
			if (_scoreTriggers == null) {
				_scoreTriggers = FindObjectsOfType<HoopsHoopTrigger>();
			}
			return _scoreTriggers;
		}
	}

	[SerializeField]
	AnimationCurve _shrivelCurve = new AnimationCurve();
	[SerializeField]
	AnimationCurve _scaleUpCurve = new AnimationCurve();

	/// <summary>
	/// Values saved by Pause and put back by UnPause.
	/// </summary>
	float _pausedGravityScale = 1f;
	Vector2 _pausedVelocity = Vector2.zero;

	public bool IsMovingInToPlace
	{
		get;
		set;
	}

	bool _paused = false;

	public bool HitWall
	{
		get;
		set;
	}

	public int HoopTraversalCount
	{
		get;
		set;
	}

	[SerializeField]
	int _renderQueueRising;

	[SerializeField]
	int _renderQueueFalling;

	private void OnValidate()
	{
		if (Application.isPlaying)
		{
			UpdateSortOrder();
		}
	}

	/// <summary>
	/// Rising balls use _renderQueueRising and falling ones use _renderQueueFalling, set on both
	/// the body and the trail so they sort together.
	/// </summary>
	private void UpdateSortOrder()
	{
		if (boneAnimation)
		{
			Renderer r = boneAnimation.GetComponent<Renderer>();
			r.sortingOrder = _isIgnoringCollisions ? _renderQueueRising : _renderQueueFalling;
			trailRenderer.sortingOrder = _isIgnoringCollisions ? _renderQueueRising : _renderQueueFalling;
		}
	}

	/// <summary>
	/// Clears the saved pause values and the stall timer; with _paused false, the next UnPause
	/// changes nothing.
	/// </summary>
	public void ResetGameState()
	{
		_paused = false;
		_pausedGravityScale = 1f;
		_pausedVelocity = Vector2.zero;
		_stoppedMovingTimer = 0f;
	}

	/// <summary>
	/// Shared by all balls, so each new ball can ignore collisions with every live one, and a
	/// destroyed ball lifts those ignores.
	/// </summary>
	static HashSet<SeedlingHoops> _activeSeedlings = new HashSet<SeedlingHoops>();

	protected override void Awake()
	{
		base.Awake();
		if (!_activeSeedlings.Contains(this))
		{
			_activeSeedlings.Add(this);
		}

		foreach (SeedlingHoops other in _activeSeedlings)
		{
			if (other != this)
			{
				Physics2D.IgnoreCollision(GetComponent<Collider2D>(), other.GetComponent<Collider2D>(), true);
			}
		}

		canScoreNow = false;
	}

	private void OnDestroy()
	{
		if (_activeSeedlings.Contains(this))
		{
			_activeSeedlings.Remove(this);
		}

		foreach (SeedlingHoops other in _activeSeedlings)
		{
			if (other != this)
			{
				Physics2D.IgnoreCollision(GetComponent<Collider2D>(), other.GetComponent<Collider2D>(), false);
			}
		}
	}

	public bool canScoreNow = false;
	public bool isSpecial = false;
	protected override void Start()
	{
		// Starts in the rising state, ignoring hoop colliders, and sorts to match.
		ToggleIgnoreHoopsCollision(true);
		UpdateSortOrder();
		base.Start();

		SetFancy(false);
		SetBird();
	}

	public bool IsFancy()
	{
		return false;
	}

	public void SetFancy(bool fancy)
	{
	}

	private void Pause()
	{
		if (!_paused)
		{
			_paused = true;

			// Saved only on the first paused step; the _paused flag keeps later steps from
			// overwriting them with zeros.
			_pausedGravityScale = GetComponent<Rigidbody2D>().gravityScale;
			_pausedVelocity = GetComponent<Rigidbody2D>().velocity;

			GetComponent<Rigidbody2D>().gravityScale = 0;
			GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		}
	}

	private void UnPause()
	{
		if (_paused)
		{
			_paused = false;
			GetComponent<Rigidbody2D>().gravityScale = _pausedGravityScale;
			GetComponent<Rigidbody2D>().velocity = _pausedVelocity;
		}
	}

	protected override void Update()
	{
		base.Update();
		// After any hoop traversal, the Happy animation is played whenever it is not already
		// playing.
		if (HoopTraversalCount > 0 && !IsPlaying(SeedlingAnimation.Happy))
		{
			PlayAnimation(SeedlingAnimation.Happy, 0f);
		}
	}

	float _stoppedMovingTimer = 0f;

	bool _isIgnoringCollisions = false;

	private void FixedUpdate()
	{
		if (controller.IsPaused)
		{
			Pause();
		}
		else
		{
			UnPause();
		}

		// The first physics step with downward velocity switches to colliding with the hoops and
		// to the falling sort order.
		if (_isIgnoringCollisions)
		{
			if (GetComponent<Rigidbody2D>().velocity.y < 0)
			{
				ToggleIgnoreHoopsCollision(false);
				UpdateSortOrder();
			}
		}

		// Fell below the hoops
		if (Utilities.GetY(transform) < Utilities.GetY(controller.KillFloorTransform))
		{
			controller.ReturnBall(this);
		}
		// Scoring happens once, because canScoreNow is cleared as soon as the score is added. The
		// stall check runs only on steps that do not score.
		if (Utilities.GetY(transform) < Utilities.GetY(controller.scoreFloorTransform) && canScoreNow )
		{
			controller.AddScore(isSpecial);
			canScoreNow = false;
		}
		else
		{ // Check whether the object's stuck
			// Runs only once gravity is on, so a held ball with zero gravity never counts as
			// stuck.
			if (GetComponent<Rigidbody2D>().gravityScale > 0)
			{
				// A sqrMagnitude under 0.4 is a speed under about 0.63. After more than 0.4 s of
				// this, the ball gets a push to the right and the timer restarts. The timer is not
				// cleared when the ball speeds up, so short stalls add up.
				if ((GetComponent<Rigidbody2D>().velocity.sqrMagnitude < 0.4f))
				{
					_stoppedMovingTimer += Time.fixedDeltaTime;
					if (_stoppedMovingTimer > 0.4f)
					{
						// Then it's probably stuck and time to add some force to it
						GetComponent<Rigidbody2D>().AddForce(Vector2.right * 20);
						_stoppedMovingTimer = 0f;
					}
				}

			}
		}
	}

	public void Shrivel()
	{
		StartCoroutine(Shrivel_Coroutine());
	}

	/// <summary>
	/// The ball is destroyed only after the shrink curve finishes.
	/// </summary>
	private IEnumerator Shrivel_Coroutine()
	{
		Scale(InterpolationTarget.Sprite, _shrivelCurve);
		while(IsInterpolatingScale())
		{
			yield return null;
		}
		Destroy(gameObject);
	}

	public void AppearToFullSize()
	{
		Scale(InterpolationTarget.Sprite, _scaleUpCurve);
	}

	void OnCollisionEnter2D(Collision2D inCollision)
	{
		controller.PlayTapSFX(1f);

		// Collision names are matched by substring; a rim hit finds the hoop above the rim and
		// shakes it.
		if (inCollision.gameObject.name.Contains("Wall") || inCollision.gameObject.name.Contains("wall"))
		{
			HitWall = true;
		}
		else if (inCollision.gameObject.name.Contains("Rim") || inCollision.gameObject.name.Contains("rim"))
		{
			HoopsHoopMover hoop = inCollision.gameObject.GetComponentInParent<HoopsHoopMover>();
			hoop.ShakeRim();
		}
	}

	void OnTriggerEnter2D(Collider2D inCollider)
	{
		// Matching runs on the lowercased collider name.
		string name = inCollider.name.ToLower();
		if (name.Contains("Coin") || name.Contains("coin"))
		{
			controller.OnCoinHit(inCollider.gameObject);
		}
		else if (name.Contains("Clock") || name.Contains("clock"))
		{
			controller.OnClockHit(inCollider.GetComponent<HoopsClock>());
		}
	}

	/// <summary>
	/// Sets the ignore on every non-coin collider under each hoop, so coins stay hittable while the
	/// ball rises through. The flag is stored for FixedUpdate and sorting.
	/// </summary>
	private void ToggleIgnoreHoopsCollision(bool inIgnoreCollisions)
	{
		Collider2D collider = GetComponent<Collider2D>();

		foreach (HoopsHoopMover hoop in hoops)
		{
			Collider2D[] hoopColliders = hoop.GetComponentsInChildren<Collider2D>();

			foreach (Collider2D hoopCollider in hoopColliders)
			{
				if (!hoopCollider.name.ToLower().Contains("Coin") && !hoopCollider.name.ToLower().Contains("coin"))
				{
					Physics2D.IgnoreCollision(hoopCollider, collider, inIgnoreCollisions);
				}
			}
		}

		_isIgnoringCollisions = inIgnoreCollisions;
	}

	/// <summary>
	/// GiveBall calls this for each new ball, so every score trigger is re-armed for it.
	/// </summary>
	public void OnReset()
	{
		foreach (HoopsHoopTrigger t in scoreTriggers)
		{
			t.OnBallReset();
		}
	}
}
