/*
 * Runs a 6x6 color-matching minigame in which the player drags the mouse over seedlings. While the
 * button is held, a raycast each frame builds a chain of same-colored, cardinally adjacent
 * seedlings, and moving back onto the previous seedling undoes the last step. On release, a chain
 * of two or more is cleared; if the chain closed a loop, every seedling of that color is cleared
 * instead. Clearing runs as a coroutine that moves cleared cells to one end of their columns,
 * respawns them with new random colors and drops the survivors into place. A hint countdown and a
 * periodic coroutine both use FindMatch's flood fill, either to pulse a matching group or to
 * recolor the whole board when no group of two exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Linq;

public class ConnectTwoController : MinigameControllerBase
{
    [SerializeField] float _timeUntilHint = 5;
    [SerializeField] SeedlingConnector _seedlingTemplate;
    [SerializeField] BoxCollider _gridArea;
    [SerializeField] LineRenderer _lineRendererTemplate;
    /// <summary>
    /// GetTimeScale evaluates this curve at the elapsed game time, so with the default keys the
    /// scale starts at 1 and reaches 20 after 360 units of elapsed time.
    /// </summary>
    [SerializeField] AnimationCurve _timeAccelerationCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(360, 20));
    /// <summary>
    /// Overwritten from the XML in Awake; each seedling reads it through its _controller when it
    /// respawns and rerolls its coins.
    /// </summary>
    public float _chanceForCoin = .3f;
    private List<LineRenderer> _lineRenderers = new List<LineRenderer>();
    /// <summary>
    /// The current drag chain in the order it was drawn: index 0 fixes the chain color and the last
    /// entry is the head. After a loop closes, one seedling appears in it twice.
    /// </summary>
    private List<SeedlingConnector> _connectedSeedlings = new List<SeedlingConnector>();
    /// <summary>
    /// Width - 1 and Height - 1 are used as divisors when cell indices are mapped to world
    /// positions.
    /// </summary>
    private Grid<SeedlingConnector> _seedlingGrid = new Grid<SeedlingConnector>(new GridParameters { width = 6, height = 6 });
    private Bounds _gridBounds;
    /// <summary>
    /// Counts down only while nothing is moving. It is set to half the delay at start, to the full
    /// delay on every clear, and to 0.7 after each hint.
    /// </summary>
    private float _timeRemainingUntilHint;
    /// <summary>
    /// Set when the chain steps onto a seedling it already holds. On release it switches the clear
    /// to every seedling of that color. It is reset when that step is undone or the chain is
    /// released.
    /// </summary>
    private SeedlingConnector _loopedSeedling;

    protected override void Awake()
    {
        base.Awake();
        // Loaded in Awake so the coin chance is in place before Start calls ResetGrid, whose
        // respawn coroutines pass it to RandomizeCoins.
        LoadCoinsAndSpawnBoard();
    }

    public void LoadCoinsAndSpawnBoard()
    {
        string fileText = System.IO.File.ReadAllText(RoomController.minigameValuesLocalPath);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(fileText);
        float chance;

        var minigameValuesXml = xmlDoc.GetElementsByTagName("seedLink");
        if (minigameValuesXml != null)
        {
            // Reads the first seedLink element's coinProbability child, using the invariant
            // culture so "0.3" parses the same in any locale. If parsing fails, TryParse leaves
            // chance at 0 and coins are disabled.
            float.TryParse(minigameValuesXml[0]["coinProbability"].InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out chance);
            _chanceForCoin = chance;

        }
    }

    protected override void Start()
    {
        base.Start();

        // Instantiate
        for (int i = 0; i < _seedlingGrid.Width; i++)
        {
            for (int j = 0; j < _seedlingGrid.Height; j++)
            {
                // One seedling per cell, where i is the column (x) and j is the row (y).
                var newSeedling = Utilities.Instantiate(_seedlingTemplate);
				newSeedling.InitializeCoins();
                Utilities.ParentTo(newSeedling, this);
                newSeedling._controller = this;

                // should def be a one liner, but im being lazy
                _seedlingGrid.Set(i, j, newSeedling);
                newSeedling.UpdateName(i, j);
            }
        }

        // The template itself stays hidden; only its clones are drawn.
        _lineRendererTemplate.enabled = false;
        // The first hint comes after half the usual delay.
        _timeRemainingUntilHint = _timeUntilHint / 2;

        // The collider only marks out the board area. Its bounds are cached here, and disabling it
        // keeps it from catching the mouse raycasts in Update.
        _gridBounds = _gridArea.bounds;
        _gridArea.enabled = false;

        // Without the shrink, each seedling just takes a random color and falls in from above its
        // cell.
        ResetGrid(doShrinkFirst: false);

        StartCoroutine(CheckForResetCoroutine());
		StartTimer ();
	}

    protected override void Update()
    {
        base.Update();

        if (IsPaused)
            return;

        if (GetTime() <= 0)
        {
            StartCoroutine(pManager.TakeScreenshot());
            StopTimer();
            StartCoroutine(MinigameComplete());
        }

        HandleHinting();
        // handle input. This is a bit messy.
        bool didInput = Input.GetMouseButton(0);
        // A default RaycastHit has no collider, so frames without the button held leave the chain
        // untouched.
        RaycastHit mouseRaycast = new RaycastHit();
        if (didInput)
        {
            Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
            Physics.Raycast(ray, out mouseRaycast);
        }

        if (mouseRaycast.collider)
        {
            if (_connectedSeedlings.Count == 0)
            {
                // theres no chain! Add the base sapling to it.
                var otherConnector = mouseRaycast.collider.GetComponent<SeedlingConnector>();
                if (otherConnector)
                {
                    _connectedSeedlings.Add(otherConnector);
                    otherConnector.PlayAnimation(SeedlingAnimation.Happy);
                }
            }
            else if (_connectedSeedlings.Count > 0)
            {
                // process addition or removal of a seedling in the chain
                var otherConnector = mouseRaycast.collider.GetComponent<SeedlingConnector>();
                if (otherConnector)
                {
                    // Backtracking: with chain A,B,C, moving onto B removes C.
                    if (_connectedSeedlings.Count > 1 && _connectedSeedlings[_connectedSeedlings.Count - 2] == otherConnector)
                    {
                        // remove from chain
                        var removeMe = _connectedSeedlings[_connectedSeedlings.Count - 1];
                        if (_loopedSeedling == removeMe)
                            _loopedSeedling = null;
                        _connectedSeedlings.RemoveAt(_connectedSeedlings.Count - 1);
                        removeMe.PlayAnimation(SeedlingAnimation.Sad);
                    }
                    else if (otherConnector.Color == _connectedSeedlings[0].Color && _seedlingGrid.IsCardinalAdjacent(_connectedSeedlings[_connectedSeedlings.Count - 1], otherConnector))
                    {
                        // add to chain
                        bool willLoop = _connectedSeedlings.Contains(otherConnector);
                        // Reaching here requires the chain's first color and adjacency to the
                        // current head. If the seedling is already in the chain, the loop closes,
                        // e.g. tracing a one-color 2x2 square A,B,C,D and then back onto A.
                        if (willLoop)
                        {
                            _loopedSeedling = otherConnector;
                        }

                        _connectedSeedlings.Add(otherConnector);
                        otherConnector.PlayAnimation(SeedlingAnimation.Happy);

                        // extra feedback.
                        otherConnector.PlayPopAudio();
                        otherConnector.PlayPopVFX();
                    }
                }
            }
        }

        // deselect and clear
        if (!didInput && _connectedSeedlings.Count > 0)
        {
            // only clear them if there's 2+ seedlings
            if (_connectedSeedlings.Count >= 2)
            {
                // A loop clears every seedling of that color on the grid, not only the traced
                // ones.
                if (_loopedSeedling != null)
                {
                    // find all seedlings that match _loopedSeedling
                    var clearAllOfThisColor = _seedlingGrid.GetWhere((seedling) => { return seedling.Color == _loopedSeedling.Color; });
                    ClearSeedlings(clearAllOfThisColor);

                    Vector3 notificationPosition = Vector3.zero;
                    foreach (var seedling in _connectedSeedlings)
                    {
                        notificationPosition += seedling.transform.position;
                    }
                    // The count is at least 2 here, so the division is safe. A looped seedling
                    // appears twice and so weighs double in this average.
                    notificationPosition /= _connectedSeedlings.Count();

                    ShowNotification("+" + clearAllOfThisColor.Count() + " Clear!", notificationPosition);
                }
                else
                {
                    ClearSeedlings(_connectedSeedlings);
                }
            }
            // Runs on every release, so a one-seedling chain is simply dropped. ClearSeedlings'
            // coroutine has already run up to its first yield, so its camera-shake check saw
            // _loopedSeedling before this reset.
            _loopedSeedling = null;
            _connectedSeedlings.Clear();
        }

        HandleLineRenderers();
    }

    /// <summary>
    /// Keeps a growing pool of clones of the line template. Each frame all of them are hidden, and
    /// segment i joins chain entry i to entry i + 1.
    /// </summary>
    private void HandleLineRenderers()
    {
        foreach (var lineRenderer in _lineRenderers)
        {
            lineRenderer.enabled = false;
        }

        Color color = Color.white;
        if (_connectedSeedlings.Count > 0)
        {
            color = _connectedSeedlings[0].Color.ToUnityColor();
        }

        for (int i = 0; i < _connectedSeedlings.Count; i++)
        {
            LineRenderer lineRenderer = null;
            if (i >= _lineRenderers.Count)
            {
                // spawn new and display it
                lineRenderer = Utilities.Instantiate(_lineRendererTemplate);
                // Clones share the template's parent and get its name plus a pool index, with
                // "Template" stripped out.
                Utilities.ParentTo(lineRenderer, _lineRendererTemplate.transform.parent);

                lineRenderer.name = _lineRendererTemplate.name + "_" + _lineRenderers.Count;
                lineRenderer.name = lineRenderer.name.Replace("Template", string.Empty);

                _lineRenderers.Add(lineRenderer);
            }
            else
            {
                lineRenderer = _lineRenderers[i];
            }

            lineRenderer.enabled = true;


            lineRenderer.SetColors(color, color);

            // draw to the mouse position
            if (i == _connectedSeedlings.Count - 1)
            {
                var mouseWorldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
                lineRenderer.SetPosition(0, _connectedSeedlings[i].transform.position);
                lineRenderer.SetPosition(1, mouseWorldPosition);

                // The head segment is positioned toward the mouse but left hidden, so only the
                // Count - 1 links between seedlings are visible.
                lineRenderer.enabled = false;
            }
            // draw it to the other seedling
            else
            {
                // Link endpoints are shifted 5 units along z from the seedling positions.
                var offset = new Vector3(0, 0, 5);
                lineRenderer.SetPosition(0, _connectedSeedlings[i].transform.position + offset);
                lineRenderer.SetPosition(1, _connectedSeedlings[i + 1].transform.position + offset);
            }
        }
    }

    private void HandleHinting()
    {
        // The countdown pauses while any seedling is moving, so hints never point at a board still
        // settling.
        if (!AreSeedlingsDropping())
        {
            _timeRemainingUntilHint -= Time.deltaTime;

            if (_timeRemainingUntilHint < 0)
            {
                var hint = FindMatch();
                if (hint != null)
                {
                    foreach (var seedling in hint)
                    {
                        seedling.DoPulse();
                    }
                }
                else
                {
                    Debug.Log("No match found on board.");
                    // With no group of two left, the whole board is recolored.
                    ResetGrid(doShrinkFirst: true);
                }
                // Until the next clear resets the timer, the same hint repeats every 0.7 seconds.
                _timeRemainingUntilHint = .7f;
            }
        }
    }

    private bool AreSeedlingsDropping()
    {
        // True while any seedling is still moving to a position, including respawn falls.
        return _seedlingGrid.GetWhere((sb) => sb.IsInterpolatingPosition()).Count() > 0;
    }

    IEnumerator ClearSeedlings_Coroutine(IEnumerable<SeedlingConnector> seedlingsToBeCleared)
    {
        // A looped chain holds one seedling twice; the set makes sure each one is cleared and
        // scored once.
        HashSet<SeedlingConnector> seedlingsSet = new HashSet<SeedlingConnector>(seedlingsToBeCleared.Distinct());
        int numberOfSeedlings = seedlingsSet.Count();
        if (numberOfSeedlings > 0)
        {
            int coinsEarned = 0;
            _timeRemainingUntilHint = _timeUntilHint;
            HashSet<SeedlingConnector> dropList = new HashSet<SeedlingConnector>();
            foreach (var seedling in seedlingsSet)
            {
                while (true)
                {
                    // Each cleared seedling is swapped with the one GetUp returns until none is
                    // left, so survivors close the gaps in order. Example: column a..f with b and
                    // d cleared. b passes c,d,e,f, giving a,c,d,e,f,b; then d passes e,f,b, giving
                    // a,c,e,f,b,d. c, e and f join dropList because they moved.
                    var seedlingUp = _seedlingGrid.GetUp(seedling);
                    if (seedlingUp == null)
                        break;
                    if (!seedlingsSet.Contains(seedlingUp))
                        dropList.Add(seedlingUp);

                    _seedlingGrid.Swap(seedling, seedlingUp, false);
                }
            }


            foreach (var seedling in seedlingsSet)
            {
                var index = _seedlingGrid.GetIndex(seedling);
                var disappearTo = index;
                // After the swaps, this index is the cell the seedling now owns. It reappears four
                // rows beyond that cell and falls back into it with a new random color.
                disappearTo.y += 4;
                seedling.DisappearQuickly(GetGridPositionFromIndex(disappearTo), GetGridPositionFromIndex(index), Utilities.RandomElement(RenraLiaUtilities.Colors));
                IncrementCoins(seedling.GetCoinCount(),seedling.transform.position);
                coinsEarned += seedling.GetCoinCount();
                // Score goes up once per cleared seedling, while coins follow each seedling's own
                // count.
                IncrementScore();
            }
            if (coinsEarned > 0)
                PlayCoinSFX();
            coinsEarned = 0;
            // Adds time equal to the number of distinct seedlings cleared.
            AddTimer(numberOfSeedlings);
            // Still set during a looped release, because this part runs synchronously when
            // StartCoroutine is called, before Update resets it.
            if (_loopedSeedling)
            {
                ShakeCamera(numberOfSeedlings * .02f, .5f, 10);
                if (isVibrationOn)
                {
                    Handheld.Vibrate();
                }
            }

            bool scalesSetting = true;
            // Waits one frame at a time until every cleared seedling finishes shrinking. Only then
            // do the survivors fall.
            while (scalesSetting)
            {
                scalesSetting = false;
                foreach (var seedling in seedlingsSet)
                {
                    if (seedling.IsInterpolatingScale())
                    {
                        scalesSetting = true;
                        break;
                    }
                }

                if (scalesSetting)
                    yield return null;
            }

            // then move the other stuff down
            foreach (var seedling in dropList)
            {
                // Each survivor falls to the world position of the cell the swaps gave it.
                seedling.DropToPosition(GetGridPositionFromIndex(_seedlingGrid.GetIndex(seedling)));
            }
        }

        yield break;
    }

    private void ClearSeedlings(IEnumerable<SeedlingConnector> seedlingsToBeCleared)
    {
        StartCoroutine(ClearSeedlings_Coroutine(seedlingsToBeCleared));
    }

    /// <summary>
    /// Recolors the board without moving any seedling between cells. Each one respawns Height + 4
    /// rows beyond its cell, e.g. row 2 respawns at row 12, and falls back in, after a slow shrink
    /// when doShrinkFirst is true.
    /// </summary>
    private void ResetGrid(bool doShrinkFirst = true)
    {
        foreach (var seedling in _seedlingGrid)
        {
            var gridIndex = _seedlingGrid.GetIndex(seedling);
            var aboveIndex = gridIndex;
            aboveIndex.y += (4 + _seedlingGrid.Height);

            seedling.DisappearSlowly(GetGridPositionFromIndex(aboveIndex), GetGridPositionFromIndex(gridIndex), Utilities.RandomElement(RenraLiaUtilities.Colors), doShrinkFirst);
        }
    }

    private Vector2 GetGridPositionFromIndex( Index idx )
	{
		return GetGridPositionFromIndex(idx.x, idx.y);
    }

    private Vector2 GetGridPositionFromIndex(int i, int j)
    {
        // Maps a cell to a point between the cached bound corners: i = 0 gives min.x and i = Width
        // - 1 gives max.x, so with width 6, i = 3 lands 60% across. Rows beyond the top map past
        // max.y, which places the respawn points.
        return new Vector2(_gridBounds.min.x.LerpUnclamped(_gridBounds.max.x, (float)i / (_seedlingGrid.Width - 1)),
                           _gridBounds.min.y.LerpUnclamped(_gridBounds.max.y, (float)j / (_seedlingGrid.Height - 1)));
    }

    /// <summary>
    /// Every 0.8 seconds, when the board is still and the game is not paused, recolors the board if
    /// no same-colored pair remains.
    /// </summary>
    private IEnumerator CheckForResetCoroutine()
    {
        while(true)
        {
            if (!AreSeedlingsDropping() && !IsPaused)
            {
                var matches = FindMatch();
                if (matches == null)
                {
                    ResetGrid(doShrinkFirst: true);
                }
            }

            yield return new WaitForSeconds(0.8f);
        }
    }

    /// <summary>
    /// Flood-fills from each seedling not yet visited and returns the first connected same-color
    /// group of two or more, or null if none exists.
    /// </summary>
    private HashSet<SeedlingConnector> FindMatch()
    {
        var alreadySearched = new HashSet<SeedlingConnector>();

        foreach(var seedling in _seedlingGrid)
        {
            if (alreadySearched.Contains(seedling))
                continue;

            var matchSet = GetAdjacentMatchSetOf(seedling);
            if (matchSet.Count > 1)
                return matchSet;

            // Any set that reaches this line has size 1; it is recorded so that seedling is not
            // filled again.
            alreadySearched.UnionWith(matchSet);
        }

        // none found.
        return null;
    }

    private HashSet<SeedlingConnector> GetAdjacentMatchSetOf(int i, int j)
    {
        var core = _seedlingGrid.Get(i, j);
        return GetAdjacentMatchSetOf(core);
    }

    private HashSet<SeedlingConnector> GetAdjacentMatchSetOf(SeedlingConnector core)
    {
        var output = new HashSet<SeedlingConnector>();
        output.Add(core);
        GetAdjacentMatchSetOf(core, ref output);

        return output;
    }

    /// <summary>
    /// Depth-first recursion over cardinal neighbors. Only same-colored neighbors are followed, so
    /// core's color always equals the start color, and the depth is bounded by the 36 cells.
    /// </summary>
    private void GetAdjacentMatchSetOf(SeedlingConnector core, ref HashSet<SeedlingConnector> matches)
    {
        // for all cardinal adjacents
        foreach (var adjacent in _seedlingGrid.GetCardinalAdjacent(core))
        {
            // if we already found this one, skip
            if (matches.Contains(adjacent))
                continue;

            // if this is the same color, add it, follow through
            if (adjacent.Color == core.Color)
            {
                matches.Add(adjacent);
                GetAdjacentMatchSetOf(adjacent, ref matches);
            }
        }

        return;
    }


    protected override float GetTimeScale()
    {
        return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
    }
}
