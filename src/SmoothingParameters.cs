/*
 * Holds serialized smoothing settings together with velocity fields that are hidden from the
 * Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class SmoothingParameters {
	[HideInInspector]
	public float currentVelocityFloat;
	
	[SerializeField]
	public float smoothTime = 0.5f;
	
	[SerializeField]
	public float maxSpeed = 100.0f;
	
	[HideInInspector]
	public Vector3 currentVelocityVector = Vector3.zero;
}
