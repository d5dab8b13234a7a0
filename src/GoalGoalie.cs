/*
 * Moves a goalie side to side between two marker transforms in FixedUpdate, at a speed that
 * follows a curve over the controller's elapsed game time. Once normalized game time passes set
 * thresholds, two self-guarding coroutines start: one makes random hops and one flips direction at
 * random. The _jumping and _changingDirections flags keep at most one of each coroutine running.
 * FixedUpdate starts a new one each time the last has finished. All movement stops while the
 * controller is paused.
 */
using UnityEngine;

using System.Collections;

public class GoalGoalie : MonoBehaviour
{
	[SerializeField]
	GoalController _controller;

	[SerializeField]
	Transform _left;

	[SerializeField]
	Transform _right;

	/// <summary>
	/// Base speed scaled by the curve at the current game time, e.g. 0.5 × a curve value of 2 gives
	/// 1 unit per second.
	/// </summary>
	public float Speed
	{
		get
		{
			return _speed * _speedCurve.Evaluate(_controller.GameTimeElapsed);
		}
	}

	[SerializeField]
	float _speed = 0.5f;

	[SerializeField]
	AnimationCurve _speedCurve;

	[SerializeField]
	AnimationCurve _jumpCurve;

	[SerializeField]
	Vector2 _jumpPeriod;

	[SerializeField]
	Vector2 _changeDirectionsPeriod;

	[SerializeField]
	float _nrmTimeStartRandomDirections;

	[SerializeField]
	float _nrmTimeStartJumping;

	[SerializeField]
	float _jumpFactor;

	[SerializeField]
	float _changeDirectionsEpsilon;

	/// <summary>
	/// Set for the whole life of Jump_Coroutine, including its random wait, so FixedUpdate starts
	/// no second jump.
	/// </summary>
	bool _jumping;

	bool _changingDirections;

	/// <summary>
	/// Only ever -1 or 1; starts moving left.
	/// </summary>
	float _direction = -1f;

	void FixedUpdate()
	{
		// Game time as a fraction of the speed curve's length, so the start thresholds below are
		// fractions (0.5 means halfway through the curve).
		float nrm = _controller.GameTimeElapsed / Utilities.GetDuration(_speedCurve);

		if (!_controller.IsPaused)
		{
			if (nrm >= _nrmTimeStartJumping && !_jumping)
			{
				StartCoroutine(Jump_Coroutine());
			}

			if (nrm >= _nrmTimeStartRandomDirections && !_changingDirections)
			{
				StartCoroutine(ChangeDirections_Coroutine());
			}

			// Reverses only after the goalie has passed a bound, and only when heading toward it,
			// so it can't flip back and forth while beyond the edge.
			if (_direction < 0f)
			{
				if (transform.position.x < _left.GetX())
				{
					_direction = 1f;
				}
			}
			else if (_direction > 0f)
			{
				if (transform.position.x > _right.GetX())
				{
					_direction = -1f;
				}
			}

			// Moves along x only; y and z are left for the jump coroutine.
			transform.SetX(transform.GetX() + (_direction * Speed * Time.fixedDeltaTime));
		}
	}

	IEnumerator Jump_Coroutine()
	{
		_jumping = true;

		Debug.Log("Waiting to jump.");

		yield return new WaitForSeconds(Random.Range(_jumpPeriod.x, _jumpPeriod.y));

		Debug.Log("Jump.");

		Vector3 baseLocal = transform.localPosition;
		float duration = Utilities.GetDuration(_jumpCurve);
		// Starting one frame early means the first loop pass evaluates the curve at exactly 0.
		var t = -Time.deltaTime;
		while (t < duration)
		{
			t += Time.deltaTime;
			// Clamping makes the last pass evaluate exactly at the curve's end before the loop
			// exits.
			t = Mathf.Clamp(t, 0f, duration);
			var localPosition = new Vector3(transform.localPosition.x, _jumpCurve.Evaluate(t) * _jumpFactor + baseLocal.y, transform.localPosition.z);
			transform.localPosition = localPosition;
			yield return null;
		}

		// Restores the starting height so the curve's end value can't leave the goalie offset.
		transform.localPosition = new Vector3(transform.localPosition.x, baseLocal.y, transform.localPosition.z);

		_jumping = false;
	}

	IEnumerator ChangeDirections_Coroutine()
	{
		_changingDirections = true;

		Debug.Log("Waiting to change direction.");

		yield return new WaitForSeconds(Random.Range(_changeDirectionsPeriod.x, _changeDirectionsPeriod.y));

		Debug.Log("Change direction.");

		// Flips only when the goalie is farther than the epsilon from both bounds, so a random
		// flip never fights the bound reversal in FixedUpdate.
		if (Mathf.Abs(transform.position.x - _left.GetX()) > _changeDirectionsEpsilon)
		{
			if (Mathf.Abs(transform.position.x - _right.GetX()) > _changeDirectionsEpsilon)
			{
				_direction = _direction == 1 ? -1 : 1;
			}
		}

		_changingDirections = false;
	}
}
