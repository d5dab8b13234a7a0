/*
 * Scales a renderer so its width matches the camera's visible width at its depth, either uniformly
 * or only in x. It can then pin the renderer to the top or bottom screen edge. For an orthographic
 * camera the corners are taken at viewport depth 0; for a perspective camera they are taken at the
 * object's distance from the camera. Pinning creates an attach object at the edge's horizontal
 * centre, parents this object to it and offsets it by half its scaled height, so its edge meets
 * the screen edge. The fudge offset is added last.
 */
using UnityEngine;

public class FitToScreen : MonoBehaviour
{
	public enum PivotMode
	{
		Up,
		Down,
		None
	}
	
	[SerializeField] private PivotMode _mode;
	[SerializeField] private bool _onlyScaleWidth = false;
	
	/// <summary>
	/// A bit of added fudging for minor, manual tweaks for positioning. The Z coordinate has no effect
	/// for the purposes of this script's supported camera modes thus far.
	/// </summary>
	[SerializeField] private Vector3 _additionalFudging = Vector3.zero;

	// Use this for initialization
	private void Start ()
	{
		float z = Utilities.GetZ(transform);
		Vector3 topLeft, topRight, botLeft;
		Camera camera = Camera.main;
		if (camera.orthographic)
		{
			topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, 0.0f));
			topRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, 0.0f));
			botLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f));
		}
		else
		{
			float distance = (camera.transform.position - transform.position).magnitude;
			topLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 1.0f, distance));
			topRight = Camera.main.ViewportToWorldPoint(new Vector3(1.0f, 1.0f, distance));
			botLeft = Camera.main.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, distance));
		}

		float worldWidth = topRight.x - topLeft.x;

		Bounds bounds = GetComponent<Renderer>().bounds;
		float spriteWidth = bounds.size.x;
		// A world width of 10 and a sprite width of 5 give a scale factor of 2.
		float widthScale = worldWidth / spriteWidth;

		Vector3 targetScale = transform.localScale;
        if (_onlyScaleWidth)
		{
			targetScale.x *= widthScale;	
		}
		else
		{
			targetScale *= widthScale;
		}
        transform.localScale = targetScale;

		// The height is read after rescaling, so the edge offset uses the new size.
		float spriteHeight2 = GetComponent<Renderer>().bounds.size.y;
		
		Transform attachPoint = new GameObject("FitToScreen_" + name).transform;
		attachPoint.DefaultLocals();
        if (_mode == PivotMode.Up)
        {
            attachPoint.position = new Vector3((topLeft.x + topRight.x) / 2f, topLeft.y, z);
        }
        else if (_mode == PivotMode.Down)
		{
			attachPoint.position = new Vector3((topLeft.x + topRight.x) / 2f, botLeft.y, z);
		}
        Utilities.ParentTo(this, attachPoint);
		if (_mode == PivotMode.Up)
		{
			transform.localPosition = new Vector3(0f, -spriteHeight2 / 2f, 0f);
		}
        else if (_mode == PivotMode.Down)
		{
			transform.localPosition = new Vector3(0f, spriteHeight2 / 2f, 0f);
		}
		transform.localPosition += _additionalFudging;
	}
}
