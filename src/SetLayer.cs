using UnityEngine;
using System.Collections;

public class SetLayer : MonoBehaviour {

	public int layerToSet;

	// Use this for initialization
	void Start () {

		StartCoroutine(setLayer());

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public IEnumerator setLayer()
	{
		print ("Set Layers to" + layerToSet);

		// Waits one second, likely so that children created during startup are also moved to the
		// new layer.
		yield return new WaitForSeconds(1.0f);

		// Uses the configured layerToSet, which is also printed above.
		Utilities.SetLayerRecursively(transform, layerToSet); 
	}
}
