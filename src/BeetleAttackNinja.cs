/*
 * Moves a touch-driven collider that knocks beetles off. It tracks one finger at a time: the first
 * Began touch is adopted while none is tracked, and the collider is enabled only while a finger is
 * tracked. Tracking ends when the finger lifts, is cancelled, disappears from Input.touches, or
 * stays still for more than stationaryFramesAllowed frames. A beetle collision plays a sound
 * chosen by the sign of its amtTime and then calls FlickOff. Pause halts all input handling.
 */
using UnityEngine;

public class BeetleAttackNinja : MonoBehaviour
{
	public float			minDistance;
	public Camera			cameraToUse;
	public AudioSource[]	toPlay;
	public AudioSource[]	onFlick;
	public AudioSource		onBadFlick;
	public GameObject[]		enableWhenActive;

	/// <summary>
	/// -1 means no finger is tracked; otherwise this holds the tracked fingerId.
	/// </summary>
	private int				_touchId = -1;
	private bool			_isPaused;
	/// <summary>
	/// Consecutive Stationary frames; reset to zero on Began and Moved.
	/// </summary>
	private int				_stationaryFrames;
	public int				stationaryFramesAllowed = 3;
	public float			frameSpeedMin = .2f;

	private void Start()
	{
		_isPaused = false;
		// Starts disabled so nothing can hit beetles until a touch begins.
		GetComponent<Collider2D>().enabled = false;
	}

	private void Update()
	{
		if(_isPaused)	return;

		if(_touchId == -1 && Input.touchCount > 0)
		{
			foreach(Touch t in Input.touches)
			{
				if(t.phase == TouchPhase.Began)
				{
					_stationaryFrames = 0;
					_touchId = t.fingerId;
					GetComponent<Collider2D>().enabled = true;
					// Vector3.back times the camera z gives the screen point a depth equal to the
					// camera's distance. A camera at z = -10 yields depth 10, which lands the
					// point on the z = 0 plane.
					transform.position = cameraToUse.ScreenToWorldPoint((Vector3)t.position + Vector3.back * cameraToUse.transform.position.z);

					toPlay[Random.Range(0,toPlay.Length)].Play();

					break;
				}
			}
		}
		
		if(_touchId != -1)
		{
			Touch found;
			// The tracked finger can vanish from Input.touches, so tracking and the collider are
			// dropped.
			if(!TryGetTrackedTouch(out found))
			{
				_touchId = -1;
				GetComponent<Collider2D>().enabled = false;
				return;
			}

			if(found.phase == TouchPhase.Moved)
			{
				_stationaryFrames = 0;
				Vector3 position = cameraToUse.ScreenToWorldPoint((Vector3)found.position + Vector3.back * cameraToUse.transform.position.z);
				// Moving through the rigidbody lets physics register collisions along the drag.
				GetComponent<Rigidbody2D>().MovePosition(position);
			}

			if(found.phase == TouchPhase.Stationary)
			{
				_stationaryFrames++;
				// With stationaryFramesAllowed = 3, the fourth consecutive still frame releases
				// the finger.
				if(_stationaryFrames > stationaryFramesAllowed)
				{
					_touchId = -1;
					GetComponent<Collider2D>().enabled = false;
				}
			}

			if(found.phase == TouchPhase.Canceled || found.phase == TouchPhase.Ended)
			{
				_touchId = -1;
				GetComponent<Collider2D>().enabled = false;
			}

		}
	}

	private bool TryGetTrackedTouch(out Touch found)
	{
		foreach(Touch t in Input.touches)
		{
			if(t.fingerId == _touchId)
			{
				found = t;
				return true;
			}
		}
		found = default(Touch);
		return false;
	}

	private void OnCollisionEnter2D(Collision2D c)
	{
		if(c.gameObject.GetComponent<BeetleHandler>() != null)
		{
			// A negative amtTime selects the bad-flick sound.
			if(c.gameObject.GetComponent<BeetleHandler>().amtTime < 0f )
			{
				onBadFlick.Play();
			}
			else
			{
				onFlick[Random.Range(0, onFlick.Length)].Play();
			}
			c.gameObject.GetComponent<BeetleHandler>().FlickOff();
		}
	}

	public void Pause()
	{
		_isPaused = true;
	}

	public void UnPause()
	{
		_isPaused = false;
	}

}
