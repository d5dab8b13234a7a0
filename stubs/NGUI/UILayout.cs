// Stand-in for NGUI's UIPanel, UIScrollView, UIGrid and UITable: panel values, scroll reset, and plain row/column layout of children.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	float mAlpha = 1f;
	int mDepth;
	public Clipping clipping = Clipping.None;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset = Vector2.zero;
	public Vector2 clipSoftness = new Vector2(4f, 4f);
	public int sortingOrder;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public bool hasClipping { get { return clipping == Clipping.SoftClip || clipping == Clipping.TextureMask; } }
	public Vector4 finalClipRegion { get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); } }

	public Vector2 GetWindowSize() { return new Vector2(Screen.width, Screen.height); }
	public Vector2 GetViewSize() { return clipping != Clipping.None ? new Vector2(baseClipRegion.z, baseClipRegion.w) : GetWindowSize(); }
	/// <summary>
	/// Both methods do nothing because nothing is drawn, whereas NGUI rebuilds the panel's draw
	/// calls.
	/// </summary>
	public void Refresh() { }
	public void RebuildAllDrawCalls() { }
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits;
	public float momentumAmount = 35f;

	bool mInit;
	Vector3 mStartPos;
	Vector2 mStartOffset;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void Init()
	{
		if (mInit) return;
		mInit = true;
		mStartPos = transform.localPosition;
		UIPanel p = panel;
		if (p != null) mStartOffset = p.clipOffset;
	}

	protected virtual void Awake() { Init(); }

	public void ResetPosition()
	{
		Init();
		transform.localPosition = mStartPos;
		UIPanel p = panel;
		if (p != null) p.clipOffset = mStartOffset;
	}

	public void MoveRelative(Vector3 relative)
	{
		Init();
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	public void UpdatePosition() { }
	/// <summary>
	/// Content is never pulled back into the panel and false is always returned, while NGUI springs
	/// the view back within bounds.
	/// </summary>
	public bool RestrictWithinBounds(bool instant) { return false; }
}

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool animateSmoothly;
	public bool hideInactive;
	public bool keepWithinPanel;
	public bool sorted;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;
	public bool repositionNow;

	protected virtual void Start() { Reposition(); }

	protected virtual void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		if (sorting == Sorting.Alphabetic || sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		foreach (Transform t in list)
		{
			Vector3 p = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, cellHeight * -y, t.localPosition.z)
				: new Vector3(cellWidth * y, cellHeight * -x, t.localPosition.z);
			// Positions are set at once, and animateSmoothly and keepWithinPanel are ignored,
			// whereas NGUI springs children into place and keeps them within the panel.
			t.localPosition = p;
			maxX = Mathf.Max(maxX, x); maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
		{
			int p = (int)pivot;
			float fx = p % 3 == 0 ? 0f : p % 3 == 1 ? 0.5f : 1f, fy = p / 3 == 0 ? 1f : p / 3 == 1 ? 0.5f : 0f;
			float w = arrangement == Arrangement.Horizontal ? maxX * cellWidth : maxY * cellWidth;
			float h = arrangement == Arrangement.Horizontal ? maxY * cellHeight : maxX * cellHeight;
			Vector3 shift = new Vector3(-fx * w, (1f - fy) * h, 0f);
			foreach (Transform t in list) t.localPosition += shift;
		}
		if (onReposition != null) onReposition();
	}
}

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();
	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public bool hideInactive = true;
	public bool keepWithinPanel;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public bool repositionNow;

	protected virtual void Start() { Reposition(); }

	protected virtual void LateUpdate()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform c = transform.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		// Only Alphabetic sorting is applied, and the other Sorting values keep child order,
		// unlike NGUI's table, which also sorts horizontally, vertically or by a custom
		// comparison.
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] b = new Bounds[list.Count];
		float[] colW = new float[cols], rowH = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < list.Count; i++)
		{
			b[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			colW[i % cols] = Mathf.Max(colW[i % cols], b[i].size.x);
			rowH[i / cols] = Mathf.Max(rowH[i / cols], b[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				Transform t = list[i];
				float px = x + padding.x - b[i].min.x;
				float py = direction == Direction.Down ? -(y + padding.y) - b[i].max.y : y + padding.y - b[i].min.y;
				t.localPosition = new Vector3(px, py, t.localPosition.z);
				x += colW[c] + padding.x * 2f;
			}
			y += rowH[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}
