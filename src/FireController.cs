/*
 * Runs a fire-fighting minigame. A grid of pooled trees is laid out in the space between the top
 * and bottom UI mattes, and some of the trees start out burning. The player aims a water hose by
 * holding the pointer. AttemptFireSpread sends a spark along an arc toward a free neighbour of a
 * given tree; the spark lights that neighbour unless water puts it out first, which scores a
 * point. When every tree is out, the grid slides off screen, is rebuilt with one more burning
 * tree, slides back and adds 30 seconds. When the timer reaches zero, rain plays, the game waits
 * briefly for the fires to die, takes a screenshot and completes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class FireController : MinigameControllerBase
{
	[SerializeField] private WaterHose _hose = null;
	[SerializeField] private GameObject _sparkPrefab = null;
	[SerializeField] private FieryTree _treeTemplate = null;
	[SerializeField] private ParticleSystem _endGameRain = null;

	/// <summary>
	/// GetTimeScale maps elapsed game time through this curve, so with the default keys the timer
	/// runs at 1x at elapsed 0 and 20x at elapsed 360.
	/// </summary>
	[SerializeField] private AnimationCurve _timeAccelerationCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(360f, 20f));

	/// <summary>
	/// World box of the grid area, captured before the area is moved to the screen centre; cell
	/// sizes and the trees' local positions are derived from its min and size.
	/// </summary>
	private Bounds _bounds = new Bounds();
	private List<FieryTree> _trees = new List<FieryTree>();
	private Grid<FieryTree> _grid = null;
	/// <summary>
	/// Trees that a spark is already flying toward, so AttemptFireSpread never aims a second spark
	/// at the same tree; ManageSpark_Coroutine adds and removes the entries.
	/// </summary>
	private HashSet<FieryTree> _activeFireSpreadTargets = new HashSet<FieryTree>();

	[SerializeField] private BoxCollider _gridArea = null;
	[SerializeField] private Transform _tweenOut = null;
	[SerializeField] private Transform _tweenIn = null;
	[SerializeField] private Vector3 _worldSpaceFingerOffset = new Vector3(0f, 5f, 0f);
	[SerializeField] private float _sparkTargetOffsetY = 0f;
	[SerializeField] private float _sparkTweenDuration = 0f;
	[SerializeField] private GameObject _vfxPop = null;
	[SerializeField] private GameObject _vfxSparkSpawn = null;
	[SerializeField] private Vector3 _sparkSpawnOffset = new Vector3();

	[SerializeField] private AudioClip _stageCompleteClip = null;
	[SerializeField] private AudioClip _sparkCreatedClip = null;
	[SerializeField] private AudioClip _sparkDestroyedClip = null;

	public Grid<FieryTree> Grid
	{
		get
		{
			return _grid;
		}
	}

	private bool _exiting = false;
	public bool IsExiting { get { return _exiting; } }

	private bool _isResetting = false;
	public bool IsResetting { get { return _isResetting; } }

	/// <summary>
	/// The template tree sprite's bounds, read once before the template is pooled and used to scale
	/// every spawned tree.
	/// </summary>
	private Bounds _cachedTemplateBounds;
	
	/// <summary>
	/// The amount of margin to use on the side edges of the screen.
	/// </summary>
	[SerializeField] private float _squareMarginX = 0f;
	
	/// <summary>
	/// The amount of margin to use on the top and bottom edges of the screen.
	/// </summary>
	[SerializeField] private float _squareMarginY = 0.025f;

	/// <summary>
	/// The amount of margin to use on the side edges of the screen.
	/// </summary>
	[SerializeField] private float _tallMarginX = 0.05f;

	/// <summary>
	/// The amount of margin to use on the top and bottom edges of the screen.
	/// </summary>
	[SerializeField] private float _tallMarginY = 0.025f;

	/// <summary>
	/// With 3x3, the first layout lights 9 / 2 = 4 trees (integer division).
	/// </summary>
	[SerializeField] private int _gridWidth = 3;
	[SerializeField] private int _gridHeight = 3;
	
	
	/// <summary>
	/// The amount of margin between the cells to use on the tall-ish screens.
	/// </summary>
	[SerializeField] [FormerlySerializedAs("_cellMargins")] private float _cellMarginsTall = 1f;

	/// <summary>
	/// The amount of margin between the cells to use on the square-ish screens.
	/// </summary>
	[SerializeField] private float _cellMarginsSquare = 1f;

	/// <summary>
	/// Width over height; values above 0.66 select the square-ish margins, so a 9:16 portrait
	/// screen (0.5625) uses the tall ones.
	/// </summary>
	public float ScreenAspect
	{
		get
		{
			return (float)Screen.width / Screen.height;
		}
	}

	protected override void Start()
	{
		base.Start();
		_sparkPrefab.CreatePool();
		StartCoroutine(Start_Coroutine());
	}

	/// <summary>
	/// Delays layout by one frame after Start, then sizes and centres the grid area, places the
	/// hose, builds the first grid and starts the timer.
	/// </summary>
	private IEnumerator Start_Coroutine()
	{
		yield return null;

		float startZ = Utilities.GetZ(_gridArea.transform);

		float marginX = ScreenAspect > 0.66f ? _squareMarginX : _tallMarginX;
		float marginY = ScreenAspect > 0.66f ? _squareMarginY : _tallMarginY;
		Vector3 blTopMatte = NGUIMath.CalculateAbsoluteWidgetBounds(
			MinigameUIController.topMatte.transform).min;
		Vector3 tlBotMatte = NGUIMath.CalculateAbsoluteWidgetBounds(
			MinigameUIController.bottomMatte.transform).max;
		// The matte edges go through the UI camera into viewport space and then back to world
		// space on the main camera at its far plane, so the grid fills the gap between the mattes
		// minus the viewport margins.
		Vector3 tlLogical = UICamera.mainCamera.WorldToViewportPoint(blTopMatte);
		Vector3 blLogical = UICamera.mainCamera.WorldToViewportPoint(tlBotMatte);
		Vector3 tl = Camera.main.ViewportToWorldPoint(new Vector3(marginX, tlLogical.y - marginY, Camera.main.farClipPlane));
		Vector3 bl = Camera.main.ViewportToWorldPoint(new Vector3(marginX, blLogical.y + marginY, Camera.main.farClipPlane));
		Vector3 tr = Camera.main.ViewportToWorldPoint(new Vector3(1.0f - marginX, tlLogical.y - marginY, Camera.main.farClipPlane));
		float worldWidth = tr.x - tl.x;
		float worldHeight = tr.y - bl.y;

		// Horizontally the grid sits at the screen middle, vertically midway between the two matte
		// edges, at the grid area's original z.
		Vector3 center = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0.0f));
		float topView = UICamera.mainCamera.WorldToViewportPoint(blTopMatte).y;
		float botView = UICamera.mainCamera.WorldToViewportPoint(tlBotMatte).y;
		float averageViewportY = (topView + botView) / 2f;
		Vector3 averageWorldY = Camera.main.ViewportToWorldPoint(new Vector3(0f, averageViewportY, Camera.main.farClipPlane));
		center.y = averageWorldY.y;
		center.z = startZ;

		// Scale is reset first so the collider size is in world units; the bounds are read before
		// the move on the next line.
		_gridArea.transform.localScale = Vector3.one;
		_gridArea.center = Vector3.forward;
		_gridArea.size = new Vector3(worldWidth, worldHeight, _gridArea.size.z);
		_bounds = _gridArea.bounds;
		_gridArea.transform.position = center;

		_cachedTemplateBounds = _treeTemplate.SpriteTree.bounds;

		_treeTemplate.CreatePool();

		// The hose is warped to the horizontal centre of the bottom matte's top edge, halfway
		// between the near and far clip planes.
		Vector3 viewportBottom = UICamera.mainCamera.WorldToViewportPoint(tlBotMatte);
		viewportBottom.x = 0.5f;
		viewportBottom.z = (Camera.main.farClipPlane - Camera.main.nearClipPlane) / 2f;
		Vector3 worldBottom = Camera.main.ViewportToWorldPoint(viewportBottom);
		Utilities.WarpTo(_hose.transform, worldBottom, AxisFlags.XYZ);

		_treesOnFireCount = _gridWidth * _gridHeight / 2;
		ResetGrid(_gridWidth, _gridHeight);
		StartTimer();
	}

	private float GetCellMargins()
	{
		return ScreenAspect > 0.66f ? _cellMarginsSquare : _cellMarginsTall;
	}

	/// <summary>
	/// The number of trees that will be on fire after a grid reset.  Incremented by one after resetting
	/// each time so the game becomes more difficult.
	/// </summary>
	private int _treesOnFireCount = 0;

	/// <summary>
	/// Recycles the old trees and fills a new grid column by column, scaling each tree to the cell
	/// width and placing it by index. It then lights a random set of distinct trees and raises the
	/// count for the next reset.
	/// </summary>
	private void ResetGrid(int inWidth, int inHeight)
	{
		foreach (FieryTree t in _trees)
		{
			t.Recycle();
		}

		_trees.Clear();

		_grid = new Grid<FieryTree>(new GridParameters
		{
			width = inWidth, 
			height = inHeight
		});
		
		for (int i = 0; i < _grid.Width; ++i)
		{
			for (int j = 0; j < _grid.Height; ++j)
			{
				FieryTree cell = _treeTemplate.Spawn(_gridArea.transform);
				cell.ResetForSpawn();
				// Restoring the template scale before the multiply below keeps a recycled tree's
				// earlier scaling from compounding.
				cell.transform.localScale = _treeTemplate.transform.localScale;
				Utilities.SetActive(cell, true);

				_grid.Set(i, j, cell);

				// Scale factor is the cell width minus a margin on each side, divided by the
				// template sprite height; cell width 4, margin 1 and height 2 give (4 - 2) / 2 =
				// 1.
				float templateSizeY = _cachedTemplateBounds.size.y;
				float desiredWidth = GetCellSizeX() - GetCellMargins() * 2f;
				float percentOfCurrent = desiredWidth / templateSizeY;
				cell.transform.localScale *= percentOfCurrent;
				cell.transform.localPosition = GetPositionForIndex(i, j);
				
				_trees.Add(cell);
			}
		}

		// Randomly set tree on fire(s).
		
		int remainingNeeded = Mathf.Min(_treesOnFireCount, _trees.Count);
		// Picks are drawn from a copy and removed after use, so each lit tree is distinct. Once
		// six or more are needed, each pick has a coin-flip chance of a second AddFire.
		List<FieryTree> organizerList = _trees.ToList();
		for (int i = 0; i < remainingNeeded; ++i)
		{
			FieryTree tree = organizerList.RandomElement();
			if (tree)
			{
				tree.AddFire();
				if (remainingNeeded >= 6)
				{
					bool addToSecondIndex = Utilities.RandomBool();
					if (addToSecondIndex)
					{
						tree.AddFire();
					}
				}
				organizerList.Remove(tree);
			}
		}

		// Each reset lights one more tree than the last.
		_treesOnFireCount++;
	}

	public Vector3 GetPositionForIndex(Index inIndex)
	{
		return GetPositionForIndex(inIndex.x, inIndex.y);
	}

	/// <summary>
	/// A cell centre is the box min, plus i / width of the box, plus half a cell. With min x -6,
	/// width 12 and 3 columns, i = 1 gives -6 + 4 + 2 = 0.
	/// </summary>
	public Vector3 GetPositionForIndex(int i, int j)
	{
		float percentX = (float)i / _grid.Width;
		float percentY = (float)j / _grid.Height;

		float x = _bounds.min.x + (percentX * _bounds.size.x) + (GetCellSizeX() * 0.5f);
		float y = _bounds.min.y + (percentY * _bounds.size.y) + (GetCellSizeY() * 0.5f);

		return new Vector3(x, y, Utilities.GetZ(transform));
	}

	public float GetCellSizeX()
	{
		float width = _bounds.size.x / _grid.Width;
		return width;
	}

	public float GetCellSizeY()
	{
		float height = _bounds.size.y / _grid.Height;
		return height;
	}

	/// <summary>
	/// Skipped while paused or exiting. When time runs out, the hose is shut off and the exit
	/// starts; otherwise the hose aims and sprays. Afterwards, if no tree burns, a reset begins.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if (IsPaused || _exiting)
		{
			return;
		}

		if (GetTime() <= 0f)
		{
			if (!_exiting)
			{
				_hose.UpdateState(false);
				StopTimer();
				StartCoroutine(Exit_Coroutine());
			}
		}
		else
		{
			if (Input.GetMouseButton(0))
			{
				// The hose turns only when the ray hits a collider; the finger offset lifts the
				// aim point above the touch.
				Ray ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0f));
				RaycastHit hit;
				bool rayed = Physics.Raycast(ray, out hit);
				if (rayed && hit.collider != null)
				{
					_hose.LookAt(hit.point + _worldSpaceFingerOffset);
				}
			}

			bool holding = IsHoldingOverGameArea();
			_hose.UpdateState(holding);
		}

		// StartCoroutine runs Exit_Coroutine up to its first yield at once, so on the timeout
		// frame _exiting is already true here and no reset starts.
		if (!_isResetting && !_exiting)
		{
			bool allTreesOut = true;
			foreach (FieryTree tree in _trees)
			{
				if (tree.IsOnFire)
				{
					allTreesOut = false;
					break;
				}
			}
			if (allTreesOut)
			{
				ResetGridForAllTreesPutOut();
			}
		}
	}

	[ContextMenu("Reset Grid")]
	private void ResetGridForAllTreesPutOut()
	{
		// Prevents overlapping reset coroutines, including when this is run from the context menu.
		if (_isResetting)
		{
			return;
		}

		StartCoroutine(ResetGrid_Coroutine());
	}

	/// <summary>
	/// Stops the spreading, eases the grid out to _tweenOut over one second, rebuilds it, eases it
	/// in from _tweenIn and then restarts the spreading. Only x is animated; y and z stay pinned.
	/// </summary>
	private IEnumerator ResetGrid_Coroutine()
	{
		_isResetting = true;

		foreach (FieryTree tree in _trees)
		{
			tree.StopFireSpreading();
		}

		const float MATH_IN_OUT_DURATION = 1f;
		Vector3 gridStartPosition = _gridArea.transform.position;
		// Starting at minus one frame makes the first loop pass evaluate the ease at t = 0, the
		// start position.
		float t = -Time.deltaTime;
		while (t < MATH_IN_OUT_DURATION)
		{
			t += Time.deltaTime;
			t = Mathf.Clamp(t, 0f, MATH_IN_OUT_DURATION);
			Vector3 position = UtilitiesMath.EaseInOutBackElastic(t, gridStartPosition, _tweenOut.position, MATH_IN_OUT_DURATION);
			position.y = gridStartPosition.y;
			position.z = gridStartPosition.z;
			_gridArea.transform.position = position;
			yield return null;
		}

		AddTimer(30f);

		PlaySound(_stageCompleteClip, 1f);

		ResetGrid(_gridWidth, _gridHeight);

		t = -Time.deltaTime;
		while (t < MATH_IN_OUT_DURATION)
		{
			t += Time.deltaTime;
			t = Mathf.Clamp(t, 0f, MATH_IN_OUT_DURATION);
			Vector3 position = UtilitiesMath.EaseInOutBackElastic(t, _tweenIn.position, gridStartPosition, MATH_IN_OUT_DURATION);
			position.y = gridStartPosition.y;
			position.z = gridStartPosition.z;
			_gridArea.transform.position = position;
			yield return null;
		}

		// Sparks in flight abort while this flag is set, so it is cleared before spreading
		// resumes.
		_isResetting = false;

		// Restart any statuses
		foreach (FieryTree tree in _trees)
		{
			tree.StartFireSpreading();
		}

		yield break;
	}

	private IEnumerator Exit_Coroutine()
	{
		_exiting = true;
		Utilities.SetActive(_endGameRain, true);
		_endGameRain.Play();

		// Wait while any tree is still on fire, for at most two seconds
		bool done = true;
		float f = 2f;
		// The loop always runs at least one frame, and ends once no tree burns or about two
		// seconds of frame time have passed.
		while (done && f > 0f)
		{
			done = false;
			foreach (FieryTree tree in _trees)
			{
				if (tree.IsOnFire)
				{
					done = true;
					break;
				}
			}

            f -= Time.deltaTime;

            yield return null;
        }

		// The screenshot coroutine runs alongside this one; completion follows half a second
		// later.
		StartCoroutine(pManager.TakeScreenshot());
		yield return new WaitForSeconds(0.5f);
		
		StartCoroutine(MinigameComplete());
		_exiting = false;
	}

	/// <summary>
	/// Determines whether the user is currently pressing the mouse and not behind the Game UI.
	/// </summary>
	/// <returns><c>true</c> if this instance is holding over game area; otherwise, <c>false</c>.</returns>
	public bool IsHoldingOverGameArea()
	{
		if (Input.GetMouseButton(0))
		{
			Ray ray = UICamera.mainCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			bool rayed = Physics.Raycast(ray, out hit);
			// True when the UI ray hits nothing, or hits a collider whose name lacks
			// "PauseButton", so pressing pause doesn't spray.
			bool overGameArea = !rayed || (hit.collider && !hit.collider.name.Contains("PauseButton"));
			return overGameArea;
		}
		return false;
	}

	protected override float GetTimeScale()
	{
		return _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
	}

	/// <summary>
	/// Keeps the cardinal neighbours that aren't burning and aren't already targeted, picks one at
	/// random and launches a spark at it; if nothing is picked, no spark is sent.
	/// </summary>
	public void AttemptFireSpread(FieryTree inTree)
	{
		IEnumerable<FieryTree> eligibles = Grid.GetCardinalAdjacent(inTree).Where(
			otherTree => 
			{
				bool aVictim = 
					!otherTree.IsOnFire &&
					!_activeFireSpreadTargets.Contains(otherTree);
				return aVictim;
			});

		FieryTree selection = eligibles.RandomElement();
		if (selection)
		{
			StartCoroutine(ManageSpark_Coroutine(selection, inTree));
		}
	}

	/// <summary>
	/// Flies a spark from a random fire point on the source tree to the target over
	/// _sparkTweenDuration. X eases straight across, while y eases up to a peak in the first half
	/// and down to the target in the second.
	/// </summary>
	private IEnumerator ManageSpark_Coroutine(FieryTree inTargetTree, FieryTree inSourceTree)
	{
		_activeFireSpreadTargets.Add(inTargetTree);

		// Start Spark
		Vector3 randomFirePosition = inSourceTree.GetRandomFirePosition() + _sparkSpawnOffset;
		FireSpark spark = _sparkPrefab.Spawn(transform, randomFirePosition, inTargetTree.transform.rotation).GetComponent<FireSpark>();
		spark.ResetForSpawn();
		Vector3 zModifiedPosition = spark.transform.position;
		zModifiedPosition.z -= 5f; // prevent weird 2d sprite / 3d particle issues
		spark.transform.position = zModifiedPosition;

		PlaySound(_sparkCreatedClip, 1f);

		if (_vfxSparkSpawn)
		{
			_vfxSparkSpawn.Spawn(spark.transform.position, Quaternion.identity);
		}

		float startY = randomFirePosition.y;
		// The peak is the higher of the target y and the start y, plus the offset; start 1, target
		// 3 and offset 2 give 5.
		float halfTargetY = inTargetTree.transform.GetY() > randomFirePosition.y ? 
		                        inTargetTree.transform.GetY() + _sparkTargetOffsetY : randomFirePosition.y + _sparkTargetOffsetY;
		float endY = inTargetTree.transform.GetY();

		float duration = _sparkTweenDuration;
		float halfDuration = duration / 2f;

		float t = -Time.deltaTime;
		while (t < duration)
		{
			// Ends the flight early if water drained the spark, or if a reset or exit began.
			if (spark.TimeToExtinguish <= 0f || _isResetting || _exiting)
			{
				// Spark extinguished early.
				break;
			}

			t += Time.deltaTime;
			t = Mathf.Clamp(t, 0f, duration);
			float pctX = t / duration;
			Vector3 position = Vector3.zero;
			position.z = spark.transform.GetZ();
			position.x = Mathf.SmoothStep(randomFirePosition.x, inTargetTree.transform.GetX(), pctX);
			if (t <= halfDuration)
			{
				float pctY = t / halfDuration;
				position.y = Mathf.SmoothStep(startY, halfTargetY, pctY);
			}
			else
			{
				float pctY = (t - halfDuration) / halfDuration;
				position.y = Mathf.SmoothStep(halfTargetY, endY, pctY);
			}
			spark.transform.position = position;
			yield return null;
		}
		
		if (_vfxPop)
		{
			_vfxPop.Spawn(spark.transform.position, Quaternion.identity);
		}

		PlaySound(_sparkDestroyedClip, 1f);

		spark.Recycle();

		// Frees the target so a later spark may aim at it.
		_activeFireSpreadTargets.Remove(inTargetTree);
		// A spark with time left, whether it landed or was cut short, lights the target unless a
		// reset or exit is running; a drained spark scores one point.
		if (spark.TimeToExtinguish > 0f)
		{
			// start fire spreading again.
			if (!_isResetting && !_exiting)
			{
				inTargetTree.AddFire();
			}
		}
		else
		{
			IncrementScore(1);
		}
	}
}
