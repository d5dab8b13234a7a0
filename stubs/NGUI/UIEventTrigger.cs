// Stand-in for NGUI's UIEventTrigger: the scene's event lists on an object, run when UICamera sends it that event.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	/// <summary>
	/// There are no hover or select lists here, unlike NGUI's trigger, which also has onHoverOver,
	/// onHoverOut, onSelect and onDeselect.
	/// </summary>
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();
	public List<EventDelegate> onDragOver = new List<EventDelegate>();
	public List<EventDelegate> onDragOut = new List<EventDelegate>();
	public List<EventDelegate> onDrop = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}

	void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
	void OnClick() { Run(onClick); }
	void OnDragStart() { Run(onDragStart); }
	void OnDrag(Vector2 delta) { Run(onDrag); }
	void OnDragOver(GameObject go) { Run(onDragOver); }
	void OnDragOut(GameObject go) { Run(onDragOut); }
	void OnDrop(GameObject go) { Run(onDrop); }
	void OnDragEnd() { Run(onDragEnd); }
}
