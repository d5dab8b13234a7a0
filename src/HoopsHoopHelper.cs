/*
 * Pushes any rigidbody entering the trigger downward by _downForce, but only when its horizontal
 * speed is under 5.
 */
using UnityEngine;

public class HoopsHoopHelper : MonoBehaviour
{
	[SerializeField]
	float _downForce = 5;

	void OnTriggerEnter2D(Collider2D inCollider)
	{
		if (inCollider.attachedRigidbody != null)
		{
			if (Mathf.Abs(inCollider.attachedRigidbody.velocity.x) < 5)
			{
				inCollider.attachedRigidbody.AddForce(Vector2.up * _downForce * -1);
			}
		}
	}
}
