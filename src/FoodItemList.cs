/*
 * Plain record of a food item's name, ID and consume count.
 */
using UnityEngine;

public class FoodItemList{

	public string name;
	public int itemID;
	public int consumeCount;

}
