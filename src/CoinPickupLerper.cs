/*
 * Moves its GameObject from wherever it stood when SetOff ran to a destination over a fixed time,
 * then credits its coin count to the CoinPickup that launched it and destroys itself. SetOff must
 * be called before its first Update.
 */
using UnityEngine;

public class CoinPickupLerper : MonoBehaviour {

    float _totalTime;
    float _currentTime;
 
    Vector3 _destination;
    Vector3 _source;

    CoinPickup _toNotify;

    int _numCoins;

	// Use this for initialization
	public void SetOff(float time, Vector3 destination, CoinPickup toNotify, int num) {
		_source = transform.position;
        _totalTime = time;
        _destination = destination;
        _toNotify = toNotify;

        _numCoins = num;
	}
	
	// Update is called once per frame
	void Update () {
        // The frame on which the elapsed time first exceeds the total sends the notification.
        // Destroy is deferred, so the position line below still runs once with a ratio above 1,
        // which Slerp clamps to the destination.
        if(_currentTime > _totalTime)
        {
            _toNotify.CoinReachedIcon(_numCoins);
            Destroy(this.gameObject);
        }

        // Slerp blends direction and length relative to the world origin, so the path bends
        // instead of running straight.
        transform.position = Vector3.Slerp(_source, _destination, _currentTime / _totalTime);

        _currentTime += Time.deltaTime;

	}
}
