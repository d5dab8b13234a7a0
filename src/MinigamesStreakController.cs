/*
 * Shows a streak meter by activating the first N of its level objects and shakes it whenever the
 * level changes. SetLevel clamps N to 0..meterLevels.Count. Shake jitters the local position
 * around the one captured in Awake for shakeDuration seconds of real time, then restores it. The
 * jitter is scaled by level/4 clamped to 1..1.5, so level 2 gives 1 and level 6 gives 1.5.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MinigamesStreakController : MonoBehaviour
{				
	public List<GameObject> meterLevels;

	private Vector3 originalPos;
 
	 int currentLevel;

	 public float shakeAmount = 0.1f;
	 public float shakeDuration = 0.25f;

	public void Awake() {

		originalPos = transform.localPosition;
		for (int i = 0; i < meterLevels.Count; i++) {
			meterLevels[i].SetActive(false);
		}
	}

	public void SetLevel(int inLevel) {
		if (inLevel < 0) inLevel = 0;
		if (inLevel > meterLevels.Count) inLevel = meterLevels.Count;

		for (int i = 0; i < meterLevels.Count; i++) {
			meterLevels[i].SetActive(false);
		}

		for (int i = 0; i < inLevel; i++) {
			meterLevels[i].SetActive(true);
		}

		if (currentLevel != inLevel) {
			currentLevel = inLevel;
			// Stopping by name first makes a quick second change restart the shake instead of
			// running two at once.
			StopCoroutine("Shake");
			StartCoroutine("Shake");
		}

	}

	public IEnumerator Shake() {
		float startTime = Time.realtimeSinceStartup;
 
		while (Time.realtimeSinceStartup <= startTime + shakeDuration) {
			transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount * Mathf.Clamp(currentLevel / 4f, 1f, 1.5f);
	 
			yield return null;
		}
	 
		transform.localPosition = originalPos;
 
		yield return null;
	}



}
