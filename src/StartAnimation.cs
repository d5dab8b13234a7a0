using UnityEngine;

/// <summary>
/// Plays the named clip once, at start.
/// </summary>
public class StartAnimation : MonoBehaviour {
    public Animation anims;
    public string toPlay;

	// Use this for initialization
	void Start () {
        anims.Play(toPlay);
	}
}
