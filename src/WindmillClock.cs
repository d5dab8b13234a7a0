/*
 * Drives a bonus clock that drifts once across the play area. CreateClock picks a random side to
 * start from and random heights for both ends, then starts the move, and the object destroys
 * itself when the move ends. Meanwhile Start plays a one-off scale-up curve and then loops a pulse
 * curve, both applied to the scale captured at start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WindmillClock : MonoBehaviour
{
	Vector3 _baseScale;
	[SerializeField] AnimationCurve _startCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
	[SerializeField] AnimationCurve _loopCurve = new AnimationCurve(new Keyframe(0, .8f), new Keyframe(0.5f, 1.2f), new Keyframe(1, .8f));
	[SerializeField] float _moveDuration = 2;

	public static GameObject CreateClock(Bounds gameBounds, GameObject prefab, WindmillController controller)
	{
		bool flip = UnityEngine.Random.value > .5f;
		var start = flip ? UtilitiesMath.Right(gameBounds) : UtilitiesMath.Left(gameBounds);
		var end = flip ? UtilitiesMath.Left(gameBounds) : UtilitiesMath.Right(gameBounds);

		start.y = UtilitiesMath.RandomPoint(gameBounds).y;
		end.y = UtilitiesMath.RandomPoint(gameBounds).y;

		var clock = Instantiate(prefab, start, Quaternion.identity) as GameObject;
		clock.SetActive(true);
		clock.GetComponent<WindmillClock>().SetMoveTarget(end, controller);

		return clock;
	}

	IEnumerator Start()
	{
		_baseScale = transform.localScale;

		yield return StartCoroutine(Scale_Coroutine(transform, _startCurve));

		while (true)
		{
			yield return StartCoroutine(Scale_Coroutine(transform, _loopCurve));
		}
	}

	IEnumerator Scale_Coroutine(Transform inScaler, AnimationCurve inScaleCurve)
	{
		float duration = inScaleCurve.GetDuration();
		// Starting one frame below zero makes the first pass evaluate the curve at 0.
		float t = -Time.deltaTime;

		while (t < duration)
		{
			t += Time.deltaTime;

			t = Mathf.Clamp(t, 0, duration);
			inScaler.localScale = _baseScale * inScaleCurve.Evaluate(t);

			yield return null;
		}
	}

	public void SetMoveTarget(Vector3 targetPos, WindmillController controller)
	{
		StartCoroutine(MoveToTarget_Coroutine(targetPos, controller));
	}

	IEnumerator MoveToTarget_Coroutine(Vector3 targetPos, WindmillController controller)
	{
		Vector3 startPos = transform.position;
		float t = 0;

		// Eases with SmoothStep over _moveDuration seconds; the loop also ends as soon as the
		// controller is paused, and either way the clock is destroyed.
		while (t < _moveDuration && !controller.IsPaused)
		{
			transform.WarpTo(Vector3.Lerp(startPos, targetPos, Mathf.SmoothStep(0, 1, t/_moveDuration)));
			yield return null;
			t += Time.deltaTime;
		}

		Destroy(gameObject);
	}
}
