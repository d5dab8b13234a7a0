using UnityEngine;

/// <summary>
/// Tracks a target's position; once the target is gone it drifts upward at 0.75 units per second
/// instead.
/// </summary>
public class ObjectFollower : MonoBehaviour {
	public GameObject objectToFollow;

	// Update is called once per frame
	void Update () {
		if(objectToFollow)
			transform.position = objectToFollow.transform.position;
		else
			transform.position += Vector3.up * 0.75f * Time.deltaTime;
	}
}
