using UnityEngine;
using System;
[Serializable]
public class ClothingItem :  InventoryItemBase {

	/// <summary>
	/// Colour used when a seedling's colour is null.
	/// </summary>
	public int defaultColorID;//for when a seedling color is null due to a mistake

}
