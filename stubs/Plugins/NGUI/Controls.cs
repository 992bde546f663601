// Stand-in for NGUI's input controls (UIButton, UIEventTrigger, UIToggle, UIInput, UIPopupList, UIProgressBar, UISlider, UIScrollBar, UIDragScrollView, UIDragDropItem, UITooltip): they keep their state and run their handlers when UICamera sends them a touch.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	/// <summary>The sprite that shows the button; its own UISprite when not set.</summary>
	public UISprite tweenTarget;

	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;

	/// <summary>A disabled button ignores taps.</summary>
	public bool isEnabled { get { return mIsEnabled && enabled; } set { mIsEnabled = value; } }

	/// <summary>NGUI turns the object's collider off with isEnabled: then no touch reaches the object.</summary>
	internal bool colliderEnabled { get { return mIsEnabled; } }

	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sp = tweenTarget != null ? tweenTarget : GetComponent<UISprite>();
			if (sp != null) sp.spriteName = value;
		}
	}

	void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIEventTrigger : MonoBehaviour
{
	/// <summary>The trigger whose handlers are running.</summary>
	public static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		if (current != null || !enabled) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}

	void OnClick() { Run(onClick); }
	void OnDragStart() { Run(onDragStart); }
	void OnDragEnd() { Run(onDragEnd); }
	void OnPress(bool pressed) { Run(pressed ? onPress : onRelease); }
}

public class UIToggle : MonoBehaviour
{
	public static List<UIToggle> list = new List<UIToggle>();
	// every toggle not destroyed: turning one on turns off the others of its group, enabled or not
	static List<UIToggle> all = new List<UIToggle>();
	/// <summary>The toggle whose onChange is running.</summary>
	public static UIToggle current;

	/// <summary>Toggles of one non-zero group work as radio buttons.</summary>
	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	/// <summary>Shown while the toggle is on.</summary>
	public UIWidget activeSprite;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone || !mIsActive) Set(value, true);
		}
	}

	/// <summary>The toggle of the group that is on, or null.</summary>
	public static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle t in list)
			if (t != null && t.group == group && t.value) return t;
		return null;
	}

	void Awake() { all.Add(this); }
	void OnDestroy() { all.Remove(this); }
	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = !startsActive;
		// as NGUI's toggle, the start tells onChange the first state
		Set(startsActive, true);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	/// <summary>Turns the toggle on or off; turning one on turns off the others of its group. notify runs onChange.</summary>
	public void Set(bool state, bool notify)
	{
		if (!mStarted) { mStarted = true; mIsActive = !state; }
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle t in all.ToArray())
				if (t != this && t != null && t.group == group && t.mIsActive) t.Set(false, notify);
		}
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (notify)
		{
			UIToggle tog = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = tog; }
		}
	}
}

public class UIInput : MonoBehaviour
{
	/// <summary>The input whose onSubmit or onChange is running.</summary>
	public static UIInput current;

	/// <summary>Shows the value, or defaultText when the value is empty.</summary>
	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	string mDefaultText = "";

	public bool isSelected { get; set; }

	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue) return;
			mValue = v;
			UpdateLabel();
			Run(onChange);
		}
	}

	void Awake()
	{
		if (label == null) label = GetComponentInChildren<UILabel>();
		UpdateLabel();
	}

	/// <summary>Sends the value to the onSubmit handlers, as the return key does.</summary>
	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = prev; }
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}

