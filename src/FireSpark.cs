/*
 * A pooled spark that shrinks and fades while water particles hit it. OnParticleCollision flags a
 * hit; LateUpdate, once for each flagged frame, drains TimeToExtinguish by the frame time and maps
 * the remaining fraction onto scale and alpha, down to the minimum factors at zero. ResetForSpawn
 * restores full time, scale and opacity.
 */
using UnityEngine;

public class FireSpark : MonoBehaviour
{
	private bool _collectedWaterThisFrame = false;
	private float _timeToExtinguish = 0f;
	public float TimeToExtinguish { get { return _timeToExtinguish; } }

	[SerializeField] private float _periodToExtinguish = 0f;
	[SerializeField] private ParticleSystem _smokeParticles = null;
    [SerializeField] private SpriteRenderer _spriteFire = null;
	[SerializeField] private float _minScaleFactor = 0.33f;
	[SerializeField] private float _minAlphaFactor = 0.33f;
    
    private Vector3 _startScale;

	private void Awake()
	{
		_startScale = transform.localScale;
		// The smoke sorts one step below the fire sprite, so it draws behind it.
		_smokeParticles.GetComponent<Renderer>().sortingOrder = _spriteFire.sortingOrder - 1;
	}

	public void ResetForSpawn()
	{
		_timeToExtinguish = _periodToExtinguish;
		_collectedWaterThisFrame = false;
		transform.localScale = _startScale;
        Color c = _spriteFire.color;
        c.a = 1.0f;
        _spriteFire.color = c;
	}

	private void LateUpdate()
	{
        if (_collectedWaterThisFrame) 
		{
			Debug.Log("Hello");
			_timeToExtinguish -= Time.deltaTime;
			_timeToExtinguish = Mathf.Max(_timeToExtinguish, 0f);
			float pct = _timeToExtinguish / _periodToExtinguish;
			float scaleFactor = UtilitiesMath.Map(pct, 0f, 1f, _minScaleFactor, 1f, true);
			float alphaFactor = UtilitiesMath.Map(pct, 0f, 1f, _minAlphaFactor, 1f, true);
            Color c = _spriteFire.color;
            c.a = alphaFactor;
            _spriteFire.color = c;
            transform.localScale = _startScale * scaleFactor;
			_collectedWaterThisFrame = false;
		}
	}

	private void OnParticleCollision(GameObject inOther)
	{
		_collectedWaterThisFrame = true;
	}
}
