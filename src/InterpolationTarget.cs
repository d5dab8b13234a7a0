/*
 * Chooses whether SeedlingBase moves or scales its own transform or its sprite transform.
 */
using UnityEngine;

public enum InterpolationTarget {
	Seedling,
	Sprite
}
