// Stand-in for NGUI's rect/widget classes (UIRect, UIWidget, UIBasicSprite, UISprite, UI2DSprite, UITexture, UILabel, UIAtlas): they keep their values; no drawing.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
		public UIRect rect;
		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		public void Set(float relative, float absolute) { this.relative = relative; this.absolute = Mathf.FloorToInt(absolute + 0.5f); }
		public void Set(Transform target, float relative, float absolute) { this.target = target; Set(relative, absolute); }

		public void SetHorizontal(Transform parent, float localPos) { absolute = Mathf.FloorToInt(localPos - Edge(parent, true) + 0.5f); }
		public void SetVertical(Transform parent, float localPos) { absolute = Mathf.FloorToInt(localPos - Edge(parent, false) + 0.5f); }

		float Edge(Transform parent, bool horizontal)
		{
			if (target == null) return 0f;
			Vector3 p = parent != null ? parent.InverseTransformPoint(target.position) : target.position;
			UIWidget w = target.GetComponent<UIWidget>();
			float pos = horizontal ? p.x : p.y;
			if (w == null) return pos;
			Vector2 po = w.pivotOffset;
			float size = horizontal ? w.width : w.height;
			float lo = pos - (horizontal ? po.x : po.y) * size;
			return Mathf.Lerp(lo, lo + size, relative);
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }
	public abstract float alpha { get; set; }
	public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; } }

	public void SetAnchor(Transform t)
	{
		leftAnchor.target = rightAnchor.target = topAnchor.target = bottomAnchor.target = t;
		UpdateAnchors();
	}

	/// <summary>
	/// UpdateAnchors and Invalidate do nothing, so anchors never move or resize the rect, while
	/// NGUI recalculates the rect's edges from them.
	/// </summary>
	public void UpdateAnchors() { }
	public virtual void Invalidate(bool includeChildren) { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	Color mColor = Color.white;
	int mWidth = 100, mHeight = 100, mDepth;
	float mAspect = 1f;
	Pivot mPivot = Pivot.Center;
	AspectRatioSource mKeep = AspectRatioSource.Free;
	Material mMat;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; mColor = c; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int raycastDepth { get { UIPanel p = GetComponentInParent<UIPanel>(); return mDepth + (p != null ? p.depth * 1000 : 0); } }

	public int width
	{
		get { return mWidth; }
		set { mWidth = Mathf.Max(2, value); if (mKeep == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / mAspect); }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = Mathf.Max(2, value); if (mKeep == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * mAspect); }
	}

	public AspectRatioSource keepAspectRatio
	{
		get { return mKeep; }
		set { mKeep = value; if (value == AspectRatioSource.Free) mAspect = (float)mWidth / mHeight; else ApplyAspect(); }
	}

	public float aspectRatio { get { return mAspect; } set { if (value > 0f) { mAspect = value; ApplyAspect(); } } }

	void ApplyAspect()
	{
		if (mKeep == AspectRatioSource.BasedOnWidth) mHeight = Mathf.Max(2, Mathf.RoundToInt(mWidth / mAspect));
		else if (mKeep == AspectRatioSource.BasedOnHeight) mWidth = Mathf.Max(2, Mathf.RoundToInt(mHeight * mAspect));
	}

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	public void SetDimensions(int w, int h) { mWidth = Mathf.Max(2, w); mHeight = Mathf.Max(2, h); }

	public Vector2 pivotOffset
	{
		get
		{
			int p = (int)mPivot;
			return new Vector2(p % 3 == 0 ? 0f : p % 3 == 1 ? 0.5f : 1f, p / 3 == 0 ? 1f : p / 3 == 1 ? 0.5f : 0f);
		}
	}

	public Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; i++) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	public virtual Material material { get { return mMat ?? (mMat = new Material(Shader.Find("Unlit/Transparent Colored"))); } set { mMat = value; } }
	public virtual Texture mainTexture { get { return null; } set { } }
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; } }
	public bool UpdateVisibility(bool visibleByAlpha, bool visibleByPanel) { return visibleByAlpha && visibleByPanel; }
	/// <summary>
	/// MakePixelPerfect does nothing, whereas NGUI snaps the widget's position and size to whole
	/// pixels.
	/// </summary>
	public virtual void MakePixelPerfect() { }
	public virtual void MarkAsChanged() { }
}

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
	public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
	public enum Flip { Nothing, Horizontally, Vertically, Both }

	float mFill = 1f;
	public Type type = Type.Simple;
	public FillDirection fillDirection = FillDirection.Radial360;
	public Flip flip = Flip.Nothing;
	public bool invert;
	public bool centerType = true;

	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	UIAtlas mAtlas;
	string mSpriteName = "";
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	public bool isValid { get { return mAtlas != null && !string.IsNullOrEmpty(mSpriteName); } }

	public override Material material
	{
		get { return mAtlas != null && mAtlas.spriteMaterial != null ? mAtlas.spriteMaterial : base.material; }
		set { base.material = value; }
	}
}

public class UI2DSprite : UIBasicSprite
{
	Sprite mSprite;
	public Sprite sprite2D { get { return mSprite; } set { mSprite = value; } }
	public Sprite nextSprite { get { return mSprite; } set { mSprite = value; } }
}

public class UITexture : UIBasicSprite
{
	Texture mTexture;
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	string mText = "";
	public int fontSize = 16;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public int maxLineCount;
	public bool supportEncoding = true;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	/// <summary>
	/// The raw text is returned, unlike NGUI, which returns the text after wrapping and overflow
	/// processing.
	/// </summary>
	public string processedText { get { return mText; } }
}

public class UIAtlas : MonoBehaviour
{
	public Material spriteMaterial;
	/// <summary>
	/// The texture is always null here, while NGUI returns the main texture of the atlas material.
	/// </summary>
	public Texture texture { get { return null; } }
	public float pixelSize = 1f;
}
