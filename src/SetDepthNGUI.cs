using UnityEngine;

public class SetDepthNGUI : MonoBehaviour {

	public int depth;

	// Use this for initialization
	void Start () {
		// Renders this sprite at a fixed material render queue, which changes draw order against
		// other materials.
		GetComponent<UISprite>().material.renderQueue = depth;
	}
	

	// Update is called once per frame
	void Update () {
	
	}
}
