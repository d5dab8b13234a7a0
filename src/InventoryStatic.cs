/*
 * Supplies shared read-only tint colors and two serializable, field-only data classes: one for an
 * inventory item's properties and one for a list entry. The getColor array gathers all thirteen
 * colors in a fixed order so a color can be chosen by index. The classes hold no logic, so other
 * code fills and reads their fields directly.
 */
using UnityEngine;
using System;
using SmoothMoves;

public class ColorList
{
    public static readonly Color Original = new Color(1f, 1f, 1f);
    public static readonly Color Black = new Color(0.25f, 0.25f, 0.25f);
    public static readonly Color Gray = new Color(0.6f, 0.6f, 0.6f);
    public static readonly Color Red = new Color(1f, 0f, 0f);
    public static readonly Color Brown = new Color(0.7450980392156863f, 0.5098039215686274f, 0.2588235294117647f);
    public static readonly Color Yellow = new Color(1f, 0.8549019607843137f, 0f);
    public static readonly Color Orange = new Color(1f, 0.5176470588235295f, 0f);
    public static readonly Color Pink = new Color(0.9137254901960784f, 0.4901960784313725f, 0.6274509803921569f);
    public static readonly Color Purple = new Color(0.8156862745098039f, 0.4784313725490196f, 0.9254901960784314f);
    public static readonly Color Blue = new Color(0.4392156862745098f, 0.6666666666666666f, 0.9647058823529412f);
    public static readonly Color Indigo = new Color(0.6078431372549019f, 0.4392156862745098f, 0.9647058823529412f);
    public static readonly Color Turquoise = new Color(0.5137254901960784f, 0.8666666666666667f, 0.8941176470588236f);
    public static readonly Color Green = new Color(0.4901960784313725f, 0.9137254901960784f, 0.5019607843137255f);

    /// <summary>
    /// The order here differs from the declaration order: index 0 is Original and index 12 is
    /// Black. Any code that picks a color by index depends on this sequence, and reordering changes
    /// which color each index returns.
    /// </summary>
    public static readonly Color[] getColor = new Color[] { Original, Gray, Brown, Yellow, Orange, Red, Purple, Blue, Green, Pink, Indigo, Turquoise, Black };
}

//= Inventory Items not inventory items list items.
[System.Serializable]
public class InventoryItemBase
{
    /// <summary>
    /// itemName and the two icon names default to empty strings rather than null, so reading them
    /// before assignment gives an empty string.
    /// </summary>
    public string itemName = string.Empty;
    public ItemTypes itemType;
    public SubCat subCat;
    public string description;
    public string itemAtlasName;
    public string itemSpriteName;
    public ColorChoice colorName;
    public int itemID;
    public int price;
    public int levelLock;
    public int quantity;
    public int consumeCount;
    public float love;
    public float food;
    public float sun;
    public float water;
    public int coins;
    public string itemIconAtlasName = string.Empty;
    public string itemIconSpriteName = string.Empty;
    public bool levelUp = false;
    public bool phaseUp = false;
    public string sortValue;
    public float duration;
    public bool set;
    public int setID;
    /// <summary>
    /// items has no default array, so it stays null until something assigns it.
    /// </summary>
    public int[] items;
}

[System.Serializable]
public class ListItem
{
    public string name;
    public GameObject itemObj;
    public float love;
    public int coins;
    public int quantity;
}
