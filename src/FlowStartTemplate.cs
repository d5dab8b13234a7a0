/*
 * Asset holding a start layout; GetData indexes rows by j and columns by i.
 */
using UnityEngine;

public class FlowStartTemplate : ScriptableObject
{
	[SerializeField] private FlowLayout _layout;
	
	public FlowLayout Layout
	{
		get
		{
			return _layout;
		}
	}
	
	public FlowSlotData GetData(
		int i,
		int j)
	{
		FlowSlotData data = 
			Layout.rows[j].columns[i];
		return data;
	}
}
