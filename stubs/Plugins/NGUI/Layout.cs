// Stand-in for NGUI's layout and scrolling (UIGrid, UITable, UIWrapContent, UIScrollView, UICenterOnChild, SpringPanel, UIAnchor, UIFollowTarget): children are placed and scrolled by their local positions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Places its children in cells of a fixed size, row by row (or column by column).</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, AntiAlphabetic, Custom }
	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	/// <summary>Cells in a line before the next line starts; 0 keeps them all on one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Inactive children take no cell.</summary>
	public bool hideInactive = true;
	public bool repositionNow = false;
	public Comparison<Transform> onCustomSort;
	public OnReposition onReposition;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}

	/// <summary>The children in cell order.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform c = t.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}
		if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		else if (sorting == Sorting.AntiAlphabetic) list.Sort((a, b) => string.CompareOrdinal(b.name, a.name));
		else if (sorting == Sorting.Custom)
		{
			if (onCustomSort != null) list.Sort(onCustomSort);
			else Sort(list);
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return index >= 0 && index < list.Count ? list[index] : null;
	}

	/// <summary>The order of a custom-sorted grid without onCustomSort.</summary>
	protected virtual void Sort(List<Transform> list) { }

	public void Reposition()
	{
		repositionNow = false;
		int x = 0, y = 0;
		foreach (Transform t in GetChildList())
		{
			float z = t.localPosition.z;
			t.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (onReposition != null) onReposition();
	}
}

/// <summary>Places its children by their own sizes: in rows of `columns` cells, each row below the last.</summary>
public class UITable : MonoBehaviour
{
	/// <summary>Cells in a row; 0 or less puts every child in one column.</summary>
	public int columns = 1;
	public Vector2 padding = Vector2.zero;
	public bool hideInactive = true;

	void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform c = transform.GetChild(i);
			if (!hideInactive || c.gameObject.activeSelf) list.Add(c);
		}

		int cols = columns > 0 ? columns : 1;
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; ++c)
			{
				int i = r * cols + c;
				Bounds b = bounds[i];
				// The cell's top-left corner goes to (x, y).
				list[i].localPosition = new Vector3(x - b.min.x + padding.x, y - b.max.y - padding.y, list[i].localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y -= rowHeight[r] + padding.y * 2f;
		}
	}
}

/// <summary>A scrolled list whose children, itemSize apart, wrap around from one end to the other when they scroll out of view.</summary>
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;
	public bool horizontal = true;

	UIPanel mPanel;

	void OnEnable()
	{
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
		SortBasedOnScrollMovement();
	}

	/// <summary>Lines the children up itemSize apart, in the order they stand along the scroll axis.</summary>
	public void SortBasedOnScrollMovement()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i) list.Add(transform.GetChild(i));
		// Ties keep the children's order (a stable sort).
		list = horizontal
			? list.OrderBy(t => t.localPosition.x).ToList()
			: list.OrderByDescending(t => t.localPosition.y).ToList();
		for (int i = 0; i < list.Count; ++i)
			list[i].localPosition = horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
		WrapContent();
	}

	void Update()
	{
		WrapContent();
	}

	/// <summary>Moves the children that are farther than half the line from the view's center to the other end.</summary>
	public void WrapContent()
	{
		int count = transform.childCount;
		if (mPanel == null || count == 0) return;
		float extents = itemSize * count * 0.5f;
		Vector3 center = transform.InverseTransformPoint(mPanel.transform.TransformPoint(new Vector3(mPanel.viewCenter.x, mPanel.viewCenter.y, 0f)));
		for (int i = 0; i < count; ++i)
		{
			Transform t = transform.GetChild(i);
			Vector3 pos = t.localPosition;
			float d = horizontal ? pos.x - center.x : pos.y - center.y;
			if (d < -extents) d = itemSize * count;
			else if (d > extents) d = -itemSize * count;
			else continue;
			if (horizontal) pos.x += d; else pos.y += d;
			t.localPosition = pos;
		}
	}
}

