/*
 * Stores a list of GameObjects on a component, each with a description.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ReferenceObject
{
	public GameObject GO;
	public string description;
}

public class ObjectReference : MonoBehaviour {

	/// <summary>
	/// Unity saves and shows these entries because ReferenceObject is marked Serializable.
	/// </summary>
	public List<ReferenceObject> referencedObjects;
}
