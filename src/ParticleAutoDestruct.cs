using UnityEngine;

/// <summary>
/// Destroys its object once its particle system has no live particles left.
/// </summary>
public class ParticleAutoDestruct : MonoBehaviour {
	ParticleSystem ps;
	// Use this for initialization
	void Start () {
		ps = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		if(!ps.IsAlive()){
			Destroy(this.gameObject);
		}
	}
}
