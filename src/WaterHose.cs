/*
 * A hose that sprays water particles and plays its audio only while UpdateState is given true, and
 * aims by facing a point.
 */
using UnityEngine;

public class WaterHose : MonoBehaviour
{
	[SerializeField] private AudioSource _water = null;

	[SerializeField] private ParticleSystem _waterParticleSystem = null;

	private void Awake()
	{
		_waterParticleSystem.enableEmission = false;
	}

	public void UpdateState(bool inState)
	{
		_waterParticleSystem.enableEmission = inState;
		// Starts a stopped system once emission is on.
		if (_waterParticleSystem.enableEmission && !_waterParticleSystem.isPlaying)
		{
			_waterParticleSystem.Play();
		}
		_water.enabled = inState;
	}

	public void LookAt(Vector3 inTarget)
	{
		transform.LookAt(inTarget);
	}
}
