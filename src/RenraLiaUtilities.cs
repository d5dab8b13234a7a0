/*
 * Helpers for the SeedlingColor and SeedlingAnimation enums. They map colours to Unity Colors,
 * build a cached list of the real colours, and turn an animation value into a lowercase clip name.
 */
using System.Collections.Generic;
using UnityEngine;

public static class RenraLiaUtilities
{
    /// <summary>
    /// Built on the first read of Colors, then the same array is returned on every later read.
    /// </summary>
    private static SeedlingColor[] _renraLiaColors = null;

    /// <summary>
    /// Channels are written on the 0–255 scale and divided by 255, because Unity Color takes values
    /// from 0 to 1.
    /// </summary>
    private static Color kRed = new Color(253.0f / 255.0f, 0.0f, 4.0f / 255.0f, 1.0f);
    private static Color kOrange = new Color(253.0f / 255.0f, 113.0f / 255.0f, 0.0f, 1.0f);
    private static Color kYellow = new Color(253.0f / 255.0f, 208.0f / 255.0f, 0.0f, 1.0f);
    private static Color kBlue = new Color(0.0f, 191.0f / 255.0f, 253.0f / 255.0f, 1.0f);
    private static Color kGreen = new Color(0.0f, 251.0f / 255.0f, 108.0f / 255.0f, 1.0f);

    public static string ToClipNameString(this SeedlingAnimation inAnimation)
    {
        return inAnimation.ToString().ToLower();
    }

    public static SeedlingColor[] Colors
    {
        get
        {
            if (_renraLiaColors == null)
            {
                // Enum.GetValues returns a plain Array, so it is cast to SeedlingColor[] to fill
                // the list.
                List<SeedlingColor> renraLiaColors = new List<SeedlingColor>(System.Enum.GetValues(typeof(SeedlingColor)) as SeedlingColor[]);
                // Leaves out the None placeholder so callers get only real colours.
                renraLiaColors.Remove(SeedlingColor.None);
                _renraLiaColors = renraLiaColors.ToArray();
            }

            return _renraLiaColors;
        }
    }
    
    public static Color ToUnityColor(this SeedlingColor inRenraLiaColor)
    {
        switch (inRenraLiaColor)
        {
            case SeedlingColor.Blue: return kBlue;
            case SeedlingColor.Green: return kGreen;
            case SeedlingColor.Red: return kRed;
            case SeedlingColor.Orange: return kOrange;
            case SeedlingColor.Yellow: return kYellow;
            // None, and any value without a case, maps to white.
            default: return Color.white;
        }
    }
}
