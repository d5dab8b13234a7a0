/*
 * Drives a slingshot that aims and launches seedlings at a board managed by the controller. Update
 * moves between Inactive and Aiming from the mouse state. While aiming, Aim raycasts from the
 * flinger toward the pointer and builds and draws up to two preview segments: a direct one and one
 * bounce off a side wall. On release, Fire starts a flight coroutine that moves the seedling,
 * bounces it off side walls and snaps it into the board. A second coroutine slides the queued
 * seedling into the sling, and a tap on the swap collider exchanges the two. _activeFlingSeedling
 * is null during these transitions, which blocks input in Update.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SeedlingPopperFlinger : MonoBehaviour
{
    /// <summary>
    /// Inactive is left for Aiming only from Update, when the pointer is held over the game area,
    /// away from the active seedling and far enough above or below the flinger.
    /// </summary>
    private enum State
    {
        Inactive, Aiming
    }

    /// <summary>
    /// One straight preview segment. Fire reads the direction of the first segment, and valid
    /// decides whether its line renderer is drawn.
    /// </summary>
    [System.Serializable]
    public struct Path
    {
        public Vector2 start;
        public Vector2 end;
        public Collider2D collider;
        public bool valid;
        public bool isSeedling;
    }

    [SerializeField]
    private SeedlingPopperController _controller;

    [SerializeField]
    private LineRenderer _lineRendererTemplate;

    [SerializeField]
    private Transform _queuedSeedlingLocator;

    [SerializeField]
    private GameObject _vfxAiming;

    [SerializeField]
    private AudioClip _sfxBounce;

    [SerializeField]
    private AudioClip _sfxSlingshotRelease;

    /// <summary>
    /// World units per second. The flight loop multiplies this by Time.deltaTime each frame.
    /// </summary>
    [SerializeField]
    private float _flingSpeed = 2.5f;

    /// <summary>
    /// Texture repeats per world unit of line length. A 2-unit segment at 2.5 tiles the dotted
    /// texture 5 times.
    /// </summary>
    [SerializeField]
    private float _unityDistanceToTextureScaling = 2.5f;

    /// <summary>
    /// Texture offset added per second while aiming, so the dots scroll.
    /// </summary>
    [SerializeField]
    private float _dottedLineScrollRate = 0.5f;

    /// <summary>
    /// Aiming cannot start, and is cancelled, when the targeted point lies within this distance of
    /// the active seedling.
    /// </summary>
    [SerializeField]
    private float _maximumDistanceToCancelFling = 1f;

    [SerializeField]
    private Transform _slingRotator;

    /// <summary>
    /// Speed passed to the sprite interpolation that glides the seedling's sprite into its snapped
    /// slot.
    /// </summary>
    [SerializeField]
    private float _collisionResolutionSpeed = 5f;

    /// <summary>
    /// The targeted point must be more than this far above or below the flinger for aiming to start
    /// or continue.
    /// </summary>
    [SerializeField]
    private float _validFlingVerticalDistanceThreshold = 1f;

    /// <summary>
    /// Smoothing used while aiming. The loose variant is used while inactive.
    /// </summary>
    [SerializeField]
    private SmoothingParameters _slingMeshToTenseSmoothing;

    [SerializeField]
    private SmoothingParameters _slingMeshToLooseSmoothing;

    /// <summary>
    /// Smoothed each frame toward the tense or loose locator. Its distance from the loose locator
    /// is the current stretch.
    /// </summary>
    [SerializeField]
    private CurvySplineSegment _slingCurveTensionControlPoint;

    [SerializeField]
    private Transform _locatorSlingLoose;

    [SerializeField]
    private Transform _locatorSlingTense;

    /// <summary>
    /// x is the handle scale at zero stretch and y at full stretch. Update lerps between them by
    /// SlingStretchPercent.
    /// </summary>
    [SerializeField]
    private Vector2 _tensionControlPointTangentMagnitude;

    /// <summary>
    /// The spring push has magnitude (_springDistanceFactor / distance)^_springPower. With the
    /// defaults, a neighbour 2 units away gets (10/2)^2 = 25, and one 5 units away gets 4.
    /// </summary>
    [SerializeField]
    private float _springPower = 2f;

    [SerializeField]
    private float _springDistanceFactor = 10f;

    /// <summary>
    /// The inner faces of the two walls (the left wall's max x and the right wall's min x) are the
    /// horizontal limits used by CorrectAdjacency.
    /// </summary>
    [SerializeField]
    private BoxCollider2D _wallLeft;

    [SerializeField]
    private BoxCollider2D _wallRight;

    /// <summary>
    /// True while SwapActiveAndQueuedSeedlings runs. Update ignores all input until it is cleared.
    /// </summary>
    private bool isSwappingFlingSeedlings = false;

    /// <summary>
    /// Current stretch as a fraction of the full loose-to-tense distance. It returns 0 when the two
    /// locators coincide, so there is no division by zero.
    /// </summary>
    private float SlingStretchPercent
    {
        get
        {
            if(SlingStretchDistanceMax > 0)
            {
                return SlingStretchDistanceCurrent / SlingStretchDistanceMax;
            }

            return 0;
        }
    }

    private float SlingStretchDistanceMax
    {
        get
        {
            return (_locatorSlingTense.transform.position - _locatorSlingLoose.transform.position).magnitude;
        }
    }

    private float SlingStretchDistanceCurrent
    {
        get
        {
            return (_slingCurveTensionControlPoint.transform.position - _locatorSlingLoose.transform.position).magnitude;
        }
    }

    private ParticleSystem[] _aimingParticleSystems;

    /// <summary>
    /// Collected from the aiming VFX children on first access and cached after that.
    /// </summary>
    private ParticleSystem[] aimingParticleSystems
    {
        get
        {
            if(_aimingParticleSystems == null)
            {
                _aimingParticleSystems = _vfxAiming.GetComponentsInChildren<ParticleSystem>();
            }

            return _aimingParticleSystems;
        }
    }

    /// <summary>
    /// The first renderer draws the segment from the flinger. The second draws the segment after a
    /// wall bounce.
    /// </summary>
    private LineRenderer _firstLineRenderer;
    private LineRenderer _secondLineRenderer;
    private Path _firstPath;
    private Path _secondPath;

    private State _state = State.Inactive;
    private SeedlingPopper _activeFlingSeedling;
    private SeedlingPopper _queuedFlingSeedling;
    /// <summary>
    /// Held so GetTargetedPosition still returns the last aimed point after the button is released.
    /// Fire and the cancel checks run in that release frame.
    /// </summary>
    private Vector2 _lastTargetedPosition;
    /// <summary>
    /// Only read by OnDrawGizmos.
    /// </summary>
    private Vector2 _wallHitPoint;

    /// <summary>
    /// Count of consecutive shots that popped something. A shot that pops nothing resets it to 0.
    /// </summary>
    private int _consecutiveClears = 0;

    /// <summary>
    /// Returns null while a new seedling is being loaded or a swap is running.
    /// </summary>
    public SeedlingPopper GetActiveFlingTarget()
    {
        return _activeFlingSeedling;
    }

    /// <summary>
    /// Builds two runtime line renderers from the template and starts them hidden. It then
    /// deactivates the template so only the clones can draw.
    /// </summary>
    void Awake()
    {
        _firstLineRenderer = Utilities.Instantiate(_lineRendererTemplate);
        _firstLineRenderer.ParentTo(this);
        _firstLineRenderer.DefaultLocals();
        _firstLineRenderer.name = "LineRendererWall";
        _firstLineRenderer.SetActive(true);
        _firstLineRenderer.enabled = false;

        _secondLineRenderer = Utilities.Instantiate(_lineRendererTemplate);
        _secondLineRenderer.ParentTo(this);
        _secondLineRenderer.DefaultLocals();
        _secondLineRenderer.name = "LineRendererSeedling";
        _secondLineRenderer.SetActive(true);
        _secondLineRenderer.enabled = false;

        // Starting the control point at the loose locator makes the initial stretch 0, so the
        // seedling starts at the sling's rest point.
        _slingCurveTensionControlPoint.transform.position = _locatorSlingLoose.transform.position;

        _lineRendererTemplate.SetActive(false);
        _vfxAiming.SetActive(false);
    }

    void Start()
    {
		// One seedling sits in the sling at the flinger position and another waits at the queued
		// locator.
		_activeFlingSeedling = _controller.CreateSeedling(PopperState.FlingTarget, this.transform.position);
		_queuedFlingSeedling = _controller.CreateSeedling(PopperState.FlingTarget, _queuedSeedlingLocator.position);
    }

    void Update()
    {
        // Input is handled only when the game is not paused, the controller allows flinging, a
        // seedling is loaded and not interpolating, and no swap is running.
        if(!_controller.IsPaused && 
            _controller.CanFling && 
            _activeFlingSeedling != null && 
            !_activeFlingSeedling.IsInterpolatingAny() && 
            !isSwappingFlingSeedlings)
        {
            if(_state == State.Inactive)
            {
                // The swap tap is checked before aiming. It uses the button-down frame only, so a
                // held press cannot trigger it twice.
                if (IsTappingSecondSeed())
                {
                    StartCoroutine(SwapActiveAndQueuedSeedlings());
                }
                else
                {
                    if (IsHoldingOverGameArea() && !IsNearSeedlingFlinger())
                    {
                        if (!IsPositionTooCloseVertically())
                        {
                            // The Aiming block below is not an else branch, so the first Aim
                            // happens in this same frame.
                            _state = State.Aiming;
                        }
                    }
                }
            }

            if (_state == State.Aiming)
            {
                // With time scale at zero, only Aim runs. Releasing then neither fires nor
                // cancels, and the state stays Aiming.
                if (TimeManager.GlobalTimeScale > 0)
                {
                    // Dragging back near the seedling, or level with the flinger, cancels without
                    // firing and hides both lines.
                    if (IsNearSeedlingFlinger() || IsPositionTooCloseVertically())
                    {
                        _state = State.Inactive;
                        _firstLineRenderer.enabled = _secondLineRenderer.enabled = false;
                    }
                    else if (IsHolding() == false)
                    {
                        // On release, the paths computed by the last Aim decide the launch
                        // direction.
                        Fire();
                    }
                    else
                    {
                        Aim();
                    }
                }
                else
                {
                    Aim();
                }
            }
        }

        // The sling is eased every frame, even while input is gated, so it relaxes back to loose
        // after a shot or a cancel.
        var slingPoint = _state == State.Aiming ? _locatorSlingTense : _locatorSlingLoose;
        var smoothingParams = _state == State.Aiming ? _slingMeshToTenseSmoothing : _slingMeshToLooseSmoothing;
        var newPosition = Vector3.SmoothDamp(_slingCurveTensionControlPoint.transform.position, slingPoint.position, ref smoothingParams.currentVelocityVector, smoothingParams.smoothTime, smoothingParams.maxSpeed);
		_slingCurveTensionControlPoint.transform.position = newPosition;

        if(_activeFlingSeedling != null)
        {
            // Only a seedling still waiting in the sling is positioned here. Once flung, the
            // flight coroutine owns its position.
            if(_activeFlingSeedling.State == PopperState.FlingTarget)
            {
                // This works out to the current stretch distance. For example, a control point 0.6
                // units from the loose locator places the seedling 0.6 units along the rotator's
                // local down axis.
                float distance = SlingStretchDistanceMax * SlingStretchPercent;
                Vector3 localPos = new Vector3(0, -distance, 0);
                Vector3 newSeedlingPosition = _slingRotator.transform.TransformPoint(localPos);
                _activeFlingSeedling.transform.position = newSeedlingPosition;
            }
        }

        _slingCurveTensionControlPoint.HandleScale = Mathf.Lerp(_tensionControlPointTangentMagnitude.x, _tensionControlPointTangentMagnitude.y, SlingStretchPercent);
    }

    void Fire()
    {
        // Fire only logs a warning on a bad path and still launches along it.
        Vector2 firstPathVector = _firstPath.end - _firstPath.start;
        if (firstPathVector.magnitude <= 0 || !_firstPath.valid)
        {
            Debug.LogWarning("Path for flung seedling invalid but we're attempting to fire.");
        }

        // The flight coroutine keeps its own reference, because
        // DelayNewFlungSeedlingCreation_Coroutine clears _activeFlingSeedling right after.
        StartCoroutine(ManageFlungSeedling_Coroutine(_activeFlingSeedling, (_firstPath.end - _firstPath.start).normalized));
        _state = State.Inactive;

        StartCoroutine(DelayNewFlungSeedlingCreation_Coroutine());

        _firstLineRenderer.enabled = _secondLineRenderer.enabled = false;

        _controller.PlaySound(_sfxSlingshotRelease, 1f);

        _controller.waitingToCheckInARow = true;
    }

    /// <summary>
    /// Each frame it moves the seedling, waits out any pause, and waits for the fixed update so
    /// physics sees the new position. It then raycasts one seedling radius ahead. The loop exits
    /// only on a suspended seedling or the top wall, and then the controller evaluates the board.
    /// </summary>
    private IEnumerator ManageFlungSeedling_Coroutine(SeedlingPopper inFlungSeedling, Vector3 inStartDirection)
    {
        Vector3 direction = inStartDirection;
        Collider2D lastHitWall = null;

        inFlungSeedling.State = PopperState.Flung;

        SeedlingPopper hitSeedling = null;

        while (true)
        {
            // The step is applied before the pause wait, so a pause stops movement only from the
            // next iteration.
            Vector3 movement = direction * Time.deltaTime * _flingSpeed;
            inFlungSeedling.transform.position = inFlungSeedling.transform.position + movement;

            while (_controller.IsPaused)
            {
                yield return null;
            }

            yield return new WaitForFixedUpdate();

            RaycastHit2D hit = Physics2D.Raycast(inFlungSeedling.transform.position, direction, _controller.seedlingRadius);

            if (hit)
            {
                // Colliders are classified by name only.
                if (hit.collider.name.Contains("Seedling") || hit.collider.name.Contains("seedling"))
                {
                    hitSeedling = hit.collider.GetComponentInChildrenOrAncestors<SeedlingPopper>();
                    // Only suspended seedlings stop the flight. Seedlings in any other state are
                    // passed through.
                    if(hitSeedling.State == PopperState.Suspended)
                    {
                        HandleHitSeedlingWhileFlung(hitSeedling, inFlungSeedling, hit.point);
                        break;
                    }
                }
                else if (hit.collider.name == "WallLeft" || hit.collider.name == "WallRight" || hit.collider.name == "wallLeft" || hit.collider.name == "wallRight")
                {
                    // Remembering the last wall stops the direction from flipping again while the
                    // ray still reaches that same wall on later frames. Without it the seedling
                    // would bounce back and forth in place. A hit on the other wall flips it
                    // normally.
                    if (lastHitWall == null || lastHitWall != hit.collider)
                    {
                        direction.x = -direction.x;
                        lastHitWall = hit.collider;
                        _controller.PlaySound(_sfxBounce, 1f);
                    }
                }
                else if (hit.collider.name == "WallTop" || hit.collider.name == "wallTop")
                {
                    // On the top wall, the seedling is placed directly at the nearest anchor
                    // rather than beside a neighbour.
                    Transform anchor = _controller.GetAnchorClosestToPosition(inFlungSeedling.transform.position);
                    inFlungSeedling.transform.position = anchor.transform.position;
                    break;
                }
            }
        }

        // The seedling becomes part of the board before the neighbour links and evaluations run.
        // The evaluations run in a fixed order: popping, falling, lose/reset, special colliders.
        inFlungSeedling.State = PopperState.Suspended;

        _controller.AttemptNeighborlyRelations(inFlungSeedling);

        bool didPopAny = _controller.EvaluateSeedlingPairsForPopping(inFlungSeedling);
        _controller.EvaluateSeedlingPairsForFalling();
        _controller.EvaluateSeedlingsForLoseAndResetState();
        _controller.EvaluateSeedlingsForSpecialColliders();

        // The push is applied only when landing against a seedling, not at the top wall. Every
        // other seedling is pushed away from the landing point, with force falling off with
        // distance.
        if(hitSeedling != null)
        {
            foreach(var seedling in _controller.Seedlings)
            {
                if(seedling != null && seedling != inFlungSeedling)
                {
                    Vector3 positionDelta = seedling.transform.position - inFlungSeedling.transform.position;
                    // This skips seedlings at exactly the same position, which avoids normalizing
                    // a zero vector.
                    if(positionDelta.magnitude > 0f)
                    {
                        seedling.SpringPush(positionDelta.normalized * Mathf.Pow(1f / positionDelta.magnitude * _springDistanceFactor, _springPower));
                    }
                }
            }
        }

        if(!didPopAny)
        {
            _consecutiveClears = 0;
            inFlungSeedling.PlayAnimation(SeedlingAnimation.Sad);
        }
        else
        {
            _consecutiveClears++;
            // A notification appears from the second consecutive popping shot on.
            if(_consecutiveClears > 1)
            {
                _controller.ShowNotification(_consecutiveClears + " In A Row!", inFlungSeedling.transform.position);
            }
        }
    }

    /// <summary>
    /// It picks the slot on the hit seedling nearest the contact point. If that slot is taken, it
    /// falls back to the slot nearest the flung seedling's centre. It then keeps the slot inside
    /// the walls, moves the flung seedling's root there at once and glides only its sprite.
    /// </summary>
    private void HandleHitSeedlingWhileFlung(SeedlingPopper inHitSeedling, SeedlingPopper inFlungSeedling, Vector3 hitPoint)
    {
        Adjacency adjacency = inHitSeedling.GetAdjacencyForPosition(hitPoint);
        if (inHitSeedling.GetAdjacentSeedlingPopper(adjacency) != null)
        {
            Adjacency newAdjacency = inHitSeedling.GetAdjacencyForPosition(inFlungSeedling.transform.position);
            Debug.Log(inHitSeedling.name + " already has an adjacent " + adjacency + " neighbor, new adjacency is " + newAdjacency);
            adjacency = newAdjacency;
            if (inHitSeedling.GetAdjacentSeedlingPopper(adjacency) != null)
            {
                // If both slots are taken, it only logs and carries on with the occupied slot.
                Debug.LogError("Failed to find valid adjacency from hit seedling " + inHitSeedling.name);
            }
        }

        adjacency = CorrectAdjacency(inHitSeedling, adjacency);
        adjacency = CorrectAdjacency(inHitSeedling, adjacency); // adjacency perpendicular may have been realigned too far the other direction, run a second time to resolve.

        Vector3 baseAdjacentPosition = inHitSeedling.GetPositionForAdjacency(adjacency);
        // The sprite's world position is captured before the root moves, so it can be restored
        // after the snap.
        Vector3 baseSpritePosition = inFlungSeedling.transform.TransformPoint(inFlungSeedling.BaseSpritePosition);
        inFlungSeedling.transform.position = baseAdjacentPosition;
        // Putting the sprite back at its old world position hides the jump of the root.
        inFlungSeedling.spriteTransform.position = baseSpritePosition;

        Vector3 newBaseSpritePosition = inFlungSeedling.transform.TransformPoint(inFlungSeedling.BaseSpritePosition);
		// The sprite then interpolates to its normal offset under the new root.
		inFlungSeedling.InterpolateToPositionWithSpeed(InterpolationTarget.Sprite, newBaseSpritePosition, _collisionResolutionSpeed);
    }

    /// <summary>
    /// It checks whether a seedling in the given slot would overlap either wall's inner face, using
    /// the slot's centre plus or minus the radius. If so, it maps West and Southeast to Southwest,
    /// and East and Southwest to Southeast, re-checking each result recursively. Other adjacencies
    /// are logged and returned unchanged.
    /// </summary>
    private Adjacency CorrectAdjacency(SeedlingPopper inHitSeedling, Adjacency inAdjacency)
    {
        Vector3 position = inHitSeedling.GetPositionForAdjacency(inAdjacency);
        float seedlingRadius = _controller.seedlingRadius;
        float leftBound = position.x - seedlingRadius;
        float rightBound = position.x + seedlingRadius;
        bool outsideLeft  = leftBound < _wallLeft.bounds.max.x;
        bool outsideRight = rightBound > _wallRight.bounds.min.x;

        // project location is outside game bounds and should be corrected
        if (outsideLeft || outsideRight)
        {
            Adjacency newAdjacency = inAdjacency;
            switch (inAdjacency)
            {
                case Adjacency.West:
                    newAdjacency = CorrectAdjacency(inHitSeedling, Adjacency.Southwest);
                    break;
                case Adjacency.Southeast:
                    newAdjacency = CorrectAdjacency(inHitSeedling, Adjacency.Southwest);
                    break;
                case Adjacency.East:
                    newAdjacency = CorrectAdjacency(inHitSeedling, Adjacency.Southeast);
                    break;
                case Adjacency.Southwest:
                    newAdjacency = CorrectAdjacency(inHitSeedling, Adjacency.Southeast);
                    break;
                default:
                    Debug.LogWarning("Can't correct " + inAdjacency);
                    break;
            }

            inAdjacency = newAdjacency;
            SeedlingPopper validAdjacentSeedling = inHitSeedling.GetAdjacentSeedlingPopper(inAdjacency);
        }

        return inAdjacency;
    }

    /// <summary>
    /// Clearing the active seedling gates input in Update until loading finishes.
    /// </summary>
    private IEnumerator DelayNewFlungSeedlingCreation_Coroutine()
    {
        _activeFlingSeedling = null;

        var queuedSeedlingPosition = _queuedFlingSeedling.transform.position;
        var slingSpriteRotationZ = _slingRotator.transform.localRotation.eulerAngles.z;
        // Euler z comes back in 0..360. Mapping it to -180..180 lets SmoothStep to 0 take the
        // short way: 350 becomes -10 and eases up to 0 instead of sweeping through 180.
        if(slingSpriteRotationZ > 180f)
        {
            slingSpriteRotationZ -= 360f;
        }

        _queuedFlingSeedling.BecomeActiveFlingTarget();

        // Starting at -deltaTime makes the first iteration evaluate at t = 0, so the slide begins
        // exactly at the queued position.
        float t = -Time.deltaTime;
        while (t < .5f)
        {
            t += Time.deltaTime;
            t = Mathf.Clamp(t, 0f, .5f);
            
            // Motion completes at t = 0.25. The loop runs on to 0.5, holding the final pose for
            // the rest.
            var percent = Mathf.Clamp01(t / 0.25f);
            _queuedFlingSeedling.transform.position = Vector3.Slerp(queuedSeedlingPosition, this.transform.position, percent);
            var newSlingSpriteRotationZ = Mathf.SmoothStep(slingSpriteRotationZ, 0f, percent);
            var newEuler = _slingRotator.transform.localRotation.eulerAngles;
            newEuler.z = newSlingSpriteRotationZ;
            _slingRotator.transform.localRotation = Quaternion.Euler(newEuler);
            yield return null;
        }

        while (_controller.CanFling == false)
        {
            yield return null;
        }

        // A replacement is made only while suspended seedlings remain. Its colour is drawn at
        // random from the colours still on the board. If none remain, the active slot stays null
        // and input stays blocked.
        IEnumerable<SeedlingColor> colorsStillOnBoard = _controller.GetSpritesForSuspendedSeedlings();
        if (colorsStillOnBoard.Count() > 0)
        {
            _activeFlingSeedling = _queuedFlingSeedling;
            _queuedFlingSeedling = _controller.CreateSeedling(PopperState.FlingTarget, _queuedSeedlingLocator.position, Utilities.RandomElement(colorsStillOnBoard));
        }
    }

    /// <summary>
    /// It runs the same slide as loading, but also moves the old active seedling to the queued spot
    /// at the same time. The roles are exchanged at the end, and only while suspended seedlings
    /// remain.
    /// </summary>
    private IEnumerator SwapActiveAndQueuedSeedlings()
    {
        _state = State.Inactive;
        
        // The outgoing seedling is kept locally, because _activeFlingSeedling is nulled for the
        // duration.
        SeedlingPopper tempActiveSeedling = _activeFlingSeedling;

        _activeFlingSeedling = null;
        isSwappingFlingSeedlings = true;

        var queuedSeedlingPosition = _queuedFlingSeedling.transform.position;
        var slingSpriteRotationZ = _slingRotator.transform.localRotation.eulerAngles.z;
        if(slingSpriteRotationZ > 180f)
        {
            slingSpriteRotationZ -= 360f;
        }
        
        _queuedFlingSeedling.BecomeActiveFlingTargetInstantly();

        float t = -Time.deltaTime;
        while (t < .5f)
        {
            t += Time.deltaTime;
            t = Mathf.Clamp(t, 0f, .5f);

            var percent = Mathf.Clamp01(t / 0.25f);
            _queuedFlingSeedling.transform.position = Vector3.Slerp(queuedSeedlingPosition, this.transform.position, percent);
            // This mirrors the queued seedling's path, so both arrive together at percent 1.
            tempActiveSeedling.transform.position = Vector3.Slerp(this.transform.position, queuedSeedlingPosition, percent);
            Debug.Log(tempActiveSeedling.transform.position.ToString());
            var newSlingSpriteRotationZ = Mathf.SmoothStep(slingSpriteRotationZ, 0f, percent);
            var newEuler = _slingRotator.transform.localRotation.eulerAngles;
            newEuler.z = newSlingSpriteRotationZ;
            _slingRotator.transform.localRotation = Quaternion.Euler(newEuler);
            yield return null;
        }

        while (_controller.CanFling == false)
        {
            yield return null;
        }

        IEnumerable<SeedlingColor> colorsStillOnBoard = _controller.GetSpritesForSuspendedSeedlings();
        if (colorsStillOnBoard.Count() > 0)
        {
            _activeFlingSeedling = _queuedFlingSeedling;
            _queuedFlingSeedling = tempActiveSeedling;
        }

        // Cleared even when no roles were exchanged, so Update resumes checking input.
        isSwappingFlingSeedlings = false;
    }

    /// <summary>
    /// Rebuilds both preview paths from scratch every call. It casts one unbounded ray toward the
    /// target and, on a side wall, a second ray mirrored in x. It then rotates the sling and
    /// redraws the dotted lines in the loaded seedling's colour.
    /// </summary>
    void Aim()
    {
        _firstPath.valid            = false;
        _firstPath.collider         = null;
        _secondPath.valid           = false;
        _secondPath.collider        = null;

        Vector2 targetedPosition    = GetTargetedPosition();
        Vector2 start               = (Vector2)transform.position;
        Vector2 direction           = (targetedPosition - start).normalized;

        RaycastHit2D firstHit       = Physics2D.Raycast(start, direction);
        if (firstHit.collider != null)
        {
            _firstPath.collider = firstHit.collider;
            _firstPath.valid    = true;
            if (firstHit.collider.name.Contains("Wall") || firstHit.collider.name.Contains("wall"))
            {
                // The end is pulled back one radius along the ray, so the preview stops where the
                // seedling's centre would be when touching the wall.
                Vector2 end                 = firstHit.point + ( -direction * _controller.seedlingRadius );
                _firstPath.end = end;
                _firstPath.start = start;
                _firstPath.isSeedling = false;
                _wallHitPoint = firstHit.point;

                Vector2 secondDirection     = direction;
                secondDirection.x           = -secondDirection.x;

                // Starting 0.001 off the wall along its normal keeps the second ray from beginning
                // inside the wall just hit.
                RaycastHit2D secondHit = Physics2D.Raycast(end + firstHit.normal * .001f, secondDirection);

                if (secondHit.collider != null)
                {
                    _secondPath.collider = secondHit.collider;
                    _secondPath.valid = true;
                    // The second segment counts only if it reaches a different wall or a seedling.
                    // Any other collider invalidates it.
                    if ((secondHit.collider.name.Contains("Wall") || secondHit.collider.name.Contains("wall")) && secondHit.collider != firstHit.collider)
                    {
                        Vector2 secondEnd           = secondHit.point;
                        _secondPath.end = secondEnd;
                        _secondPath.start = _firstPath.end;
                        _secondPath.isSeedling = false;
                    }
                    else if (secondHit.collider.name.Contains("seedling") || secondHit.collider.name.Contains("Seedling"))
                    {
                        _secondPath.end = secondHit.point;
                        _secondPath.start = _firstPath.end;
                        _secondPath.isSeedling = true;
                    }
                    else
                    {
                        _secondPath.valid = false;
                    }
                }
            }
            else if (firstHit.collider.name.Contains("seedling") || firstHit.collider.name.Contains("Seedling"))
            {
                _firstPath.end = firstHit.point;
                _firstPath.start = start;
                _firstPath.isSeedling = true;
            }
        }

        if (_secondPath.valid)
        {
            float secondPathDistance = (_secondPath.end - _secondPath.start).magnitude;
            // Short bounce segments are hidden. With a radius of 0.5, anything up to 0.75 units is
            // not drawn.
            if (secondPathDistance <= _controller.seedlingRadius * 1.5f)
            {
                _secondPath.valid = false;
            }
        }

        // Vector2.Angle is unsigned, from 0 to 180. Subtracting 90 gives 0 for straight up, -90
        // for aiming right and 90 for aiming left.
        float angle                 = Vector2.Angle(Vector2.right, direction);
        Vector3 slingRotation       = _slingRotator.transform.eulerAngles;
        slingRotation.z             = angle - 90f;
        _slingRotator.transform.localRotation = Quaternion.Euler(slingRotation);

        // It falls back to the queued seedling, then to white, when nothing is loaded.
        SeedlingPopper flingSeedling = _activeFlingSeedling == null ? _queuedFlingSeedling : _activeFlingSeedling;
        Color flingSeedlingColor    = flingSeedling == null ? Color.white : flingSeedling.Color.ToUnityColor();

        _firstLineRenderer.enabled = _firstPath.valid;
        if (_firstPath.valid)
        {
            _firstLineRenderer.SetVertexCount(2);
            _firstLineRenderer.SetPosition(0, _firstPath.start);
            _firstLineRenderer.SetPosition(1, _firstPath.end);

            Vector2 scale = Vector2.one;
            // Scaling the texture by segment length keeps dot spacing constant whatever the line
            // length.
            scale.x = _unityDistanceToTextureScaling * (_firstPath.end - _firstPath.start).magnitude;
            _firstLineRenderer.material.SetTextureScale("_MainTex", scale);

            Vector2 offset = _firstLineRenderer.material.GetTextureOffset("_MainTex");
            // The offset accumulates on the material, so the dots keep scrolling frame to frame.
            offset.x += Time.deltaTime * _dottedLineScrollRate;
            _firstLineRenderer.material.SetTextureOffset("_MainTex", offset);
            _firstLineRenderer.material.SetColor("_Color", flingSeedlingColor);
        }

        _secondLineRenderer.enabled = _secondPath.valid;
        if (_secondPath.valid)
        {
            _secondLineRenderer.SetVertexCount(2);
            _secondLineRenderer.SetPosition(0, _secondPath.start);
            _secondLineRenderer.SetPosition(1, _secondPath.end);

            Vector2 scale = Vector2.one;
            scale.x = _unityDistanceToTextureScaling * (_secondPath.end - _secondPath.start).magnitude;
            _secondLineRenderer.material.SetTextureScale("_MainTex", scale);

            Vector2 offset = _secondLineRenderer.material.GetTextureOffset("_MainTex");
            offset.x += Time.deltaTime * _dottedLineScrollRate;
            _secondLineRenderer.material.SetTextureOffset("_MainTex", offset);
            _secondLineRenderer.material.SetColor("_Color", flingSeedlingColor);
        }
    }

    /// <summary>
    /// It measures from the active seedling, which itself moves with the sling's stretch. This
    /// assumes _activeFlingSeedling is set, which Update ensures before calling it.
    /// </summary>
    bool IsNearSeedlingFlinger()
    {
        float distance = (GetTargetedPosition() - _activeFlingSeedling.transform.position.ToVector2()).magnitude;
        return distance <= _maximumDistanceToCancelFling;
    }

    /// <summary>
    /// While held, it converts the mouse to world space. A point at or below the flinger is
    /// reflected through it: target + 2(flinger - target). With the flinger at (0,0), (1,-2)
    /// becomes (-1,2). Without a hold, it returns the last stored point.
    /// </summary>
    Vector2 GetTargetedPosition()
    {
        Vector2 targetedPosition = _lastTargetedPosition;

        if (IsHolding())
        {
            targetedPosition            = (Vector2)Input.mousePosition;
            targetedPosition            = (Vector2)Camera.main.ScreenToWorldPoint(targetedPosition);

            if (targetedPosition.y <= transform.position.y)
            {
                Vector2 upDirection          = transform.position.ToVector2() - targetedPosition;
                targetedPosition            += upDirection * 2f;
            }
        }

        _lastTargetedPosition = targetedPosition;
        return targetedPosition;
    }

    bool IsHolding()
    {
        return Input.GetMouseButton(0);
    }

    /// <summary>
    /// It hits only 3D colliders through the main camera, and only on the frame the button goes
    /// down.
    /// </summary>
    bool IsTappingSecondSeed()
    {
        if(Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            bool hasTouched = false;
            bool didHit                 = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit);
            hasTouched                  = didHit && (hit.collider.name == "SecondBirdSwap" || hit.collider.name == "secondBirdSwap");

            return hasTouched;
        }

        return false;
    }

    /// <summary>
    /// It uses the UI camera's ray and 3D physics, unlike the 2D raycasts used for aiming.
    /// </summary>
    bool IsHoldingOverGameArea()
    {
        if (Input.GetMouseButton(0))
        {
            RaycastHit hit;
            bool hasTouched = false;
            bool didHit = Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), out hit);
            hasTouched = didHit && (hit.collider.name == "GameInteraction" || hit.collider.name == "gameInteraction");

            return hasTouched;
        }

        return false;
    }


    /// <summary>
    /// The target has already been mirrored above the flinger, so this only rejects points near its
    /// height. With a threshold of 1, a point 0.8 units above is rejected.
    /// </summary>
    bool IsPositionTooCloseVertically()
    {
        float verticalDistance = GetTargetedPosition().y - transform.GetY();
        return Mathf.Abs(verticalDistance) <= _validFlingVerticalDistanceThreshold;
    }

    /// <summary>
    /// Editor-only view of the current preview paths and the last wall hit point, drawn while
    /// aiming.
    /// </summary>
    void OnDrawGizmos()
    {

        if (_state == State.Aiming)
        {
            if (_firstPath.valid)
            {
                Gizmos.DrawLine(_firstPath.start, _firstPath.end);
            }

            if (_secondPath.valid)
            {
                Gizmos.DrawLine(_secondPath.start, _secondPath.end);
            }

            Gizmos.color = Color.green;
            Gizmos.DrawWireSphere(_wallHitPoint, .1f);
        }
    }
}
