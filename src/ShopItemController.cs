/*
 * Holds one shop entry's data together with references to its UI widgets, as a Unity component
 * with no methods of its own, so other scripts must fill these fields and update the labels and
 * sprite themselves.
 */
using UnityEngine;

public class ShopItemController: MonoBehaviour
{
	public string itemName;
	public UISprite icon;
	public UIButton button;
	public UILabel titleTxt;
	public UILabel priceTxt;
	public UILabel descriptionTxt;
	public UILabel quantityTxt;
	public GameObject Timer;
	public UILabel TimerTxt;
	
	/// <summary>
	/// Public fields like these take their values from the Inspector unless a script assigns them.
	/// </summary>
	public ItemTypes itemType;
	public int color;
	public int uniqueID;
	public int price;
	public int index = 0;
	public bool locked;
	public int lockLevel;
	public bool owned;
	
	public string spriteName;
	public string spriteAtlasName;
	
	public string iconSpriteName;
	public string iconAtlasName;
	
	public float love;
	public float food;
	public float water;
	public float sun;
	
	public int coins;
	public bool levelUp;
	public bool phaseUp;
	
	public string type;
	/// <summary>
	/// Starts at zero unless set in the Inspector or by a script.
	/// </summary>
	public float duration = 0;
	public bool set;
	public int[] setitems;
	public GameObject equippedIndicator;
	public GameObject moreColorsTag;
}
