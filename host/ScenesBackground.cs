// What the Loader scene holds for the background jobs: the inspector values of the persistent music player.
using UnityEngine;

public static partial class Scenes
{
	static partial void LoaderMore(GameObject z3)
	{
		// the background music source loops its clip, as the scene's AudioSource is set
		GameObject.Find("CoreGameMusic").GetComponent<AudioSource>().loop = true;
	}
}
