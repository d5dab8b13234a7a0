/*
 * Adds motion and removal effects to a seedling. Coroutines move a transform in a straight line at
 * a set speed, scale it along an AnimationCurve, and spring-offset the sprite. A pop sequence
 * plays a sound and pooled particles, scales the sprite out, then destroys or recycles the object.
 * Each kind of motion keeps one coroutine handle, so starting a new one stops the running one of
 * the same kind. Scales and sprite position are captured in Awake, and all scaling and springing
 * is relative to them. It also manages child coin objects that switch on in a random chain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[SelectionBase]
public class SeedlingBase : AnimatedSeedling {
	
	#region public variables
	
	#endregion
	
	#region private variables	
	[SerializeField]
	private Transform _spriteTransformOverride;
	/// <summary>
	/// Resolved on every read: the serialized override first, then boneAnimation's transform, then
	/// this object's transform.
	/// </summary>
	public Transform spriteTransform
	{
		get
		{
			if (_spriteTransformOverride)
			{
				return _spriteTransformOverride;
			} else if (boneAnimation)
			{
				return boneAnimation.transform;
			} else
			{
				return transform;
			}
		}
	}
	
	[SerializeField]
	private AnimationCurve _springCurve = new AnimationCurve(new Keyframe(0,0), new Keyframe(1,0));
	[SerializeField]
	private AnimationCurve _fadeCurve = new AnimationCurve();
	[SerializeField]
	private AnimationCurve _popCurve = new AnimationCurve();
	/// <summary>
	/// x and y are the shortest and longest delay, in seconds, before a pop.
	/// </summary>
	[SerializeField]
	private Vector2 _popWaitTime = new Vector2(0.0f, 0.33f);
	[SerializeField]
	private AudioSource _popAudioSource;
	[SerializeField]
	private GameObject _vfxPop;
	[SerializeField]
	private MinigameControllerBase _controllerBase = null;
	
	private Vector3 _baseSpritePosition = Vector3.zero;
	public Vector3 BaseSpritePosition {
		get {
			return _baseSpritePosition;
		}
	}
	
	private Vector3 _baseSpriteScale = Vector3.one;
	public Vector3 BaseSpriteScale {
		get {
			return _baseSpriteScale;
		}
	}
	
	private Vector3 _baseSeedlingScale = Vector3.one;
	public Vector3 BaseSeedlingScale
	{
		get {
			return _baseSeedlingScale;
		}
	}
	
	private List<GameObject> _coins;
	/// <summary>
	/// Built on first access from the direct children of the "CoinsRoot" descendant and cached
	/// afterwards. Coins added later aren't picked up, and a missing root leaves the list empty.
	/// </summary>
	private List<GameObject> Coins
	{
		get
		{
			if (_coins == null)
			{
				_coins = new List<GameObject>();
				Transform coinRoot = transform.FindInChildren("CoinsRoot");
				if (coinRoot)
				{
					foreach (Transform c in coinRoot)
					{
						_coins.Add(c.gameObject);
					}
				}
			}
			return _coins;
		}
	}
	
	private bool _interpolatingPosition = false;
	private bool _interpolatingScale = false;
	private bool _interpolatingAlpha = false;
	
	private System.Collections.IEnumerator _positionCoroutine = null,
    _springPushCoroutine = null,
	_scaleCoroutine = null,
	_alphaCoroutine = null;
	private Collider _movingCollider = null;
	private bool _movingColliderState = false;
	#endregion
	
	#region public methods
	public bool IsInterpolatingPosition() {
		return _interpolatingPosition;
	}
	
	public bool IsInterpolatingScale() {
		return _interpolatingScale;
	}
	
	/// <summary>
	/// Fading isn't included, only position and scale.
	/// </summary>
	public bool IsInterpolatingAny() {
		return IsInterpolatingPosition() || IsInterpolatingScale();
	}
	
	protected override void Awake()
	{
		base.Awake ();
		// Captured in Awake before any effect runs; Scale, SpringPush and ResetScale all work from
		// these values.
		_baseSeedlingScale = transform.localScale;
		_baseSpriteScale = this.spriteTransform.localScale;
		_baseSpritePosition = this.spriteTransform.localPosition;
		
		//Add Object Pooling
		_vfxPop.CreatePool(15);
	}
	
	public void UpdateName ( int i, int j )
	{
		// "SeedTemplate(Clone)" with i=2 and j=3 becomes "Seed_(2, 3)_" followed by Color's
		// string.
		name = name.Replace("(Clone)", string.Empty);
		name = name.Replace("Template", string.Empty);
		name = name + "_(" + i + ", " + j + ")";
		name = name + "_" + Color.ToString();
	}
	
	public IEnumerator InterpolateToPositionWithTime( InterpolationTarget inTarget, Vector2 inPosition, float inTime )
	{
		Transform inMover = (inTarget == InterpolationTarget.Seedling) ? transform : this.spriteTransform;
		float distance = ( inMover.transform.position.ToVector2() - inPosition ).magnitude;
		// Derives a speed from world-space distance: 4 units over 2 s gives speed 2.
		float speed = distance / inTime;
		return InterpolateToPositionWithSpeed( inTarget, inPosition, speed );
	}
	
	public IEnumerator InterpolateToPositionWithSpeed( InterpolationTarget inTarget, Vector2 inPosition, float inSpeed )
	{
		// An interrupted move never reaches its own collider restore, so the saved enabled state
		// is put back here.
		if( _positionCoroutine != null )
		{
			StopCoroutine( _positionCoroutine );
			_interpolatingPosition = false;
			if( _movingCollider != null )
			{
				_movingCollider.enabled = _movingColliderState;
				_movingCollider = null;
			}
		}
		
		Transform inMover = (inTarget == InterpolationTarget.Seedling) ? transform : this.spriteTransform;
		_positionCoroutine = InterpolateToPositionWithSpeed_Coroutine( inMover, inPosition, inSpeed );
		StartCoroutine( _positionCoroutine );
		return _positionCoroutine;
	}
	
	private IEnumerator InterpolateToPositionWithSpeed_Coroutine( Transform inMover, Vector2 inPosition, float inSpeed )
	{
		if( inMover )
		{
			if( inSpeed > 0 )
			{
				bool startState = false;
				// The collider is off while moving; its prior state is kept in fields so an
				// interrupting call can restore it.
				if( inMover.GetComponent<Collider>() != null )
				{
					startState = inMover.GetComponent<Collider>().enabled;
					_movingCollider = inMover.GetComponent<Collider>();
					_movingColliderState = startState;
					inMover.GetComponent<Collider>().enabled = false;
				}
				
				Vector3 startPosition = inMover.position;
				Vector2 toTarget = inPosition - (Vector2)startPosition;
				float distance = toTarget.magnitude;
				// A zero distance skips the motion, but the collider restore below still runs.
				if( !Mathf.Approximately( distance, 0.0f ) )
				{
					_interpolatingPosition = true;
					float duration = distance / inSpeed;
					float t = 0;
					// Distance 3 at speed 6 gives a duration of 0.5 s. Since t starts at 0, the
					// first frame holds the start position, and z always keeps the start value.
					while( t <= duration )
					{
						Vector3 newPosition = Vector3.Lerp( startPosition, inPosition, t / duration );
						newPosition.z = startPosition.z;
						inMover.position = newPosition;
						t += Time.deltaTime;
						yield return null;
						
						// While the minigame is paused, the move waits without advancing t.
						if(_controllerBase != null) {
							while(_controllerBase.IsPaused) {
								yield return null;
							}
						}
					}
					// Snaps exactly onto the target, because the last step inside the loop stops
					// short of t equal to duration.
					inMover.position = new Vector3( inPosition.x, inPosition.y, inMover.position.z );
					_interpolatingPosition = false;
				}
				
				if( inMover.GetComponent<Collider>() != null )
				{
					inMover.GetComponent<Collider>().enabled = startState;
					_movingCollider = null;
				}
			}
			else
			{
				// Speed at or below zero ends the coroutine without moving and without touching
				// the collider.
				Debug.LogWarning( "Passed zero or negative speed for position interpolation.", inMover );
				yield break;
			}
		}
		else
		{
			Debug.Log( "Null mover component passed to position interpolation.");
			yield break;
		}
	}
	
	public IEnumerator Scale( InterpolationTarget inTarget, AnimationCurve inScaleCurve )
	{
		if (_scaleCoroutine != null)
		{
			// Stops the previous scale coroutine and clears its flag, because the stopped one
			// never resets it.
			StopCoroutine( _scaleCoroutine );
			_interpolatingScale = false;
		}
		
		Transform inScaler = (inTarget == InterpolationTarget.Seedling) ? transform : this.spriteTransform;
		_scaleCoroutine = Scale_Coroutine( inScaler, inScaleCurve );
		StartCoroutine( _scaleCoroutine );
		return _scaleCoroutine;
	}
	
	public IEnumerator Fade( AnimationCurve inFadeCurve )
	{
		if (_alphaCoroutine != null)
		{
			StopCoroutine( _alphaCoroutine );
			_interpolatingAlpha = false;
		}
		
		_alphaCoroutine = Fade_Coroutine( inFadeCurve );
		StartCoroutine( _alphaCoroutine );
		return _alphaCoroutine;
	}
	
	private IEnumerator Fade_Coroutine( AnimationCurve inFadeCurve )
	{
		_interpolatingAlpha = true;
		_interpolatingAlpha = false;
		yield break;
	}
	
	private IEnumerator Scale_Coroutine( Transform inScaler, AnimationCurve inScaleCurve )
	{
		_interpolatingScale = true;
		// The base scale is chosen by checking whether the target is this transform or the sprite.
		Vector3 baseScale = (inScaler == transform) ? _baseSeedlingScale : _baseSpriteScale;
		float duration = Utilities.GetDuration(inScaleCurve);
		
		// Starting at minus one frame makes the first evaluation happen at 0. Clamping makes the
		// last one land exactly on duration, after which the loop ends.
		float t = -Time.deltaTime;
		while( t < duration )
		{
			t += Time.deltaTime;
			t = Mathf.Clamp( t, 0, duration );
			// The curve value multiplies all axes of the base scale uniformly; a value of 0
			// collapses the object.
			inScaler.localScale = baseScale * inScaleCurve.Evaluate(t);
			yield return null;
		}
		_interpolatingScale = false;
	}
	
	public void ResetScale( InterpolationTarget inTarget ) {
		switch(inTarget) {
		case InterpolationTarget.Seedling:
			this.transform.localScale = _baseSeedlingScale;
			break;
		case InterpolationTarget.Sprite:
			this.spriteTransform.localScale = _baseSpriteScale;
			break;
		}
	}
	
	public void SpringPush ( Vector2 pushVector )
	{
		if ( _springPushCoroutine != null )
		{
			// A new push replaces the running spring, which then restarts from the base position.
			StopCoroutine( _springPushCoroutine );
		}
		_springPushCoroutine = Spring_Coroutine( _springCurve, pushVector );
		StartCoroutine( _springPushCoroutine );
	}
	
	private IEnumerator Spring_Coroutine( AnimationCurve springCurve, Vector2 force )
	{
		float duration = Utilities.GetDuration( springCurve );
		
		float t = -Time.deltaTime;
		while( t < duration )
		{
			t += Time.deltaTime;
			t = Mathf.Clamp( t, 0, duration );
			// The offset is added in XY only. Assigning a Vector2 sets local z to 0 during the
			// spring, and the base position, z included, is restored at the end.
			Vector2 localPosition = _baseSpritePosition.ToVector2() + springCurve.Evaluate(t) * force;
			this.spriteTransform.localPosition = localPosition;
			yield return null;
		}
		
		this.spriteTransform.localPosition = _baseSpritePosition;
	}
	
	public virtual void Pop( float pctWait = -1, bool recycle = false )
	{
		StartCoroutine( Pop_Coroutine( pctWait, recycle ) );
	}
	
	private IEnumerator Pop_Coroutine( float pctWait, bool recycle = false )
	{
		// pctWait picks a point between the two delays, clamped to that range; with the default 0
		// to 0.33, a value of 0.5 gives 0.165 s. A negative value picks a random delay in the
		// range instead.
		float wait = Mathf.Lerp( _popWaitTime.x, _popWaitTime.y, pctWait );
		if ( pctWait < 0 )
		{
			wait = UnityEngine.Random.Range( _popWaitTime.x, _popWaitTime.y );
		}
		
		
		if ( wait > 0 )
		{
			yield return new WaitForSeconds( wait );
		}
		
		// Fade and Scale are both started, but only the scale flag is awaited.
		PlayPopAudio();
		PlayPopVFX();
		Fade( _fadeCurve );
		Scale( InterpolationTarget.Sprite, _popCurve );
		while( _interpolatingScale )
		{
			yield return null;
		}
		
		if (recycle) {
			// OnReturnToPool stops every coroutine, this one included, and restores both base
			// scales, since the sprite is left at the end value of _popCurve.
			this.gameObject.Recycle();
			OnReturnToPool();
		} else {
			Destroy( gameObject );
		}
		
		yield break;
	}
	
	public void PlayPopAudio() {
		if (_popAudioSource) {
			// The integer Range excludes its upper bound, so one of the four listed pitches is
			// picked.
			int randPitchIndex = UnityEngine.Random.Range(0, 4);
			switch (randPitchIndex) {
			case 0:
				_popAudioSource.pitch = 1.0f;
				break;
			case 1:
				_popAudioSource.pitch = 1.333333333f;
				break;
			case 2:
				_popAudioSource.pitch = 1.583333333f;
				break;
			case 3:
				_popAudioSource.pitch = 1.6666666666f;
				break;
			default:
				_popAudioSource.pitch = 2.0f;
				break;
			}
			_popAudioSource.Play();
		}
	}
	
	public void PlayPopVFX() {
		if (_vfxPop) {
			GameObject effectGO = _vfxPop.Spawn(this.transform.position, Quaternion.identity);
			ParticleSystem popSystem = effectGO.GetComponent<ParticleSystem>();
			// Tints the pooled particles with the seedling's colour; the spawned object must carry
			// a ParticleSystem.
			popSystem.startColor = Color.ToUnityColor();
		}
	}
	
	public void InitializeCoins() {
		foreach (GameObject coin_go in Coins) {
			// Each coin is reparented under the sprite and reset locally. It is moved to the
			// negated local Y of the "Pivot" child, or of the sprite itself if there is none,
			// scaled by the sprite's scale. It stays hidden until RandomizeCoins.
			Transform pivot = this.transform.FindInChildren("Pivot") ?? spriteTransform;
			coin_go.ParentTo(spriteTransform);
			coin_go.DefaultLocalPR();
			coin_go.transform.SetLocalY(-pivot.GetLocalY() * spriteTransform.localScale.LargestAbsComponent());
			coin_go.SetActive(false);
		}
	}
	
	public void RandomizeCoins(float coinProbability) {
		// A probability at or below zero is raised to 0.1, so some chance of coins always remains.
		if (coinProbability <= 0.0f) {
			coinProbability = 0.1f;
		}
		for (int coinIndex = 0; coinIndex < Coins.Count; ++coinIndex) {
			bool active = UnityEngine.Random.value <= coinProbability;
			// A coin can switch on only if the one before it is active, so active coins always
			// form a prefix of the list. Rolls of yes, no, yes activate only the first coin. The
			// loop below relies on this when indexing by count.
			Coins[coinIndex].SetActive(active && (coinIndex == 0 || Coins[coinIndex - 1].activeSelf));
		}
		int numActiveCoins = GetCoinCount ();
		for (int coinIndex = 0; coinIndex < numActiveCoins; ++coinIndex) {
			// Spreads coins evenly inside -0.15 to 0.15: two coins land at fractions 1/3 and 2/3,
			// which is -0.05 and 0.05.
			Coins[coinIndex].transform.SetLocalX(Mathf.Lerp(-0.15f, 0.15f, (coinIndex + 1.0f) / (numActiveCoins + 1.0f)));
			// Starts each coin's animation at 0.1 s per index plus a random second, staggering the
			// coins.
			Coins[coinIndex].GetComponentInChildren<Animation>(true)["Minigames_coinAnim"].time = coinIndex * 0.1f + UnityEngine.Random.value;
		}
	}
	
	public int GetCoinCount() {
		return Coins.Where((GameObject c) => c.activeSelf).Count();
	}
	
	public virtual void OnReturnToPool() {
		// Clears handles and flags as well, so later calls don't try to stop coroutines that no
		// longer run.
		StopAllCoroutines();
		ResetScale(InterpolationTarget.Seedling);
		ResetScale(InterpolationTarget.Sprite);
		_positionCoroutine = _springPushCoroutine = _scaleCoroutine = _alphaCoroutine = null;
		_interpolatingPosition = _interpolatingAlpha = _interpolatingScale = false;
	}
	
	public virtual void OnRemovedFromPool() {
	}
	
	#endregion
}
