/*
 * A seedling that sits in a six-direction grid of neighbors, switches between states and can be
 * flung, dropped under physics, popped or shriveled away. Neighbors are linked in pairs through
 * AttemptNeighborlyRelations, which classifies the direction with GetAdjacencyForPosition and
 * records each seedling in the other's map. GetPositionForAdjacency and CreateAdjacency turn a
 * direction back into a world position and ask the shared controller to spawn a new suspended
 * seedling there. The State setter rewires colliders and the rigidbody on every change, and
 * OnDestroy unregisters the seedling from the controller.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class SeedlingPopper : SeedlingBase
{
	SeedlingPopperController _controller;
	/// <summary>
	/// Looks up the controller in the scene on first use and caches it, so the scene search runs
	/// only while the cached value is null.
	/// </summary>
	SeedlingPopperController controller
	{
		get
		{
			if(_controller==null){
				_controller = FindObjectOfType<SeedlingPopperController>();
			}
			
			return _controller;
		}
	}
	[SerializeField]BoxCollider2D _specialColliderLeft;
	[SerializeField]BoxCollider2D _specialColliderRight;
	
	public PopperState State
	{
		get
		{
			return _state;
		}
		// Every state change disables both special colliders. The main collider is enabled only
		// while Suspended, and the rigidbody is dynamic only in Physics.
		set
		{
			_state = value;
			
			GetComponent<Collider2D>().enabled = _state == PopperState.Suspended;
			
			ToggleSpecialColliderLeft( false );
			ToggleSpecialColliderRight( false );

			GetComponent<Rigidbody2D>().isKinematic = !(_state == PopperState.Physics);
		}
	}
	PopperState _state;
	
	#region Interpolation Curve Serialized Fields
	[SerializeField] AnimationCurve _shrivelCurve = new AnimationCurve();
	[SerializeField] AnimationCurve _scaleUpCurve = new AnimationCurve();
	[SerializeField] AnimationCurve _flingFirstAppearCurve = new AnimationCurve();
	[SerializeField] AnimationCurve _flingMoveToActiveCurve = new AnimationCurve();
	#endregion

	#region Physics State Serialized Fields
	[SerializeField] Vector2 _minForcePhysicsInit = new Vector2(-100,100);
	[SerializeField] Vector2 _maxForcePhysicsInit = new Vector2(100, 200);
	[SerializeField] float _maxTorquePhysicsInit = 10f;
	[SerializeField] float _minTorquePhysicsInit = 5f;
	#endregion

	/// <summary>
	/// At most one neighbor per direction. Entries are not removed when a neighbor leaves
	/// Suspended, so the readers below filter by State.
	/// </summary>
	Dictionary<Adjacency, SeedlingPopper> _adjanenciesToNeighbors = new Dictionary<Adjacency, SeedlingPopper>();

	protected override void Awake()
	{
		base.Awake ();

		ToggleSpecialColliderLeft( false );
		ToggleSpecialColliderRight( false );
	}

	protected override void Start ()
	{
		base.Start ();

		// A fling target that is not the controller's active one grows with the first-appear
		// curve. Every other seedling scales up to full size.
		if(State == PopperState.FlingTarget && controller.GetActiveFlingTarget() != this){
			Scale (InterpolationTarget.Sprite, _flingFirstAppearCurve);
		}else{
			AppearToFullSize();
		}
		
		SetBird ();
	}
	
	public void ToggleSpecialColliderLeft( bool inState )
	{
		_specialColliderLeft.enabled = inState;
	}
	
	public void ToggleSpecialColliderRight( bool inState )
	{
		_specialColliderRight.enabled = inState;
	}
	
	protected override void Update ()
	{
		base.Update ();

		// Only Physics seedlings are culled, once their y drops below the kill floor's y.
		// OnDestroy then unregisters them.
		if(State == PopperState.Physics && Utilities.GetY(transform) < Utilities.GetY(controller.KillFloorTransform)){
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Directions within 30 degrees of horizontal map to East or West. Wider angles use the sign of
	/// the local y to pick north or south. For example, a point at local x&gt;0 and 45 degrees
	/// above the right axis gives Northeast. If that slot is taken, E, W, SE and SW fall back to a
	/// free lower slot. Otherwise the occupied direction is returned as is.
	/// </summary>
	public Adjacency GetAdjacencyForPosition(Vector2 inPosition)
	{
		Adjacency adjacency;

		Vector2 obtuseDir = inPosition - UtilitiesMath.ToVector2(transform.position);
		obtuseDir.Normalize();
		Vector3 relativeLocalPos = transform.InverseTransformPoint(inPosition);

		if(relativeLocalPos.x > 0f){
			float angle = Vector2.Angle(Vector2.right, obtuseDir);

			if(angle > 30f){
				if(relativeLocalPos.y > 0f){
					adjacency = Adjacency.Northeast;
				}else{
					adjacency = Adjacency.Southeast;
				}
			}else{
				adjacency = Adjacency.East;
			}
		}else{
			float angle = Vector2.Angle(-Vector2.right, obtuseDir);

			if(angle > 30f){
				if(relativeLocalPos.y > 0f){
					adjacency = Adjacency.Northwest;
				}else{
					adjacency = Adjacency.Southwest;
				}
			}else{
				adjacency = Adjacency.West;
			}
		}

		if(_adjanenciesToNeighbors.ContainsKey( adjacency )){
			if(adjacency == Adjacency.Southeast && !_adjanenciesToNeighbors.ContainsKey(Adjacency.Southwest)){
				adjacency = Adjacency.Southwest;
			}else if(adjacency == Adjacency.Southwest && !_adjanenciesToNeighbors.ContainsKey(Adjacency.Southeast)){
				adjacency = Adjacency.Southeast;
			}else if(adjacency == Adjacency.East && !_adjanenciesToNeighbors.ContainsKey(Adjacency.Southeast)){
				adjacency = Adjacency.Southeast;
			}else if(adjacency == Adjacency.West && !_adjanenciesToNeighbors.ContainsKey(Adjacency.Southwest)){
				adjacency = Adjacency.Southwest;
			}
		}
		return adjacency;
	}

	public Vector3 GetPositionForAdjacency(Adjacency inAdjacency)
	{
		float zRotation = 0f;

		// Directions are 60 degrees apart counterclockwise from East. Northwest is 120 degrees, so
		// the offset is (-0.5, 0.866) times the spacing.
		switch (inAdjacency) {
		case Adjacency.East:
			break;
		case Adjacency.Northeast:
			zRotation = 60f;
			break;
		case Adjacency.Northwest:
			zRotation = 120f;
			break;
		case Adjacency.West:
			zRotation = 180f;
			break;
		case Adjacency.Southwest:
			zRotation = 240f;
			break;
		case Adjacency.Southeast:
			zRotation = 300f;
			break;
		default:
			break;
		}

		// Rotation is about world z, so the seedling's own rotation does not affect the offset.
		Vector3 posVector = Quaternion.AngleAxis(zRotation, Vector3.forward) * Vector3.right;
		posVector *= controller.distanceBetweenSeedlings;

		return transform.position + posVector;
	}

	/// <summary>
	/// Returns null both when no neighbor is recorded and when the recorded one is no longer
	/// Suspended.
	/// </summary>
	public SeedlingPopper GetAdjacentSeedlingPopper(Adjacency inAdjacency)
	{
		if(_adjanenciesToNeighbors.ContainsKey(inAdjacency)){
			SeedlingPopper seedling = _adjanenciesToNeighbors[inAdjacency];
			if(seedling.State == PopperState.Suspended){
				return seedling;
			}else{
				return null;
			}
		}

		return null;
	}

	public IEnumerable<SeedlingPopper> GetAllAdjacent()
	{
		var adjansSeedlings = _adjanenciesToNeighbors.Values;
		return adjansSeedlings.Where(seedling => seedling != null && seedling.State == PopperState.Suspended);
	}

	/// <summary>
	/// Refuses when the slot already has an entry, even a non-suspended one, or when this seedling
	/// is not Suspended. The new seedling is not added to the map here.
	/// </summary>
	public SeedlingPopper CreateAdjacency(Adjacency inAdjacency)
	{
		if(_adjanenciesToNeighbors.ContainsKey(inAdjacency)){
			Debug.LogWarning("Tried to create adjacency to " + name + " but a seedling already existed at that location.");
			return null;
		}

		if(_state != PopperState.Suspended){
			Debug.LogWarning ("Can't create adjacencies for seedlings not in suspended state.");
			return null;
		}

		Vector3 position = GetPositionForAdjacency(inAdjacency);
		SeedlingPopper seedling = controller.CreateSeedling (PopperState.Suspended, position);
		return seedling;
	}

	public void AttemptToRemoveNeighbor(SeedlingPopper inSeedlingPopper)
	{
		if(_adjanenciesToNeighbors.ContainsValue(inSeedlingPopper)){
			// If nothing matches, the default pair has a null Value, so nothing is removed.
			var pair = _adjanenciesToNeighbors.Where( kvp => kvp.Value == inSeedlingPopper ).FirstOrDefault(a => true);

			if(pair.Value != null){
				_adjanenciesToNeighbors.Remove( pair.Key );
			}
		}
	}

	public void AttemptNeighborlyRelations(SeedlingPopper inOtherSeedling)
	{
		float distanceBetweenSeedlings = controller.distanceBetweenSeedlings;

		float distanceToOtherSeedlingSqr = (inOtherSeedling.transform.position - transform.position).sqrMagnitude;

		//add a little wiggle room
		if(distanceToOtherSeedlingSqr <= distanceBetweenSeedlings * distanceBetweenSeedlings + distanceBetweenSeedlings * .1f){
			Adjacency adjacencyToOther = GetAdjacencyForPosition(inOtherSeedling.transform.position);
			SetupAdjacency(adjacencyToOther, inOtherSeedling);
			// The link is made on both sides, with the other seedling storing this one under the
			// opposite direction.
			inOtherSeedling.SetupAdjacency(AdjacencyHelpers.Opposite(adjacencyToOther), this);
		}
	}

	/// <summary>
	/// An existing entry in that direction is replaced.
	/// </summary>
	public void SetupAdjacency(Adjacency adjacency, SeedlingPopper inOtherSeedling)
	{
		if(!_adjanenciesToNeighbors.ContainsKey(adjacency)){
			_adjanenciesToNeighbors.Add(adjacency, inOtherSeedling);
		}else{
			_adjanenciesToNeighbors[adjacency] = inOtherSeedling;
		}
	}

	public override void Pop (float pctWait = -1f, bool recycle = false)
	{
		// The state is set before the base pop runs, so the collider is disabled and the body is
		// kinematic from the start of the pop.
		State = PopperState.Popping;
		base.Pop (pctWait, recycle);
	}

	public void Shrivel()
	{
		StartCoroutine (Shrivel_Coroutine());
	}

	IEnumerator Shrivel_Coroutine()
	{
		Scale(InterpolationTarget.Sprite, _shrivelCurve);
		// Waits a frame at a time until the shrivel scaling finishes, then destroys the object.
		while(IsInterpolatingScale())
		{
			yield return null;
		}
		Destroy(gameObject);
	}

	public void BecomeActiveFlingTarget()
	{
		Scale(InterpolationTarget.Sprite, _flingMoveToActiveCurve );
	}

	public void BecomeActiveFlingTargetInstantly()
	{
		ResetScale(InterpolationTarget.Sprite);
	}

	public void AppearToFullSize()
	{
		Scale (InterpolationTarget.Sprite, _scaleUpCurve);
	}
	
	public void ActivatePhysics()
	{
		// The state is set first so the body is dynamic before the random force and torque are
		// applied; a kinematic body would not respond to them.
		State = PopperState.Physics;

		GetComponent<Rigidbody2D>().AddForce(Utilities.RandomVector2(_minForcePhysicsInit,_maxForcePhysicsInit));
		GetComponent<Rigidbody2D>().AddTorque(UnityEngine.Random.Range(_minTorquePhysicsInit, _maxTorquePhysicsInit));
	}

	void OnDestroy()
	{
		// Reading the property may search the scene again. If no controller is found, the
		// unregister step is skipped.
		if(controller){
			controller.RemoveSeedlingPopper(this);
		}
	}
	
	protected override void AutomaticallyUpdateAnimation ()
	{
		// Flung and Physics seedlings switch to Happy whenever nothing is playing or Idle is
		// playing. Other states use the base behaviour.
		if(State == PopperState.Flung || State == PopperState.Physics){
			if(boneAnimation.isPlaying == false || boneAnimation.IsPlaying(SeedlingAnimation.Idle.ToClipNameString())){
				PlayAnimation(SeedlingAnimation.Happy, 0f);
			}
		}else{
			base.AutomaticallyUpdateAnimation ();
		}
	}
	
	void OnDrawGizmosSelected()
	{
		// Draws a line to each suspended neighbor, only in play mode.
		if(Application.isPlaying){
			foreach(SeedlingPopper neighbor in _adjanenciesToNeighbors.Values){
				if(neighbor != null && neighbor.State == PopperState.Suspended){
					Gizmos.DrawLine(transform.position, neighbor.transform.position);
				}
			}
		}
	}

	public bool isSpecial = false;
	public GameObject specialSparkles;

	public void MakeSpecial() {
		isSpecial = true;
		specialSparkles.SetActive (true);
		// Started by name, so it can be stopped with StopCoroutine("CycleColors").
		StartCoroutine ("CycleColors");
	}

	public IEnumerator CycleColors() {
		while (this.gameObject != null) {
			// Each SeedlingColor is held for 0.25 s, so one full cycle takes 0.25 s times the
			// number of colors, then repeats.
			foreach (SeedlingColor color in Enum.GetValues(typeof(SeedlingColor))) {
				SetColor (color);
				yield return new WaitForSeconds (0.25f);
			}
		}
	}
}
