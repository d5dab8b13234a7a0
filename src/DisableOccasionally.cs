using UnityEngine;

public class DisableOccasionally : MonoBehaviour
{ 
    public float chance;
	// Use this for initialization
	void Start ()
    {
        // chance is the probability of surviving; 1 or more always keeps the object.
        if (Random.Range(0.0f, 1.0f) > chance)
        {
            // bon voyages!
            Object.Destroy(gameObject);
        }
	}
}
