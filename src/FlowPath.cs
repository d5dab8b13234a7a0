using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// This class represents in user terms, a set of connected slots of the same
// color that are either looking to be filled or already filled.
public class FlowPath : MonoBehaviour
{
	/// <summary>
	/// Front puts a slot before the first slot, Back after the last one.
	/// </summary>
	public enum ShiftDirection { Front = 0, Back = 1 };

	/// <summary>
	/// The path's colour is the colour of its first slot, or None while it is empty.
	/// </summary>
	public FlowColor FlowColor { get { if (_slotsInFlow.Count > 0) return _slotsInFlow[0].FlowColor; return FlowColor.None; } }

	private List<FlowSlot> _slotsInFlow = new List<FlowSlot>();

	public int GetCount()
	{
		return _slotsInFlow.Count;
	}

	/// <summary>
	/// A path is complete when it holds at least two slots and both ends are seedlings.
	/// </summary>
	public bool IsComplete()
	{
		return _slotsInFlow.Count >= 2 &&
					GetFirstSlot().IsSeedling && GetLastSlot().IsSeedling;
	}

	public bool HasSlot(FlowSlot inSlot)
	{
		return _slotsInFlow.Contains(inSlot);
	}

	/// <summary>
	/// The slot and every slot after it are reset and removed, last first. For example, removing C
	/// from A B C D leaves A B.
	/// </summary>
	public void RemoveSlotFromFlowRecursively(FlowSlot inSlot)
	{
		if (inSlot)
		{
			int found = _slotsInFlow.IndexOf(inSlot);

			if (found >= 0)
			{
				while (_slotsInFlow.Count > found)
				{
					FlowSlot slot = _slotsInFlow[_slotsInFlow.Count - 1];
					slot.ResetFlow();
					_slotsInFlow.Remove(slot);
				}
			}
		}
	}

	/// <summary>
	/// Removes only this slot, without resetting it or touching its neighbours.
	/// </summary>
	public void RemoveSlotFromFlow(FlowSlot inSlot)
	{
		if (_slotsInFlow.Contains(inSlot))
		{
			// If found, remove.
			_slotsInFlow.Remove(inSlot);
		}
	}

	public void AddSlotToFlow(FlowSlot inSlot)
	{
		if (!_slotsInFlow.Contains(inSlot))
		{
			// If slot isn't found in current flow, add.
			_slotsInFlow.Add(inSlot);
		}
	}

	/// <summary>
	/// Null slots and slots already in the path are ignored, so each slot appears in the path at
	/// most once.
	/// </summary>
	public void AddSlotToFlowAtDirection(ShiftDirection inShiftDirection, FlowSlot inSlot)
	{
		if (inSlot && !_slotsInFlow.Contains(inSlot))
		{
			if (inShiftDirection == ShiftDirection.Front)
			{
				_slotsInFlow.Insert(0, inSlot);
			}
			else // Back
			{
				_slotsInFlow.Add(inSlot);
			}
		}
	}

	// This means we want to link in a line to the next line, as we're currently connected
	// to something, and are merging this current color into it.
	public void MergeSlotRemove(FlowSlot inSlotToRemove, FlowSlot inMergeTarget)
	{
		// Colour moves to the target before the source is removed and cleared, so it is never
		// lost.
		if (inSlotToRemove && inMergeTarget)
		{
			// Assign the slot we're shifting to, the same color.
			inMergeTarget.FlowColor = inSlotToRemove.FlowColor;

			RemoveSlotFromFlow(inSlotToRemove);

			inSlotToRemove.FlowColor = FlowColor.None;
		}

		// Runs even when the inputs are null, so seedling flags always match the current ends.
		EnsureEndCaps();

		VerifyCompletePuzzle();
	}

	// An example of shifting is when we have these slots:
	// A B C (where C is 'none' that we want to fill up)
	// But we want
	// B A _
	// So we're shifting where A is to A C.
	// A is the slot we're becoming, and C is becoming A as color / and also added to flow.
    public void MergeSlotShift(FlowSlot inSlotToShift, FlowSlot inShiftTarget, ShiftDirection inShiftDirection)
	{
		if (inSlotToShift && inShiftTarget)
		{
			inShiftTarget.FlowColor = inSlotToShift.FlowColor;

			AddSlotToFlowAtDirection(inShiftDirection, inShiftTarget);
		}

		EnsureEndCaps();

		VerifyCompletePuzzle();
	}

