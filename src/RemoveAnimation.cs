using UnityEngine;
using SmoothMoves;

public class RemoveAnimation : MonoBehaviour {
	BoneAnimation _animation;
	// Use this for initialization
	void Start () {
		_animation = this.GetComponent<BoneAnimation>();
	}
	
	// Update is called once per frame
	void Update () {
		// Destroys the object as soon as its bone animation has stopped, so it must be playing by
		// its first Update.
		if(!_animation.isPlaying)
		{
			Destroy(this.gameObject);
		}
	}
}
