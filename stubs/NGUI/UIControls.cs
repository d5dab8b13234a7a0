// Stand-in for NGUI's interactive controls (UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UIInput): state, colours, and their event lists.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	GameObject mTarget;
	protected UIWidget mWidget;
	protected State mState = State.Normal;
	protected bool mInitDone;
	Color mDefaultColor = Color.white, mStartingColor = Color.white;
	bool mDefaultSet;

	public GameObject tweenTarget { get { return mTarget != null ? mTarget : gameObject; } set { mTarget = value; mInitDone = false; } }

	public Color defaultColor
	{
		get { OnInit(); return mDefaultColor; }
		set { OnInit(); mDefaultColor = value; mDefaultSet = true; if (mState == State.Normal) UpdateColor(true); }
	}

	public State state { get { return mState; } set { SetState(value, false); } }
	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	protected virtual void OnInit()
	{
		if (mInitDone) return;
		mInitDone = true;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		if (mWidget != null) { mStartingColor = mWidget.color; if (!mDefaultSet) mDefaultColor = mStartingColor; }
	}

	protected virtual void Awake() { OnInit(); }

	public void ResetDefaultColor() { OnInit(); mDefaultColor = mStartingColor; UpdateColor(true); }

	public virtual void SetState(State s, bool instant)
	{
		OnInit();
		mState = s;
		UpdateColor(instant);
	}

	public void UpdateColor(bool instant)
	{
		OnInit();
		if (mWidget == null) return;
		// The colour is set at once, ignoring duration and the instant flag, whereas NGUI tweens
		// the widget's colour over duration unless instant is set.
		mWidget.color = mState == State.Hover ? hover : mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : mDefaultColor;
	}

	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	protected virtual void OnHover(bool isOver)
	{
		if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false);
	}
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public bool dragHighlight;
	public string hoverSprite = "", pressedSprite = "", disabledSprite = "";
	public List<EventDelegate> onClick = new List<EventDelegate>();

	string mNormalSprite;
	bool mEnabled = true;
	UISprite mSprite;

	public override bool isEnabled
	{
		get { return enabled && mEnabled; }
		set
		{
			mEnabled = value;
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { OnInit(); return mNormalSprite; }
		set { OnInit(); mNormalSprite = value; if (mSprite != null && mState == State.Normal) mSprite.spriteName = value; }
	}

	protected override void OnInit()
	{
		if (mInitDone) return;
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null && mNormalSprite == null) mNormalSprite = mSprite.spriteName;
	}

	public override void SetState(State s, bool instant)
	{
		base.SetState(s, instant);
		if (mSprite == null) return;
		string n = s == State.Hover ? hoverSprite : s == State.Pressed ? pressedSprite : s == State.Disabled ? disabledSprite : null;
		mSprite.spriteName = string.IsNullOrEmpty(n) ? mNormalSprite : n;
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true, mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	public bool isChecked { get { return value; } set { this.value = value; } }

	protected virtual void Start()
	{
		mIsActive = startsActive;
		mStarted = true;
		if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f;
	}

	protected virtual void OnClick() { if (enabled) value = !value; }

	public void Set(bool state)
	{
		if (!mStarted) { startsActive = state; return; }
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle t in FindObjectsOfType<UIToggle>())
				if (t != this && t.group == group && t.value) t.Set(false);
		mIsActive = state;
		// The active sprite's alpha jumps straight to 0 or 1, while NGUI's toggle tweens it.
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}

	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle t in FindObjectsOfType<UIToggle>()) if (t.group == group && t.value) return t;
		return null;
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public FillDirection fillDirection = FillDirection.LeftToRight;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float mValue = 1f;

	protected virtual void Awake()
	{
		if (foregroundWidget != null) return;
		foregroundWidget = GetComponentInChildren<UIWidget>();
		// A child sprite named Foreground is created when no child widget exists, which NGUI's
		// progress bar does not do.
		if (foregroundWidget == null) { GameObject fg = new GameObject("Foreground"); fg.transform.SetParent(transform, false); foregroundWidget = fg.AddComponent<UISprite>(); }
	}

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			float before = this.value;
			mValue = v;
			ForceUpdate();
			if (before != this.value && current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	public float alpha
	{
		get { return foregroundWidget != null ? foregroundWidget.alpha : 1f; }
		set { if (foregroundWidget != null) foregroundWidget.alpha = value; }
	}

	public virtual void ForceUpdate()
	{
		UIBasicSprite s = foregroundWidget as UIBasicSprite;
		// Only a Filled foreground sprite changes here, while NGUI also adjusts the draw region of
		// other foreground widgets and moves a thumb.
		if (s != null && s.type == UIBasicSprite.Type.Filled) s.fillAmount = fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom ? 1f - value : value;
	}
}

public class UISlider : UIProgressBar
{
	/// <summary>
	/// No press or drag moves this slider, unlike NGUI's, which sets value from the pointer
	/// position on its background, foreground and thumb.
	/// </summary>
	public float sliderValue { get { return value; } set { this.value = value; } }
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;
	public static UIInput selection;

	public UILabel label;
	public string defaultText = "";
	public int characterLimit;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	string mValue = "";
	bool mInit;

	void Init()
	{
		if (mInit) return;
		mInit = true;
		if (label == null) label = GetComponentInChildren<UILabel>();
		// A child label named Label is created when none is found, which NGUI's input does not do.
		// No keyboard text entry exists in this stub.
		if (label == null) { GameObject g = new GameObject("Label"); g.transform.SetParent(transform, false); label = g.AddComponent<UILabel>(); }
		if (string.IsNullOrEmpty(defaultText) && label != null) defaultText = label.text;
	}

	protected virtual void Awake() { Init(); }
	protected virtual void Start() { Init(); UpdateLabel(); }

	public string value
	{
		get { return mValue; }
		set
		{
			Init();
			string v = value ?? "";
			if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
			if (mValue == v) return;
			mValue = v;
			UpdateLabel();
			UIInput prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	[System.Obsolete("Use UIInput.value instead")]
	public string text { get { return value; } set { this.value = value; } }

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (selection == this) UICamera.selectedObject = null;
		}
	}

	protected virtual void OnSelect(bool isSelected)
	{
		Init();
		if (isSelected) selection = this;
		else if (selection == this) selection = null;
		UpdateLabel();
	}

	public void UpdateLabel()
	{
		if (label == null) return;
		label.text = mValue.Length == 0 && selection != this ? defaultText : mValue;
	}

	public void Submit()
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = prev; }
	}

	public void RemoveFocus() { isSelected = false; }
}
