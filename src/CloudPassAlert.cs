/*
 * Pulses scale between Vector3.one and maxSize numPulses times over totalTime seconds, then
 * destroys the object.
 */
using UnityEngine;

public class CloudPassAlert : MonoBehaviour
{
	public Vector3 maxSize;
	public float totalTime;
	public int numPulses;

	private float _pulseTime;
	private bool _increasing;
	private float _totalTimeCounter;
	private float _pulseTimeCounter; 

	#region -------------------------<  UNITY  >-------------------------
	void Start ()
	{
		// Each grow or shrink gets an equal share: totalTime 3 with numPulses 3 gives 0.5 s.
		_pulseTime = totalTime / (numPulses*2f);
		_increasing = true;
		_pulseTimeCounter = _pulseTime;

		_totalTimeCounter = totalTime;
	}
	
	void Update ()
	{
		if (_totalTimeCounter <= 0.0f)
		{
			Destroy(gameObject);
		}

		if (_pulseTimeCounter <= 0.0f)
		{
			_pulseTimeCounter = _pulseTime;
			_increasing = !_increasing;
		}

		_pulseTimeCounter -= Time.deltaTime;
		_totalTimeCounter -= Time.deltaTime;

		// The ratio runs from 1 to 0, so while increasing, scale moves from one to maxSize.
		transform.localScale = Vector3.Lerp( _increasing ? maxSize : Vector3.one, _increasing ? Vector3.one : maxSize, ( _pulseTimeCounter / _pulseTime ) );
	}
	#endregion
}
