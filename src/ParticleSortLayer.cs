/*
 * Moves this object's particle renderer onto the Foreground sorting layer once, when it starts.
 */
using UnityEngine;

public class ParticleSortLayer : MonoBehaviour {
	// Use this for initialization
	void Start () {
		ParticleSystem selfParticle;
		selfParticle = (ParticleSystem) this.GetComponent<ParticleSystem>();
		selfParticle.GetComponent<Renderer>().sortingLayerName = "Foreground";
	}
	}
