/*
 * Runs a timed pipe-rotation puzzle on a grid four columns wide, with a random row count per
 * round. SizeThings fits a play area between the UI mattes. ResetGame lays out pooled PipeSlot
 * cells, carves a random maze with Recurse_Coroutine, picks an end slot on the border and shapes
 * the maze path from the start slot to it into elbows and straights. It then scrambles that path
 * and fills the other cells with random pipes. Each click in Update rotates a slot, and
 * OnRotationComplete traces water with DetermineFlowOfWater. A connected path runs
 * StartWaterFlow_Coroutine, which pays coins, animates line renderers along the path and then
 * starts a new round or ends the minigame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PipesController : MinigameControllerBase
{
    /// <summary>
    /// Multiplier returned by GetTimeScale, read at _gameTimeElapsed. The default keys run from 1
    /// at 0 to 20 at 360 with zero tangents, so the curve eases and reads 10.5 at 180.
    /// </summary>
    [SerializeField]
    private AnimationCurve _timeAccelerationCurve = new AnimationCurve(new Keyframe[2]
    {
        new Keyframe(0f, 1f),
        new Keyframe(360f, 20f)
    });

    /// <summary>
    /// Lower and upper bounds for the random pitch given to the rotate sound on each click.
    /// </summary>
    [SerializeField]
    private Vector2 _pitchRange = new Vector2(0.8f, 1.5f);

    /// <summary>
    /// World units the water front moves per second, used by both movement loops in
    /// StartWaterFlow_Coroutine.
    /// </summary>
    [SerializeField]
    private float _waterFlowSpeed = 0.1f;

    /// <summary>
    /// Valve turn over time, in whole turns (the value is multiplied by 360 to get degrees). With
    /// the default keys, 0 at both ends, the valve does not visibly turn.
    /// </summary>
    [SerializeField]
    private AnimationCurve _valveRotationCurve = new AnimationCurve(new Keyframe[2]
    {
        new Keyframe(0f, 0f),
        new Keyframe(1f, 0f)
    });

    /// <summary>
    /// Table of pipe sprites. GetDirections matches entries by sprite, PopulatePipesToSolve takes
    /// the first entry of a given PipeType, and RandomizeSolvedBoard picks random entries for
    /// filler cells.
    /// </summary>
    [SerializeField]
    private SpriteToDirection[] _spriteToDirections;

    /// <summary>
    /// Prototype for every cell. Its pipe sprite bounds are cached and it is deactivated and pooled
    /// in SizeThings before any cell is spawned from it.
    /// </summary>
    [SerializeField]
    private PipeSlot _slotTemplate;

    /// <summary>
    /// Defines the play area. ResetGame resizes it, reads its bounds into _bounds while it is
    /// enabled, then disables it again.
    /// </summary>
    [SerializeField]
    private BoxCollider _gridArea;

    [SerializeField]
    private AudioSource _rotateAudioSource;

    [SerializeField]
    private GameObject _vfxRotate;

    [SerializeField]
    private ParticleSystem _particleSystem;

    [SerializeField]
    private SpriteRenderer _spriteStartValve;

    [SerializeField]
    private SpriteRenderer _spriteEndHose;
    /// <summary>
    /// Clones of _spriteEndHose made in Start. They are laid edge to edge beyond the hose, in its
    /// border direction, each time the hose is placed.
    /// </summary>
    private SpriteRenderer _secondSpriteEndHose;
    private SpriteRenderer _thirdSpriteEndHose;

    /// <summary>
    /// Disabled in Awake and only used as a source for clones. Each clone draws one straight
    /// segment of the water.
    /// </summary>
    [SerializeField]
    private LineRenderer _waterFlowLineRendererTemplate;
    public AudioSource sfx_water;

    /// <summary>
    /// Line width of every water segment, also used to push each segment end half a width past a
    /// cell centre.
    /// </summary>
    [SerializeField]
    private float _waterWidth;

    /// <summary>
    /// Coins paid per grid row on a connected path. It defaults to 1 and is overwritten from the
    /// XML in LoadCoinsAndSpawnBoard.
    /// </summary>
    private int _coinsPerHeight = 1;

    private int _roundsWon;

    /// <summary>
    /// Row counts a round can have. GetGridSize picks one at random; the column count is fixed at
    /// 4.
    /// </summary>
    private int[] _boardSizes = new int[3]
    {
        3,
        4,
        5
    };

    /// <summary>
    /// While true, Update ignores clicks.
    /// </summary>
    private bool _resettingGrid;

    /// <summary>
    /// Slots reached by the last DetermineFlowOfWater trace, pushed in flow order, so the top is
    /// the last slot reached.
    /// </summary>
    private Stack<PipeSlot> _waterFlowPath = new Stack<PipeSlot>();

    private List<LineRenderer> _activeWaterLineRenderers = new List<LineRenderer>();

    private Grid<PipeSlot> _grid;

    private Bounds _bounds;

    /// <summary>
    /// Pipe sprite size of the template, used in ResetGame to scale each spawned pipe to one cell.
    /// </summary>
    private Bounds _cachedSlotTemplatePipeBounds;

    /// <summary>
    /// Set for the whole water animation. It makes GetTimeScale return 0, stops clicks in Update
    /// and blocks a second StartFlowOfWater.
    /// </summary>
    private bool _isWaterFlowing;

    private GameObject _slotRoot;

    /// <summary>
    /// When 1, CurrentDebugPath shows one recorded border path chosen by _debugCurrentPath instead
    /// of the live water path.
    /// </summary>
    private int _debugMode;

    private int _debugCurrentPath;

    private Stack<PipeSlot> _solvablePath;

    /// <summary>
    /// For each border slot the maze walk reached, a copy of the walk stack at that moment.
    /// Enumerating a copy runs from the start slot to that border slot.
    /// </summary>
    private Dictionary<PipeSlot, Stack<PipeSlot>> _pathToBorderNodes = new Dictionary<PipeSlot, Stack<PipeSlot>>();

    /// <summary>
    /// Width and height of the matte-bounded area computed in SizeThings. ResetGame fits each board
    /// inside them.
    /// </summary>
    private float _gridWorldWidth;

    private float _gridWorldHeight;

    /// <summary>
    /// Parent for all spawned cells, created lazily under this controller the first time it is
    /// needed.
    /// </summary>
    private GameObject slotRoot
    {
        get
        {
            if (_slotRoot == null)
            {
                _slotRoot = new GameObject("SlotRoot");
                _slotRoot.transform.parent = base.transform;
                _slotRoot.DefaultLocals();
            }
            return _slotRoot;
        }
    }

    /// <summary>
    /// Path drawn by OnDrawGizmosSelected. Outside debug mode 1 it is the live water path; in mode
    /// 1 an index out of range gives null, which draws nothing.
    /// </summary>
    public Stack<PipeSlot> CurrentDebugPath
    {
        get
        {
            if (_debugMode == 1)
            {
                if (_debugCurrentPath >= 0 && _debugCurrentPath < _pathToBorderNodes.Count)
                {
                    return _pathToBorderNodes.ElementAt(_debugCurrentPath).Value;
                }
            }
            else
            {
                return _waterFlowPath;
            }
            return null;
        }
    }

    /// <summary>
    /// Returns the open sides of a slot's pipe after rotation. The sprite's table entry gives the
    /// unrotated sides, ORed into one mask, and each side is then turned by EffectiveAngle. A
    /// missing slot, sprite or table entry gives None, and so does any angle other than 0, ±90,
    /// ±180 or ±270.
    /// </summary>
    public GridDirection GetDirections(PipeSlot inPipe)
    {
        Debug.Log((object)"method GetDirections");
        if ((bool)inPipe && (bool)inPipe.SpritePipe && (bool)inPipe.SpritePipe.sprite)
        {
            // Matches by sprite reference, so two table entries sharing a sprite resolve to the
            // first.
            SpriteToDirection spriteToDirection = Enumerable.FirstOrDefault(Enumerable.Where(_spriteToDirections, delegate(SpriteToDirection definition)
            {
                return definition.sprite == inPipe.SpritePipe.sprite;
            }));
            if (spriteToDirection != null)
            {
                GridDirection gridDirection = GridDirection.None;
                GridDirection[] directions = spriteToDirection.directions;
                foreach (GridDirection gridDirection2 in directions)
                {
                    gridDirection |= gridDirection2;
                }
                GridDirection result = GridDirection.None;
                float effectiveAngle = inPipe.EffectiveAngle;
                // A 0 angle keeps the mask. The branches below turn it a quarter, a half or three
                // quarters counter-clockwise.
                if (Mathf.Approximately(effectiveAngle, 0f))
                {
                    result = gridDirection;
                }
                else if (Mathf.Approximately(effectiveAngle, 90f) || Mathf.Approximately(effectiveAngle, -270f))
                {
                    // 90 or -270: Up becomes Left, Left becomes Down, Down becomes Right and Right
                    // becomes Up; an Up+Right elbow opens Left+Up.
                    if ((gridDirection & GridDirection.Up) != 0)
                    {
                        result |= GridDirection.Left;
                    }
                    if ((gridDirection & GridDirection.Left) != 0)
                    {
                        result |= GridDirection.Down;
                    }
                    if ((gridDirection & GridDirection.Down) != 0)
                    {
                        result |= GridDirection.Right;
                    }
                    if ((gridDirection & GridDirection.Right) != 0)
                    {
                        result |= GridDirection.Up;
                    }
                }
                else if (Mathf.Approximately(effectiveAngle, 180f) || Mathf.Approximately(effectiveAngle, -180f))
                {
                    // A half turn swaps each side with its opposite, so Left+Right stays
                    // Left+Right.
                    if ((gridDirection & GridDirection.Up) != 0)
                    {
                        result |= GridDirection.Down;
                    }
                    if ((gridDirection & GridDirection.Left) != 0)
                    {
                        result |= GridDirection.Right;
                    }
                    if ((gridDirection & GridDirection.Down) != 0)
                    {
                        result |= GridDirection.Up;
                    }
                    if ((gridDirection & GridDirection.Right) != 0)
                    {
                        result |= GridDirection.Left;
                    }
                }
                else if (Mathf.Approximately(effectiveAngle, -90f) || Mathf.Approximately(effectiveAngle, 270f))
                {
                    // -90 or 270: a clockwise quarter, so Up becomes Right and Right becomes Down.
                    if ((gridDirection & GridDirection.Up) != 0)
                    {
                        result |= GridDirection.Right;
                    }
                    if ((gridDirection & GridDirection.Left) != 0)
                    {
                        result |= GridDirection.Up;
                    }
                    if ((gridDirection & GridDirection.Down) != 0)
                    {
                        result |= GridDirection.Left;
                    }
                    if ((gridDirection & GridDirection.Right) != 0)
                    {
                        result |= GridDirection.Down;
                    }
                }
                return result;
            }
        }
        return GridDirection.None;
    }

    /// <summary>
    /// Hides the particle system and the line template before any water is drawn, then reads the
    /// coin setting. The board itself is built later from SizeThings.
    /// </summary>
    protected override void Awake()
    {
        Debug.Log((object)"method Awake");
        base.Awake();
        Utilities.SetActive(_particleSystem, false);
        Utilities.SetActive(_waterFlowLineRendererTemplate, false);
        LoadCoinsAndSpawnBoard();
    }

    /// <summary>
    /// Reads only the coinsPerHeight value from the first bambooBlockade element of the minigame
    /// XML file; it does not build a board.
    /// </summary>
    public void LoadCoinsAndSpawnBoard()
    {
        Debug.Log((object)"method LoadCoinsAndSpawnBoard");
        string xml = System.IO.File.ReadAllText(RoomController.minigameValuesLocalPath);
        System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
        // With a null resolver the document resolves no external entities or DTDs while loading.
        xmlDocument.XmlResolver = null;
        xmlDocument.LoadXml(xml);
        int result;
        System.Xml.XmlNodeList elementsByTagName = xmlDocument.GetElementsByTagName("bambooBlockade");
        if (elementsByTagName != null && elementsByTagName.Count > 0)
        {
            // A value that fails to parse leaves result at 0, so the round pays no coins.
            int.TryParse(elementsByTagName[0]["coinsPerHeight"].InnerText, out result);
            _coinsPerHeight = result;
        }
    }

    /// <summary>
    /// The clones must exist before SizeThings resumes next frame, because ResetGame then calls
    /// SetupStartAndEndPointSprites, which positions them.
    /// </summary>
    protected override void Start()
    {
        Debug.Log((object)"method Start");
        base.Start();
        StartCoroutine(SizeThings());
        _secondSpriteEndHose = Instantiate(_spriteEndHose);
        _thirdSpriteEndHose = Instantiate(_spriteEndHose);
    }

    /// <summary>
    /// Largest entry of _boardSizes, or int.MinValue when the array is empty.
    /// </summary>
    private int GetMaxBoardSize()
    {
        Debug.Log((object)"method GetMaxBoardSize");
        int num = int.MinValue;
        int[] boardSizes = _boardSizes;
        foreach (int num2 in boardSizes)
        {
            if (num2 > num)
            {
                num = num2;
            }
        }
        return num;
    }

    /// <summary>
    /// Fits the play area to the band between the top and bottom UI mattes, prepares the pools,
    /// builds the first board, sizes the valve and hose, and starts the timer.
    /// </summary>
    private IEnumerator SizeThings()
    {
        Debug.Log((object)"method SizeThings");
        // Waits one frame, which also lets Start finish creating the hose clones.
        yield return null;

        float startZ = Utilities.GetZ(_gridArea.transform);
        // Viewport fractions: 10% is trimmed from each side, and 5% is kept clear inside the matte
        // band at top and bottom.
        float horizontalMargin = 0.1f;
        float verticalMargin = 0.05f;
        // The top matte's min corner gives the band's upper edge and the bottom matte's max corner
        // gives its lower edge. They are measured in the UI camera's viewport, then mapped to the
        // main camera's world.
        Bounds topBounds = NGUIMath.CalculateAbsoluteWidgetBounds(MinigameUIController.topMatte.transform);
        Vector3 tlTopMatte = topBounds.min;
        Bounds bottomBounds = NGUIMath.CalculateAbsoluteWidgetBounds(MinigameUIController.bottomMatte.transform);
        Vector3 brBotMatte = bottomBounds.max;
        Vector3 tlLogical = UICamera.mainCamera.WorldToViewportPoint(tlTopMatte);
        Vector3 brLogical = UICamera.mainCamera.WorldToViewportPoint(brBotMatte);
        // With horizontal margin 0.1, the area spans viewport x 0.1 to 0.9, so the world width is
        // 80% of the visible width at that depth.
        Vector3 tl = Camera.main.ViewportToWorldPoint(new Vector3(horizontalMargin, tlLogical.y - verticalMargin, 0f));
        Vector3 br = Camera.main.ViewportToWorldPoint(new Vector3(1f - horizontalMargin, brLogical.y + verticalMargin, 0f));
        this._gridWorldWidth = br.x - tl.x;
        this._gridWorldHeight = tl.y - br.y;

        // Horizontally centred on the screen; vertically at the midpoint of the two matte edges in
        // viewport space. z stays at the area's original depth.
        Vector3 center = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
        // Get Y coordinates in viewport space (0 to 1)
        float topViewY = UICamera.mainCamera.WorldToViewportPoint(tlTopMatte).y;
        Vector3 botView = UICamera.mainCamera.WorldToViewportPoint(brBotMatte);
        float botViewY = botView.y;

        // Average in viewport space
        float averageViewportY = (topViewY + botViewY) / 2f;

        // Convert back to world space for that Y
        Vector3 averageWorldY = Camera.main.ViewportToWorldPoint(new Vector3(0f, averageViewportY, 0f));

        // Assign to your center object's Y
        center.y = averageWorldY.y;

        // Preserve Z
        center.z = startZ;
        // Unit scale and zero centre make the collider size equal world units, so the bounds read
        // later match the computed width and height.
        _gridArea.transform.localScale = Vector3.one;
        _gridArea.center = Vector3.zero;
        _gridArea.transform.position = center;
        _gridArea.size = new Vector3(_gridWorldWidth, _gridWorldHeight, _gridArea.size.z);
        // Read before the template is deactivated. A renderer on an inactive object reports empty
        // bounds, which would break the scale division in ResetGame.
        _cachedSlotTemplatePipeBounds = _slotTemplate.SpritePipe.bounds;
        Utilities.SetActive(_slotTemplate, false);
        // Pools must exist before ResetGame spawns slots and before clicks spawn rotate effects.
        _slotTemplate.CreatePool();
        _vfxRotate.CreatePool();
        // The first round's row count is random, like every later round.
        ResetGame(GetGridSize());
        SizeTheHose();
        StartTimer();
    }

    /// <summary>
    /// Scales the start valve to one cell wide and the hose to one cell across the flow axis, then
    /// copies the hose's scale to its clones. It runs only from SizeThings, so the sizes come from
    /// the first board's cell size.
    /// </summary>
    private void SizeTheHose()
    {
        Debug.Log((object)"method SizeTheHose");
        Debug.Log((object)"SizeTheHose");
        float cellSize = GetCellSize();
        PipeSlot pipeSlot = Enumerable.FirstOrDefault(_grid.GetWhere((PipeSlot slot) => slot.IsEndAdjacent));
        GridDirection borderDirection = GetBorderDirection(pipeSlot);
        float x = _spriteStartValve.bounds.size.x;
        // Factor that makes the valve's current world width equal the cell size, e.g. cell 1.6 and
        // width 0.8 gives a factor of 2.
        float num = cellSize / x;
        _spriteStartValve.transform.localScale *= num;
        float num2;
        // A hose on a left or right border lies horizontally, so its height is the cross-section
        // to fit; otherwise its width is.
        if (borderDirection == GridDirection.Left || borderDirection == GridDirection.Right)
        {
            num2 = _spriteEndHose.bounds.size.y;
        }
        else
        {
            num2 = _spriteEndHose.bounds.size.x;
        }
        float num3 = cellSize / num2;
        _spriteEndHose.transform.localScale *= num3;

        // Each clone starts at the edge of the previous piece, forming a chain of three hose
        // pieces.
        _secondSpriteEndHose.transform.localScale = _spriteEndHose.transform.localScale;
        _secondSpriteEndHose.transform.rotation = _spriteEndHose.transform.rotation;
        _secondSpriteEndHose.transform.position = GetEdgeFromDirection(_spriteEndHose, borderDirection);

        _thirdSpriteEndHose.transform.localScale *= num3;
        _thirdSpriteEndHose.transform.localScale = _spriteEndHose.transform.localScale;
        _thirdSpriteEndHose.transform.rotation = _spriteEndHose.transform.rotation;
        _thirdSpriteEndHose.transform.position = GetEdgeFromDirection(_secondSpriteEndHose, borderDirection);
    }

    /// <summary>
    /// Derived from the height only. ResetGame keeps cells square, so it serves for widths too.
    /// </summary>
    public float GetCellSize()
    {
        Debug.Log((object)"method GetCellSize");
        float result = _bounds.size.y / (float)_grid.Height;
        return result;
    }

    public Vector3 GetPositionForIndex(Index inIndex)
    {
        return GetPositionForIndex(inIndex.x, inIndex.y);
    }

    /// <summary>
    /// Centre of cell (i, j) inside _bounds, with j growing upward. For min (-4,-3), size (8,6) and
    /// a 4×3 grid (cell 2), index (1,2) gives x = -4 + 2 + 1 = -1 and y = -3 + 4 + 1 = 2. z comes
    /// from the controller.
    /// </summary>
    public Vector3 GetPositionForIndex(int i, int j)
    {
        float num = (float)i / (float)_grid.Width;
        float num2 = (float)j / (float)_grid.Height;
        float x = _bounds.min.x + num * _bounds.size.x + GetCellSize() * 0.5f;
        float y = _bounds.min.y + num2 * _bounds.size.y + GetCellSize() * 0.5f;
        return new Vector3(x, y, Utilities.GetZ(base.transform));
    }

    /// <summary>
    /// Freezes the clock while water runs, so the animation never costs the player time; otherwise
    /// the curve speeds time as the session goes on.
    /// </summary>
    protected override float GetTimeScale()
    {
        if (_isWaterFlowing)
        {
            return 0f;
        }
        return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
    }

    /// <summary>
    /// Ends the minigame when time runs out and, between animations, rotates whatever slot is under
    /// the pressed mouse.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (!IsPaused)
        {
            // Runs before the input check, so time running out ends the game even while a grid
            // reset is flagged.
            if (GetTime() <= 0f)
            {
                StartCoroutine(pManager.TakeScreenshot());
                StopTimer();
                StartCoroutine(MinigameComplete());
            }
            else
            {
                // No input is taken while water flows, so the path cannot change under the
                // animation.
                if (_resettingGrid || _isWaterFlowing)
                {
                    return;
                }
                // GetMouseButton is true on every held frame, so a raycast happens each frame and
                // the IsRotating check limits a held press to one turn at a time.
                bool mouseButton = Input.GetMouseButton(0);
                RaycastHit hitInfo = default(RaycastHit);
                if (mouseButton)
                {
                    Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
                    Physics.Raycast(ray, out hitInfo);
                }
                if ((bool)hitInfo.collider)
                {
                    PipeSlot pipeSlot = hitInfo.collider.GetComponent<PipeSlot>();
                    // The start slot can't be turned, which keeps it at the solved angle set by
                    // PopulatePipesToSolve.
                    if ((bool)pipeSlot && !pipeSlot.IsRotating && !pipeSlot.IsStartAdjacent)
                    {
                        pipeSlot.Rotate();
                        PlayPipeFX(pipeSlot);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Walks the pipes from the start slot, pushing each slot reached onto _waterFlowPath. It
    /// returns true only when the last slot reached is the end slot and its pipe opens onto the
    /// grid's border.
    /// </summary>
    private bool DetermineFlowOfWater()
    {
        Debug.Log((object)"method DetermineFlowOfWater");
        _waterFlowPath.Clear();
        PipeSlot pipeSlot = Enumerable.FirstOrDefault(_grid.GetWhere((PipeSlot slot) => slot.IsStartAdjacent));
        GridDirection flowDirection = GetDirections(pipeSlot);
        GridDirection borderDirection = GetBorderDirection(pipeSlot);
        // The side facing the valve is the inflow, so it is dropped and only the outgoing opening
        // stays.
        flowDirection &= (GridDirection)(~(int)borderDirection);
        PipeSlot pipeSlot2 = pipeSlot;
        while (true)
        {
            _waterFlowPath.Push(pipeSlot2);
            // A missing neighbour, for example off the grid, ends the walk with the current slot
            // as the last one.
            PipeSlot inDirection = _grid.GetInDirection(pipeSlot2, flowDirection);
            if (inDirection != null)
            {
                GridDirection gridDirection = flowDirection;
                flowDirection = GetDirections(inDirection);
                GridDirection opposite = gridDirection.GetOpposite();
                // The neighbour must open back toward the slot water came from; if not, the walk
                // stops and that neighbour is not pushed.
                if ((flowDirection & opposite) == 0)
                {
                    break;
                }
                flowDirection &= (GridDirection)(~(int)opposite);
                // With more than one remaining opening, as in a cross, water keeps going in the
                // direction it came.
                if (!flowDirection.IsSingular())
                {
                    flowDirection = gridDirection;
                }
                pipeSlot2 = inDirection;
                continue;
            }
            break;
        }
        // Stack enumeration starts at the top, so element 0 is the last slot pushed. A path of
        // only the start slot never counts as connected.
        PipeSlot pipeSlot3 = _waterFlowPath.Count > 1 ? Enumerable.ElementAt(_waterFlowPath, 0) : null;
        if (pipeSlot3 != null && pipeSlot3.IsEndAdjacent)
        {
            GridDirection directions = GetDirections(pipeSlot3);
            GridDirection borderDirection2 = GetBorderDirection(pipeSlot3);
            // Example: an end slot in the right column has border Right, so its pipe must open
            // Right to reach the hose.
            return (directions & borderDirection2) != 0;
        }
        return false;
    }

    /// <summary>
    /// The flag check keeps a second rotation callback from starting a second animation.
    /// </summary>
    private void StartFlowOfWater()
    {
        Debug.Log((object)"method StartFlowOfWater");
        if (!_isWaterFlowing)
        {
            StartCoroutine(StartWaterFlow_Coroutine());
        }
    }

    /// <summary>
    /// Pays the reward, turns the valve, then draws the water slot by slot as line segments. It
    /// then decides between a new round and the end of the minigame. _isWaterFlowing is cleared
    /// only at the very end.
    /// </summary>
    private IEnumerator StartWaterFlow_Coroutine()
    {
        Debug.Log((object)"method StartWaterFlow_Coroutine");
        // Setting this first freezes the timer through GetTimeScale and stops Update from rotating
        // pipes during the payout and animation.
        _isWaterFlowing = true;
        for (int i = 0; i < 10; i++)
        {
            // Ten one-coin popups, each offset up to 2.5 units on x and y from the area centre.
            ShowCoinNotification(_gridArea.bounds.center + new Vector3(UnityEngine.Random.Range(-2.5f, 2.5f), UnityEngine.Random.Range(-2.5f, 2.5f), 0), 1);
        }
        int coins = 3;
        // The 3 above is replaced: a 5-row grid with 1 coin per row pays 5 coins and adds 10 to
        // the score.
        coins = _grid.Height * _coinsPerHeight;
        IncrementCoins(coins);
        PlayCoinSFX();
        IncrementScore((coins * 2));
        sfx_water.Play();
        // Waits for the valve turn to finish before any water appears.
        yield return StartCoroutine(RotateValve_Coroutine());
        Utilities.SetActive(_particleSystem, true);
        LineRenderer newLineRenderer = Utilities.Instantiate(_waterFlowLineRendererTemplate, _waterFlowLineRendererTemplate.transform.parent);
        newLineRenderer.SetWidth(_waterWidth, _waterWidth);
        Vector3 position = _spriteStartValve.transform.position;
        // Pulls the water half a unit toward the camera, and every later point reuses this z so
        // all segments share one depth.
        position.z -= 0.5f;
        var zTrail = position.z;
        newLineRenderer.transform.position = _waterFlowLineRendererTemplate.transform.position;
        Utilities.SetActive(newLineRenderer, true);
        newLineRenderer.SetPosition(0, position);
        newLineRenderer.SetPosition(1, position);
        _activeWaterLineRenderers.Add(newLineRenderer);
        // Building a stack from a stack reverses it, so the first Pop returns the start slot and
        // the water follows the path in flow order.
        Stack<PipeSlot> invertedStack = new Stack<PipeSlot>(_waterFlowPath);
        PipeSlot target = invertedStack.Pop();
        PipeSlot previous = target;
        // The start slot's border side is the valve side, which sets the first particle heading.
        GridDirection previousEntry = GetBorderDirection(target);
        Vector3 currentPosition = position;
        _particleSystem.transform.localRotation = GetOrientationForDirection(previousEntry);
        Vector3 direction = target.transform.position - currentPosition;
        direction.z = 0f;
        direction.Normalize();
        // Overshoots the cell centre by half the water width in the travel direction, so segments
        // overlap at the turns.
        Vector3 trueTargetPosition = target.transform.position + direction * _waterWidth * 0.5f;
        while (true)
        {
            while (IsPaused)
            {
                yield return null;
            }
            Vector3 toTarget = trueTargetPosition - currentPosition;
            toTarget.z = 0f;
            // Each frame the front advances speed × deltaTime; at 0.1 units a second and 60 fps
            // that is about 0.0017 units per frame.
            float distanceTravelable = Time.deltaTime * _waterFlowSpeed;
            if (toTarget.magnitude > distanceTravelable)
            {
                Vector3 delta = toTarget.normalized * distanceTravelable;
                currentPosition += delta;
                newLineRenderer.SetPosition(1, currentPosition);
                Utilities.WarpTo(_particleSystem, currentPosition);
            }
            else
            {
                // Within a frame's reach the front snaps to the slot centre. The segment end goes
                // to the overshoot point and a new segment starts from the centre toward the next
                // slot.
                currentPosition = target.transform.position;
                currentPosition.z = zTrail;
                Vector3 realEndPosition = trueTargetPosition;
                realEndPosition.z = zTrail;
                newLineRenderer.SetPosition(1, realEndPosition);
                Utilities.WarpTo(_particleSystem, currentPosition);
                if (invertedStack.Count > 0)
                {
                    previous = target;
                    target = invertedStack.Pop();
                    // Direction from the previous slot to the new one, which is the way the water
                    // is travelling.
                    previousEntry = _grid.GetDirectionalRelationship(previous, target);
                    _particleSystem.transform.localRotation = GetOrientationForDirection(previousEntry);
                    direction = (target.transform.position - currentPosition).normalized;
                    direction.z = 0f;
                    direction.Normalize();
                    trueTargetPosition = target.transform.position + direction * _waterWidth * 0.5f;
                    newLineRenderer = Utilities.Instantiate(_waterFlowLineRendererTemplate, _waterFlowLineRendererTemplate.transform.parent);
                    newLineRenderer.SetWidth(_waterWidth, _waterWidth);
                    newLineRenderer.transform.position = _waterFlowLineRendererTemplate.transform.position;
                    Utilities.SetActive(newLineRenderer, true);
                    newLineRenderer.SetPosition(0, currentPosition);
                    newLineRenderer.SetPosition(1, currentPosition);
                    _activeWaterLineRenderers.Add(newLineRenderer);
                }
                else
                {
                    break;
                }
            }
            yield return null;
        }
        // The exit is the last pipe's openings minus the side the water entered. With several
        // left, as in a cross, the water goes straight on.
        GridDirection pipeDirections = GetDirections(target);
        pipeDirections &= (GridDirection)(~(int)previousEntry.GetOpposite());
        GridDirection finishDirection = (pipeDirections.IsSingular() ? pipeDirections : previousEntry);
        Vector3 spillOrFillPosition = target.GetPositionForDirection(finishDirection);
        spillOrFillPosition.z = zTrail;
        Vector3 spillOrFillDirection = target.GetDirectionForDirection(finishDirection);
        newLineRenderer = Utilities.Instantiate(_waterFlowLineRendererTemplate, _waterFlowLineRendererTemplate.transform.parent);
        newLineRenderer.SetWidth(_waterWidth, _waterWidth);
        newLineRenderer.transform.position = _waterFlowLineRendererTemplate.transform.position;
        Utilities.SetActive(newLineRenderer, true);
        newLineRenderer.SetPosition(0, currentPosition);
        newLineRenderer.SetPosition(1, currentPosition);
        _activeWaterLineRenderers.Add(newLineRenderer);
        // The last segment runs two cell sizes past the exit edge, through the border and into the
        // hose when the exit is the end slot.
        trueTargetPosition = spillOrFillPosition + spillOrFillDirection * GetCellSize() * 2f;
        while (true)
        {
            while (IsPaused)
            {
                yield return null;
            }
            Vector3 toTarget = trueTargetPosition - currentPosition;
            toTarget.z = 0f;
            float distanceTravelable = Time.deltaTime * _waterFlowSpeed;
            if (toTarget.magnitude > distanceTravelable)
            {
                Vector3 delta = toTarget.normalized * distanceTravelable;
                currentPosition += delta;
                newLineRenderer.SetPosition(1, currentPosition);
                Utilities.WarpTo(_particleSystem, currentPosition);
            }
            else
            {
                currentPosition = target.transform.position;
                currentPosition.z = zTrail;
                Vector3 realEndPosition = trueTargetPosition;
                realEndPosition.z = zTrail;
                Utilities.WarpTo(_particleSystem, realEndPosition);
                newLineRenderer.SetPosition(1, realEndPosition);
                break;
            }
            yield return null;
        }
        // A one-second pause lets the final stream show before the board changes.
        yield return new WaitForSeconds(1f);
        // A win starts a new board with a new row count, and ResetGame adds 30 seconds; any other
        // finish ends the minigame.
        if (target.IsEndAdjacent)
        {
            OnWin();
        }
        else
        {
            StartCoroutine(pManager.TakeScreenshot());
            StartCoroutine(MinigameComplete());
        }
        Utilities.SetActive(_particleSystem, false);
        // Cleared only after the reset or the completion call, so input stays blocked until then.
        _isWaterFlowing = false;
    }

    /// <summary>
    /// Turns the start valve by the curve, one step per unpaused frame, and rounds each angle to
    /// whole degrees.
    /// </summary>
    private IEnumerator RotateValve_Coroutine()
    {
        Debug.Log((object)"method RotateValve_Coroutine");
        float duration = Utilities.GetDuration(_valveRotationCurve);
        // Starting one frame early means the first pass evaluates the curve at time 0 after
        // clamping.
        float time = 0f - Time.deltaTime;
        while (time < duration)
        {
            while (IsPaused)
            {
                yield return null;
            }
            time += Time.deltaTime;
            time = Mathf.Clamp(time, 0f, duration);
            // Curve value 0.25 gives a 90 degree z rotation; only z changes, the other Euler
            // angles are kept.
            float newRotationZ = _valveRotationCurve.Evaluate(time) * 360f;
            Vector3 newRotation = _spriteStartValve.transform.localRotation.eulerAngles;
            newRotation.z = Mathf.Round(newRotationZ);
            _spriteStartValve.transform.localRotation = Quaternion.Euler(newRotation);
            yield return null;
        }
    }

    /// <summary>
    /// Random-pitch click sound and a pooled effect at the clicked slot, each skipped when its
    /// reference is not set.
    /// </summary>
    private void PlayPipeFX(PipeSlot touchedSlot)
    {
        Debug.Log((object)"method PlayPipeFX");
        if ((bool)_rotateAudioSource)
        {
            _rotateAudioSource.pitch = UnityEngine.Random.Range(_pitchRange.x, _pitchRange.y);
            _rotateAudioSource.Play();
        }
        if ((bool)_vfxRotate)
        {
            _vfxRotate.Spawn(touchedSlot.transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Also callable from the component's context menu. It stops the water loop, counts the round
    /// and builds a fresh board.
    /// </summary>
    [ContextMenu("OnWin")]
    private void OnWin()
    {
        Debug.Log((object)"method OnWin");
        sfx_water.Stop();
        _roundsWon++;
        ResetGrid();
    }

    /// <summary>
    /// Row count for the next board, drawn at random from _boardSizes.
    /// </summary>
    private int GetGridSize()
    {
        Debug.Log((object)"method GetGridSize");
        return Utilities.RandomElement(_boardSizes);
    }

    /// <summary>
    /// Context-menu entry that rebuilds the board with a random row count.
    /// </summary>
    [ContextMenu("ResetGame")]
    private void ResetGrid()
    {
        Debug.Log((object)"method ResetGrid");
        ResetGame(GetGridSize());
    }

    /// <summary>
    /// Tears down the previous round's water and cells, builds a new 4-column board with inHeight
    /// rows, generates and places the solution, and adds 30 seconds.
    /// </summary>
    private void ResetGame(int inHeight)
    {
        Debug.Log((object)"method ResetGame");
        // Water segments are real instances, so they are destroyed here; slots go back to their
        // pool instead.
        foreach (LineRenderer activeWaterLineRenderer in _activeWaterLineRenderers)
        {
            UnityEngine.Object.Destroy(activeWaterLineRenderer.gameObject);
        }
        _activeWaterLineRenderers.Clear();
        if (_grid != null)
        {
            foreach (PipeSlot item in _grid)
            {
                item.Recycle();
            }
        }
        if (inHeight > 0)
        {
            // Collider bounds are empty while the collider is disabled, so it is enabled only to
            // read _bounds.
            _gridArea.enabled = true;

            // Cells are square and a quarter of the area width wide. Example: area 8×8 with 5 rows
            // gives cell 2 and height 10 > 8, so the width shrinks by 1.25 to 6.4 and the cells
            // become 1.6. With 3 rows the height is 6 and the full width stays.
            float cellWidth = _gridWorldWidth / 4f;
            Vector3 areaSize = new Vector3(_gridWorldWidth, _gridWorldHeight, this._gridArea.size.z);
            float gridHeight = cellWidth * inHeight;
            if (gridHeight > _gridWorldHeight)
            {
                float ratio = gridHeight / _gridWorldHeight;
                areaSize.x = areaSize.x / ratio;
                areaSize.y = _gridWorldHeight;
            }
            else
            {
                areaSize.y = gridHeight;
            }
            this._gridArea.size = areaSize;
            _bounds = _gridArea.bounds;

            // Disabled after reading so that clicks raycast to the slots rather than this
            // collider.
            _gridArea.enabled = false;
            // The width is hard-coded to 4, which the cell-width calculation above relies on.
            _grid = new Grid<PipeSlot>(new GridParameters
            {
                width = 4, height = inHeight
            });
            for (int i = 0; i < _grid.Width; i++)
            {
                for (int j = 0; j < _grid.Height; j++)
                {
                    PipeSlot slot = _slotTemplate.Spawn(slotRoot.transform);
                    Utilities.SetActive(slot, true);
                    slot.ResetForGameplay();
                    // The four corner cells get a fixed corner piece by angle: 90 top-left, 0
                    // top-right, 180 bottom-left and 270 bottom-right. All other cells are
                    // regular.
                    bool flag = i == 0 && j == _grid.Height - 1;
                    bool flag2 = i == _grid.Width - 1 && j == _grid.Height - 1;
                    bool flag3 = i == 0 && j == 0;
                    bool flag4 = i == _grid.Width - 1 && j == 0;
                    if (flag || flag2 || flag3 || flag4)
                    {
                        if (flag)
                        {
                            slot.MakeCornerSlot(90f);
                        }
                        else if (flag2)
                        {
                            slot.MakeCornerSlot(0f);
                        }
                        else if (flag3)
                        {
                            slot.MakeCornerSlot(180f);
                        }
                        else if (flag4)
                        {
                            slot.MakeCornerSlot(270f);
                        }
                    }
                    else
                    {
                        slot.MakeRegularSlot();
                    }
                    // Pooled slots may keep a previous round's scale, so each slot is reset to the
                    // template's scales before the per-cell scaling below multiplies them.
                    slot.transform.localScale = _slotTemplate.transform.localScale;
                    slot.SpriteGrid.transform.localScale = _slotTemplate.SpriteGrid.transform.localScale;
                    slot.SpritePipe.transform.localScale = _slotTemplate.SpritePipe.transform.localScale;
                    slot.UpdateName(i, j);
                    _grid.Set(i, j, slot);
                    // The grid sprite scales by its own current width; the pipe scales by the
                    // cached template width, because a pooled pipe's sprite may differ.
                    float x = GetCellSize();
                    float x2 = slot.SpriteGrid.bounds.size.x;
                    float num = x / x2;
                    slot.SpriteGrid.transform.localScale *= num;
                    float x3 = _cachedSlotTemplatePipeBounds.size.x;
                    float num2 = x / x3;
                    slot.SpritePipe.transform.localScale *= num2;
                    // The slot's local position under slotRoot is set from the world-space
                    // _bounds.
                    slot.transform.localPosition = GetPositionForIndex(i, j);
                }
            }
            // Recurse_Coroutine never yields before its end, so StartCoroutine runs it to
            // completion and the maze and start slot exist on the next line.
            Recurse();
            PipeSlot startSlot = Enumerable.FirstOrDefault(_grid.GetWhere((PipeSlot slot) => slot.IsStartAdjacent));
            // The end is a random border slot more than 2 cells from the start. If none qualifies,
            // no end is set and the path and sprite steps find nothing to do.
            PipeSlot pipeSlot = Utilities.RandomElement(_grid.GetWhere((PipeSlot slot) => !slot.IsStartAdjacent && GetBorderDirection(_grid.GetIndex(slot)) != GridDirection.None && _grid.GetDistance(slot, startSlot) > 2));
            if ((bool)pipeSlot)
            {
                pipeSlot.IsEndAdjacent = true;
            }
            // The solved path is built first and then scrambled, so a solution is known to exist
            // before the player sees the board.
            PopulatePipesToSolve();
            RandomizeSolvedBoard();
            SetupStartAndEndPointSprites();
        }
        else
        {
            // A row count of 0 or less leaves the old grid reference in place, but its slots were
            // already recycled above.
            Debug.LogError((object)"Failed to reset grid because passed template was null.");
        }
        // Runs on both branches, so every reset, including each win, adds 30 seconds.
        AddTimer(30f);
    }

    /// <summary>
    /// Places the start valve on the grid edge beside the start slot and the hose with its clones
    /// outside the end slot.
    /// </summary>
    private void SetupStartAndEndPointSprites()
    {
        Debug.Log((object)"method SetupStartAndEndPointSprites");
        PipeSlot pipeSlot = Enumerable.FirstOrDefault(_grid.GetWhere((PipeSlot slot) => slot.IsStartAdjacent));
        GridDirection borderDirection = GetBorderDirection(pipeSlot);
        Index inIndex = _grid.GetIndex(pipeSlot);
        // Steps one index past the grid on the start slot's border side, for example (0,2) with
        // Left becomes (-1,2).
        switch (borderDirection)
        {
            case GridDirection.Down:
                inIndex.y--;
                break;
            case GridDirection.Up:
                inIndex.y++;
                break;
            case GridDirection.Left:
                inIndex.x--;
                break;
            case GridDirection.Right:
                inIndex.x++;
                break;
        }
        float z = Utilities.GetZ(_spriteStartValve.transform);
        _spriteStartValve.transform.localPosition = GetPositionForIndex(inIndex);
        Vector3 position = _spriteStartValve.transform.position;
        Vector3 position2 = pipeSlot.transform.position;
        // Halfway between the outside cell centre and the start slot centre is the grid edge: with
        // left edge -4 and cell 2, (-5 + -3) / 2 = -4.
        Vector3 position3 = (position2 + position) / 2f;
        position3.z = z;
        _spriteStartValve.transform.position = position3;
        PipeSlot pipeSlot2 = Enumerable.FirstOrDefault(_grid.GetWhere((PipeSlot slot) => slot.IsEndAdjacent));
        GridDirection borderDirection2 = GetBorderDirection(pipeSlot2);
        float z2 = Utilities.GetZ(_spriteEndHose.transform);
        // The hose sits where the end slot meets its border side. Its own z is restored afterward
        // so its depth is not taken from the slot.
        Vector3 positionForDirection = pipeSlot2.GetPositionForDirection(borderDirection2);
        _spriteEndHose.transform.position = positionForDirection;
        Utilities.SetZ(_spriteEndHose.transform, z2);
        Debug.Log((object)("Direction = " + borderDirection2));
        // Turns the hose to match the end slot's border side; a left border keeps the sprite's own
        // orientation.
        switch (borderDirection2)
        {
            case GridDirection.Down:
                _spriteEndHose.transform.rotation = Quaternion.Euler(0f, 0f, 90f);
                break;
            case GridDirection.Left:
                _spriteEndHose.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                break;
            case GridDirection.Right:
                _spriteEndHose.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
                break;
            case GridDirection.Up:
                _spriteEndHose.transform.rotation = Quaternion.Euler(0f, 0f, -90f);
                break;
        }

        // Each clone's position comes from the edge of the piece before it, so the hose must be
        // placed before the first clone and the first clone before the second.
        _secondSpriteEndHose.transform.rotation = _spriteEndHose.transform.rotation;
        _secondSpriteEndHose.transform.position = GetEdgeFromDirection(_spriteEndHose, borderDirection2);
        _thirdSpriteEndHose.transform.rotation = _spriteEndHose.transform.rotation;
        _thirdSpriteEndHose.transform.position = GetEdgeFromDirection(_secondSpriteEndHose, borderDirection2);
    }

    /// <summary>
    /// Point on a sprite's bounds in the given direction, found by the bounds helper for that
    /// direction, with TopCenter for None or a combined mask.
    /// </summary>
    private Vector3 GetEdgeFromDirection(SpriteRenderer inSprite, GridDirection inDirection)
    {
        switch (inDirection)
        {
            case GridDirection.Left:
                return inSprite.bounds.Left();
            case GridDirection.Right:
                return inSprite.bounds.Right();
            case GridDirection.Up:
                return inSprite.bounds.TopCenter();
            case GridDirection.Down:
                return inSprite.bounds.BottomCenter();
            default:
                return inSprite.bounds.TopCenter();
        }
    }

    /// <summary>
    /// Turns the maze path to the end slot into a solved pipe line. Each slot gets an elbow or a
    /// straight, at the angle GetDirections needs to open toward both the previous and the next
    /// slot.
    /// </summary>
    private void PopulatePipesToSolve()
    {
        Debug.Log((object)"method PopulatePipesToSolve");
        PipeSlot pipeSlot = Enumerable.FirstOrDefault(_grid.GetWhere((PipeSlot slot) => slot.IsEndAdjacent));
        if ((bool)pipeSlot)
        {
            bool flag = _pathToBorderNodes.ContainsKey(pipeSlot);
            if (flag)
            {
                // This stack enumerates from the start slot to the end slot, so index 0 is the
                // start and the last index is the end.
                Stack<PipeSlot> stack = _pathToBorderNodes[pipeSlot];
                _solvablePath = stack;
                for (int i = 0; i < stack.Count; i++)
                {
                    PipeSlot pipeSlot2 = Enumerable.ElementAt(stack, i);
                    PipeSlot pipeSlot3 = ((i <= 0) ? null : Enumerable.ElementAt(stack, i - 1));
                    PipeSlot pipeSlot4 = ((i < stack.Count - 1) ? Enumerable.ElementAt(stack, i + 1) : null);
                    // Sides toward the previous and the next slot. The first slot uses its border
                    // side as the inflow and the last uses it as the outflow.
                    GridDirection gridDirection = ((!(pipeSlot3 == null)) ? _grid.GetDirectionalRelationship(pipeSlot2, pipeSlot3) : GetBorderDirection(pipeSlot2));
                    GridDirection gridDirection2 = ((!(pipeSlot4 == null)) ? _grid.GetDirectionalRelationship(pipeSlot2, pipeSlot4) : GetBorderDirection(pipeSlot2));
                    // Perpendicular sides need an elbow; the first table entry of type Elbow
                    // supplies the sprite.
                    if (gridDirection == GridDirection.Up && gridDirection2 == GridDirection.Left || (gridDirection == GridDirection.Up && gridDirection2 == GridDirection.Right) || (gridDirection == GridDirection.Left && gridDirection2 == GridDirection.Down) || (gridDirection == GridDirection.Left && gridDirection2 == GridDirection.Up) || (gridDirection == GridDirection.Right && gridDirection2 == GridDirection.Down) || (gridDirection == GridDirection.Right && gridDirection2 == GridDirection.Up) || (gridDirection == GridDirection.Down && gridDirection2 == GridDirection.Left) || (gridDirection == GridDirection.Down && gridDirection2 == GridDirection.Right))
                    {
                        SpriteToDirection spriteToDirection2 = Enumerable.FirstOrDefault(Enumerable.Where(_spriteToDirections, delegate(SpriteToDirection definition)
                        {
                            return definition.pipeType == PipeType.Elbow;
                        }));
                        pipeSlot2.SpritePipe.sprite = spriteToDirection2.sprite;
                        // Each angle turns an Up+Right opening into the needed pair under
                        // GetDirections, e.g. 90 gives Left+Up and -90 gives Right+Down.
                        if (gridDirection == GridDirection.Up && gridDirection2 == GridDirection.Right)
                        {
                            pipeSlot2.SetAngle(0f);
                        }
                        if (gridDirection == GridDirection.Up && gridDirection2 == GridDirection.Left)
                        {
                            pipeSlot2.SetAngle(90f);
                        }
                        if (gridDirection == GridDirection.Left && gridDirection2 == GridDirection.Down)
                        {
                            pipeSlot2.SetAngle(180f);
                        }
                        if (gridDirection == GridDirection.Left && gridDirection2 == GridDirection.Up)
                        {
                            pipeSlot2.SetAngle(90f);
                        }
                        if (gridDirection == GridDirection.Right && gridDirection2 == GridDirection.Down)
                        {
                            pipeSlot2.SetAngle(-90f);
                        }
                        if (gridDirection == GridDirection.Right && gridDirection2 == GridDirection.Up)
                        {
                            pipeSlot2.SetAngle(0f);
                        }
                        if (gridDirection == GridDirection.Down && gridDirection2 == GridDirection.Left)
                        {
                            pipeSlot2.SetAngle(180f);
                        }
                        if (gridDirection == GridDirection.Down && gridDirection2 == GridDirection.Right)
                        {
                            pipeSlot2.SetAngle(-90f);
                        }
                    }
                    else if ((gridDirection == GridDirection.Up && gridDirection2 == GridDirection.Down) || (gridDirection == GridDirection.Down && gridDirection2 == GridDirection.Up) || (gridDirection == GridDirection.Left && gridDirection2 == GridDirection.Right) || (gridDirection == GridDirection.Right && gridDirection2 == GridDirection.Left))
                    {
                        // Opposite sides need a straight. Angle 0 keeps it Left-Right and 90 turns
                        // it to Down-Up.
                        SpriteToDirection spriteToDirection = Enumerable.FirstOrDefault(Enumerable.Where(_spriteToDirections, delegate(SpriteToDirection definition)
                        {
                            return definition.pipeType == PipeType.Straight;
                        }));
                        pipeSlot2.SpritePipe.sprite = spriteToDirection.sprite;
                        if ((gridDirection == GridDirection.Up && gridDirection2 == GridDirection.Down) || (gridDirection2 == GridDirection.Up && gridDirection == GridDirection.Down))
                        {
                            pipeSlot2.SetAngle(90f);
                        }
                        else if ((gridDirection == GridDirection.Left && gridDirection2 == GridDirection.Right) || (gridDirection2 == GridDirection.Left && gridDirection == GridDirection.Right))
                        {
                            pipeSlot2.SetAngle(0f);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scrambles the solved board: every path slot but the start moves to a different quarter-turn
    /// angle, and cells outside the path get a random sprite and angle.
    /// </summary>
    private void RandomizeSolvedBoard()
    {
        PipeSlot pipeSlot = Enumerable.FirstOrDefault(_grid.GetWhere((PipeSlot slot) => slot.IsEndAdjacent));
        if ((bool)pipeSlot)
        {
            float[] availableAngles = new float[4]
            {
                0f,
                90f,
                180f,
                270f
            };
            bool flag = _pathToBorderNodes.ContainsKey(pipeSlot);
            if (flag)
            {
                Stack<PipeSlot> stack = _pathToBorderNodes[pipeSlot];
                for (int i = 0; i < stack.Count; i++)
                {
                    PipeSlot pipeSlot2 = Enumerable.ElementAt(stack, i);
                    if (!pipeSlot2.IsStartAdjacent)
                    {
                        // Excluding the current angle means no path pipe, except the start, stays
                        // on the exact angle PopulatePipesToSolve gave it.
                        pipeSlot2.SetAngle(Utilities.RandomElement(Enumerable.Where(availableAngles, (float angle) => !Mathf.Approximately(angle, pipeSlot2.EffectiveAngle))));
                    }
                }
                // Only cells whose IsPipe is false are refilled, so the path pipes keep their
                // sprites.
                foreach (PipeSlot item in _grid)
                {
                    if (!item.IsPipe)
                    {
                        SpriteToDirection spriteToDirection3 = Utilities.RandomElement(_spriteToDirections);
                        item.SpritePipe.sprite = spriteToDirection3.sprite;
                        item.SetAngle(Utilities.RandomElement(availableAngles));
                    }
                }
            }
        }
    }

    /// <summary>
    /// The coroutine has no yield before its end, so this call finishes the whole maze before
    /// returning.
    /// </summary>
    private void Recurse()
    {
        StartCoroutine(Recurse_Coroutine());
    }

    /// <summary>
    /// Carves a maze with a randomized depth-first walk from a random border slot, which becomes
    /// the start slot. Walls between neighbouring slots are removed as the walk steps. Each time
    /// the walk first stands on a border slot, a copy of the walk stack is stored as that slot's
    /// path.
    /// </summary>
    private IEnumerator Recurse_Coroutine()
    {
        _pathToBorderNodes.Clear();
        Stack<PipeSlot> _visitedSlots = new Stack<PipeSlot>();
        PipeSlot current = null;
        // Any border slot, corners included, may become the start.
        current = Utilities.RandomElement(_grid.GetWhere((PipeSlot slot) => GetBorderDirection(_grid.GetIndex(slot)) != GridDirection.None));
        current.IsVisited = true;
        current.IsStartAdjacent = true;
        _visitedSlots.Push(current);
        // Loops until every cell has been visited.
        while (Enumerable.Count(_grid.GetWhere((PipeSlot node) => !node.IsVisited)) > 0)
        {
            // A random unvisited neighbour; null when there is none, which leads to backtracking.
            PipeSlot visited = Utilities.RandomElement(Enumerable.Where(_grid.GetCardinalAdjacent(current), (PipeSlot node) => !node.IsVisited));
            if (visited != null)
            {
                GridDirection relationship = _grid.GetDirectionalRelationship(current, visited);
                if (relationship != GridDirection.None)
                {
                    visited.IsVisited = true;
                    _visitedSlots.Push(visited);
                    // Both sides of the shared wall are removed, so each slot records the opening
                    // to the other.
                    if (relationship == GridDirection.Left)
                    {
                        current.RemoveWall(GridDirection.Left);
                        visited.RemoveWall(GridDirection.Right);
                    }
                    else if (relationship == GridDirection.Right)
                    {
                        current.RemoveWall(GridDirection.Right);
                        visited.RemoveWall(GridDirection.Left);
                    }
                    else if (relationship == GridDirection.Up)
                    {
                        current.RemoveWall(GridDirection.Up);
                        visited.RemoveWall(GridDirection.Down);
                    }
                    else if (relationship == GridDirection.Down)
                    {
                        current.RemoveWall(GridDirection.Down);
                        visited.RemoveWall(GridDirection.Up);
                    }
                    // The walk continues from the new cell, so the stack always holds the path
                    // from the start to it.
                    current = visited;
                }
            }
            else if (_visitedSlots.Count > 0)
            {
                // Backtracking pops a slot and pushes it back only when it still has an unvisited
                // neighbour, so a finished branch drops off the stack.
                current = _visitedSlots.Pop();
                bool hasValidVisited = Utilities.RandomElement(Enumerable.Where(_grid.GetCardinalAdjacent(current), (PipeSlot node) => !node.IsVisited)) != null;
                if (hasValidVisited)
                {
                    _visitedSlots.Push(current);
                }
            }
            else
            {
                // With the stack empty, the walk restarts from a random edge cell.
                IEnumerable<PipeSlot> edges = _grid.GetWhere((PipeSlot slot) =>
                {
                    Index chosenIndex = _grid.GetIndex(slot);
                    return chosenIndex.x == 0 || chosenIndex.x == _grid.Width - 1 || chosenIndex.y == 0 || chosenIndex.y == _grid.Height - 1;
                });
                current = Utilities.RandomElement(edges);
                if ((bool)current)
                {
                    current.IsVisited = true;
                    _visitedSlots.Push(current);
                }
            }
            // Only the first visit to each border slot is recorded, so each path is the one in
            // place when the walk first stood there.
            if ((bool)current && GetBorderDirection(_grid.GetIndex(current)) != 0 && !_pathToBorderNodes.ContainsKey(current))
            {
                // The copy enumerates from the start slot to this slot, the order
                // PopulatePipesToSolve and RandomizeSolvedBoard rely on.
                Stack<PipeSlot> localSlots = new Stack<PipeSlot>(_visitedSlots);
                _pathToBorderNodes.Add(current, localSlots);
            }
        }
        UnityEngine.Debug.Log((object)"Done recursing maze.");
        yield break;
    }

    private GridDirection GetBorderDirection(PipeSlot inSlot)
    {
        return GetBorderDirection(_grid.GetIndex(inSlot));
    }

    /// <summary>
    /// Side of the grid a cell touches, or None inside. Columns are checked first, so a corner
    /// reports Left or Right, never Up or Down.
    /// </summary>
    private GridDirection GetBorderDirection(Index inIndex)
    {
        if (inIndex.x == 0)
        {
            return GridDirection.Left;
        }
        if (inIndex.x == _grid.Width - 1)
        {
            return GridDirection.Right;
        }
        if (inIndex.y == 0)
        {
            return GridDirection.Down;
        }
        if (inIndex.y == _grid.Height - 1)
        {
            return GridDirection.Up;
        }
        return GridDirection.None;
    }

    /// <summary>
    /// Particle heading for a flow direction, measured from Right as 0 degrees and
    /// counter-clockwise; anything else gives no rotation.
    /// </summary>
    private Quaternion GetOrientationForDirection(GridDirection inDirection)
    {
        switch (inDirection)
        {
            case GridDirection.Left:
                return Quaternion.Euler(0f, 0f, 180f);
            case GridDirection.Right:
                return Quaternion.Euler(0f, 0f, 0f);
            case GridDirection.Down:
                return Quaternion.Euler(0f, 0f, -90f);
            case GridDirection.Up:
                return Quaternion.Euler(0f, 0f, 90f);
            default:
                return Quaternion.identity;
        }
    }

    /// <summary>
    /// In play mode, draws a wire sphere on each slot of CurrentDebugPath when the object is
    /// selected.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (Application.isPlaying && CurrentDebugPath != null)
        {
            int num = 0;
            foreach (PipeSlot item in CurrentDebugPath)
            {
                // Color goes from red to blue in enumeration order: the water path starts red at
                // its last slot, while a recorded border path starts red at the start slot.
                Color color = Color.Lerp(Color.red, Color.blue, (float)num++ / (float)CurrentDebugPath.Count);
                Gizmos.color = color;
                Gizmos.DrawWireSphere(item.transform.position, 0.2f);
            }
        }
    }

    /// <summary>
    /// Re-traces the water after a rotation finishes and starts the animation when the start and
    /// end slots are connected.
    /// </summary>
    public void OnRotationComplete()
    {
        Debug.Log((object)"method OnRotationComplete");
        bool flag = DetermineFlowOfWater();
        if (flag)
        {
            StartFlowOfWater();
        }
    }

    /// <summary>
    /// One inspector entry linking a pipe sprite to its kind and its open sides at angle 0.
    /// </summary>
    [Serializable]
    public class SpriteToDirection
    {
        public Sprite sprite;

        public PipeType pipeType;

        /// <summary>
        /// Unrotated open sides; GetDirections ORs them together and turns them by the slot's
        /// angle.
        /// </summary>
        public GridDirection[] directions;
    }

    /// <summary>
    /// PopulatePipesToSolve picks only Straight and Elbow entries; any kind can appear on filler
    /// cells.
    /// </summary>
    public enum PipeType
    {
        Straight,
        Cross,
        Elbow
    }
}
