/*
 * Holds the score, coin and time amounts given when the player touches it.
 */
using UnityEngine;

public class JetPickup : MonoBehaviour {

    public int scoreDelta;
    public int coinDelta;
    public float timeDelta;

    public float coinPartDelta;
}
