using UnityEngine;

public class CloudPassAcornMissile : MonoBehaviour
{
	public float speed;
	public float killX;

	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		// Moves left at speed units per second. killX must lie left of the spawn point.
		transform.position += -speed* Vector3.right * Time.deltaTime;
	
		if (transform.position.x < killX)
		{
			Destroy(gameObject);
		}
	}
}
