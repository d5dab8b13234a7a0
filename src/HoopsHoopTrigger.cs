using UnityEngine;

public class HoopsHoopTrigger : MonoBehaviour
{
	[SerializeField]
	HoopsController _controller;
	/// <summary>
	/// With a second trigger, this one only arms the other; the ball must pass both to score.
	/// </summary>
	[SerializeField] // Drag another HoopsTrigger to make us require it to score
	HoopsHoopTrigger _secondTrigger;

	HoopsHoopMover _mover;
	HoopsHoopMover mover {
		get {
			if (!_mover) {
				_mover = gameObject.GetComponentInParent<HoopsHoopMover>();
			}
			return _mover;
		}
	}

	public bool _canScore = false;

	bool _startsEnabled;

	void Awake()
	{
		_startsEnabled = GetComponent<Collider2D>().enabled;
	}

	void OnTriggerEnter2D(Collider2D inCollider)
	{
		SeedlingHoops ball = inCollider.GetComponent<SeedlingHoops>();

		if (ball) {
			if (_secondTrigger) {
				_secondTrigger.GetComponent<Collider2D>().enabled = true;
			} else {
				_controller.InsideHoop(mover, ball);
				// Turned off after a score so one ball cannot score twice; OnBallReset turns it
				// back on when a second trigger is set or it started enabled.
				GetComponent<Collider2D>().enabled = false;
			}
		}
	}

	public void OnFirstTriggerActivated() {
		_canScore = true;
	}

	public void OnBallReset() {
		_canScore = false;
		if (_secondTrigger || _startsEnabled) {
			GetComponent<Collider2D>().enabled = true;
		}
	}

}
