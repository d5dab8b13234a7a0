/*
 * Runs a minigame where coloured seedlings hang in offset rows from the top of a camera-sized area
 * and flung seedlings clear same-colour groups. Awake fits the walls and board bounds to the
 * camera view, then reads a coin chance from the minigame XML and starts the board coroutine,
 * which builds six rows and marks the top row with anchor transforms. The evaluation methods share
 * `_seedlingPoppers` and the scratch set `_seedlingPoppersToExamine`, which must be refilled with
 * suspended seedlings before each `Recurse` flood fill. Popping three or more, dropping groups cut
 * off from the top row, losing at the bottom line and respawning after a clear all work off that
 * shared set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;
using System.Xml;
using System.Globalization;

public class SeedlingPopperController : MinigameControllerBase
{
    [SerializeField] private SeedlingPopper _template;
    [SerializeField] private BoxCollider2D _bounds;
	/// <summary>
	/// Cached copy of the collider bounds; the spawn coroutine disables the collider afterwards,
	/// and later code reads only this copy.
	/// </summary>
	private Bounds _boundsBounds;
	[SerializeField] private Transform _topAnchorTemplate;
	[SerializeField] private Transform _bottomLine;
    [SerializeField] private SeedlingPopperFlinger _flinger;

    [SerializeField] private CameraShakeParameters _shakeParametersClear;
    [SerializeField] private CameraShakeParameters _shakeParametersResetBoard;

    [SerializeField] private BoxCollider2D _wallLeft;
    [SerializeField] private BoxCollider2D _wallRight;
    [SerializeField] private Transform _killFloorTransform;

	[HideInInspector]
	public float gridcellSize = .77f;
    [SerializeField] private float _margin = 10;
    /// <summary>
    /// The default curve maps zero elapsed game time to a time scale of 1 and 360 to a time scale
    /// of 20; GetTimeScale samples it.
    /// </summary>
    [SerializeField] private AnimationCurve _timeAccelerationCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(360, 20));
    [SerializeField] private int _coinsForBoardClear = 10;
    /// <summary>
    /// Default only; LoadCoinsAndSpawnBoard overwrites it when the XML has a birdBurst element.
    /// </summary>
    private float _chanceForCoin = .3f;

    /// <summary>
    /// Keys are the top-row anchor transforms, and values are the seedlings spawned at those
    /// positions; all keys are destroyed on each respawn.
    /// </summary>
    private Dictionary<Transform, SeedlingPopper> _topAnchors = new Dictionary<Transform, SeedlingPopper>();
    private HashSet<SeedlingPopper> _seedlingPoppers = new HashSet<SeedlingPopper>();
    /// <summary>
    /// Scratch set of seedlings not yet visited by Recurse; a search only walks seedlings still in
    /// it and removes each one it takes.
    /// </summary>
    private HashSet<SeedlingPopper> _seedlingPoppersToExamine = new HashSet<SeedlingPopper>();
    private CircleCollider2D _templateCollider;
    private uint _instanceCount;
    private float _topRowY;
    private bool _canFling;
    /// <summary>
    /// Streak count of flings that popped a cluster; when it is a nonzero multiple of 4, the next
    /// fling target created becomes special and the streak resets.
    /// </summary>
    private int inARow;
    public bool waitingToCheckInARow;
    public MinigamesStreakController streakMeter;

	public Bounds BoundsBounds { get { return _boundsBounds; } }
	public Transform KillFloorTransform { get { return _killFloorTransform; } }
    /// <summary>
    /// Lazily looks up the template's circle collider, including inactive children, and caches it.
    /// </summary>
    private CircleCollider2D prefabCollider { get { if (_templateCollider == null) _templateCollider = _template.GetComponentInChildren<CircleCollider2D>(true); return _templateCollider; } }
    public IEnumerable<SeedlingPopper> Seedlings { get { return _seedlingPoppers; } }
    public bool CanFling { get { return _canFling; } }
    /// <summary>
    /// Collider radius scaled by the smaller axis, e.g. radius 0.4 with scale (1, 0.8) gives 0.32,
    /// and with a margin of 10 the spacing is 10.64.
    /// </summary>
    public float seedlingRadius { get { return prefabCollider.radius * Mathf.Min(_template.transform.localScale.x, _template.transform.localScale.y); } }
    public float distanceBetweenSeedlings { get { return seedlingRadius * 2 + _margin; } }

    // Public Methods
    public SeedlingPopper GetActiveFlingTarget()
    {
        return _flinger.GetActiveFlingTarget();
    }

    // MonoBehaviour
    protected override void Awake()
    {
        base.Awake();

        _canFling = false;
        // The template stays hidden; CreateAnchor activates each clone on its own.
        Utilities.SetActive(_topAnchorTemplate, false);

        // set the boundaries
        Vector3 lowerLeft = Camera.main.ViewportToWorldPoint(new Vector3(0, 0)); // lower left
        Vector3 upperRight = Camera.main.ViewportToWorldPoint(new Vector3(1, 1)); // upper right
        _wallLeft.transform.localPosition = new Vector3(lowerLeft.x, _wallLeft.transform.localPosition.y, _wallLeft.transform.localPosition.z);
        _wallRight.transform.localPosition = new Vector3(upperRight.x, _wallRight.transform.localPosition.y, _wallRight.transform.localPosition.z);

        // Sets the x scale to a whole number of cells that fits below screen width minus one cell,
        // e.g. width 10 gives a threshold of 9.23, intLCM returns 11, and the scale is 11 × 0.77 =
        // 8.47.
        _bounds.transform.localScale = new Vector3(intLCM(gridcellSize, upperRight.x - lowerLeft.x - (gridcellSize))*gridcellSize, _bounds.transform.localScale.y, _bounds.transform.localScale.z);
        _bounds.enabled = true;

        // Read after rescaling and enabling so the cached bounds match the new width; the top
        // row's y is the bounds' top edge.
        _boundsBounds = _bounds.bounds;
		_topRowY = BoundsBounds.max.y;

		// set streakContainer position
		streakMeter.transform.localPosition = new Vector3(lowerLeft.x + 1.2f, streakMeter.transform.localPosition.y, streakMeter.transform.localPosition.z);

        LoadCoinsAndSpawnBoard();		
    }

    /// <summary>
    /// Counts up until ret × inKey reaches inThreshold and returns one less, which is the largest
    /// count still below the threshold; a threshold of 0 or less returns -1.
    /// </summary>
    private int intLCM(float inKey, float inThreshold){
        int ret = 0;
        while (ret*inKey < inThreshold){
            ret++;
        }
        return (ret - 1);

    }

    private IEnumerator SpawnBoard_Coroutine(float inDelay)
    {
        // Flinging stays off until all six rows exist.
        _canFling = false;
        if (inDelay > 0)
        {
            yield return new WaitForSeconds(inDelay);
        }

        // Only the anchors are destroyed here; seedlings in `_seedlingPoppers` are left as they
        // are.
        foreach (var anchor in _topAnchors.Keys)
        {
            Destroy(anchor.gameObject);
        }
        _topAnchors.Clear();

        _bounds.enabled = true;
        SeedlingPopper rowStart = null, seedling = null;
        // Cells per row, e.g. width 8 / 0.77 = 10.39, floored to 10, so even rows hold 11
        // seedlings (start plus 10) and odd rows hold 10.
        int numRedundant = Mathf.FloorToInt((BoundsBounds.size.x / gridcellSize));
        for (int j = 0; j < 6; j++)
        {
			// first thing we do is spawn our first seedling on the top left
            if (rowStart == null)
            {
                var position = new Vector3(BoundsBounds.min.x, BoundsBounds.max.y);
                rowStart = CreateSeedling(PopperState.Suspended, position);
                CreateAnchor(rowStart);
            }
            else
            {
                //generate propagating odd / even rows (count the bottom)
                rowStart = rowStart.CreateAdjacency((j & 1) == 0 ? Adjacency.Southwest : Adjacency.Southeast);
            }

            seedling = rowStart;

            // because we jump we just use this variable to count iter. to display if we need an extra room
            for (int i = 0; i < ((j & 1) == 0 ? (numRedundant) : numRedundant - 1); i++)
            {
                seedling = seedling.CreateAdjacency(Adjacency.East);

                // Only row 0 gets anchors, one per seedling, so falling checks and anchor lookup
                // are based on that row.
                if (j == 0)
                {
                    CreateAnchor(seedling);
                }
            }
        }

        // Run once all rows exist so edge seedlings see their final neighbours.
        EvaluateSeedlingsForSpecialColliders(); // check for when we generate the first row
        _bounds.enabled = false;
        _canFling = true;
    }

    protected override float GetTimeScale()
    {
        return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
    }

    private void CreateAnchor(SeedlingPopper seedling)
    {
        // Each clone sits under the template's parent at the seedling's world position, and its
        // name gets the current anchor count appended (0, 1, 2…).
        var anchor = Utilities.Instantiate(_topAnchorTemplate);
        Utilities.ParentTo(anchor, _topAnchorTemplate.parent);
        Utilities.DefaultLocals(anchor);
        anchor.transform.position = seedling.transform.position;
        Utilities.SetActive(anchor, true);
        anchor.name += _topAnchors.Count;
        _topAnchors.Add(anchor, seedling);
    }

    protected override void Start()
    {
        base.Start();
        StartTimer();
    }

	public void LoadCoinsAndSpawnBoard()
	{
		// The XML is read from disk on each call; with XmlResolver null, external resources are
		// not resolved.
		string textXml = File.ReadAllText(RoomController.minigameValuesLocalPath);
		XmlDocument xml = new XmlDocument ();
		xml.XmlResolver = null;
		xml.LoadXml (textXml);
		float coinsProbability;
		XmlNodeList assets = xml.GetElementsByTagName ("birdBurst");
		if (assets != null && assets.Count > 0) {
			// If parsing fails, TryParse leaves 0, and that 0 is still assigned, so the coin
			// chance becomes 0.
			Single.TryParse(assets[0]["coinProbability"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out coinsProbability);
			_chanceForCoin = coinsProbability;
		}

		StartCoroutine(SpawnBoard_Coroutine(0));
	}


    public Transform GetAnchorClosestToPosition(Vector3 inPosition)
    {
		// Returns the anchor nearest to inPosition, or null when there are no anchors.
		var topAnchors = _topAnchors.Keys.ToList ();

		var ordered = topAnchors.OrderBy (key => Vector3.Distance (inPosition, key.position)); // order by distance

		var anchor = ordered.FirstOrDefault (a => true ); // get the first

        return anchor;
    }

    public SeedlingPopper CreateSeedling(PopperState inState, Vector3 inWorldPosition)
    {
        // Picks a random colour from `RenraLiaUtilities.Colors`.
        return CreateSeedling(inState, inWorldPosition, Utilities.RandomElement(RenraLiaUtilities.Colors));
    }

    public SeedlingPopper CreateSeedling(PopperState inState, Vector3 inWorldPosition, SeedlingColor inColor)
    {
        var seedlingPopper = Instantiate(_template);
        Utilities.SetActive(seedlingPopper, true);
        Utilities.ParentTo(seedlingPopper, this);
        Utilities.DefaultLocalPR(seedlingPopper);
        seedlingPopper.transform.position = inWorldPosition;
        seedlingPopper.State = inState;
        // Post-increment gives each instance a unique numbered name.
        seedlingPopper.name = "Seedling_" + _instanceCount++;
        seedlingPopper.SetColor(inColor);

        if (inState == PopperState.FlingTarget) {
            seedlingPopper.name += "_" + seedlingPopper.State;
            // Checked when a fling target is created, not on a pop: a streak of 4 resets the
            // streak and meter to 0 and makes this target special.
            if (inARow % 4 == 0 && inARow != 0) { // make every 4th popper special
                inARow = 0;
                streakMeter.SetLevel(0);
                seedlingPopper.MakeSpecial();
            }
        }

        seedlingPopper.name += seedlingPopper.Color;

        // Only suspended seedlings are linked to neighbours and given random coins; other states
        // join the set without links.
        seedlingPopper.InitializeCoins();
        if (inState == PopperState.Suspended)
        {
            AttemptNeighborlyRelations(seedlingPopper);
            seedlingPopper.RandomizeCoins(_chanceForCoin);
        }

        _seedlingPoppers.Add(seedlingPopper);
        return seedlingPopper;
    }

    public void RemoveSeedlingPopper(SeedlingPopper inSeedlingPopper)
    {
        // After removal, each remaining suspended seedling is asked to drop its link to the
        // removed one.
        if (_seedlingPoppers.Contains(inSeedlingPopper))
        {
            _seedlingPoppers.Remove(inSeedlingPopper);
        }

        foreach (var other in _seedlingPoppers)
        {
            if (other != inSeedlingPopper && other.State == PopperState.Suspended)
            {
                other.AttemptToRemoveNeighbor(inSeedlingPopper);
            }
        }
    }

    public void AttemptNeighborlyRelations(SeedlingPopper inSeedlingPopper)
    {
        foreach (var other in _seedlingPoppers)
        {
            if (other != inSeedlingPopper && other.State == PopperState.Suspended)
            {
                other.AttemptNeighborlyRelations(inSeedlingPopper);
            }
        }
    }

    protected override void Update()
    {
        base.Update(); // Note! Update must occur before this if anything depends on current time!

        if (IsPaused)
        {
            return;
        }

        // When the timer runs out, a screenshot is taken, the timer is stopped and completion
        // begins.
        if (GetTime() <= 0)
        {
            StartCoroutine(pManager.TakeScreenshot());
            StopTimer();
            StartCoroutine(MinigameComplete());
        }
    }

    public bool EvaluateSeedlingPairsForPopping(SeedlingPopper inStarter)
    {
        var popped = false;
        if (_seedlingPoppers.Count > 0)
        {
            _seedlingPoppersToExamine.Clear();
            // Only suspended seedlings can join a cluster; the starter also has to be suspended,
            // or the cluster stays empty.
            _seedlingPoppersToExamine.UnionWith(_seedlingPoppers);
            _seedlingPoppersToExamine.RemoveWhere(seedlingPopper => seedlingPopper.State != PopperState.Suspended);
            var starterColor = inStarter.Color;
            var cluster = new List<SeedlingPopper>();
            Recurse(inStarter, otherSeedlingPopper => otherSeedlingPopper.Color == starterColor, cluster);
            // Three or more connected seedlings pop; a streak counts only when
            // waitingToCheckInARow was set, and a failed check resets it.
            if (cluster.Count > 2)
            {
				//In A Row started[]
				if(waitingToCheckInARow)
				{
					inARow++;
					streakMeter.SetLevel(inARow);
					waitingToCheckInARow = false;
				}
				// In A Row ended[]
				cluster.Sort((a, b) => (a.transform.position - inStarter.transform.position).sqrMagnitude.CompareTo((b.transform.position - inStarter.transform.position).sqrMagnitude));
				var delay = 0f;
				foreach (var popper in cluster)
				{
					IncrementScore(1);
                    IncrementCoins(popper.GetCoinCount(), popper.transform.position);
                    popper.Pop(delay, false);
                    delay += .2f; popped = true;
				}
                PlayCoinSFX();
                ShakeCamera(_shakeParametersClear);
                if (cluster.Count >= 6 && isVibrationOn)
                {
                    Handheld.Vibrate();
                }
                // Clusters of 6 or more vibrate if vibration is on; more than 10 adds 8 to the
                // timer, otherwise 5.
                AddTimer(cluster.Count > 10 ? 8 : 5);
			}
			else if (waitingToCheckInARow)
			{
				inARow = 0;
				streakMeter.SetLevel(0);
				waitingToCheckInARow = false;
			}
			_seedlingPoppersToExamine.Clear();
        }

        // True only if at least one seedling popped.
        return popped;
    }

    public void EvaluateSeedlingPairsForFalling()
    {
        if (_seedlingPoppers.Count > 0)
        {
            _seedlingPoppersToExamine.Clear();
            _seedlingPoppersToExamine.UnionWith(_seedlingPoppers);
            _seedlingPoppersToExamine.RemoveWhere(seedlingPopper => seedlingPopper.State != PopperState.Suspended);
            // Each pass takes a random unvisited starter and fills with an always-true condition,
            // gathering its whole connected group; Recurse removes at least the starter, so the
            // loop ends.
            while (_seedlingPoppersToExamine.Count > 0)
            {
                var starter = Utilities.RandomElement(_seedlingPoppersToExamine);
                var cluster = new List<SeedlingPopper>();
                Recurse(starter, otherSeedlingPopper => true, cluster);
                // A group with no member on the top row detaches: each member scores, pays its
                // coins and switches to physics.
                if (!IsConnectedToTop(cluster))
                {
                    foreach (var popper in cluster)
                    {
                        IncrementScore(1);
                        IncrementCoins(popper.GetCoinCount(), popper.transform.position);
                        popper.ActivatePhysics();
                    }
                    PlayCoinSFX();
                }
            }
        }
    }

    public void EvaluateSeedlingsForLoseAndResetState()
    {
        if (_seedlingPoppers.Count > 0)
        {
            var loser = false;
            foreach (var popper in _seedlingPoppers)
            {
                // Losing means any suspended seedling at or below the bottom line's y; an empty
                // set skips all checks.
                if (popper.State == PopperState.Suspended && Utilities.GetY(popper.transform) <= Utilities.GetY(_bottomLine))
                {
                    loser = true;
                    break;
                }
            }

            if (loser)
            {
                StartCoroutine(Lost_Coroutine());
            }
            else
            {
                var cleared = true;
                foreach (var popper in _seedlingPoppers)
                {
                    if (popper.State == PopperState.Suspended)
                    {
                        cleared = false;
                        break;
                    }
                }

                // No suspended seedlings left means the board is cleared: coins are scattered at
                // random points in the bounds and a new board spawns after 1 second.
                if (cleared)
                {
                    for (var i = 0; i < _coinsForBoardClear; i++)
                    {
                        IncrementCoins(1, UtilitiesMath.RandomPoint(BoundsBounds));
                    }

                    PlayCoinSFX();

                    StartCoroutine(SpawnBoard_Coroutine(1f));
                }
            }
        }
    }

    public void EvaluateSeedlingsForSpecialColliders()
    {
        foreach (var popper in _seedlingPoppers)
        {
            if (popper.State == PopperState.Suspended)
            {
				bool triggerWallLeft = false;
				bool triggerWallRight = false;
				// `isLeftEmpty` holds the East test and `isRightEmpty` the West test; each open
				// side measures its gap to the nearer wall.
				bool isLeftEmpty = popper.GetAdjacentSeedlingPopper(Adjacency.East) == null;
				bool isRightEmpty = popper.GetAdjacentSeedlingPopper(Adjacency.West) == null;

				if (isRightEmpty) {
					var popperSide = popper.GetComponent<Collider2D>().bounds.min.x;
					var wallSide = _wallLeft.bounds.max.x;
					var distanceBetween = Mathf.Abs(popperSide - wallSide);
					// The special collider turns on only for a gap strictly between 0.1 and 1.25 ×
					// radius, e.g. radius 0.32 gives a window of (0.1, 0.4).
					triggerWallLeft = (distanceBetween > 0.1f && distanceBetween < seedlingRadius * 1.25f);
				}
				if (isLeftEmpty) {
					var popperSide = popper.GetComponent<Collider2D>().bounds.max.x;
					var wallSide = _wallRight.bounds.min.x;
					var distanceBetween = Mathf.Abs(wallSide - popperSide);
					triggerWallRight = (distanceBetween > 0.1f && distanceBetween < seedlingRadius * 1.25f);
				}
				// If both sides qualify, the left wall wins; every other case switches both
				// colliders off.
				if (triggerWallLeft)
				{
                    popper.ToggleSpecialColliderLeft(true);
                    popper.ToggleSpecialColliderRight(false);
				}
                else if (triggerWallRight)
                {
                    popper.ToggleSpecialColliderLeft(false);
                    popper.ToggleSpecialColliderRight(true);
                }
				else
                {
                    popper.ToggleSpecialColliderLeft(false);
                    popper.ToggleSpecialColliderRight(false);
                }
            }
        }
    }

	private IEnumerator Lost_Coroutine()
	{
        StartCoroutine(pManager.TakeScreenshot());
        _canFling = false;

        ShakeCamera(_shakeParametersResetBoard);
        // Suspended seedlings shrivel and all others are destroyed, then the flinger's coroutines
        // stop.
        foreach (var seedling in _seedlingPoppers)
        {
            if (seedling.State == PopperState.Suspended)
            {
                seedling.Shrivel();
			}
			else
			{
                Destroy(seedling.gameObject);
			}
        }
        _flinger.StopAllCoroutines();

        // Waits each frame until `_seedlingPoppers` is empty; in this class, only
        // RemoveSeedlingPopper removes from it.
        while (_seedlingPoppers.Count > 0)
        {
            yield return null;
        }

        StartCoroutine(MinigameComplete());
    }

    private bool IsConnectedToTop(List<SeedlingPopper> cluster)
    {
        foreach (var popper in cluster)
        {
            // The top row lies at `_topRowY`, the bounds' top edge where row 0 spawned, compared
            // with float tolerance.
            if (Mathf.Approximately(Utilities.GetY(popper.transform), _topRowY))
            {
                return true;
            }
        }

        return false;
    }

    private void Recurse(SeedlingPopper inSeedling, Func<SeedlingPopper, bool> inCondition, List<SeedlingPopper> matches)
    {
        // Stops at null, at non-suspended seedlings and at seedlings already visited (no longer in
        // the scratch set).
        if (inSeedling == null || inSeedling.State != PopperState.Suspended || !_seedlingPoppersToExamine.Contains(inSeedling))
        {
            return;
        }

		bool match = inCondition (inSeedling);
		// A special seedling always matches, whatever the condition.
		if (inSeedling.isSpecial) {
			match = true;
		}
		if (match)
        {
            matches.Add(inSeedling);
            _seedlingPoppersToExamine.Remove(inSeedling);

            foreach (Adjacency adjDirection in Enum.GetValues(typeof(Adjacency)))
            {
                // From a special seedling, each neighbour's condition compares that neighbour with
                // itself, so every neighbour joins and the fill continues from it matching that
                // neighbour's colour.
                Recurse(inSeedling.GetAdjacentSeedlingPopper(adjDirection), (inSeedling.isSpecial ? (Func<SeedlingPopper, bool>)
                    (otherSeedlingPopper => otherSeedlingPopper.Color
					== inSeedling.GetAdjacentSeedlingPopper(adjDirection).Color) : inCondition), matches);
            }
        }
    }

    public IEnumerable<SeedlingColor> GetSpritesForSuspendedSeedlings()
    {
        // Distinct colours still hanging on the board; the query is deferred, so it reflects the
        // set when it is enumerated.
        var colors = _seedlingPoppers.Where(seedling => seedling.State == PopperState.Suspended).Select(seedling => seedling.Color).Distinct();
        return colors;
    }
}
