// Stand-in for NGUI's UICamera: turns the engine's mouse/touch input into OnPress/OnDrag/OnClick/OnSelect messages to the collider under the pointer,
// and a drag's OnDragStart, OnDragOver/OnDragOut (to what it passes over), OnDrop (to what it is let go over) and OnDragEnd; Tap() is the host's tap.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public static UICamera current;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static GameObject hoveredObject;
	public static int currentTouchID = -1;
	public static bool isDragging;
	public static float mouseDragThreshold = 4f;
	public static float touchDragThreshold = 40f;

	static UICamera mHandler;
	static GameObject mSelected, mPressed, mOver;
	static bool mDragStarted;
	static float mTotalDelta;
	static bool mMouseDown, mTouchDown;
	static Vector2 mLastMouse;

	public bool useMouse = true;
	public bool useTouch = true;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera uc in FindObjectsOfType<UICamera>())
			{
				if (!uc.enabled) continue;
				Camera c = uc.GetComponent<Camera>();
				if (c != null) return c;
			}
			return Camera.main;
		}
	}

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			GameObject old = mSelected;
			if (old == value) return;
			mSelected = value;
			if (old != null) Notify(old, "OnSelect", false);
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// A tap as a player's finger gives it: an object whose collider the game disabled gets none (a raycast skips it).
	public static void Tap(GameObject go)
	{
		if (go == null) return;
		Collider c = go.GetComponent<Collider>(); Collider2D c2 = go.GetComponent<Collider2D>();
		if (c != null && !c.enabled || c2 != null && !c2.enabled) return;
		currentTouchID = -1;
		Notify(go, "OnPress", true);
		selectedObject = go;
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		currentTouchID = -1;
	}

	protected virtual void Update()
	{
		if (mHandler == null || !mHandler.enabled || !mHandler.gameObject.activeInHierarchy) mHandler = this;
		if (mHandler != this) return;
		current = this;
		if (useTouch && Input.touchCount > 0)
		{
			// Only the first touch is read, unlike NGUI, which processes every active touch.
			Touch t = Input.GetTouch(0);
			currentTouchID = t.fingerId;
			if (t.phase == TouchPhase.Began && !mTouchDown) { mTouchDown = true; Press(t.position); }
			else if (t.phase == TouchPhase.Moved && mTouchDown) Drag(t.deltaPosition);
			else if ((t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) && mTouchDown)
			{
				mTouchDown = false;
				Release(t.position, t.phase == TouchPhase.Ended, touchDragThreshold);
			}
		}
		else if (useMouse)
		{
			currentTouchID = -1;
			Vector2 mp = Input.mousePosition;
			// Only the left button is handled and no OnHover is ever sent, unlike NGUI, which
			// tracks three mouse buttons and sends OnHover as the pointer enters and leaves a
			// collider.
			if (Input.GetMouseButtonDown(0)) { mMouseDown = true; mLastMouse = mp; Press(mp); }
			else if (mMouseDown && Input.GetMouseButton(0) && mp != mLastMouse) { Drag(mp - mLastMouse); mLastMouse = mp; }
			if (mMouseDown && Input.GetMouseButtonUp(0)) { mMouseDown = false; Release(mp, true, mouseDragThreshold); }
		}
		current = null;
	}

	static void Press(Vector2 pos)
	{
		lastTouchPosition = pos;
		mTotalDelta = 0f;
		isDragging = mDragStarted = false;
		mOver = null;
		mPressed = Raycast(pos);
		hoveredObject = mPressed;
		Notify(mPressed, "OnPress", true);
		selectedObject = mPressed;
	}

	static void Drag(Vector2 delta)
	{
		mTotalDelta += delta.magnitude;
		lastTouchPosition += delta;
		if (mPressed == null) return;
		isDragging = true;
		// OnDragStart fires on the first movement of a press. NGUI waits until the movement passes
		// the drag threshold, which this stub uses only to decide the click in Release.
		if (!mDragStarted) { mDragStarted = true; Notify(mPressed, "OnDragStart", null); }
		GameObject over = Raycast(lastTouchPosition, mPressed);
		if (over != mOver)
		{
			Notify(mOver, "OnDragOut", mPressed);
			mOver = over;
			Notify(over, "OnDragOver", mPressed);
		}
		Notify(mPressed, "OnDrag", delta);
	}

	static void Release(Vector2 pos, bool allowClick, float threshold)
	{
		lastTouchPosition = pos;
		GameObject pressed = mPressed;
		mPressed = null;
		isDragging = false;
		if (pressed == null) return;
		if (mDragStarted)
		{
			mDragStarted = false;
			mOver = null;
			Notify(Raycast(pos, pressed), "OnDrop", pressed);
			Notify(pressed, "OnDragEnd", null);
		}
		Notify(pressed, "OnPress", false);
		if (allowClick && mTotalDelta < threshold && Raycast(pos) == pressed) Notify(pressed, "OnClick", null);
	}

	public static GameObject Raycast(Vector3 screenPos) { return Raycast(screenPos, null); }

	// The top collider under a screen point, leaving out a dragged object and its children.
	static GameObject Raycast(Vector3 screenPos, GameObject dragged)
	{
		Camera cam = mainCamera;
		if (cam == null) return null;
		GameObject best = null;
		int bestDepth = int.MinValue;
		float bestDist = float.MaxValue;
		// Every collider on the ray is considered, with no event-receiver layer mask such as NGUI
		// applies.
		foreach (RaycastHit h in Physics.RaycastAll(cam.ScreenPointToRay(screenPos)))
		{
			if (h.collider == null || !h.collider.enabled) continue;
			GameObject go = h.collider.gameObject;
			if (dragged != null && go.transform.IsChildOf(dragged.transform)) continue;
			int d = Depth(go);
			if (d > bestDepth || (d == bestDepth && h.distance < bestDist)) { best = go; bestDepth = d; bestDist = h.distance; lastHit = h; }
		}
		if (best != null) return best;
		Collider2D c2 = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(screenPos));
		return c2 != null && (dragged == null || !c2.transform.IsChildOf(dragged.transform)) ? c2.gameObject : null;
	}

	static int Depth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.raycastDepth;
		int d = int.MinValue;
		foreach (UIWidget c in go.GetComponentsInChildren<UIWidget>()) d = Mathf.Max(d, c.raycastDepth);
		return d == int.MinValue ? 0 : d;
	}
}
