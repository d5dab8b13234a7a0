/*
 * Per-level settings: boards to clear, colour count, and time and coins per board.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorTapProgressionSetting {
    public int numBoards;
    public int numColors = 2;
    public float givenTime;
    public int coinsGiven;
}
