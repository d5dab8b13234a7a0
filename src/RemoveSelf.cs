using UnityEngine;

public class RemoveSelf : MonoBehaviour {

	#region MonoBehavior

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Viewport y below 0 means the object has left the bottom of the main camera's view.
		Vector3 pos = Camera.main.WorldToViewportPoint(transform.position);
		if(pos.y < 0.0f)
		{
			// Removed once off screen so falling objects do not pile up.
			Destroy(gameObject);
		}
	}

	#endregion MonoBehavior
}
