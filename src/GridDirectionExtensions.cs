/*
 * Adds helpers on GridDirection: GetOpposite maps each single direction to its reverse and
 * anything else to None, and IsSingular tells whether a value overlaps exactly one declared
 * member, using a lazily cached list of enum values.
 */
using System;

public static class GridDirectionExtensions {

    /// <summary>
    /// Filled from Enum.GetValues on first use and reused afterwards.
    /// </summary>
    private static GridDirection[] _directions;
    private static GridDirection[] directions {
        get {
            if (_directions == null) {
                _directions = Enum.GetValues(typeof(GridDirection)) as GridDirection[];
            }

            return _directions;
        }
    }

    public static GridDirection GetOpposite(this GridDirection inGridDirection) {
        switch (inGridDirection)
        {
            case GridDirection.Down: { return GridDirection.Up; }
            case GridDirection.Up: { return GridDirection.Down; }
            case GridDirection.Left: { return GridDirection.Right; }
            case GridDirection.Right: { return GridDirection.Left; }
        }

        return GridDirection.None;
    }

    /// <summary>
    /// A member with value 0 never counts, since its AND with anything is 0.
    /// </summary>
    public static bool IsSingular(this GridDirection inGridDirection) {
        int nonZeroCount = 0;
        foreach (GridDirection dir in GridDirectionExtensions.directions) {
            if ((inGridDirection & dir) != 0) {
                ++nonZeroCount;
            }
        }

        return nonZeroCount == 1;
    }
}
