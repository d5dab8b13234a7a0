/*
 * Draws a translucent box gizmo over the object's BoxCollider and BoxCollider2D in the editor. It
 * runs in edit mode and removes itself in builds. Awake caches both colliders; a missing one is
 * null and skipped when drawing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class JelloCubeDebug : MonoBehaviour
{
	void Start ()
	{
	}

	void Awake ()
	{
		if (!Application.isEditor)
		{
			Destroy(this);
		}
		else
		{
			_boxCollider = gameObject.GetComponent<BoxCollider>();
			_boxCollider2D = gameObject.GetComponent<BoxCollider2D>();
		}
	}

	void OnDrawGizmos()
	{
		if (enabled)
		{
			if (_boxCollider != null)
			{
				Vector3 scaledSize = transform.lossyScale.Scaled(_boxCollider.size);

				Gizmos.color = _color;

				Matrix4x4 originalMatrxx = Gizmos.matrix;
				// A matrix from position plus scaled center, rotation and collider size times
				// world scale lets a unit cube at the origin cover the collider exactly.
				Gizmos.matrix = Matrix4x4.TRS(transform.position + Vector3.Scale(_boxCollider.center, transform.localScale), transform.rotation, scaledSize);

				Gizmos.DrawCube(Vector3.zero, Vector3.one);

				// Restores the matrix so gizmos drawn later are not transformed by this one.
				Gizmos.matrix = originalMatrxx;
			}
			if (_boxCollider2D != null)
			{
				Vector2 scaledSize = transform.lossyScale.ToVector2().Scaled(_boxCollider2D.size);
				
				Gizmos.color = _color;
				
				Matrix4x4 originalMatrxx = Gizmos.matrix;
				Gizmos.matrix = Matrix4x4.TRS(transform.position + Vector3.Scale(_boxCollider2D.offset, transform.localScale), transform.rotation, scaledSize);
				
				Gizmos.DrawCube(Vector3.zero, Vector3.one);
				
				Gizmos.matrix = originalMatrxx;
			}
		}
	}

	[SerializeField]
	Color _color = new Color(1, 0, 0, 0.3f);

	private BoxCollider _boxCollider;
	private BoxCollider2D _boxCollider2D;
}
