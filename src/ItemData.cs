/*
 * Plain serializable record holding an item's display, inventory and stat values, with no
 * behaviour; Unity can serialize it when it is a field.
 */
using UnityEngine;

[System.Serializable]
public class ItemData {
	public string itemName;
	public string spriteName;
	public string atlasName;
	public int itemID;
	public string type;
	public Color color;
	public bool owned;
	public bool unlocked;
	public int quantity;
	public float love;
	public float food;
	public float water;
	public float sun;
	public bool levelUp;
	public bool phaseUp;
}
