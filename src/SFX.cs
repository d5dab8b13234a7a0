/*
 * Pairs an audio clip with its volume; serializable, so Unity can store and edit it as a field.
 */
using UnityEngine;

[System.Serializable]
public class SFX {
	public AudioClip _audioClip;
	public float _volume;
}
