/*
 * Represents one cell of a pipe grid. Each slot keeps a set of walls on its four sides, a pipe
 * sprite whose z rotation is its effective angle, and a grid sprite that can show a corner or
 * regular look. The controller reads flags such as IsPipe, IsVisited and the start/end adjacency,
 * removes walls, and is notified when a quarter-turn animation ends. Awake captures the starting
 * sprites as defaults, then ResetForGameplay restores all four walls, the default pipe sprite and
 * cleared flags. Angles are rounded to whole degrees at each step.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[SelectionBase]
public class PipeSlot : MonoBehaviour 
{
	[SerializeField]
	private SpriteRenderer _spriteGrid = null;

	[SerializeField]
	private Sprite _cornerGridSprite = null;

	[SerializeField]
	private Sprite _defaultGridSprite = null;
	
	[SerializeField]
	private SpriteRenderer _spritePipe = null;

	[SerializeField]
	private PipesController _controller = null;

	[SerializeField]
	private AnimationCurve _rotationCurve = null;

	private Sprite _defaultPipeSprite;

	public SpriteRenderer SpriteGrid	{ get { return _spriteGrid; } }
	public SpriteRenderer SpritePipe	{ get { return _spritePipe; } }

	/// <summary>
	/// All four directions are present after a reset. Walls are only ever taken away until the next
	/// reset.
	/// </summary>
	private HashSet<GridDirection> _walls = new HashSet<GridDirection>();

	[SerializeField]
	private float _gizmoScale = 0.1f;

	public float EffectiveAngle { get; private set; }

	public bool IsRotating { get; private set; }

	public bool IsStartAdjacent { get; set; }

	public bool IsEndAdjacent { get; set; }

	/// <summary>
	/// A slot counts as a pipe once its pipe sprite differs from the one captured in Awake.
	/// </summary>
	public bool IsPipe { get { return SpritePipe.sprite != _defaultPipeSprite; } }

	public bool IsVisited { get; set; }

	public bool HasWall(GridDirection inDirection)
	{
		return _walls.Contains(inDirection);
	}

	public void RemoveWall(GridDirection inDirection)
	{
		if (_walls.Contains(inDirection))
		{
			_walls.Remove(inDirection);
		}
	}

	void Awake()
	{
		_defaultPipeSprite = SpritePipe.sprite;
		// The serialized default grid sprite is replaced by whatever sprite the renderer starts
		// with.
		_defaultGridSprite = SpriteGrid.sprite;

		// The pipe starts unrotated, so the initial EffectiveAngle of 0 matches the sprite.
		SpritePipe.transform.localRotation = Quaternion.identity;

		ResetForGameplay();
	}

	public void ResetForGameplay()
	{
		_walls.Clear();

		_walls.Add(GridDirection.Right);
		_walls.Add(GridDirection.Left);
		_walls.Add(GridDirection.Up);
		_walls.Add(GridDirection.Down);

		SpritePipe.sprite = _defaultPipeSprite;

		IsEndAdjacent = IsStartAdjacent = IsVisited = false;
	}

	public void UpdateName(int i, int j)
	{
		// For example, 'SlotTemplate(Clone)' has '(Clone)' and 'Template' stripped, and '_(2, 3)'
		// is appended for i 2, j 3.
		name = name.Replace("(Clone)", string.Empty);
		name = name.Replace("Template", string.Empty);
		name = Utilities.RemoveStartingAt(name, "_");

		name += "_(" + i + ", " + j + ")";
	}

	public void MakeCornerSlot(float inRotation)
	{
		SpriteGrid.sprite = _cornerGridSprite;

		var newRot = SpriteGrid.transform.localRotation.eulerAngles;
		// The corner rotation is rounded to a whole degree before it is applied.
		newRot.z = Mathf.Round(inRotation);
		SpriteGrid.transform.localRotation = Quaternion.Euler(newRot);
	}

	public void MakeRegularSlot()
	{
		SpriteGrid.sprite = _defaultGridSprite;
		SpriteGrid.transform.localRotation = Quaternion.identity;
	}
		
	public void Rotate()
	{
		StartCoroutine(ManageRotation_Coroutine());
	}

	private IEnumerator ManageRotation_Coroutine()
	{
		IsRotating = true;

		float rotationAmount = 90.0f;
		float baseRotation = Mathf.Round(SpritePipe.transform.localRotation.eulerAngles.z);

		// Animation
		float duration = Utilities.GetDuration(_rotationCurve);
		// Starting one frame's delta below zero makes the first step evaluate the curve at 0,
		// which gives the base angle.
		float t = -Time.deltaTime;
		
		while (t < duration)
		{
			t += Time.deltaTime;
			// Clamping makes the last step land exactly on duration, so the final frame uses the
			// curve's end value. A curve ending at 1 turns a base of 90 into 180.
			t = Mathf.Clamp(t, 0f, duration);
			float newRotationZ = baseRotation + (_rotationCurve.Evaluate(t) * rotationAmount);
			
			Vector3 newRotation = SpritePipe.transform.localRotation.eulerAngles;
			
			newRotation.z = Mathf.Round(newRotationZ);

			SpritePipe.transform.localRotation = Quaternion.Euler(newRotation);

			yield return null;
		}
		
		// Read back from the transform, so the value is whatever angle the animation actually
		// left.
		EffectiveAngle = Mathf.Round(SpritePipe.transform.localRotation.eulerAngles.z);

		// The controller is notified before IsRotating clears, so during OnRotationComplete this
		// slot still reports that it is rotating.
		_controller.OnRotationComplete();

		IsRotating = false;
	}
	
	public void SetAngle(float inAngle)
	{
		// Any angle that is not a multiple of 90 between −360 and 360 is ignored, leaving the
		// angle and sprite unchanged.
		if (IsAngleLegitimate(inAngle))
		{
			float newAngle = Mathf.Round(inAngle);
			EffectiveAngle = newAngle;

			Vector3 rot = SpritePipe.transform.localRotation.eulerAngles;
			rot.z = Mathf.Round(newAngle);
			SpritePipe.transform.localRotation = Quaternion.Euler(rot);

		}
	}

	private bool IsAngleLegitimate(float inAngle)
	{
		return Mathf.Approximately(inAngle, 0) ||
			Mathf.Approximately(inAngle, 90) ||
			Mathf.Approximately(inAngle, 180) ||
			Mathf.Approximately(inAngle, 270) ||
			Mathf.Approximately(inAngle, -90) ||
			Mathf.Approximately(inAngle, -180) ||
			Mathf.Approximately(inAngle, -270) ||
			Mathf.Approximately(inAngle, 360) ||
			Mathf.Approximately(inAngle, -360);
	}

	public Vector3 GetPositionForDirection(GridDirection inDirection)
	{
		switch(inDirection)
		{
		case GridDirection.Left:	return UtilitiesMath.Left(SpritePipe.bounds);
		case GridDirection.Right:	return UtilitiesMath.Right(SpritePipe.bounds);
		case GridDirection.Up:		return UtilitiesMath.TopCenter(SpritePipe.bounds);
		case GridDirection.Down:	return UtilitiesMath.BottomCenter(SpritePipe.bounds);
		}
		
		// A value that is not exactly one of the four directions, such as a combined flag, falls
		// back to the slot's center.
		return transform.position;
	}

	public Vector3 GetDirectionForDirection(GridDirection inDirection)
	{
		switch(inDirection)
		{
		case GridDirection.Left:	return Vector3.left;
		case GridDirection.Right:	return Vector3.right;
		case GridDirection.Up:		return Vector3.up;
		case GridDirection.Down:	return Vector3.down;
		}
		
		return Vector3.up;
	}

	void OnDrawGizmosSelected()
	{
		if (Application.isPlaying)
		{
			Gizmos.color = Color.magenta;

			// The result is a flag combination, and a short magenta line is drawn for each
			// direction it contains.
			GridDirection direction = _controller.GetDirections(this);

			if ((direction & GridDirection.Up) != 0)
			{
				Gizmos.DrawLine(transform.position, transform.position + (Vector3.up * _gizmoScale));
			}
			
			if ((direction & GridDirection.Down) != 0)
			{
				Gizmos.DrawLine(transform.position, transform.position + (Vector3.down * _gizmoScale));
			}
			
			if ((direction & GridDirection.Right) != 0)
			{
				Gizmos.DrawLine(transform.position, transform.position + (Vector3.right * _gizmoScale));
			}
			
			if ((direction & GridDirection.Left) != 0)
			{
				Gizmos.DrawLine(transform.position, transform.position + (Vector3.left * _gizmoScale));
			}

			if (IsStartAdjacent || IsEndAdjacent)
			{
				// Red means start-adjacent and green means end-adjacent; start takes precedence if
				// both are set.
				Gizmos.color = IsStartAdjacent ? Color.red : Color.green;
				Gizmos.DrawSphere(transform.position, 0.05f);
			}

			Gizmos.color = Color.green;
			
			// Grid lines
			{
				// Walls are drawn along the edges of the grid sprite's bounds, at the slot's z.
				Vector3 leftBottom = SpriteGrid.bounds.min;
				leftBottom.z = Utilities.GetZ(this.transform);
				
				Vector3 rightTop = SpriteGrid.bounds.max;
				rightTop.z = Utilities.GetZ(this.transform);

				if (HasWall(GridDirection.Left))
				{
					Vector3 newRightTop = leftBottom;
					Vector3 newRightBottom = leftBottom;
					newRightBottom.y = rightTop.y;
					
					Gizmos.DrawLine(newRightTop, newRightBottom);
				}

				if (HasWall(GridDirection.Right))
				{
					Vector3 newLeftBottom = rightTop;
					Vector3 newLeftTop = rightTop;
					newLeftTop.y = leftBottom.y;

					Gizmos.DrawLine(newLeftBottom, newLeftTop);
				}

				if (HasWall(GridDirection.Up))
				{
					Vector3 newRightBottom = rightTop;
					Vector3 newLeftBottom = rightTop;
					newLeftBottom.x = leftBottom.x;

					Gizmos.DrawLine(newRightBottom, newLeftBottom);
				}

				if (HasWall(GridDirection.Down))
				{
					Vector3 newLeftTop = leftBottom;
					Vector3 newRightTop = leftBottom;
					newRightTop.x = rightTop.x;

					Gizmos.DrawLine(newLeftTop, newRightTop);
				}
			}
		}
	}
}