	private void VerifyCompletePuzzle()
	{
	}

	// The endpoints are automatically the 'flowers' or endpoints, which are
	// flowers which grow when filled.
	private void EnsureEndCaps()
	{
		// Only the first and last slots are seedlings. A single slot is both first and last.
		for (int i = 0; i < _slotsInFlow.Count; ++i)
		{
			if (i == 0 || i == _slotsInFlow.Count - 1)
			{
				_slotsInFlow[i].IsSeedling = true;
			}
			else
			{
				_slotsInFlow[i].IsSeedling = false;
			}
		}
	}

    public FlowSlot GetFirstSlot()
    {
        if (_slotsInFlow.Count > 0)
        {
            return _slotsInFlow[0];
        }

        return null;
    }

    public FlowSlot GetLastSlot()
    {
        if (_slotsInFlow.Count >= 1)
        {
            return _slotsInFlow[_slotsInFlow.Count - 1];
        }
        return null;
    }

	public FlowSlot GetSlot(int inIndex)
	{
		if (inIndex >= 0 && inIndex < _slotsInFlow.Count)
		{
			return _slotsInFlow[inIndex];
		}

		return null;
	}

    public FlowSlot GetNextSlot(FlowSlot inSlot)
    {
        if (inSlot != null)
        {
            int index = _slotsInFlow.IndexOf(inSlot);

			// The found index needs to be valid, and not at the end of the flow.
			if (index != -1 && index < _slotsInFlow.Count - 1)
			{
				index++;
				var slot = _slotsInFlow[index];
				return slot;
			}
        }

        return null;
    }

    public FlowSlot GetPreviousSlot(FlowSlot inSlot)
    {
        if (inSlot != null)
        {
			int index = _slotsInFlow.IndexOf(inSlot);

			// The found index needs to be valid, and not at the start of the flow.
			if (index != -1 && index > 0)
			{
				index--;
				var slot = _slotsInFlow[index];
				return slot;
			}
        }

        return null;
	}

	private void OnDrawGizmosSelected()
	{
		Gizmos.color = FlowColor.ToUnityColor();

		// Count - 1 stops before the last slot, so each slot is joined to the one after it. Paths
		// with fewer than two slots draw nothing.
		for (int i = 0; i < _slotsInFlow.Count - 1; ++i)
		{
			Vector3 startPosition = _slotsInFlow[i].transform.position;
			Vector3 endPosition = _slotsInFlow[i + 1].transform.position;
			Gizmos.DrawLine(startPosition, endPosition);
		}
	}
}

public static class FlowColorExtensions
{
	static Color kOrange = new Color(1f, 0.5f, 0);
	static Color kGreen = new Color(0, 0.5f, 0.25f);

	public static Color ToUnityColor(this FlowColor inFlowColor)
	{
		return RenraLiaUtilities.ToUnityColor(ToSeedlingColor(inFlowColor));
	}

	public static SeedlingColor ToSeedlingColor(this FlowColor inFlowColor)
	{
		switch (inFlowColor)
		{
			case FlowColor.Blue: return SeedlingColor.Blue;
			case FlowColor.Red: return SeedlingColor.Red;
			case FlowColor.Yellow: return SeedlingColor.Yellow;
			case FlowColor.Orange: return SeedlingColor.Orange;
			case FlowColor.Green: return SeedlingColor.Green;

			default: return SeedlingColor.None;
		}
	}

	/// <summary>
	/// Uses exact colour equality, so any colour off the five listed maps to None.
	/// </summary>
	public static FlowColor ToFlowColor(this Color inUnityColor)
	{
		if (inUnityColor == Color.blue)
		{
			return FlowColor.Blue;
		}
		else if (inUnityColor == Color.red)
		{
			return FlowColor.Red;
		}
		else if (inUnityColor == Color.yellow)
		{
			return FlowColor.Yellow;
		}
		else if (inUnityColor == kOrange)
		{
			return FlowColor.Orange;
		}
		else if (inUnityColor == kGreen)
		{
			return FlowColor.Green;
		}

		return FlowColor.None;
	}
}
