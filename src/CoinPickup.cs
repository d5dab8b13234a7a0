/*
 * Records the world position of the latest touch through this object's camera. When coins are
 * earned, it spawns a lerper prefab at that point, or at a position mapped from the main camera.
 * The lerper flies to coinPosition and reports back through CoinReachedIcon. _totalCoins grows
 * only through the overload that uses the tap position. _displayCoins grows as each lerper
 * arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class CoinPickup : MonoBehaviour
{

    public UILabel coinValue;
    public Transform coinPosition;
    public CoinPickupLerper prefab;
    public CoinPickupLerper prefabx2;
    public float lerpTime;

    int _totalCoins;
    int _displayCoins;

    Vector3 _lastTap;
    Camera _camera;
    // Use this for initialization
    void Start()
    {
        // Needs a Camera on this same GameObject, because both the tap conversion and the position
        // overload depend on it.
        _camera = GetComponent<Camera>();
        _totalCoins = 0;
        _displayCoins = 0;
    }

    // Update is called once per frame
    void Update()
    {
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                // Only touches that began this frame move _lastTap, and with several such touches
                // the last one in the array wins. Before any touch, _lastTap stays Vector3.zero.
                _lastTap = _camera.ScreenToWorldPoint(touch.position);
            }
        }
    }

    public void EarnedCoins(int numCoins)
    {
        _totalCoins += numCoins;
        StartCoroutine(SpawnEarnedCoin(numCoins, _lastTap));
    }

    /// <summary>
    /// Maps a world point seen by Camera.main into this camera's world space through viewport
    /// coordinates, so the coin appears at the same screen spot. This overload does not add to
    /// _totalCoins.
    /// </summary>
    public void EarnedCoins(int numCoins, Vector3 position)
    {
        Vector3 screenPosition = Camera.main.WorldToViewportPoint(position);
        screenPosition = _camera.ViewportToWorldPoint(screenPosition);
        StartCoroutine(SpawnEarnedCoin(numCoins, screenPosition));
    }

    IEnumerator SpawnEarnedCoin(int num, Vector3 pos)
    {
        yield return new WaitForEndOfFrame();
        // Exactly 2 coins picks prefabx2; any other count, including 1 or 3, uses prefab.
        CoinPickupLerper newLerper = Instantiate(num == 2 ? prefabx2 : prefab);
        newLerper.transform.parent = this.transform;
        newLerper.transform.position = pos;
        newLerper.SetOff(lerpTime, coinPosition.position, this, num);
        

    }
    public void CoinReachedIcon(int num)
    {
        _displayCoins += num;
    }
}