/// <summary>A clipped panel whose content is moved by drags; its items show only near the view.</summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Vertical;
	public bool restrictWithinPanel = true;
	public OnDragNotification onDragFinished;
	/// <summary>Runs when a drag ends with the end of the content in view.</summary>
	public OnDragNotification onHitBottom;

	UIPanel mPanel;
	bool mDragging;
	readonly List<UIScrollViewItem> mItems = new List<UIScrollViewItem>();

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
			{
				mPanel = GetComponent<UIPanel>();
				if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			}
			return mPanel;
		}
	}

	/// <summary>The content's bounds in the scroll view's space.</summary>
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	/// <summary>The item shows or hides itself (UpdateVisible) each time the content moves.</summary>
	public void RegisterItem(UIScrollViewItem item)
	{
		if (item != null && !mItems.Contains(item)) mItems.Add(item);
	}

	public void UnregisterItem(UIScrollViewItem item)
	{
		mItems.Remove(item);
	}

	/// <summary>Moves the content and the clip region together, so the view shows another part of the content.</summary>
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		p.clipOffset = new Vector2(p.clipOffset.x - relative.x, p.clipOffset.y - relative.y);
		UpdateItems();
	}

	/// <summary>Scrolls back to the start: the content's top (or left) edge at the view's top (or left) edge.</summary>
	public void ResetPosition()
	{
		Bounds b = bounds;
		UIPanel p = panel;
		Vector2 size = p.GetViewSize();
		Vector2 c = p.viewCenter;
		Vector3 offset = Vector3.zero;
		if (movement != Movement.Vertical) offset.x = (c.x - size.x * 0.5f) - b.min.x;
		if (movement != Movement.Horizontal) offset.y = (c.y + size.y * 0.5f) - b.max.y;
		MoveRelative(offset);
	}

	/// <summary>Moves the content by the current touch's delta, along the scroll view's axis.</summary>
	public void Drag()
	{
		if (!enabled || !gameObject.activeInHierarchy || UICamera.currentTouch == null) return;
		mDragging = true;
		Vector2 d = UICamera.currentTouch.delta;
		if (movement == Movement.Horizontal) d.y = 0f;
		else if (movement == Movement.Vertical) d.x = 0f;
		MoveRelative(new Vector3(d.x, d.y, 0f));
	}

	/// <summary>On release after a drag the content springs back inside the view and the drag handlers run.</summary>
	public void Press(bool pressed)
	{
		if (pressed || !mDragging) return;
		mDragging = false;
		if (restrictWithinPanel) RestrictWithinBounds();
		if (onDragFinished != null) onDragFinished();
		if (onHitBottom != null && IsAtEnd()) onHitBottom();
	}

	public void RestrictWithinBounds()
	{
		Bounds b = bounds;
		Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
		if (movement == Movement.Horizontal) constraint.y = 0f;
		else if (movement == Movement.Vertical) constraint.x = 0f;
		if (constraint.sqrMagnitude > 0.0001f) MoveRelative(constraint);
	}

	/// <summary>True when the content's bottom (right, for horizontal lists) edge is within the view.</summary>
	bool IsAtEnd()
	{
		Bounds b = bounds;
		Vector2 size = panel.GetViewSize();
		Vector2 c = panel.viewCenter;
		if (movement == Movement.Horizontal) return b.max.x <= c.x + size.x * 0.5f + 1f;
		return b.min.y >= c.y - size.y * 0.5f - 1f;
	}

	void UpdateItems()
	{
		foreach (UIScrollViewItem item in mItems.ToArray())
		{
			if (item == null) mItems.Remove(item);
			else item.UpdateVisible();
		}
	}
}

/// <summary>Scrolls its scroll view so that a chosen child sits in the view's center.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	/// <summary>Centers the child nearest to the view's center.</summary>
	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null) return;
		Vector3 center = ViewCenter(sv);
		Transform closest = null;
		float min = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (sv.transform.InverseTransformPoint(t.position) - center).sqrMagnitude;
			if (d < min) { min = d; closest = t; }
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || sv == null) return;
		Vector3 offset = ViewCenter(sv) - sv.transform.InverseTransformPoint(target.position);
		if (sv.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
		else if (sv.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		sv.MoveRelative(offset);
		mCenteredObject = target.gameObject;
		if (onCenter != null) onCenter(mCenteredObject);
	}

	static Vector3 ViewCenter(UIScrollView sv)
	{
		Vector2 c = sv.panel.viewCenter;
		return new Vector3(c.x, c.y, 0f);
	}
}

/// <summary>Moves a panel toward a local position over time, keeping its clip region over the same content.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	/// <summary>Starts moving the panel's object to pos; a higher strength gets there sooner.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null)
		{
			sv.MoveRelative(after - before);
			return;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));
	}
}

/// <summary>Keeps an object on a side of the screen (kept as state: the screen has no sides here).</summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Side side = Side.Center;
	public bool runOnlyOnce = true;
}

/// <summary>Keeps a UI object over a world object: the target's point in the game camera's view, placed in the UI camera's view.</summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	/// <summary>Added to the followed position, in the UI's local space.</summary>
	public Vector3 Offset = Vector3.zero;

	void LateUpdate()
	{
		if (target == null || gameCamera == null || uiCamera == null) return;
		Vector3 vp = gameCamera.WorldToViewportPoint(target.position);
		transform.position = uiCamera.ViewportToWorldPoint(vp);
		Vector3 lp = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(lp.x), Mathf.Round(lp.y), 0f) + Offset;
	}
}
