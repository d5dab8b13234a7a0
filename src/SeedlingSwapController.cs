/*
 * Runs a match-three swap minigame on a 7 by 7 grid of pooled seedlings. Awake reads the coin
 * probability from an XML file. Start fills the grid, recolors it until it holds no ready-made
 * lines, finds a possible move, then starts the hint coroutine and the timer. Update turns a
 * pointer drag into a call to AttemptSwap_Coroutine, which swaps two seedlings in the grid and
 * then either reverts the swap or clears the matches, places special seedlings, applies gravity,
 * refills the grid and repeats for cascades. _isHandlingSwap blocks input and autoplay while a
 * swap resolves, and _futureMatch drives both hinting and automatic board resets.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.SceneManagement;
using SmoothMoves;
using SmoothMoves.Internal;

/// <summary>
/// Controls the Seedling Swap minigame, handling initialization,
/// matching,  and general minigame logic.
/// </summary>
public class SeedlingSwapController : MinigameControllerBase
{
    /// <summary>
    /// Cached instance for the Instance property. It is filled by a scene search the first time it
    /// is found null.
    /// </summary>
    static SeedlingSwapController _instance;

    /// <summary>
    /// Template that Start deactivates and uses as the pool source for every seedling the grid
    /// creates, including refills and specials.
    /// </summary>
    [SerializeField]
    SeedlingSwapper         _seedlingTemplate;

    /// <summary>
    /// Start copies its world bounds into _gridBounds and then disables it, so Physics.Raycast in
    /// Update no longer hits it.
    /// </summary>
    [SerializeField]
    BoxCollider             _gridArea;

    /// <summary>
    /// Amount of time until highlighting the matched tiles
    /// </summary>
    [SerializeField]
    float _timeUntilHint = 5.0f;

    /// <summary>
    /// Animation curve determines the time scale acceleration of the swapping speed
    /// </summary>
    [SerializeField]
    AnimationCurve _timeAccelerationCurve = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(360.0f, 20.0f));

    /// <summary>
    /// SwapperShakeCamera multiplies intensity, duration and sharpness by the same factor before
    /// passing them on.
    /// </summary>
    [SerializeField]
    CameraShakeParameters _cameraShakeParameters;

    /// <summary>
    /// Used for both the forward move of a swap and the move back when the swap makes no match.
    /// </summary>
    [SerializeField]
    float _swapAttemptSpeed = 1.0f;

    /// <summary>
    /// Whether or not to shake the camera when matches occur.
    /// </summary>
    [SerializeField]
    bool _shakeTheCamera = false;

    /// <summary>
    /// For seedling swap, we load the chance for the player
    /// to receive a coin at game start.
    /// </summary>
    public float _chanceForCoin = 0.3f;

    /// <summary>
    /// The current seedling being dragged.
    /// </summary>
    SeedlingSwapper         _draggedSeedling = null;

    /// <summary>
    /// Stores the original seedling drag start position in world space
    /// </summary>
    Vector3                 _dragStartPosition = Vector3.zero;

    /// <summary>
    /// Bounds of the grid, set from the boxcollider's bounds property.
    /// </summary>
    Bounds                  _gridBounds = new Bounds();

    /// <summary>
    /// Time remaining until the next hint is shown.
    /// </summary>
    float                   _timeRemainingUntilHint;

    /// <summary>
    /// Seedling grid of all existing seedlings.
    /// </summary>
    Grid<SeedlingSwapper>   _seedlingGrid = new Grid<SeedlingSwapper>(new GridParameters { width = 7, height = 7 });

    /// <summary>
    /// All seedlings in our list.
    /// </summary>
    HashSet<SeedlingSwapper> _allSeedlings = new HashSet<SeedlingSwapper>();

    /// <summary>
    /// Set at the start of AttemptSwap_Coroutine and cleared when its cascade loop ends. While it
    /// is set, Update ignores drag input and AutoPlay_Coroutine waits.
    /// </summary>
    bool _isHandlingSwap;

    /// <summary>
    /// Latest result of FindAnyFutureMatches. An orientation of None makes the hint coroutine reset
    /// the grid; otherwise its two seedlings are the ones pulsed as a hint.
    /// </summary>
    SwapMatch               _futureMatch = new SwapMatch();

    /// <summary>
    /// Maps a match shape to the special it produces: lines of four or more give Bomb, T gives
    /// Cross, and L gives HorizontalLine. Callers look it up only after DoesMatchCreateSpecial has
    /// returned true.
    /// </summary>
    Dictionary<SwapMatchOrientation, SpecialSeedling> _matchOrientationToSpecial = new Dictionary<SwapMatchOrientation, SpecialSeedling>
    {
        { SwapMatchOrientation.None,        SpecialSeedling.None            },
        { SwapMatchOrientation.Horizontal,  SpecialSeedling.Bomb            },
        { SwapMatchOrientation.Vertical,    SpecialSeedling.Bomb            },
        { SwapMatchOrientation.T,           SpecialSeedling.Cross           },
        { SwapMatchOrientation.L,           SpecialSeedling.HorizontalLine  },
    };

    /// <summary>
    /// Only active when autoplay button is on.
    /// </summary>
    IEnumerator _autoPlayCoroutine = null;

    /// <summary>
    /// Lazy accessor. When the cached reference compares null, which by Unity's overloaded equality
    /// includes a destroyed object, it searches the scene again and may still return null if no
    /// controller exists.
    /// </summary>
    public static SeedlingSwapController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SeedlingSwapController>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Reads the coin probability during Awake, before Start builds the board.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        LoadCoinsAndSpawnBoard();
    }

    /// <summary>
    /// LoadCoins on awake, then actually spawn board on start.
    /// </summary>
    public void LoadCoinsAndSpawnBoard()
    {
        // The variable holds the XML text of the file, not a path. ReadAllText throws if the file
        // cannot be read, and the exception propagates out of Awake.
        string gameplayValuesPath = System.IO.File.ReadAllText(RoomController.minigameValuesLocalPath);
        XmlDocument doc = new XmlDocument();
        // With a null resolver, LoadXml does not fetch external DTDs or entities referenced by the
        // file.
        doc.XmlResolver = null;
        doc.LoadXml(gameplayValuesPath);

        // Only the first swapABee element is read. If the file has none, _chanceForCoin keeps its
        // serialized value.
        XmlNodeList seedlingSwapperList = doc.GetElementsByTagName("swapABee");
        if (seedlingSwapperList != null && seedlingSwapperList.Count > 0)
        {
            float value;
            // The invariant culture makes "0.3" parse the same way on every device locale. The
            // TryParse result is not checked, so text that fails to parse leaves value at 0, and 0
            // is stored.
            float.TryParse(seedlingSwapperList[0]["coinProbability"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            _chanceForCoin = value;
        }
    }

    protected override void Start()
    {
        base.Start();

        // The template is deactivated before the pool is created from it.
        _seedlingTemplate.SetActive(false);
        // With a 7 by 7 grid, the pool size is (7+1)*(7+1) = 64, which leaves 15 seedlings beyond
        // the 49 cells.
        _seedlingTemplate.CreatePool((_seedlingGrid.Width + 1) * (_seedlingGrid.Height + 1));

        // Places a seedling in every cell, column by column. Their colors are assigned afterwards
        // by ResetGrid.
        for (int i = 0; i < _seedlingGrid.Width; i++)
        {
            for (int ii = 0; ii < _seedlingGrid.Height; ii++)
            {
                CreateSeedling(i, ii);
            }
        }

        // The first hint comes after half the normal delay. With the default of 5 seconds, it
        // appears after 2.5 seconds of settled, unpaused play.
        _timeRemainingUntilHint = _timeUntilHint / 2.0f;

        // A disabled collider reports empty bounds, so they are copied before it is disabled.
        // GetGridPositionFromIndex maps cells into these bounds.
        _gridBounds = _gridArea.bounds;
        _gridArea.enabled = false;

        // Passing false skips the shrink step for this first coloring. ResetGrid then recolors
        // until FindAllMatches finds nothing.
        ResetGrid(false);
        // Must run after ResetGrid so the hint and reset logic work from the final colors.
        _futureMatch = FindAnyFutureMatches();

        // The hint and reset coroutine runs for the lifetime of the object, alongside the timer.
        StartCoroutine(CheckForResetAndHandleHinting_Coroutine());
        StartTimer();
    }

    /// <summary>
    /// Registers a seedling so that AreSeedlingsInterpolatingAny and AreSeedlingsInterpolatingScale
    /// include it. A seedling that is already registered is left as is.
    /// </summary>
    public void AddSeedling(SeedlingSwapper inSeedling)
    {
        // Check if it's in the list already.
        if (_allSeedlings.Contains(inSeedling) == false)
        {
            _allSeedlings.Add(inSeedling);
        }
    }

    /// <summary>
    /// Unregisters a seedling. A seedling that was never registered is ignored.
    /// </summary>
    public void RemoveSeedling(SeedlingSwapper inSeedling)
    {
        // Check if it's in the list.
        if (_allSeedlings.Contains(inSeedling))
        {
            _allSeedlings.Remove(inSeedling);
        }
    }

    /// <summary>
    /// Creates a new <see cref="SeedlingSwapper"/> and sets it accordingly.
    /// </summary>
    /// <param name="i"></param>
    /// <param name="j"></param>
    /// <param name="autoAdd"></param>
    private SeedlingSwapper CreateSeedling(int i, int j, bool autoAdd = true)
    {
        // i and j are the grid column and row. The seedling is taken from the template's pool and
        // named for that cell.
        SeedlingSwapper newSeedling = _seedlingTemplate.Spawn();

        newSeedling.InitializeCoins();
        newSeedling.OnRemovedFromPool();
        newSeedling.ParentTo(this);
        newSeedling.UpdateName(i, j);

        // With autoAdd false, the seedling is returned inactive and outside the grid.
        // AttemptSwap_Coroutine uses this for specials, which it activates and inserts into a cell
        // only after the cleared seedlings finish scaling.
        if (autoAdd)
        {
            newSeedling.SetActive(true);
            _seedlingGrid.Set(i, j, newSeedling);
        }

        return newSeedling;
    }

    /// <summary>
    /// True when any registered, non-null seedling reports any interpolation. AttemptSwap_Coroutine
    /// and the hint coroutine poll it every frame to wait until all motion stops.
    /// </summary>
    bool AreSeedlingsInterpolatingAny()
    {
        return _allSeedlings.Where((seedling) =>
        {
            return seedling != null ? seedling.IsInterpolatingAny() : false;
        })
        .Count() > 0;
    }

    /// <summary>
    /// Narrower check used after ClearSeedlings. It waits only for scale interpolation to finish
    /// before specials are placed and gravity runs.
    /// </summary>
    bool AreSeedlingsInterpolatingScale()
    {
        return _allSeedlings.Where((seedling) =>
        {
            return seedling != null ? seedling.IsInterpolatingScale() : false;
        })
        .Count() > 0;
    }

    /// <summary>
    /// Each frame, F10 toggles autoplay, a pause skips everything below, an expired timer ends the
    /// game, and otherwise pointer input starts or advances a drag.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        // The F10 toggle is checked before the pause return, so it also works while the game is
        // paused.
        if (Input.GetKeyDown(KeyCode.F10))
        {
            if (_autoPlayCoroutine != null)
            {
                StopCoroutine(_autoPlayCoroutine);
                _autoPlayCoroutine = null;
            }
            else
            {
                _autoPlayCoroutine = AutoPlay_Coroutine();
                StartCoroutine(_autoPlayCoroutine);
            }
        }

        if (IsPaused)
        {
            return;
        }

        // Checked on every unpaused frame. The screenshot, timer stop and completion coroutine
        // start together once the time reaches zero.
        if (GetTime() <= 0)
        {
            StartCoroutine(pManager.TakeScreenshot());
            StopTimer();
            StartCoroutine(MinigameComplete()); // Outro transition to minigame complete and results etc etc...
        }

        // We don't want to allow users to fiddle while seedlings are in motion.
        if (_isHandlingSwap == false)
        {
            // Holding the left mouse button, or three or more touches, counts as pressing. The
            // position is still read from Input.mousePosition in both cases.
            if (Input.GetMouseButton(0) || Input.touchCount >= 3)
            {
                Ray        ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0.0f));
                // The ray is sampled at the distance between the camera's local z and the grid's
                // center z. For example, a camera at z -10 and a grid at z 0 give the point 10
                // units along the ray, which is used as the pointer's world position.
                Vector3    worldPosition = ray.GetPoint(Mathf.Abs(MainCamera.transform.localPosition.z - _gridBounds.center.z));

                // If we don't have a dragged seedling, try and find one
                // from raycasting against the grid.
                if (_draggedSeedling == null)
                {
                    RaycastHit hit = new RaycastHit();
                    // A default RaycastHit has no collider, so on a miss hit.collider stays null
                    // and nothing is selected.
                    Physics.Raycast(ray, out hit);

                    if (hit.collider)
                    {
                        SeedlingSwapper seedling = hit.collider.GetComponent<SeedlingSwapper>();

                        if (seedling)
                        {
                            _draggedSeedling = seedling;
                            _draggedSeedling.MakeSelected();

                            // The drag is measured from where the pointer was when the seedling
                            // was picked, not from the seedling's center.
                            _dragStartPosition = worldPosition;

                            // SFX
                            PlayTapSFX(1);
                            _draggedSeedling.PlayPopVFX();
                        }
                    }

                }
                else
                {
                    // If we're dragging a seedling already, then try and swap our seedling
                    // in the direction of the drag (right or up in 2D space).
                    Vector3 dragDifference = worldPosition - _dragStartPosition;
                    // This is the squared length, so 0.2 means roughly 0.45 world units of drag
                    // before a swap is attempted.
                    float threshold = dragDifference.sqrMagnitude;

                    if (threshold > 0.2f)
                    {
                        SeedlingSwapper seedlingOther = null;
                        Index idx = _seedlingGrid.GetIndex(_draggedSeedling);

                        // We want to determine which axis is greater, the x or the y axis.
                        if (Mathf.Abs(dragDifference.x) > Mathf.Abs(dragDifference.y))
                        {
                            idx.x += (int)Mathf.Sign(dragDifference.x);
                        }
                        else
                        {
                            idx.y += (int)Mathf.Sign(dragDifference.y);
                        }

                        // When no seedling comes back, the drag stays active, so a later frame can
                        // try again as the pointer keeps moving.
                        seedlingOther = _seedlingGrid.Get(idx, true);

                        // Swap if we find an appropriate seedling and it's not null.
                        if (seedlingOther != null)
                        {
                            // StartCoroutine runs the coroutine up to its first yield, so
                            // _isHandlingSwap is already true when the drag is cleared below.
                            StartCoroutine(AttemptSwap_Coroutine(_draggedSeedling, seedlingOther));

                            _draggedSeedling.MakeUnselected();
                            _draggedSeedling = null;
                        }
                    }
                }
            }
            else if (_draggedSeedling)
            {
                _draggedSeedling.MakeUnselected();
                _draggedSeedling = null;
            }
        }
    }

    /// <summary>
    /// Coroutine that automatically plays by swapping the seedlings
    /// of the next available future match.
    /// </summary>
    /// <returns></returns>
    IEnumerator AutoPlay_Coroutine()
    {
        // Runs until Update stops it with F10. Each pass either waits out a swap in progress or
        // tries the next available move.
        while (true)
        {
            if (_isHandlingSwap)
            {
                yield return null;
                continue;
            }

            // Obtain our matches and swap the seedling
            // first in the match.
            SwapMatch match = FindAnyFutureMatches();

            // A found move comes from CheckSpeculativeSwap, whose seedlings set holds just the two
            // seedlings to swap.
            if (match.orientation != SwapMatchOrientation.None)
            {
                // The one-second wait spaces automatic moves out so each one can be seen.
                yield return new WaitForSeconds(1.0f);

                SeedlingSwapper[] matchArray = match.seedlings.ToArray();
                // Only a two-seedling set is swapped. ElementAt takes them in set order, and order
                // does not matter for a swap.
                if (matchArray.Length == 2)
                {
                    SeedlingSwapper a = match.seedlings.ElementAt(0);
                    SeedlingSwapper b = match.seedlings.ElementAt(1);
                    StartCoroutine(AttemptSwap_Coroutine(a, b));
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Coroutine to attempt a swap from two <see cref="SeedlingSwapper"/>s between one another.
    /// </summary>
    /// <param name="inSeedlingA"></param>
    /// <param name="inSeedlingB"></param>
    IEnumerator AttemptSwap_Coroutine(SeedlingSwapper inSeedlingA, SeedlingSwapper inSeedlingB)
    {
        // Set before anything else, so no further swap is issued from input or autoplay while this
        // one resolves.
        _isHandlingSwap = true;

        // Do speculative match checks and manipulate the grid.
        Vector2 aDestination = GetGridPositionFromIndex(_seedlingGrid.GetIndex(inSeedlingA));
        Vector2 bDestination = GetGridPositionFromIndex(_seedlingGrid.GetIndex(inSeedlingB));

        inSeedlingA.InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, bDestination, _swapAttemptSpeed);
        inSeedlingB.InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, aDestination, _swapAttemptSpeed);
        _seedlingGrid.Swap(inSeedlingA, inSeedlingB, false);

        // Wait until we interpolation is completed.
        while (AreSeedlingsInterpolatingAny())
        {
            yield return null;
        }

        // Check for match matching and inverting the swap if neither are matches.
        SwapMatch matchA = GetMatch(inSeedlingA);
        SwapMatch matchB = GetMatch(inSeedlingB);

        // If neither moved seedling completes a match, both are moved back and the grid swap is
        // undone. No score, time or hint reset is applied.
        if (matchA.orientation == SwapMatchOrientation.None && matchB.orientation == SwapMatchOrientation.None)
        {
            inSeedlingA.InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, aDestination, _swapAttemptSpeed);
            inSeedlingB.InterpolateToPositionWithSpeed(InterpolationTarget.Seedling, bDestination, _swapAttemptSpeed);
            _seedlingGrid.Swap(inSeedlingA, inSeedlingB, false);

            while (AreSeedlingsInterpolatingAny())
            {
                yield return null;
            }
        }
        else
        {
            // Clear seedlings and apply gravity to the grid.
            // First determine whether to create a special seedling on each match.
            Index idxA = _seedlingGrid.GetIndex(inSeedlingA);
            Index idxB = _seedlingGrid.GetIndex(inSeedlingB);

            SeedlingSwapper specialA = null;
            SeedlingSwapper specialB = null;

            // Specials are created outside the grid and parked far away at (10000, 10000, -10000)
            // until the cleared seedlings have finished their scale animation.
            if (matchA.orientation != SwapMatchOrientation.None && DoesMatchCreateSpecial(matchA))
            {
                specialA = CreateSeedling(idxA.x, idxA.y, false);
                specialA.SetActive(true);
                specialA.MakeSpecial(_matchOrientationToSpecial[matchA.orientation]);
                // Every member of a match shares the same color, because Matches compares each one
                // to the instigator. Any member's color therefore serves.
                specialA.SetColor(matchA.seedlings.RandomElement().Color);
                specialA.transform.position = GetGridPositionFromIndex(idxA);
                specialA.transform.position = new Vector3(10000, 10000, -10000);
            }

            if (matchB.orientation != SwapMatchOrientation.None && DoesMatchCreateSpecial(matchB))
            {
                specialB = CreateSeedling(idxB.x, idxB.y, false);
                specialB.SetActive(true);
                specialB.MakeSpecial(_matchOrientationToSpecial[matchB.orientation]);
                specialB.SetColor(matchB.seedlings.RandomElement().Color);
                specialB.transform.position = new Vector3(10000, 10000, -10000);
            }

            // Each match is cleared in its own call, so ClearSeedlings awards score, coins and
            // time once per match.
            if (matchA.orientation != SwapMatchOrientation.None)
            {
                ClearSeedlings(matchA);
            }

            if (matchB.orientation != SwapMatchOrientation.None)
            {
                ClearSeedlings(matchB);
            }

            // Specials pop in only after the cleared seedlings have finished scaling.
            while (AreSeedlingsInterpolatingScale())
            {
                yield return null;
            }

            // Unity's bool conversion is false for a null reference, so this runs only when a
            // special was created.
            if (specialA)
            {
                _seedlingGrid.Set(idxA.x, idxA.y, specialA);
                specialA.transform.position = GetGridPositionFromIndex(idxA);
                specialA.DoPopIn();
                ShowNotification("BOMB", GetGridPositionFromIndex(idxA));
            }

            if (specialB)
            {
                _seedlingGrid.Set(idxB.x, idxB.y, specialB);
                specialB.transform.position = GetGridPositionFromIndex(idxB);
                specialB.DoPopIn();
                ShowNotification("BOMB", GetGridPositionFromIndex(idxB));
            }

            // Order matters. ApplyGravity moves grid entries down,
            // EnsureSeedlingInterpolateToPositions starts drops for seedlings whose transforms no
            // longer sit on their cells, and FillEmptySlots creates seedlings that fall into the
            // cells left empty.
            ApplyGravity();
            EnsureSeedlingInterpolateToPositions();
            FillEmptySlots();

            // Continue to match find the resultant grid.
            Dictionary<SeedlingSwapper, IndexPositionTuple> specialsToCreate = new Dictionary<SeedlingSwapper, IndexPositionTuple>();

            // Starts at 1 and is pre-incremented for each cascade match, across all passes of this
            // swap. The first cascade match shows "2 In A Row!", the next "3 In A Row!", and so
            // on.
            int count = 1;
            // Each pass waits for all motion to settle, then clears every match on the settled
            // board. The loop ends only when a pass finds no match, and then a fresh future match
            // is computed.
            while (true)
            {
                specialsToCreate.Clear();

                while (AreSeedlingsInterpolatingAny())
                {
                    yield return null;
                }

                // Scans the whole settled board, including seedlings that just fell or were
                // refilled.
                List<SwapMatch> matches = FindAllMatches(true);

                if (matches.Count > 0)
                {
                    // Find the instigator for the match and create a special seedling.
                    // Do not destroy the old one yet, we'll do that once we clear out the
                    // seedlings.
                    foreach (SwapMatch match in matches)
                    {
                        SeedlingSwapper special = null;

                        // Here the special goes to the instigator's cell, the seedling whose
                        // pattern scan produced the match, rather than to a swapped seedling.
                        if ((match.orientation != SwapMatchOrientation.None) && DoesMatchCreateSpecial(match))
                        {
                            SeedlingSwapper instigator = match.instigator;
                            Index instigatorIndex = _seedlingGrid.GetIndex(instigator);
                            Vector2 instigatorPosition = GetGridPositionFromIndex(instigatorIndex);

                            special = CreateSeedling(instigatorIndex.x, instigatorIndex.y, false);
                            special.SetActive(true);
                            special.MakeSpecial(_matchOrientationToSpecial[match.orientation]);
                            special.SetColor(instigator.Color);
                            special.transform.position = new Vector3(10000, 10000, -10000);
                            specialsToCreate.Add(special, new IndexPositionTuple { index = instigatorIndex, position = instigatorPosition });
                        }

                        // ClearSeedlings empties the instigator's cell in the grid, but the
                        // seedling object remains, so its transform position is still readable on
                        // the next line.
                        ClearSeedlings(match);
                        ShowNotification((++count) + " In A Row!", match.instigator.transform.position);

                        // The camera shakes and the device vibrates only for a non-empty match.
                        // Vibration also requires isVibrationOn.
                        if (match.seedlings.Count > 0)
                        {
                            // Shake the camera after a match
                            SwapperShakeCamera();

                            if (isVibrationOn)
                                Handheld.Vibrate();
                        }
                    }

                    while (AreSeedlingsInterpolatingScale())
                    {
                        yield return null;
                    }

                    // Each special goes into the cell its instigator vacated, which is empty until
                    // gravity and refilling run below.
                    foreach (SeedlingSwapper special in specialsToCreate.Keys)
                    {
                        IndexPositionTuple value = specialsToCreate[special];
                        Index valueIndex = value.index;
                        _seedlingGrid.Set(valueIndex.x, valueIndex.y, special);
                        special.transform.position = value.position;
                        special.DoPopIn();
                        ShowNotification("BOMB", GetGridPositionFromIndex(valueIndex));
                    }

                    // Same order as after the swap: move grid entries down, animate them to their
                    // cells, then refill.
                    ApplyGravity();
                    EnsureSeedlingInterpolateToPositions();
                    FillEmptySlots();
                }
                else
                {
                    // Speculative match checks.
                    _futureMatch = FindAnyFutureMatches();
                    break;
                }
            }
        }

        _isHandlingSwap = false;
    }

    /// <summary>
    /// A horizontal or vertical line of four or more, and any T or L, creates a special. A
    /// three-seedling line or None does not. For example, a horizontal match of 4 returns true and
    /// becomes a Bomb.
    /// </summary>
    bool DoesMatchCreateSpecial(SwapMatch inMatch)
    {
        if (inMatch.orientation == SwapMatchOrientation.Horizontal || inMatch.orientation == SwapMatchOrientation.Vertical)
        {
            return inMatch.seedlings.Count() > 3;
        }
        else if (inMatch.orientation == SwapMatchOrientation.L || inMatch.orientation == SwapMatchOrientation.T)
        {
            return true;
        }

        return false;
    }

    void FillEmptySlots()
    {
        // A new bag is built on each call, holding every color with weight 1. Each refill color is
        // drawn from it.
        ShuffleBag<SeedlingColor> colorBag = new ShuffleBag<SeedlingColor>();
        foreach (SeedlingColor color in RenraLiaUtilities.Colors)
        {
            colorBag.Add(color, 1);
        }

        // MaxX and MaxY are exclusive bounds, matching the loops in FindAnyFutureMatches.
        for (int x = _seedlingGrid.MinX; x < _seedlingGrid.MaxX; x++)
        {
            for (int y = _seedlingGrid.MinY; y < _seedlingGrid.MaxY; y++)
            {
                SeedlingSwapper seedling = _seedlingGrid.Get(x, y, false);

                if (!seedling)
                {
                    // Create a new seedling above the grid and drop it into the empty slot.
                    Index idx = new Index(x, y);
                    Vector2 dropTargetPosition = GetGridPositionFromIndex(idx);
                    // The start cell is one grid height plus one row above the target. In a 7-row
                    // grid, row 2 starts at row 10, which GetGridPositionFromIndex places above
                    // the bounds because its lerp is unclamped.
                    Index initialPositionIdx = new Index(idx.x, idx.y + _seedlingGrid.Height + 1);
                    Vector2 initialPosition = GetGridPositionFromIndex(initialPositionIdx);

                    // The seedling goes into the grid at once, so later scans see it even while
                    // its sprite is still falling.
                    seedling = CreateSeedling(x, y, true);
                    seedling.transform.position = initialPosition;
                    seedling.SetColor(colorBag.Next());
                    // The color is set with no check for new lines, and the cascade loop in
                    // AttemptSwap_Coroutine clears any that form.
                    seedling.DropToPosition(dropTargetPosition);
                }
            }
        }
    }

    /// <summary>
    /// Collects every seedling with an empty cell directly beneath it, then handles them from the
    /// lowest row upwards. Each one, together with the seedlings above it, is shifted down by the
    /// size of the gap.
    /// </summary>
    void ApplyGravity()
    {
        /// Determine the number of spaces to shift by
        /// for each of the seedlings.

        HashSet<SeedlingSwapper> gravitateList = new HashSet<SeedlingSwapper>();

        foreach (SeedlingSwapper seedling in _seedlingGrid)
        {
            Index idx = _seedlingGrid.GetIndex(seedling);
            // Row indices grow upwards, because GetGridPositionFromIndex maps j from the bounds'
            // minimum y to their maximum y. Decreasing y therefore looks at the cell below.
            --idx.y;
            var exists = _seedlingGrid.IsValidIndex(idx);
            var empty = _seedlingGrid.GetDown(seedling) == null;
            // Only the lowest seedling sitting on each gap qualifies. For example, in a column
            // where row 0 is empty and rows 1 and 2 are filled, only row 1 is added.
            if (exists && empty && gravitateList.Contains(seedling) == false)
            {
                gravitateList.Add(seedling);
            }
        }
        
        // Sorted by ascending row so lower gaps are closed first. Shifting a lower seedling can
        // move higher candidates, which is why each candidate's index is read again inside the
        // loop.
        var orderedGravitateList = gravitateList.OrderBy( seedling => _seedlingGrid.GetIndex( seedling ).y );

        foreach(var seedling in orderedGravitateList)
        {
            Index seedlingIdx = _seedlingGrid.GetIndex(seedling);
            Index idxSearch = seedlingIdx;

            bool shouldSearch = true;
            // Walks down until it leaves the grid or meets a seedling.
            while (shouldSearch)
            {
                idxSearch.y -= 1;
                if (_seedlingGrid.IsValidIndex(idxSearch) == false)
                {
                    shouldSearch = false;
                }
                else
                {
                    SeedlingSwapper seedlingSearch = _seedlingGrid.Get(idxSearch, false);
                    if (seedlingSearch)
                    {
                        shouldSearch = false;
                    }
                }
            }

            // The walk overshoots by one, so it steps back to the lowest empty cell.
            idxSearch.y += 1; // Plus one, since we want the last known empty index space.
            // The distance is negative, meaning downwards. For example, a seedling in row 4 with
            // rows 1 to 3 empty and row 0 filled stops the search at 0, steps back to 1, and
            // shifts by 1 - 4 = -3.
            int distanceToShiftBy = idxSearch.y - seedlingIdx.y;

            // Get seedlings above and shift them to their new position.
            List<SeedlingSwapper> seedlingsToShift = _seedlingGrid.GetAllInDirection(seedling, GridDirection.Up, true);
            foreach (SeedlingSwapper shiftingSeedling in seedlingsToShift)
            {
                if (shiftingSeedling != null)
                {
                    var newIndex = _seedlingGrid.Shift(shiftingSeedling, 0, distanceToShiftBy);
                    shiftingSeedling.UpdateName(newIndex.x, newIndex.y);
                }
            }
        }
    }

    /// <summary>
    /// Gives a drop animation to any seedling whose transform is farther than Epsilon from its
    /// cell. The Vector2 cell position becomes a Vector3 with z 0 for the comparison.
    /// </summary>
    void EnsureSeedlingInterpolateToPositions()
    {
        foreach (SeedlingSwapper seedling in _seedlingGrid)
        {
            if (seedling != null)
            {
                Vector2 gridPosition = GetGridPositionFromIndex(_seedlingGrid.GetIndex(seedling));
                if (Vector3.Distance(gridPosition, seedling.transform.position) > Mathf.Epsilon)
                {
                    seedling.DropToPosition(gridPosition);
                }
            }
        }
    }

    /// <summary>
    /// Recursively collects the seedlings to clear. A Bomb adds all eight neighbours, a
    /// HorizontalLine adds its whole row, and a Cross adds its row and column. Specials reached
    /// this way expand in turn, and the shared set both gathers the results and stops revisits, so
    /// chains end.
    /// </summary>
    void ClearSeedlingAndRespectSpecialBehaviour(SeedlingSwapper inSeedling, HashSet<SeedlingSwapper> inSeedlingsToClear)
    {
        // A null seedling, or one already collected, returns at once. This is what ends the
        // recursion.
        if ((inSeedling != null) && (inSeedlingsToClear.Contains(inSeedling) == false))
        {
            inSeedlingsToClear.Add(inSeedling);

            if (inSeedling.SpecialSeedlingState != SpecialSeedling.None)
            {
                switch (inSeedling.SpecialSeedlingState)
                {
                    case SpecialSeedling.Bomb:
                        List<SeedlingSwapper> adjacentList = _seedlingGrid.GetCardinalAndDiagonalAdjacent(inSeedling);
                        foreach (SeedlingSwapper adjacent in adjacentList)
                        {
                            ClearSeedlingAndRespectSpecialBehaviour(adjacent, inSeedlingsToClear);
                        }
                        break;

                    case SpecialSeedling.HorizontalLine:
                        List<SeedlingSwapper> horizontalList = _seedlingGrid.GetAllInDirection(inSeedling, GridDirection.Left, false);
                        horizontalList.AddRange(_seedlingGrid.GetAllInDirection(inSeedling, GridDirection.Right, false));

                        foreach (SeedlingSwapper horizontal in horizontalList)
                        {
                            ClearSeedlingAndRespectSpecialBehaviour(horizontal, inSeedlingsToClear);
                        }
                        break;

                    case SpecialSeedling.Cross:
                        List<SeedlingSwapper> crossList = _seedlingGrid.GetAllInDirection(inSeedling, GridDirection.Left, false);
                        crossList.AddRange(_seedlingGrid.GetAllInDirection(inSeedling, GridDirection.Right, false));
                        crossList.AddRange(_seedlingGrid.GetAllInDirection(inSeedling, GridDirection.Up, false));
                        crossList.AddRange(_seedlingGrid.GetAllInDirection(inSeedling, GridDirection.Down, false));

                        foreach (SeedlingSwapper cross in crossList)
                        {
                            ClearSeedlingAndRespectSpecialBehaviour(cross, inSeedlingsToClear);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Clears the <see cref="Seedling"/> in the grid and pops it off the screen.
    /// </summary>
    public void ClearSeedlings(SwapMatch inMatch)
    {
        // Running coin total, used only to decide whether to play the coin sound.
        int extraCoin = 0;
        HashSet<SeedlingSwapper> seedlingsToClear = new HashSet<SeedlingSwapper>();
        foreach (SeedlingSwapper seedling in inMatch.seedlings)
        {
            ClearSeedlingAndRespectSpecialBehaviour(seedling, seedlingsToClear);
        }

        
        seedlingsToClear.RemoveWhere((seedling) =>
        {
            return seedling == null;
        });

        // Decided once for the whole match. It controls whether matched seedlings absorb into the
        // instigator or pop.
        bool createSpecialSeedlings = DoesMatchCreateSpecial(inMatch);

        foreach (SeedlingSwapper seedling in seedlingsToClear)
        {
            // Add and show the achieved coin and score for this clear
            IncrementCoins(seedling.GetCoinCount(), seedling.transform.position);
            extraCoin += seedling.GetCoinCount();

            IncrementScore(1);

            // A collected seedling that is not in the grid is only logged, but it has already been
            // scored above.
            bool containsSeedling = _seedlingGrid.Contains(seedling);
            if (containsSeedling)
            {
                Index idx = _seedlingGrid.GetIndex(seedling);
                _seedlingGrid.Set(idx, null);

                // When the match creates a special, its members other than the instigator absorb
                // into the instigator. The instigator itself and any blast victims pop instead.
                if (createSpecialSeedlings && inMatch.seedlings.Contains(seedling) && inMatch.instigator != seedling)
                {
                    seedling.AbsorbInto(inMatch.instigator);
                }
                else
                {
                    seedling.Pop(-1f, true);
                }
            }
            else
            {
                Debug.LogWarning("Trying to clear out a seedling not owned by the grid?", seedling);
            }
        }

        // SFX
        if (extraCoin > 0)
        {
            PlayCoinSFX();
        }
        extraCoin = 0;

        // Add time to the timer depends on the amount of seedling matched
        // Destroying these X seedling yeilds Y seconds
        // X = 3, Y = 5 secs. X = 5, Y = 8 secs. X = 7, Y = 11 secs
        int seedlingCount = seedlingsToClear.Count();

        float timeToAdd = seedlingCount >= 7 ? 11f :
            seedlingCount >= 5 ? 8f : 5f;
        AddTimer(timeToAdd);

        // Any clear restarts the hint countdown at the full delay.
        _timeRemainingUntilHint = _timeUntilHint;
    }

    /// <summary>
    /// Does nothing unless _shakeTheCamera is set. The factor scales intensity, duration and
    /// sharpness together.
    /// </summary>
    public void SwapperShakeCamera(float inFactor = 1)
    {
        if (_shakeTheCamera)
        {
            ShakeCamera
            (
                _cameraShakeParameters.intensity * inFactor, 
                _cameraShakeParameters.duration * inFactor, 
                _cameraShakeParameters.sharpness * inFactor
            );
        }
    }

    /// <summary>
    /// Inspector context-menu entry that resets the grid with the default shrink step.
    /// </summary>
    [ContextMenu("ResetGrid")]
    void ResetGridContextMenu()
    {
        ResetGrid();
    }

    /// <summary>
    /// Respawns every cell with a random color and then recolors one random member of each found
    /// match until FindAllMatches returns none. The loop has no cap, and the number of passes is
    /// logged.
    /// </summary>
    void ResetGrid(bool inDoShrinkFirst = true)
    {
        Debug.Log("Reset grid.");

        foreach (SeedlingSwapper seedling in _seedlingGrid)
        {
            Index idx = _seedlingGrid.GetIndex(seedling);
            // Seedlings start four rows above the grid height. For example, row 0 of a 7-row grid
            // starts at row 11.
            Index idxInitial = new Index(idx.x, idx.y + 4 + _seedlingGrid.Height);
            seedling.DespawnAndRespawn(GetGridPositionFromIndex(idxInitial), GetGridPositionFromIndex(idx), RenraLiaUtilities.Colors.RandomElement(), inDoShrinkFirst);
        }

        // Randomize until there are no initial matches on the grid.
        List<SwapMatch> initialMatches = FindAllMatches(false);
        int attemptAttempts = 0;

        while (initialMatches.Count > 0)
        {
            foreach (SwapMatch match in initialMatches)
            {
                // Recoloring one member breaks that line but can create another, which the next
                // FindAllMatches call catches.
                SeedlingSwapper seedling = match.seedlings.RandomElement();
                seedling.SetColor(RenraLiaUtilities.Colors.RandomElement());
            }

            initialMatches = FindAllMatches(false);
            ++attemptAttempts;
        }

        Debug.Log("Took " + attemptAttempts + " attempts to ensure start grid did not have any matches.");
    }

    Vector2 GetGridPositionFromIndex(Index idx)
    {
        return GetGridPositionFromIndex(idx.x, idx.y);
    }

    /// <summary>
    /// Linear mapping from column and row to world position: column 0 goes to the minimum x of the
    /// bounds and column Width-1 to the maximum. With a width of 7 and x from -3 to 3, column 2
    /// maps to -3 + 6*2/6 = -1. A width or height of 1 would divide by zero.
    /// </summary>
    Vector2 GetGridPositionFromIndex(int i, int j)
    {
        Vector2 gridPosition = new Vector2
        (
           UtilitiesMath.LerpUnclamped(_gridBounds.min.x, _gridBounds.max.x, (float)i / (float)(_seedlingGrid.Width    - 1)),
           UtilitiesMath.LerpUnclamped(_gridBounds.min.y, _gridBounds.max.y, (float)j / (float)(_seedlingGrid.Height   - 1))
        );
        return gridPosition;
    }

    /// <summary>
    /// Polls every frame but acts only when nothing is moving and the game is not paused. The hint
    /// countdown therefore advances only on those frames.
    /// </summary>
    IEnumerator CheckForResetAndHandleHinting_Coroutine()
    {
        while (true)
        {
            if (AreSeedlingsInterpolatingAny() == false)
            {
                if (IsPaused == false)
                {
                    // No move is available, so the grid is reset and a new move is searched for.
                    // The respawn starts movement, so the following frames wait.
                    if (_futureMatch.orientation == SwapMatchOrientation.None)
                    {
                        ResetGrid();
                        _futureMatch = FindAnyFutureMatches();
                    }
                    else
                    {
                        _timeRemainingUntilHint -= Time.deltaTime;

                        if (_timeRemainingUntilHint < 0.0f)
                        {
                            foreach (SeedlingSwapper seedling in _futureMatch.seedlings)
                            {
                                seedling.DoPulse();
                            }

                            // After the first hint, pulses repeat every second until a clear
                            // restores the full delay.
                            _timeRemainingUntilHint = 1.0f;
                        }
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Pairs a pending special with its target cell and world position until it can be placed.
    /// </summary>
    struct IndexPositionTuple
    {
        public Index index;
        public Vector3 position;
    }

    /// <summary>
    /// Finds a match instantly, without interpolating or any other update ticks.
    /// This is used for match hinting and for resetting the board if required.
    /// </summary>
    /// <returns></returns>
    SwapMatch FindAnyFutureMatches()
    {
        // Scans rows from MinY upwards and, in each row, every column, trying a swap of each
        // seedling with its up, down, left and right neighbours. The first swap that makes a line
        // is returned; otherwise the last failed check, whose orientation is None, is returned.
        Grid<SeedlingSwapper> grid = _seedlingGrid;
        // One scratch set is shared by every check. CheckForHorizontalAndVerticalMatches clears it
        // before each use.
        HashSet<SeedlingSwapper> hash = new HashSet<SeedlingSwapper>();
        SwapMatch match = new SwapMatch();

        for (int j = grid.MinY; j < grid.MaxY; j++)
        {
            // Every column from MinX is visited, with all four neighbours of each visited
            // seedling tested.
            int xStart = (j & 1) == 0 ? grid.MinX : grid.MinX; // both are the same currently.
            for (int i = xStart; i < grid.MaxX; i++)
            {
                SeedlingSwapper seedling = _seedlingGrid.Get(i, j, false);

                match = CheckSpeculativeSwap(seedling, _seedlingGrid.GetUp(seedling), hash);
                if (match.orientation != SwapMatchOrientation.None)
                {
                    return match;
                }

                match = CheckSpeculativeSwap(seedling, _seedlingGrid.GetDown(seedling), hash);
                if (match.orientation != SwapMatchOrientation.None)
                {
                    return match;
                }

                match = CheckSpeculativeSwap(seedling, _seedlingGrid.GetLeft(seedling), hash);
                if (match.orientation != SwapMatchOrientation.None)
                {
                    return match;
                }

                match = CheckSpeculativeSwap(seedling, _seedlingGrid.GetRight(seedling), hash);
                if (match.orientation != SwapMatchOrientation.None)
                {
                    return match;
                }
            }
        }

        return match;
    }

    /// <summary>
    /// Swaps in the direction specified, and performs a match check.
    /// If a match is found, we return.
    /// </summary>
    /// <param name="seedling"></param>
    /// <param name="swapper"></param>
    /// <returns></returns>
    SwapMatch CheckSpeculativeSwap(SeedlingSwapper seedling, SeedlingSwapper swapper, HashSet<SeedlingSwapper> hash)
    {
        // The swap happens only in the grid, not on screen. Only the neighbour moved into this
        // seedling's cell is tested; the opposite direction is tested when the scan reaches that
        // neighbour.
        _seedlingGrid.Swap(seedling, swapper, false);

        SwapMatch match = CheckForHorizontalAndVerticalMatches(swapper, hash);

        _seedlingGrid.Swap(swapper, seedling, false);

        // Return a more appropriately sensible match.
        if (match.orientation != SwapMatchOrientation.None)
        {
            // The line's members are replaced with just the two seedlings to swap, so hints pulse
            // that pair and autoplay swaps it.
            match.seedlings.Clear();
            match.seedlings.Add(seedling);
            match.seedlings.Add(swapper);
        }

        return match;
    }

    /// <summary>
    /// Quick check for colour matches with simple horizontal and vertical checks.
    /// Good enough for speculative match checks that don't care for T/L matches.
    /// </summary>
    /// <returns></returns>
    SwapMatch CheckForHorizontalAndVerticalMatches(SeedlingSwapper inSeedling, HashSet<SeedlingSwapper> inHash)
    {
        // Grows a run left and right from the seedling while colors match, and reports Horizontal
        // if it reaches three. Otherwise it does the same vertically. T and L shapes are not
        // detected here.
        bool        match = false;
        Grid<SeedlingSwapper> grid = _seedlingGrid;

        inHash.Clear();
        inHash.Add(inSeedling);

        match = true;
        int iterations = 1;
        // Each loop stops at the first mismatch or missing neighbour. For example, in the row R R
        // [R] R G, the left pass adds 2, the right pass adds 1 and stops at G, giving 4 seedlings
        // and a Horizontal match.
        while (match)
        {
            match &= Matches(inSeedling, grid.GetLeft(inSeedling, iterations++), inHash);
        }

        match = true;
        iterations = 1;
        while (match)
        {
            match &= Matches(inSeedling, grid.GetRight(inSeedling, iterations++), inHash);
        }

        // More than 2 means at least three in a line, counting the seedling itself. The returned
        // match copies the set because the set is reused.
        if (inHash.Count > 2)
        {
            return new SwapMatch { orientation = SwapMatchOrientation.Horizontal, seedlings = new HashSet<SeedlingSwapper>(inHash) };
        }

        inHash.Clear();
        inHash.Add(inSeedling);

        match = true;
        iterations = 1;
        while (match)
        {
            match &= Matches(inSeedling, grid.GetUp(inSeedling, iterations++), inHash);
        }

        match = true;
        iterations = 1;
        while (match)
        {
            match &= Matches(inSeedling, grid.GetDown(inSeedling, iterations++), inHash);
        }

        if (inHash.Count > 2)
        {
            return new SwapMatch { orientation = SwapMatchOrientation.Vertical, seedlings = new HashSet<SeedlingSwapper>(inHash) };
        }

        return new SwapMatch();
    }

    /// <summary>
    /// Finds all matches of any kind in the grid at once.
    /// </summary>
    /// <returns></returns>
    List<SwapMatch> FindAllMatches(bool inErrorCheckMatching)
    {
        // Seedlings already in a found match are skipped as starting points, so a line is not
        // reported again from each of its members. Overlapping shapes can still come from
        // different seedlings.
        HashSet<SeedlingSwapper> seedlingsUsed = new HashSet<SeedlingSwapper>();
        List<SwapMatch> finalMatchList = new List<SwapMatch>();

        foreach (SeedlingSwapper seedling in _seedlingGrid)
        {
            if (seedlingsUsed.Contains(seedling) == true)
            {
                continue;
            }

            // We could do better on this with some kind of hinting,
            // but as it is we'll just leave it as is for now since we
            // won't be getting 100+ seedlings etc.
            List<SwapMatch> matches = GetMatches(seedling, inErrorCheckMatching);
            // Everything GetMatches finds for this seedling is added. That can mean several
            // overlapping shapes, such as a T and a vertical line.
            finalMatchList.AddRange(matches);

            foreach (SwapMatch match in matches)
            {
                foreach (SeedlingSwapper matchedSeedling in match.seedlings)
                {
                    if (!seedlingsUsed.Contains(matchedSeedling))
                    {
                        seedlingsUsed.Add(matchedSeedling);
                    }
                }
            }
        }

        return finalMatchList;
    }

    SwapMatch GetMatch(SeedlingSwapper inSeedling)
    {
        List<SwapMatch> matches = GetMatches(inSeedling);
        return (matches.Count > 0) ? matches[0] : new SwapMatch();
    }

    /// <summary>
    /// Tests fixed shapes around the seedling in this order: four T orientations, four L
    /// orientations, then full horizontal and vertical runs. Each shape that fits is appended with
    /// this seedling as instigator, and GetMatch takes the first one.
    /// </summary>
    public List<SwapMatch> GetMatches(SeedlingSwapper inSeedling, bool inErrorCheckMatching = true)
    {
        bool        match = false;
        List<SwapMatch> matches = new List<SwapMatch>();
        
        Grid<SeedlingSwapper> grid = _seedlingGrid;
        HashSet<SeedlingSwapper> hash = new HashSet<SeedlingSwapper>();

        // Get T matches
        // #  * #
        // #  # #
        // #  1 2
        // #  # #
        // #  * #
        hash.Clear();
        hash.Add(inSeedling);
        // && short-circuits, so checking stops at the first failed arm. The partial set is cleared
        // before the next shape.
        match = Matches(inSeedling, grid.GetUp(inSeedling),    hash) &&
                Matches(inSeedling, grid.GetDown(inSeedling),  hash) &&
                Matches(inSeedling, grid.GetLeft(inSeedling),  hash) &&
                Matches(inSeedling, grid.GetLeft(inSeedling, 2), hash);

        if (match == true)
        {
            // Get the outer two for the line of the T
            Matches(inSeedling, grid.GetUp(inSeedling, 2), hash);
            Matches(inSeedling, grid.GetDown(inSeedling, 2), hash);

            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.T, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        // Get T matches
        // #  * #
        // #  # #
        // 1  # #
        // 0  2 #
        // #  # #
        // #  * #
        hash.Clear();
        hash.Add(inSeedling);
        match = Matches(inSeedling, grid.GetUp(inSeedling),    hash) &&
            Matches(inSeedling, grid.GetDown(inSeedling),  hash) &&
            Matches(inSeedling, grid.GetRight(inSeedling),  hash) &&
            Matches(inSeedling, grid.GetRight(inSeedling, 2), hash);

        if (match == true)
        {
            // Get the outer two for the line of the T
            Matches(inSeedling, grid.GetUp(inSeedling, 2), hash);
            Matches(inSeedling, grid.GetDown(inSeedling, 2), hash);

            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.T, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        // Get T matches
        // #  *  #
        // #  #  1
        // #  0  2
        // #  #  *
        hash.Clear();
        hash.Add(inSeedling);
        match = Matches(inSeedling, grid.GetLeft(inSeedling),    hash) &&
                Matches(inSeedling, grid.GetRight(inSeedling),  hash) &&
                Matches(inSeedling, grid.GetDown(inSeedling),  hash) &&
                Matches(inSeedling, grid.GetDown(inSeedling, 2), hash);

        if (match == true)
        {
            // Get the outer two for the line of the T
            Matches(inSeedling, grid.GetLeft(inSeedling, 2), hash);
            Matches(inSeedling, grid.GetRight(inSeedling, 2), hash);

            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.T, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        // Get T matches
        // #  *  #
        // 1  0  #
        // #  #  2
        // #  *  #
        hash.Clear();
        hash.Add(inSeedling);
        match = Matches(inSeedling, grid.GetLeft(inSeedling),    hash) &&
            Matches(inSeedling, grid.GetRight(inSeedling),  hash) &&
            Matches(inSeedling, grid.GetUp(inSeedling),  hash) &&
            Matches(inSeedling, grid.GetUp(inSeedling, 2), hash);

        if (match == true)
        {
            // Get the outer two for the line of the T
            Matches(inSeedling, grid.GetLeft(inSeedling, 2), hash);
            Matches(inSeedling, grid.GetRight(inSeedling, 2), hash);

            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.T, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        // Get L match"
        // #  #  #
        // #  1  2
        // #  0  #
        // #  *  #
        hash.Clear();
        hash.Add(inSeedling);
        // An L needs the seedling plus two in each arm, five seedlings in total.
        match = Matches(inSeedling, grid.GetLeft(inSeedling),    hash) &&
            Matches(inSeedling, grid.GetLeft(inSeedling, 2),  hash) &&
            Matches(inSeedling, grid.GetDown(inSeedling),  hash) &&
            Matches(inSeedling, grid.GetDown(inSeedling, 2), hash);

        if (match == true)
        {
            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.L, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        // Get L match"
        // #  #  #
        // 2  1  #
        // #  0  #
        // #  *  #
        hash.Clear();
        hash.Add(inSeedling);
        match = Matches(inSeedling, grid.GetRight(inSeedling),    hash) &&
            Matches(inSeedling, grid.GetRight(inSeedling, 2),  hash) &&
            Matches(inSeedling, grid.GetDown(inSeedling),  hash) &&
            Matches(inSeedling, grid.GetDown(inSeedling, 2), hash);

        if (match == true)
        {
            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.L, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        // Get L matches.
        // #   1  2
        // #   0  #
        // #   #  #
        // #   *  #
        hash.Clear();
        hash.Add(inSeedling);
        match = Matches(inSeedling, grid.GetUp(inSeedling),    hash) &&
            Matches(inSeedling, grid.GetUp(inSeedling, 2),  hash) &&
            Matches(inSeedling, grid.GetRight(inSeedling),  hash) &&
            Matches(inSeedling, grid.GetRight(inSeedling, 2), hash);

        if (match == true)
        {
            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.L, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        // Get L matches
        // #   2  1
        // #   0  #
        // #   #  #
        // #   *  #
        hash.Clear();
        hash.Add(inSeedling);
        match = Matches(inSeedling, grid.GetUp(inSeedling),    hash) &&
            Matches(inSeedling, grid.GetUp(inSeedling, 2),  hash) &&
            Matches(inSeedling, grid.GetLeft(inSeedling),  hash) &&
            Matches(inSeedling, grid.GetLeft(inSeedling, 2), hash);

        if (match == true)
        {
            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.L, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        // Get horizontal matches
        hash.Clear();
        hash.Add(inSeedling);
        // Same left-right run growth as CheckForHorizontalAndVerticalMatches, but this set is
        // local and the result keeps its full membership.
        match = true;
        int iterations = 1;
        while (match)
        {
            match &= Matches(inSeedling, grid.GetLeft(inSeedling, iterations++), hash);
        }

        match = true;
        iterations = 1;
        while (match)
        {
            match &= Matches(inSeedling, grid.GetRight(inSeedling, iterations++), hash);
        }

        if (hash.Count > 2)
        {
            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.Horizontal, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        // Get vertical matches
        hash.Clear();
        hash.Add(inSeedling);
        match = true;
        iterations = 1;
        while (match)
        {
            match &= Matches(inSeedling, grid.GetUp(inSeedling, iterations++), hash);
        }

        match = true;
        iterations = 1;
        while (match)
        {
            match &= Matches(inSeedling, grid.GetDown(inSeedling, iterations++), hash);
        }

        if (hash.Count > 2)
        {
            matches.Add(new SwapMatch { orientation = SwapMatchOrientation.Vertical, seedlings = new HashSet<SeedlingSwapper>(hash), instigator = inSeedling });
        }

        if (inErrorCheckMatching && Application.isEditor)
        {
            var orients = Enum.GetValues(typeof(SwapMatchOrientation)) as SwapMatchOrientation[];
        }

        return matches;
    }

    /// <summary>
    /// Checks if two <see cref="SeedlingSwapper"/>s match. If they do,
    /// the inHash <see cref="HashSet{SeedlingSwapper}"/> is also appended with the other <see cref="SeedlingSwapper"/>.
    /// </summary>
    /// <param name="inSource"></param>
    /// <param name="inOther"></param>
    /// <param name="inHash"></param>
    /// <returns></returns>
    bool Matches(SeedlingSwapper inSource, SeedlingSwapper inOther, HashSet<SeedlingSwapper> inHash)
    {
        // A null on either side counts as no match, and the other seedling is added to the set
        // only on a color match.
        bool match = false;

        if (inSource && inOther)
        {
            match = inSource.Color == inOther.Color;
        }

        if (inHash != null && match == true)
        {
            inHash.Add(inOther);
        }

        return match;
    }

    /// <summary>
    /// The time scale comes from the curve at the elapsed game time. The default curve goes from 1
    /// at 0 seconds to 20 at 360 seconds.
    /// </summary>
    protected override float GetTimeScale()
    {
        return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
    }

    /// <summary>
    /// The first three overloads all forward to the four-argument version, with white as the
    /// default color and no context.
    /// </summary>
    void Log(string inMessage)
    {
        Log(inMessage, Color.white, null);
    }

    void Log(string inMessage, Color inColor)
    {
        Log(inMessage, inColor, null);
    }

    void Log(string inMessage, UnityEngine.Object inContext)
    {
        Log(inMessage, Color.white, inContext);
    }

    void Log(string inMessage, Color inColor, UnityEngine.Object inContext)
    {
        // Appends the frame number to the message. Only white messages are printed, so a call with
        // any other color prints nothing.
        string message = inMessage + ", frame = " + Time.frameCount;

        if (inColor == Color.white)
        {
            Debug.Log(message, inContext);
        }
    }
}
