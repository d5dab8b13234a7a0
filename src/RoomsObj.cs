/*
 * Serializable pairing of a named room object with its title label.
 */
using UnityEngine;

[System.Serializable]
public class RoomsObj {

	public string name;
	public GameObject roomObj;
	public UILabel roomTitle;
}