public class UIPopupList : MonoBehaviour
{
	/// <summary>The popup whose onChange is running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();
	/// <summary>Shows the chosen item.</summary>
	public UILabel textLabel;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (value == mSelectedItem) return;
			mSelectedItem = value;
			if (textLabel != null) textLabel.text = value;
			UIPopupList prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	/// <summary>There is no list to open on this screen: a tap picks the next item. As NGUI's, the pick is the touch of the item's
	/// label in a "Drop-down List" that the popup's parent holds while it is open.</summary>
	void OnClick()
	{
		if (!enabled || items.Count == 0) return;
		int i = items.IndexOf(mSelectedItem);
		GameObject list = new GameObject("Drop-down List");
		list.transform.parent = transform.parent;
		GameObject label = new GameObject(items[(i + 1) % items.Count]);
		label.transform.parent = list.transform;
		if (UICamera.currentTouch != null) UICamera.currentTouch.current = label;
		try { value = label.name; }
		finally { DestroyImmediate(list); }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

	/// <summary>The bar whose onChange is running.</summary>
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public FillDirection fillDirection = FillDirection.LeftToRight;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>The game's bar animation: a sweep up (or down, with loopBackward) that wraps, and the end of the animation.</summary>
	public List<EventDelegate> onLoopUp = new List<EventDelegate>();
	public List<EventDelegate> onLoopDown = new List<EventDelegate>();
	public List<EventDelegate> onAnimationEnd = new List<EventDelegate>();

	/// <summary>When set, the shown value moves to a new value over time instead of jumping.</summary>
	public bool barAnimation = false;
	/// <summary>With barAnimation: the shown value first runs loopCount full sweeps before it settles.</summary>
	public bool loopAnimation = false;
	public int loopCount = 0;
	/// <summary>The sweeps run downwards (full to empty).</summary>
	public bool loopBackward = false;
	/// <summary>Seconds one full sweep of the bar takes; zero or less jumps at once.</summary>
	public float animationTime = 0.5f;
	/// <summary>The value shown now: it follows value while the bar animates.</summary>
	public float mLerpValue = 0f;

	[SerializeField] protected float mValue = 0f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue && !(barAnimation && loopAnimation && loopCount > 0)) return;
			mValue = v;
			if (!barAnimation || animationTime <= 0f) ForceUpdate();
			Notify();
		}
	}

	/// <summary>Shows the value at once, ending any animation.</summary>
	public void ForceUpdate()
	{
		if (loopAnimation) loopCount = 0;
		mLerpValue = mValue;
		UpdateForeground();
	}

	protected virtual void Update()
	{
		if (mLerpValue == mValue && (!loopAnimation || loopCount <= 0)) return;
		if (!barAnimation || animationTime <= 0f) { ForceUpdate(); return; }
		float step = Time.deltaTime / animationTime;
		if (loopAnimation && loopCount > 0)
		{
			// Sweep to the end, then wrap to the other end; each wrap spends one loop.
			float end = loopBackward ? 0f : 1f;
			mLerpValue = Mathf.MoveTowards(mLerpValue, end, step);
			if (mLerpValue == end)
			{
				--loopCount;
				mLerpValue = 1f - end;
				EventDelegate.Execute(loopBackward ? onLoopDown : onLoopUp);
			}
		}
		else mLerpValue = Mathf.MoveTowards(mLerpValue, mValue, step);
		UpdateForeground();
		// the shown value moves: onChange follows it (a label reading mLerpValue), and the last step ends the animation
		Notify();
		if (mLerpValue == mValue && loopCount <= 0) EventDelegate.Execute(onAnimationEnd);
	}

	void UpdateForeground()
	{
		UIBasicSprite sp = foregroundWidget as UIBasicSprite;
		if (sp != null) sp.fillAmount = mLerpValue;
	}

	void Notify()
	{
		UIProgressBar prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}
}

public class UISlider : UIProgressBar
{
	/// <summary>A drag on the slider puts its value where the touch is along it (a placeholder slider spans the screen's width).</summary>
	void OnDrag(Vector2 delta)
	{
		if (UICamera.currentTouch != null) value = UICamera.currentTouch.pos.x / Screen.width;
	}
}

public class UIScrollBar : UIProgressBar
{
}

/// <summary>Passes drags on a child object to its scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	void OnPress(bool pressed)
	{
		if (scrollView && NGUITools.GetActive(this)) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView && NGUITools.GetActive(this)) scrollView.Drag();
	}
}

/// <summary>An item that can be dragged and dropped on another object.</summary>
public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	public Restriction restriction = Restriction.None;
	/// <summary>A copy is dragged and the item stays in place.</summary>
	public bool cloneOnDrag = false;
	public float pressAndHoldDelay = 1f;

	Transform mParent;
	UIDragDropItem mDragged;

	void OnDragStart()
	{
		if (!enabled) return;
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent != null ? transform.parent.gameObject : null, gameObject);
			clone.transform.localPosition = transform.localPosition;
			mDragged = clone.GetComponent<UIDragDropItem>();
			mDragged.cloneOnDrag = true;
		}
		else mDragged = this;
		mDragged.mParent = transform.parent;
		mDragged.OnDragDropStart();
	}

	void OnDrag(Vector2 delta)
	{
		if (mDragged != null) mDragged.OnDragDropMove(delta);
	}

	void OnDragEnd()
	{
		if (mDragged == null) return;
		UIDragDropItem d = mDragged;
		mDragged = null;
		d.OnDragDropRelease(UICamera.hoveredObject);
	}

	protected virtual void OnDragDropStart() { }

	protected virtual void OnDragDropMove(Vector2 delta)
	{
		if (restriction == Restriction.Horizontal) delta.y = 0f;
		else if (restriction == Restriction.Vertical) delta.x = 0f;
		transform.localPosition += new Vector3(delta.x, delta.y, 0f);
	}

	/// <summary>The dragged copy goes away; an item dragged itself returns to its list, which lays it out again.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (cloneOnDrag)
		{
			NGUITools.Destroy(gameObject);
			return;
		}
		transform.parent = mParent;
		UIGrid grid = NGUITools.FindInParents<UIGrid>(gameObject);
		if (grid != null) grid.Reposition();
	}
}

/// <summary>A tooltip that shows a text next to the touch.</summary>
public class UITooltip : MonoBehaviour
{
	protected static UITooltip mInstance;

	public Camera uiCamera;
	public UILabel text;

	protected Transform mTrans;
	protected Vector3 mPos;

	protected virtual void Awake() { mInstance = this; }

	/// <summary>Shows the text, or hides the tooltip when it is empty.</summary>
	public static void Show(string tooltipText)
	{
		if (mInstance == null) return;
		if (mInstance.text != null) mInstance.text.text = tooltipText ?? "";
		mInstance.gameObject.SetActive(!string.IsNullOrEmpty(tooltipText));
	}
}
