/*
 * Declares shared enumerations and two plain data structs with no behavior of their own. They
 * cover item and clothing categories, seedling and tree states, grid directions and swap matches,
 * color choices and axis masks.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public enum ItemTypes {
	WaterSpouts,
	Clippers,
	Balls,
	Potions,
    Foods,
    Clothes,
    None,
    Sproutlings
}

public enum SeedlingAnimation {
	Idle,
	Happy1,
	Happy2,
	Sad,
	Happy,
	Outro
}

public enum TreePhase {
	Seedling,
	Sapling,
	Treeling
}

public enum TreeType {
	Elm,
	Pine,
	Magnolia,
	Eucalyptus,
	Cherry,
	Jacaranda,
	Balsam,
	JapaneseMaple,
	Dogwood,
	Tulip,
	Seedling
}

public enum AnimalType {
	Seedling,
	Bird,
	Bee,
	Bunny
}

public enum PopperState {
	Suspended, 
	Physics,
	Popping,
	FlingTarget,
	Flung,
}

public enum FlowColor {
    /// <summary>
    /// None is -1, so the real colors count up from zero: Red 0, Green 1, Blue 2, Yellow 3, Orange
    /// 4.
    /// </summary>
    None = -1,
	Red,
	Green,
	Blue,
	Yellow,
	Orange
}

public enum InterpolationTarget {
	Seedling,
	Sprite
}

[System.Serializable]
public enum ClothingType {
    Shirt,
    Eyewear,
    Hats,
    Neckwear,
    Misc
}

public enum ColorChoice
{
    Original,
    Gray,
    Brown,
    Yellow,
    Orange,
    Red,
    Purple,
    Blue,
    Green,
    Pink,
    Indigo,
    Turquoise,
    Black,
    none
}

public struct SwapMatch {
    /// <summary>
    /// A HashSet keeps each seedling once, even if it is added more than once; in a default
    /// SwapMatch this field is null.
    /// </summary>
    public HashSet<SeedlingSwapper> seedlings;
    public SwapMatchOrientation orientation;
    public SeedlingSwapper instigator;
}

[System.FlagsAttribute]
public enum GridDirection
{
    /// <summary>
    /// Each direction is a separate bit, so directions combine with bitwise OR, e.g. Left | Up is
    /// 5; None (0) means no direction is set.
    /// </summary>
    None = 0,
    Left = 1, 
    Right = 2, 
    Up = 4,
    Down = 8
}
public enum SpecialSeedling
{
    None = 0,
    Bomb = 1,
    HorizontalLine = 2,
    Cross = 3
}

public enum SeedlingColor {
    None,
    Red,
    Blue,
    Green,
    Orange,
    Yellow
}

public enum Adjacency {
    East,
    West,
    Northeast,
    Northwest,
    Southeast,
    Southwest
}

public enum SwapMatchOrientation {
    None,
    Horizontal,
    Vertical,
    T,
    L
}

public enum HosePressureMode {
    GainOverTime,
    DecayOverTime
}

public enum SubCat
{
    Bodywear,
    Facewear,
    Neckwear,
    Headwear,
    Frontwear,
    Backwear,
    Breakfast,
    Meals,
    Fruits,
    Vegetables,
    Drinks,
    Desserts,
    VanitySets
}

public struct GridParameters {
    public int width;
    public int height;
    /// <summary>
    /// These nullable fields let a caller leave a value unspecified, and null is distinct from 0 or
    /// false.
    /// </summary>
    public int? biasX;
    public int? biasY;
    public bool? createNewInsteadOfDefault;
}

[System.FlagsAttribute]
public enum AxisFlags {
	None = 0,
	X = 1,
	Y = 2,
	Z = 4,
	/// <summary>
	/// Each combined mask is the OR of single-axis bits: XY is 3, XZ 5, YZ 6, XYZ 7.
	/// </summary>
	XY = X | Y,
	XZ = X | Z,
	YZ = Y | Z,
	XYZ = X | Y | Z,
}
