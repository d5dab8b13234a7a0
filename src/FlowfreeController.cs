/*
 * A timed path-drawing puzzle on a square grid. Start fits a square play area between the UI
 * mattes, prepares object pools, builds a board from a random layout template of the current size
 * and starts the timer. Each unpaused frame, Update raycasts the held pointer into slots to start,
 * trim or extend the dragged path, then redraws every path with pooled line segments and circles.
 * When no slot is empty and five paths are complete, OnWin pays out coins, score and time, sets
 * _resettingGrid and runs an outro coroutine that rebuilds a possibly larger board. ResetGrid
 * rebuilds the template's solution paths, scrambles them, then clears every non-seedling slot so
 * only endpoints remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class FlowfreeController : MinigameControllerBase
{
	#region Variables

	[SerializeField] private FlowSlot				_slotTemplate;
	[SerializeField] private BoxCollider			_gridArea;
	/// <summary>
	/// Maps elapsed game time to the value GetTimeScale returns; with the defaults it climbs from 1
	/// at time 0 to 20 at 360.
	/// </summary>
	[SerializeField] private AnimationCurve			_timeAccelerationCurve = new AnimationCurve(new Keyframe(0.0f, 1.0f), new Keyframe(360.0f, 20.0f));
	[SerializeField] private FlowStartTemplate[]	_startLayoutTemplates;
	[SerializeField] private LineRenderer			_lineRendererTemplate;
	[SerializeField] private AudioSource			_popAudioSource;
	[SerializeField] private GameObject				_vfxPop;
	/// <summary>
	/// Round-count thresholds: each one reached adds one to the base board size of 5. With the
	/// defaults, 4 wins give 5 + 2 = 7.
	/// </summary>
	[SerializeField] private int[]					_gridSizeSteps = { 2, 4, 6, 8 };
	[SerializeField] private float					_lineRendererWidth = 1.0f;
	[SerializeField] private SpriteRenderer			_spriteCircleTemplate;

	/// <summary>
	/// Both tables are keyed by board width; OnWin falls back to 3 coins and 30 seconds for widths
	/// not listed.
	/// </summary>
	private readonly Dictionary<int, int>				_boardSizeToCoins = new Dictionary<int, int>() { { 5, 3 }, { 6, 5 }, { 7, 8 }, { 8, 11 } };
	private readonly Dictionary<int, int>				_boardSizeToTime = new Dictionary<int, int>() { { 5, 30 }, { 6, 35 }, { 7, 40 }, { 8, 45 } };
	private int											_roundsWon = 0;
	private bool										_resettingGrid = false;

	private List<LineRenderer>							_lineRenderers =					new List<LineRenderer>();
	private Dictionary<LineRenderer, FlowColor>			_lineRendererToFlowColor =			new Dictionary<LineRenderer, FlowColor>();
	private List<SpriteRenderer>						_spriteCircles =					new List<SpriteRenderer>();

	private List<FlowPath>								_activeFlowPaths =					new List<FlowPath>();

	private Grid<FlowSlot>								_grid;
	private Bounds										_bounds;
	private Bounds										_cachedSlotTemplateBounds;

	/// <summary>
	/// Path currently being dragged; it is set when a press lands on a slot and cleared once the
	/// button is released.
	/// </summary>
	private FlowPath									_touchedFlow;

	private GameObject									_slotRoot;
	private GameObject									_seedlingRoot;
	private GameObject									_pathRoot;

	#endregion

	#region MonoBehaviour

	protected override void Start()
	{
		base.Start();

		// Takes the minimum corner of the top matte's bounds and the maximum corner of the bottom
		// matte's bounds; the names below follow that swap.
		Vector3 bottomMatteBox = NGUIMath.CalculateAbsoluteWidgetBounds(MinigameUIController.topMatte.transform).min;
		Vector3 topMatteBox = NGUIMath.CalculateAbsoluteWidgetBounds(MinigameUIController.bottomMatte.transform).max;
		Vector3 minUISpace = UICamera.mainCamera.WorldToViewportPoint(bottomMatteBox);

		float margin = 0.05f;

		// Both points share the same viewport y, so only their x difference matters: screen width
		// less a 5% margin on each side, in world units.
		Vector3 uiSafeMin = Camera.main.ViewportToWorldPoint(new Vector3(margin, minUISpace.y + margin, 0));
		Vector3 uiSafeMax = Camera.main.ViewportToWorldPoint(new Vector3(1 - margin, minUISpace.y + margin, 0));
		float uiWidth = uiSafeMax.x - uiSafeMin.x;

		Vector3 idealCenter = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0));

		float minScreenYCoordinate = UICamera.mainCamera.WorldToViewportPoint(bottomMatteBox).y;
		float maxScreenYCoordinate = UICamera.mainCamera.WorldToViewportPoint(topMatteBox).y;
		// The grid is centred horizontally on screen and vertically at the viewport midpoint
		// between the two matte corners.
		float avgScreenYCoordinate = (minScreenYCoordinate + maxScreenYCoordinate) / 2.0f;

		Vector3 matteHalfWay = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, avgScreenYCoordinate, 0));

		idealCenter.y = matteHalfWay.y;
		idealCenter.z = Utilities.GetZ(_gridArea.transform);

		_gridArea.transform.localScale = Vector3.one;

		// Set the square grid area scale and position
		_gridArea.center = Vector3.zero;
		_gridArea.transform.position = idealCenter;
		// Square area whose side equals the safe width; its bounds are cached and the collider is
		// then disabled, so the Update raycast reaches the slot colliders instead.
		_gridArea.size = new Vector3(uiWidth, uiWidth, _gridArea.size.z);

		_bounds = _gridArea.bounds;
		_gridArea.enabled = false;

		// cache bounds size
		_cachedSlotTemplateBounds = _slotTemplate.SpriteGrid.bounds;

		// Initialize line renderer
		Utilities.SetActive(_slotTemplate, false);
		Utilities.SetActive(_spriteCircleTemplate, false);

		// Clones made in HandleLineRenderers copy this template, so they inherit the width.
		_lineRendererTemplate.SetWidth(_lineRendererWidth, _lineRendererWidth);
		_lineRendererTemplate.enabled = false;

		// Initialize object pool
		_slotTemplate.CreatePool();
		_vfxPop.CreatePool();
		_spriteCircleTemplate.CreatePool();

		// ResetGrid needs _bounds, the cached slot bounds and the pools set up above, so it must
		// come last.
		ResetGrid(GetTemplate(GetGridSize()));
		StartTimer();
	}

	private FlowStartTemplate GetTemplate(int inCount)
	{
		// Picks at random among templates whose layout size equals the requested count; ResetGrid
		// logs an error instead of building when it receives null.
		return _startLayoutTemplates.Where(template => template.Layout.Size == inCount).RandomElement();
	}

	/// <summary>
	/// Returns only the area width divided by the column count, e.g. 10 units over 5 columns gives
	/// 2; the area and grid are both square. Requires _grid to exist.
	/// </summary>
	public float GetCellSize()
	{
		float cellWidth = _bounds.size.x / _grid.Width;
		float cellHeight = _bounds.size.y / _grid.Height;

		return cellWidth;
	}

	public Vector3 GetPositionForIndex(Index inIndex)
	{
		return GetPositionForIndex(inIndex.x, inIndex.y);
	}

	/// <summary>
	/// Centre of cell (i, j): left edge plus the fraction of the width plus half a cell. With min.x
	/// -5, width 10 and 5 columns, i = 2 gives -5 + 4 + 1 = 0.
	/// </summary>
	public Vector3 GetPositionForIndex(int i, int j)
	{
		float normalizedX = (float)i / _grid.Width;
		float normalizedY = (float)j / _grid.Height;

		float x = _bounds.min.x + normalizedX * _bounds.size.x + GetCellSize() * 0.5f;
		float y = _bounds.min.y + normalizedY * _bounds.size.y + GetCellSize() * 0.5f;

		return new Vector3(x, y, Utilities.GetZ(transform));
	}

	protected override float GetTimeScale()
	{
		// Zero throughout the outro and rebuild; otherwise the acceleration curve's value at the
		// elapsed time.
		return _resettingGrid ? 0.0f : _timeAccelerationCurve.Evaluate(_gameTimeElapsed);
	}

	/// <summary>
	/// Linear search returning the first path containing the slot, or null when none does.
	/// </summary>
	public FlowPath GetFlowContainingSlot(FlowSlot inSlot)
	{
		foreach (FlowPath flow in _activeFlowPaths)
		{
			if (flow.HasSlot(inSlot))
			{
				return flow;
			}
		}

		return null;
	}

	protected override void Update()
	{
		base.Update();
		if (IsPaused) { return; } //check if the game is paused

		if (GetTime() <= 0)
		{			
			StartCoroutine(pManager.TakeScreenshot());
			StopTimer();

			StartCoroutine(MinigameComplete());
		}
		//if the game is still active run the code in this block every frame
		else
		{
			if (!_resettingGrid)
			{
				bool isPressed = Input.GetMouseButton(0); //is the screen being pressed

				// A default RaycastHit has no collider, so with no press the whole input block
				// below is skipped.
				RaycastHit hit = new RaycastHit();
				Ray ray;
				
				//shoot a ray from the point of where the screen is touched and set it to hit
				if(isPressed)
				{
					ray = Camera.main.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
					Physics.Raycast(ray, out hit);
				}

				//if the ray from earlier hits the collider
				if (hit.collider)
				{
					//if there isn't an active flow combine
					if (_touchedFlow == null)
					{
						FlowSlot touchedSlot = hit.collider.GetComponent<FlowSlot>();

						if (touchedSlot)
						{
							FlowPath flowContainingSlot = GetFlowContainingSlot(touchedSlot);

							// Pressing a non-seedling slot already in a path grabs that path and
							// passes the slot after it to RemoveSlotFromFlowRecursively, so
							// dragging resumes from the pressed slot.
							if (flowContainingSlot != null && !touchedSlot.IsSeedling)
							{
								_touchedFlow = flowContainingSlot;

								FlowSlot nextSlot = flowContainingSlot.GetNextSlot(touchedSlot);
								flowContainingSlot.RemoveSlotFromFlowRecursively(nextSlot);
							}
							else if (touchedSlot.IsSeedling)
							{
								//get the first path with the same flow color as the touched slot
								FlowPath existingFlowWithSameStart = 
									_activeFlowPaths.Where(existingFlowQuery => existingFlowQuery.FlowColor == touchedSlot.FlowColor)
													.FirstOrDefault();
								
								//create a new flow game object
								FlowPath newFlow = Utilities.CreateGameObjectWithComponent<FlowPath>("FlowPath_" + pathRoot.transform.childCount, pathRoot);
								
								//add the touched slot to the newFlow
								newFlow.AddSlotToFlow(touchedSlot);
								
								//add newflow to the list of activeflows
								_activeFlowPaths.Add(newFlow);
								// The same-colour lookup ran before newFlow was added, so it finds
								// only an older path; pressing either seedling therefore restarts
								// that colour and the old path is torn down below.
								_touchedFlow = newFlow;

								touchedSlot.PlayAnimation(SeedlingAnimation.Happy, 0);
								PlayPipeFX(touchedSlot);
								
								//if there was a flow with the same color remove it.
								if (existingFlowWithSameStart)
								{
									existingFlowWithSameStart.RemoveSlotFromFlowRecursively(existingFlowWithSameStart.GetFirstSlot());
									_activeFlowPaths.Remove(existingFlowWithSameStart);
									Destroy(existingFlowWithSameStart.gameObject);
								}
							}
						}
					}
					else if (_touchedFlow != null && _touchedFlow.GetCount() > 0)
					{
						// The path's current end; adjacency and shortcut routing are both measured
						// from here.
						FlowSlot previousSlotInFlow = _touchedFlow.GetLastSlot();
						FlowSlot touchedSlot = hit.collider.GetComponent<FlowSlot>();

						if (touchedSlot)
						{
							bool hasSameFlowColor = touchedSlot.FlowColor == _touchedFlow.FlowColor;

							// Touched slot is already in flow
							if (_touchedFlow.HasSlot(touchedSlot))
							{
								// Dragging back over the path's own slot cuts it after that slot;
								// touching the end itself changes nothing.
								if (touchedSlot != previousSlotInFlow)
								{
									FlowSlot nextSlot = _touchedFlow.GetNextSlot(touchedSlot);
									_touchedFlow.RemoveSlotFromFlowRecursively(nextSlot);
								}
							}
							// Touched slot is not in flow yet
							else
							{
								// A complete path cannot grow; the player can still drag back over
								// it to shorten it through the branch above.
								if (!_touchedFlow.IsComplete())
								{
									// Is Cardinal adjacent
									if (_grid.IsCardinalAdjacent(previousSlotInFlow, touchedSlot))
									{
										// if touched slot is not in current flow, remove it from other flow
										if (!hasSameFlowColor && !touchedSlot.IsSeedling)
										{
											// Entering a slot owned by another colour cuts that
											// other path at this slot, handing the slot to the
											// dragged path.
											FlowPath otherFlowContainingTouchedSlot = GetFlowContainingSlot(touchedSlot);

											if (otherFlowContainingTouchedSlot != null)
											{
												otherFlowContainingTouchedSlot.RemoveSlotFromFlowRecursively(touchedSlot);
											}
										}

										if (!touchedSlot.IsSeedling)
										{
											touchedSlot.FlowColor = _touchedFlow.FlowColor;
										}

										// Non-seedlings were just recoloured, so this only rejects
										// seedlings of a different colour, which act as walls.
										if (touchedSlot.FlowColor == _touchedFlow.FlowColor)
										{
											if (touchedSlot.IsSeedling)
											{
												touchedSlot.PlayAnimation(SeedlingAnimation.Happy, 0);
											}

											_touchedFlow.AddSlotToFlow(touchedSlot);
											PlayPipeFX(touchedSlot);
											// The win is checked after every single added slot.
											CheckForWin();
										}
									}
									// Is not cardinal adjacent
									else
									{
										// The pointer skipped ahead to a non-adjacent slot; an
										// L-shaped route through empty slots is tried, first along
										// one axis then the other. From end (1,1) to (3,2) the
										// first try goes Right then Down, the fallback Down then
										// Right.
										if (!touchedSlot.IsSeedling)
										{
											FlowSlot flowLastSlot = _touchedFlow.GetLastSlot();

											Index touchedSlotIndex = _grid.GetIndex(touchedSlot);
											Index flowIndex = _grid.GetIndex(flowLastSlot);

											GridDirection horizontalDirection = (touchedSlotIndex.x < flowIndex.x) ? GridDirection.Left : GridDirection.Right;
											GridDirection verticalDirection = (touchedSlotIndex.y < flowIndex.y) ? GridDirection.Up : GridDirection.Down;

											List<FlowSlot> outPath = new List<FlowSlot>();
											bool foundPath = GetPathToTarget(outPath, flowLastSlot, touchedSlot, horizontalDirection, verticalDirection);

											if (!foundPath)
											{
												foundPath |= GetPathToTarget(outPath, flowLastSlot, touchedSlot, verticalDirection, horizontalDirection);
											}

											// outPath excludes the current end and includes the
											// touched slot, so every slot in it is recoloured and
											// appended in order.
											if (foundPath)
											{
												foreach (FlowSlot slot in outPath)
												{
													slot.FlowColor = _touchedFlow.FlowColor;
													_touchedFlow.AddSlotToFlow(slot);
													PlayPipeFX(slot);
												}

												CheckForWin();
											}
										}
									}
								}
							}
						}
					}
				}

				if (!isPressed && _touchedFlow != null)
				{
					_touchedFlow = null;
				}
			}

			HandleLineRenderers();
		}
	}

	/// <summary>
	/// Walks from inStart one slot at a time, first in inFirstDirection until the column
	/// (horizontal) or row (vertical) matches the target, then in inSecondDirection. Every step
	/// must land on an existing slot with no colour; otherwise outPath is cleared and false
	/// returned. Success returns true as soon as the target itself is stepped onto. If both loops
	/// end without stepping onto it, as when start and target share a slot, the result is false.
	/// </summary>
	private bool GetPathToTarget(List<FlowSlot> outPath, FlowSlot inStart, FlowSlot inTarget, GridDirection inFirstDirection, GridDirection inSecondDirection)
	{
		outPath.Clear();

		Index inTargetIndex = _grid.GetIndex(inTarget);

		FlowSlot slot = inStart;

		while (true)
		{
			Index slotIndex = _grid.GetIndex(slot);

			// A horizontal direction is finished once the column lines up; a vertical one once the
			// row does.
			if (inFirstDirection == GridDirection.Left || inFirstDirection == GridDirection.Right)
			{
				if (slotIndex.x == inTargetIndex.x)
				{
					break;
				}
			}
			else if (slotIndex.y == inTargetIndex.y)
			{
				break;
			}
			FlowSlot inDirection = _grid.GetInDirection(slot, inFirstDirection);

			// The target must be empty too, so a slot owned by another colour is never reached by
			// a shortcut.
			if (inDirection && inDirection.FlowColor == FlowColor.None)
			{
				outPath.Add(inDirection);

				if (inDirection == inTarget)
				{
					return true;
				}
			}
			else
			{
				outPath.Clear();
				return false;
			}

			slot = inDirection;
		}

		while (true)
		{
			Index slotIndex = _grid.GetIndex(slot);

			if (inSecondDirection == GridDirection.Left || inSecondDirection == GridDirection.Right)
			{
				if (slotIndex.x == inTargetIndex.x)
				{
					break;
				}
			}
			else if (slotIndex.y == inTargetIndex.y)
			{
				break;
			}
			
			FlowSlot inDirection = _grid.GetInDirection(slot, inSecondDirection);

			if (inDirection && inDirection.FlowColor == FlowColor.None)
			{
				outPath.Add(inDirection);

				if (inDirection == inTarget)
				{
					return true;
				}
			}
			else
			{
				outPath.Clear();
				return false;
			}

			slot = inDirection;
		}

		return false;
	}

	private void PlayPipeFX(FlowSlot touchedSlot)
	{
		if (_popAudioSource)
		{
			int pitchChoice = UnityEngine.Random.Range(0, 4);

			// 1.0f, 1.333f, 1.5833f, 1.6666f, 2.0f
			switch (pitchChoice)
			{
				case 0: { _popAudioSource.pitch = 1.0f; break; }
				case 1: { _popAudioSource.pitch = 4.0f / 3.0f; break; }
				case 2: { _popAudioSource.pitch = 19.0f / 12.0f; break; }
				case 3: { _popAudioSource.pitch = 20.0f / 12.0f; break; }
				default: { _popAudioSource.pitch = 2.0f; break; }
			}

			// Play restarts the single shared source, so rapid pops cut off the previous one.
			_popAudioSource.Play();
		}

		if (_vfxPop)
		{
			// Pooled particle effect spawned at the slot, tinted to the slot's colour.
			GameObject spawnedParticleSystem = _vfxPop.Spawn(touchedSlot.transform.position, Quaternion.identity);
			ParticleSystem ps = spawnedParticleSystem.GetComponent<ParticleSystem>();

			if (ps)
			{
				ps.startColor = touchedSlot.FlowColor.ToUnityColor();
			}
		}
	}

	private void CheckForWin()
	{
		// A win needs every slot filled and exactly five complete paths, whatever the template
		// holds.
		int emptySlotCount = _grid.GetWhere(slot => slot.FlowColor == FlowColor.None).Count();
		int completedFlowCount = _activeFlowPaths.Where(flow => flow.IsComplete()).Count();

		if (emptySlotCount == 0 && completedFlowCount == 5)
		{
			OnWin();
		}
	}

	/// <summary>
	/// ContextMenu lets OnWin be run from the component's menu in the Unity editor.
	/// </summary>
	[ContextMenu("OnWin")]
	private void OnWin()
	{
		// Width picks the rewards: a 7-wide board gives 8 coins, 16 score and 40 seconds.
		int boardSize = _grid.Width;

		// reward coins
		int coinReward = 3;

		if (_boardSizeToCoins.ContainsKey(boardSize))
		{
			coinReward = _boardSizeToCoins[boardSize];
		}

		IncrementCoins(coinReward);
		PlayCoinSFX();
		IncrementScore(coinReward * 2);

		// add time
		float timeReward = 30;

		if (_boardSizeToTime.ContainsKey(boardSize))
		{
			timeReward = _boardSizeToTime[boardSize];
		}

		AddTimer(timeReward);

		// start outro coroutine
		_roundsWon++;
		// Called while _resettingGrid is still false because HandleLineRenderers returns early
		// during a reset; this draws the finishing state, which stays on screen through the outro.
		HandleLineRenderers();
		_resettingGrid = true;
		StartCoroutine(GridOutro_Coroutine());
	}

	private IEnumerator GridOutro_Coroutine()
	{
		// Ordering by fresh GUIDs shuffles the seedlings, so their outro animations start in
		// random order 0.1 seconds apart.
		IEnumerable<FlowSlot> randomSlots = _grid.GetWhere(slot => slot.IsSeedling).OrderBy(slot => Guid.NewGuid());

		foreach (FlowSlot slot in randomSlots)
		{
			slot.PlayAnimation(SeedlingAnimation.Outro, 0);

			yield return new WaitForSeconds(0.1f);
		}

		// Run out any animations on the Seedlings
		yield return new WaitForSeconds(4);
		
		// _roundsWon was already incremented in OnWin, so a size threshold takes effect on the
		// very next board.
		ResetGrid(GetTemplate(GetGridSize()));
		_resettingGrid = false;
	}

	/// <summary>
	/// Rebuilds immediately and leaves _resettingGrid untouched.
	/// </summary>
	public void ResetGridFromAnimation()
	{
		ResetGrid(GetTemplate(GetGridSize()));
	}

	/// <summary>
	/// Base size 5 plus one per _gridSizeSteps entry reached, capped at the largest template size,
	/// which counts as at least 5. With 5 wins and the default steps: 5 + 2 = 7.
	/// </summary>
	private int GetGridSize()
	{
		int returnSize = 5;

		foreach (int roundsSize in _gridSizeSteps)
		{
			if (_roundsWon >= roundsSize)
			{
				returnSize++;
			}
		}

		int max = 5;

		foreach (var template in _startLayoutTemplates)
		{
			if (template.Layout.Size > max)
			{
				max = template.Layout.Size;
			}
		}

		return Mathf.Min(returnSize, max);
	}

	/// <summary>
	/// Hides every pooled segment and circle, then walks each path drawing one segment per
	/// consecutive slot pair. Pool entries are reused by a running index across all paths, and new
	/// clones of the template are made whenever the pool runs short, so the pools only grow.
	/// Nothing is redrawn while a reset is in progress.
	/// </summary>
	private void HandleLineRenderers()
	{
		if (_resettingGrid) return;

		foreach (LineRenderer lineRenderer in _lineRenderers)
		{
			lineRenderer.enabled = false;
		}

		foreach (SpriteRenderer spriteRenderer in _spriteCircles)
		{
			spriteRenderer.enabled = false;
		}

		int lineRendererIndex = 0;

		foreach (FlowPath activeFlow in _activeFlowPaths)
		{
			for (int i = 0; i < activeFlow.GetCount() - 1; ++i)
			{
				LineRenderer lineRenderer = null;

				if (lineRendererIndex >= _lineRenderers.Count)
				{
					lineRenderer = Instantiate(_lineRendererTemplate);
					lineRenderer.transform.ParentTo(_lineRendererTemplate.transform.parent);

					lineRenderer.name = _lineRendererTemplate.name + "_" + _lineRenderers.Count;
					// Clone names get a running number and lose "Template".
					lineRenderer.name = lineRenderer.name.Replace("Template", string.Empty);

					lineRenderer.SetVertexCount(2);

					_lineRenderers.Add(lineRenderer);
					_lineRendererToFlowColor.Add(lineRenderer, FlowColor.None);
				}
				else
				{
					lineRenderer = _lineRenderers[lineRendererIndex];
				}

				Color unityColor = activeFlow.FlowColor.ToUnityColor();
				_lineRendererToFlowColor[lineRenderer] = activeFlow.FlowColor;
				lineRendererIndex++;

				lineRenderer.enabled = true;
				lineRenderer.SetColors(unityColor, unityColor);

				// FIxes z-fighting
				Vector3 fromIndexPosition = activeFlow.GetSlot(i).transform.position + new Vector3(0, 0, -0.00001f);
				Vector3 toIndexPosition = activeFlow.GetSlot(i + 1).transform.position + new Vector3(0, 0, -0.00001f);

				lineRenderer.SetPosition(0, fromIndexPosition);
				lineRenderer.SetPosition(1, toIndexPosition);

				SpriteRenderer spriteRenderer = null;

				if (lineRendererIndex >= _spriteCircles.Count)
				{
					spriteRenderer = Instantiate(_spriteCircleTemplate);
					spriteRenderer.transform.ParentTo(_spriteCircleTemplate.transform.parent);

					// Scales the circle so its world width equals the line width: a 2-unit sprite
					// with width 1 is multiplied by 0.5.
					float spriteScale = spriteRenderer.bounds.size.x;
					float pixelWidth = _lineRendererWidth;
					float fractionScale = pixelWidth / spriteScale;

					spriteRenderer.transform.localScale *= fractionScale;
					
					_spriteCircles.Add(spriteRenderer);
				}
				else
				{
					spriteRenderer = _spriteCircles[lineRendererIndex];
				}
				
				spriteRenderer.SetActive(true);
				spriteRenderer.enabled = true;
				spriteRenderer.color = unityColor;
				// Each segment puts a circle of its path's colour at the segment's end point.
				spriteRenderer.transform.position = toIndexPosition;
			}
		}
	}

	/// <summary>
	/// Returns old slots to the pool, destroys paths, then spawns one slot per template cell. Next
	/// it rebuilds each colour's solution path from the template, scrambles the paths and wipes
	/// every non-seedling colour and every path. A null template only logs an error and leaves the
	/// board unchanged.
	/// </summary>
	private void ResetGrid(FlowStartTemplate inTemplate)
	{
		if (inTemplate != null)
		{
			// Release previous grid
			if (_grid != null)
			{
				foreach (FlowSlot slot in _grid)
				{
					slot.Recycle();
				}
			}

			// Destroy existing flows
			foreach (FlowPath path in _activeFlowPaths)
			{
				Destroy(path.gameObject);
			}

			_activeFlowPaths.Clear();

			Debug.Log("Resetting grid from " + inTemplate.name, inTemplate);
			
			// Always square, using the template's layout size for both sides.
			_grid = new Grid<FlowSlot>(new GridParameters() { width = inTemplate.Layout.Size, height = inTemplate.Layout.Size });

			// Spawn slots
			for (int i = 0; i < _grid.Width; ++i)
			{
				for (int j = 0; j < _grid.Height; ++j)
				{
					FlowSlotData data = inTemplate.GetData(i, j);

					FlowSlot pipe = _slotTemplate.Spawn(slotRoot.transform);
					// Scale is reset to the template's before the multiply below, so it starts
					// from the template scale rather than whatever scale the instance had.
					pipe.transform.localScale = _slotTemplate.transform.localScale;

					pipe.FlowColor = FlowColor.None;
					pipe.UpdateName(i, j);

					// Perform some scale math
					float size = _cachedSlotTemplateBounds.size.x;
					float cellSize = GetCellSize();

					// Fits the slot sprite to one cell: a 2-unit cell over a 0.5-unit sprite gives
					// a factor of 4.
					float scale = cellSize / size;
					pipe.transform.localScale *= scale;

					pipe.transform.localPosition = GetPositionForIndex(i, j);

					pipe.FlowColor = data.Color;
					pipe.IsSeedling = data.IsSeedling;

					pipe.SetActive(true);

					_grid.Set(i, j, pipe);
				}
			}

			// Each unmatched seedling starts a path grown by RecurseFlow; the seedling found at
			// its other end goes into matched so the same colour does not start a second path.
			HashSet<FlowSlot> seedlings = new HashSet<FlowSlot>(_grid.GetWhere(slot => slot.IsSeedling));
			HashSet<FlowSlot> matched = new HashSet<FlowSlot>();

			foreach (FlowSlot slot in seedlings)
			{
				if (!matched.Contains(slot))
				{
					FlowSlot potentialOtherSeedling = _grid.GetWhere(otherSlot => otherSlot.IsSeedling && otherSlot.FlowColor == slot.FlowColor).FirstOrDefault();

					FlowPath flow = Utilities.CreateGameObjectWithComponent<FlowPath>("FlowPath_" + pathRoot.transform.childCount, pathRoot);
					flow.AddSlotToFlow(slot);

					FlowSlot match = RecurseFlow(flow, slot);
					matched.Add(match);
					_activeFlowPaths.Add(flow);
				}
			}

			// Scramble grid
			PermuteGrid(20);

			foreach (FlowSlot slot in _grid)
			{
				if (!slot.IsSeedling)
				{
					slot.FlowColor = FlowColor.None;
				}
			}

			// get rid of any flowss that got added from the permute grid
			foreach (FlowPath flow in _activeFlowPaths)
			{
				Destroy(flow.gameObject);
			}

			_activeFlowPaths.Clear();

			// Hides segments and circles left over from the previous board, since
			// HandleLineRenderers only redraws on the next frame.
			foreach (LineRenderer lineRenderer in _lineRenderers)
			{
				lineRenderer.enabled = false;
			}

			foreach (SpriteRenderer spriteRenderer in _spriteCircles)
			{
				spriteRenderer.enabled = false;
			}
		}
		else
		{
			Debug.LogError("Failed to reset grid because passed template was null.");
		}
	}

	/// <summary>
	/// The coroutine reaches no yield until after its loop, and StartCoroutine runs a coroutine up
	/// to its first yield at once, so the whole scramble finishes inside this call, before
	/// ResetGrid clears colours.
	/// </summary>
	private void PermuteGrid(int inCount)
	{
		StartCoroutine(PermuteGrid_Coroutine(inCount));
	}

	private IEnumerator PermuteGrid_Coroutine(int inCount)
	{
		for (int i = 0; i < inCount; ++i)
		{
			// Only paths longer than three slots are shifted: first the start end, then the far
			// end if the path is still long enough.
			FlowPath flow = _activeFlowPaths.RandomElement();

			if (flow.GetCount() > 3)
			{
				FlowSlot firstSlot = flow.GetFirstSlot();
				ShiftFlow(firstSlot, flow.GetNextSlot(firstSlot));

				if (flow.GetCount() > 3)
				{
					FlowSlot lastSlot = flow.GetLastSlot();
					ShiftFlow(lastSlot, flow.GetPreviousSlot(lastSlot));
				}
			}
		}

		yield break;
	}

	/// <summary>
	/// Looks for a seedling next to inGivingSlot that has a different colour and belongs to a path.
	/// If one is found, flowA gives up inGivingSlot through MergeSlotRemove and the neighbour's
	/// path takes it with MergeSlotShift, shifting at its back when that seedling is its last slot,
	/// else at its front. When the pick yields no slot, nothing changes.
	/// </summary>
	private void ShiftFlow(FlowSlot inGivingSlot, FlowSlot inReceivingSlot)
	{
		FlowPath flowA = GetFlowContainingSlot(inGivingSlot);

		IEnumerable<FlowSlot> cardinalAdjacents = _grid.GetCardinalAdjacent(inGivingSlot)
			.Where(adjacent => adjacent.IsSeedling && 
								adjacent.FlowColor != flowA.FlowColor && 
								GetFlowContainingSlot(adjacent) != null);

		FlowSlot flowBGivingSlot = cardinalAdjacents.RandomElement();

		if (flowBGivingSlot)
		{
			FlowPath flowB = GetFlowContainingSlot(flowBGivingSlot);

			flowA.MergeSlotRemove(inGivingSlot, inReceivingSlot);
			flowB.MergeSlotShift(flowBGivingSlot, inGivingSlot, (flowBGivingSlot == flowB.GetLastSlot()) ? FlowPath.ShiftDirection.Back : FlowPath.ShiftDirection.Front);
		}
	}

	/// <summary>
	/// Depth-first search along same-coloured neighbours not yet in the path. Non-seedling
	/// neighbours are added and explored further, and removed again if that branch finds no match.
	/// Reaching a seedling succeeds only if the path now holds every slot of its colour; otherwise
	/// that seedling is removed and null returned without trying other neighbours. The result is
	/// the matching end seedling or null.
	/// </summary>
	private FlowSlot RecurseFlow(FlowPath inFlow, FlowSlot inSlot)
	{
		FlowSlot match = null;

		List<FlowSlot> cardinalAdjacents = _grid.GetCardinalAdjacent(inSlot);

		foreach (FlowSlot slot in cardinalAdjacents)
		{
			if ((slot.FlowColor == inSlot.FlowColor) && (!inFlow.HasSlot(slot)))
			{
				inFlow.AddSlotToFlow(slot);

				if (!slot.IsSeedling)
				{
					FlowSlot possibleMatch = RecurseFlow(inFlow, slot);

					if (!possibleMatch)
					{
						inFlow.RemoveSlotFromFlow(slot);
					}
					else
					{
						match = possibleMatch;
						break;
					}
				}
				else
				{
					IEnumerable<FlowSlot> flowSlots = _grid.GetWhere(slot1 => slot1.FlowColor == inFlow.FlowColor);
					bool isComplete = true;

					foreach (FlowSlot otherSlot in flowSlots)
					{
						if (!inFlow.HasSlot(otherSlot))
						{
							isComplete = false;
							break;
						}
					}

					if (!isComplete)
					{
						inFlow.RemoveSlotFromFlow(slot);
						return null;
					}

					return slot;
				}
			}
		}

		return match;
	}

	#endregion

	#region Properties

	/// <summary>
	/// Container objects are created lazily under the controller; Unity's overloaded null check
	/// makes a destroyed root be recreated on the next access.
	/// </summary>
	private GameObject slotRoot
	{
		get
		{
			if (_slotRoot == null)
			{
				_slotRoot = new GameObject("SlotRoot");
				_slotRoot.transform.parent = transform;

				_slotRoot.DefaultLocals();
			}

			return _slotRoot;
		}
	}

	private GameObject seedlingRoot
	{
		get
		{
			if (_seedlingRoot == null)
			{
				_seedlingRoot = new GameObject("SeedlingRoot");
				_seedlingRoot.transform.parent = transform;

				_seedlingRoot.DefaultLocals();
			}

			return _seedlingRoot;
		}
	}

	private GameObject pathRoot
	{
		get
		{
			if (_pathRoot == null)
			{
				_pathRoot = new GameObject("PathRoot");
				_pathRoot.transform.parent = transform;

				_pathRoot.DefaultLocals();
			}

			return _pathRoot;
		}
	}

	#endregion
}
