/*
 * Moves a bug back and forth, with a wobbling heading, between the start and end points of one of
 * five lanes chosen by SetPosition. It falls when the water level reaches its lane's threshold,
 * when particles hit it, or when FlickBug is called after a mouse drag. alive makes sure the tree
 * controller is told of each bug's removal only once, and the bug destroys itself once it drops
 * below a local y of -300.
 */
using UnityEngine;
using SmoothMoves;

public class BugController : MonoBehaviour 
{
	public Transform start1;
	public Transform start2;
	public Transform start3;
	public Transform start4;
	public Transform start5;
	public Transform end1;
	public Transform end2;
	public Transform end3;
	public Transform end4;
	public Transform end5;
	
	BoneAnimation _animation;
	Vector3 direction;
	Vector3 origin;
	Vector3 target;
	Vector3 delta = Vector3.zero;
	Vector3 lastPos = Vector3.zero;
	TreeAnimationController tController;
	PlayerDataController pManager;
	
	int current;
	bool alive = true;

	float currentOffsetViewAngle = 0.0f;
	bool increasingOffsetViewAngle = true;

	void Start()
	{
		pManager = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataController>();
		tController = GameObject.Find ("Tree").GetComponent<TreeAnimationController>();
		// Flips the local Y scale, mirroring the bug.
		Utilities.SetLocalScaleY(transform, Utilities.GetLocalScaleY(transform) * -1);		
	}

	void Update () 
	{
		direction = new Vector3 (target.x - transform.position.x, target.y - transform.position.y, 0);
		direction.Normalize();
		// Each frame moves the bug 1/350 of a unit, about 0.00286, which is below the 0.003
		// arrival distance, so the bug can come within it and turn back.
		direction /= 350;
		transform.position += direction;
		transform.rotation =  Quaternion.LookRotation(Vector3.forward, new Vector3(target.x - transform.position.x, target.y - transform.position.y, target.z - transform.position.z));
		// The wobble swings at 256 degrees per second and reverses once past plus or minus 24.
		currentOffsetViewAngle += Time.deltaTime * 128 * 2 * (increasingOffsetViewAngle ? 1.0f : -1.0f);
		transform.eulerAngles += new Vector3(0, 0, currentOffsetViewAngle);

		if (currentOffsetViewAngle > 24.0f)
		{
			increasingOffsetViewAngle = false;
		}
		else if (currentOffsetViewAngle < -24.0f)
		{
			increasingOffsetViewAngle = true;
		}
		
		if (Vector3.Distance(transform.position, target) < 0.003f)
		{
			Vector3 _swap = target;
			target = origin;
			origin = _swap;
		}
		
		if (Input.GetMouseButtonDown(0)) // Check for first click
		{
			lastPos = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0)) // Check for mouse clicks or block taps
		{
			// delta holds the mouse movement since the previous frame while the button is held;
			// FlickBug needs it to be nonzero.
			delta = Input.mousePosition - lastPos;
			lastPos = Input.mousePosition;
		}

		// Check whether the water level reaches this bug's position
		if (current == 1)
		{
			// Lane 1 falls at a water level of 0.01, and each lane after it needs about a quarter
			// more, up to 0.99 for lane 5.
			if (pManager.GetWaterLevel () >= 0.01f)
			{
				WaterBug();
			}
		}
		else if (current == 2)
		{
			if (pManager.GetWaterLevel () >= 0.24f)
			{
				WaterBug();
			}
		}
		else if (current == 3)
		{
			if (pManager.GetWaterLevel () >= 0.49f)
			{
				WaterBug();
			}
		}
		else if (current == 4)
		{
			if (pManager.GetWaterLevel () >= 0.74f)
			{
				WaterBug();
			}
		}
		else if (current == 5)
		{
			if (pManager.GetWaterLevel () >= 0.99f)
			{
				WaterBug();
			}
		}

		if (transform.localPosition.y < -300)
		{
			Destroy (gameObject);
		}
	}
	
	/// <summary>
	/// Must be called before the bug moves; a pos outside 1 to 5 leaves the target at zero and
	/// skips every water check.
	/// </summary>
	public void SetPosition(int pos)
	{
		current = pos;
		if (pos == 1)
		{
			transform.position = start1.position;
			origin = start1.position;
			target = end1.position;
		}
		else if (pos == 2)
		{
			transform.position = start2.position;
			origin = start2.position;
			target = end2.position;
		}
		else if (pos == 3)
		{
			transform.position = start3.position;
			origin = start3.position;
			target = end3.position;
			
		}
		else if (pos == 4)
		{
			transform.position = start4.position;
			origin = start4.position;
			target = end4.position;
			
		}
		else if (pos == 5)
		{
			transform.position = start5.position;
			origin = start5.position;
			target = end5.position;
		}
	}

	public void FlickBug()
	{
		// alive allows a single RemoveBug call even if a flick, water and particles all reach the
		// same bug.
		if (alive && delta != Vector3.zero)
		{
			GetComponent<Rigidbody>().useGravity = true;
			GetComponent<Rigidbody>().AddForce(delta.normalized, ForceMode.Impulse);
			tController.RemoveBug (current);
			alive = false;
		}
	}

	public void WaterBug()
	{
		if (alive)
		{
			GetComponent<Rigidbody>().useGravity = true;
			tController.RemoveBug (current);
			alive = false;
		}
	}
	
	void OnParticleCollision(GameObject other) 
	{
		print("HIT with " + other.name);
		WaterBug ();
	}
}
