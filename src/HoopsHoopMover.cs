/*
 * Moves a hoop back and forth between two x markers, spawns a coin on it after random delays, and
 * plays net and rim effects on request. FixedUpdate reverses direction when the backboard's edge
 * passes a marker. The coin coroutine waits until the previous coin is gone before it times the
 * next one. JiggleNet restarts a net-scale animation whose last step restores the scale read in
 * Awake.
 */
using UnityEngine;
using System.Collections;

public class HoopsHoopMover : MonoBehaviour
{
	[SerializeField]
	HoopsController _controller;
	[SerializeField]
	SpriteRenderer _netSprite;
	[SerializeField]
	SpriteRenderer _netBackboard;
	[SerializeField]
	Transform _leftX;
	[SerializeField]
	Transform _rightX;

	[SerializeField]
	GameObject _coinPrefab;
	[SerializeField]
	Vector3 _coinOffset;

	[SerializeField]
	Animation _rimShake;

	GameObject _coin;
	[SerializeField]
	float _speed = 0.5f;

	/// <summary>
	/// -1 moves left first; it is flipped only when the backboard reaches a marker.
	/// </summary>
	private float _direction = -1f;

	public float Speed {
		get { return _speed; }
		set { _speed = value; }
	}
	[SerializeField]
	AnimationCurve _netYScaleCurve = new AnimationCurve(new Keyframe[] {
		new Keyframe(0, 1),
		new Keyframe(0.5f, 1) // Default Unity new animation curve is 0.4, which causes problems w/ our code.
	});

	public ParticleSystem _scoreParticleSys;

	private float _netDefaultYScale = 1f;

	private Coroutine _jiggleCoroutine;

	private void Awake()
	{
		_netDefaultYScale = Utilities.GetLocalScaleY(_netSprite.transform);
	}

	private void Start()
	{
		StartCoroutine(SpawnRandomCoins_Coroutine());
	}

	private IEnumerator SpawnRandomCoins_Coroutine()
	{

		while (true)
		{
			// A new delay starts only once the current coin is destroyed, since Unity's null check
			// treats a destroyed object as null.
			while (_coin != null)
			{
				yield return null;
			}

			float time = Random.Range(_controller.randomCoinSpawnTimes.x, _controller.randomCoinSpawnTimes.y);
			yield return new WaitForSeconds(time);

			_coin = Instantiate(_coinPrefab) as GameObject;
			Utilities.ParentTo(_coin, this);
			Utilities.DefaultLocals(_coin.transform);
			_coin.transform.localPosition = _coinOffset;
			_coin.transform.localScale = _coinPrefab.transform.localScale;

			_controller.IgnoreAllHoopColliders(_coin.GetComponentInChildren<Collider2D>());
		}
	}

	private void FixedUpdate()
	{
		if (!_controller.IsPaused)
		{

			if (_direction < 0)
			{
				// Adds half the backboard's world width, so the board's edge, not its centre,
				// turns at the markers.
				if (transform.position.x - _netBackboard.bounds.size.x / 2f < Utilities.GetX(_leftX))
				{
					_direction = +1;
				}
			}
			else if (_direction > 0)
			{
				if (transform.position.x + _netBackboard.bounds.size.x / 2f > Utilities.GetX(_rightX))
				{
					_direction = -1;
				}

			}

			Utilities.SetX(transform, Utilities.GetX(transform) + _direction * _speed * Time.fixedDeltaTime);
		}
	}

	public void JiggleNet()
	{
		// This stops only a running net jiggle, so the coin spawner keeps running.
		if (_jiggleCoroutine != null)
		{
			StopCoroutine(_jiggleCoroutine);
		}
		_jiggleCoroutine = StartCoroutine(JiggleNetCoroutine());
	}

	[ContextMenu("ShakeRim")]
	public void ShakeRim()
	{
		_rimShake.Play();
	}

	private IEnumerator JiggleNetCoroutine()
	{
		float t = 0f;
		// Samples the curve each frame for its full length, then sets the default scale so the net
		// ends exactly at rest.
		while (t < _netYScaleCurve.GetDuration())
		{
			Utilities.SetLocalScaleY(_netSprite.transform, _netDefaultYScale * _netYScaleCurve.Evaluate(t));
			yield return null;
			t += Time.deltaTime;
		}
		Utilities.SetLocalScaleY(_netSprite.transform, _netDefaultYScale);
	}
}
