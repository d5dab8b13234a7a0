/*
 * Holds serialized puzzle-grid data as rows of slot entries, each entry storing a colour and a
 * seedling flag. Setting Size on the layout resizes the row list and gives every row that same
 * column count, so the grid is square.
 */
using System.Collections.Generic;

using UnityEngine;

[System.Serializable] public class FlowLayout
{
	[SerializeField] public List<FlowLayoutSublist> rows = new List<FlowLayoutSublist>();

	public int Size
	{
		set
		{
			Utilities.ResizeWithDefault(rows, value);

			for (int i = 0; i < rows.Count; ++i)
			{
				// Rows still null after the resize are created before their column count is set.
				if (rows[i] == null)
				{
					rows[i] = new FlowLayoutSublist();
				}

				rows[i].Size = value;
			}
		}
		get { return rows.Count; }
	}
}

[System.Serializable] public class FlowLayoutSublist
{
	[SerializeField] public List<FlowSlotData> columns = new List<FlowSlotData>();

	public int Size
	{
		set
		{
			Utilities.ResizeWithNew(columns, value);
		}
		get { return columns.Count; }
	}
}

[System.Serializable] public class FlowSlotData
{
	[SerializeField] private FlowColor _color;
	[SerializeField] private bool _isSeedling;

	public FlowColor Color
	{
		get { return _color; }
		set { _color = value; }
	}
	
	public bool IsSeedling
	{
		get { return _isSeedling; }
		set { _isSeedling = value; }
	}
}
