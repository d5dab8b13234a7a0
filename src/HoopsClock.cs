/*
 * Drives a time-bonus clock that drifts horizontally across the screen while pulsing in scale, and
 * removes itself once well off-screen. Start picks the drift direction toward the screen center,
 * runs a one-time grow curve, then repeats a pulse curve forever. Both coroutines freeze while
 * Controller reports paused, so Controller must be set before Start runs, as
 * HoopsController.SpawnClock does.
 */
using UnityEngine;
using System.Collections;

public class HoopsClock : MonoBehaviour
{
	public HoopsController Controller
	{
		get;
		set;
	}

	Vector3 _baseScale;

	[SerializeField]
	float _speed;

	[SerializeField]
	AnimationCurve _startCurve = new AnimationCurve(new Keyframe(0, 0f), new Keyframe(1, 1)); 

	[SerializeField]
	AnimationCurve _loopCurve = new AnimationCurve(new Keyframe(0, 0.8f), new Keyframe(0.5f, 1.2f), new Keyframe(1, 0.8f)); 

	IEnumerator Start()
	{
		Vector3 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
		// A clock on the left half of the view drifts right (+1), otherwise left.
		StartCoroutine(Lerp_Coroutine(viewportPosition.x < 0.5f ? 1f : -1f));

		_baseScale = transform.localScale;

		// The start curve must finish before the looping pulse begins.
		yield return StartCoroutine(Scale_Coroutine(transform, _startCurve));

		while (true)
		{
			yield return StartCoroutine(Scale_Coroutine(transform, _loopCurve)); 
		}
	}

	IEnumerator Scale_Coroutine(Transform inScaler, AnimationCurve inScaleCurve)
	{
		float duration = Utilities.GetDuration(inScaleCurve);
		// Begins one frame early so the first evaluation is at time 0; the clamp below makes the
		// last evaluation land exactly at the curve's end.
		float t = -Time.deltaTime;

		while (t < duration)
		{
			t += Time.deltaTime;
			t = Mathf.Clamp(t, 0f, duration);

			inScaler.localScale = _baseScale * inScaleCurve.Evaluate(t);

			// Holds on the current frame's scale until unpaused.
			while (Controller.IsPaused)
			{
				yield return null;
			}

			yield return null;
		}
	}

	IEnumerator Lerp_Coroutine(float inDirection)
	{
		while (true)
		{
			transform.position += Time.deltaTime * new Vector3(_speed * inDirection, 0, 0);

			while (Controller.IsPaused)
			{
				yield return null;
			}

			yield return null;
		}
	}

	void Update()
	{
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(transform.position);
		// Margins of 0.15 viewport widths let the clock travel fully off-screen before it is
		// destroyed.
		if (viewportPosition.x < -0.15f || viewportPosition.x > 1.15f)
		{
			Destroy(gameObject);
		}
	}
}
