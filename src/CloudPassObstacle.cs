/*
 * Shifts the obstacle vertically by a random offset on start.
 */
using UnityEngine;

public class CloudPassObstacle : MonoBehaviour {
    public Vector2 minMaxYOffset;

    void Start () {
        transform.Translate(0, UnityEngine.Random.Range(minMaxYOffset.x, minMaxYOffset.y), 0f);
    }
}
