/*
 * Pairs a RainDropPickup with a float weight set in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class RainDropPickupChance : MonoBehaviour {

	[SerializeField] public RainDropPickup pickup;
	[SerializeField] public float weight;
}
