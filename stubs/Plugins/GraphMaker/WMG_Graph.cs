// Stand-in for Graph Maker (WMG_Axis_Graph, WMG_Series, WMG_Node, WMG_Link): a series places one node object for each point value on the graph's axes and links each node to the next.
using System.Collections.Generic;
using UnityEngine;

public class WMG_Axis_Graph : MonoBehaviour
{
	/// <summary>Holds the series objects.</summary>
	public GameObject seriesParent;
	public float xAxisMinValue = 0f;
	public float xAxisMaxValue = 20f;
	public float yAxisMinValue = 0f;
	public float yAxisMaxValue = 20f;
	public int yAxisNumTicks = 5;
	/// <summary>Axis lengths in the graph's local units.</summary>
	public float xAxisLength = 500f;
	public float yAxisLength = 300f;
	/// <summary>When a point lies above the y axis, the axis grows to that value plus this share of it.</summary>
	public float autoGrowAndShrinkByPercent = 0f;

	void Awake()
	{
		if (seriesParent == null)
		{
			seriesParent = new GameObject("Series");
			seriesParent.transform.parent = transform;
			seriesParent.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>Places the nodes and links of every series under seriesParent.</summary>
	public void Refresh()
	{
		if (seriesParent == null) return;
		foreach (WMG_Series s in seriesParent.GetComponentsInChildren<WMG_Series>(true)) s.UpdatePoints(this);
	}

	/// <summary>The point's position in the graph's local space.</summary>
	public Vector2 GetPosition(Vector2 value)
	{
		float xr = xAxisMaxValue - xAxisMinValue, yr = yAxisMaxValue - yAxisMinValue;
		return new Vector2(xr != 0f ? (value.x - xAxisMinValue) / xr * xAxisLength : 0f,
			yr != 0f ? (value.y - yAxisMinValue) / yr * yAxisLength : 0f);
	}

	internal void Grow(List<Vector2> values)
	{
		if (autoGrowAndShrinkByPercent <= 0f) return;
		foreach (Vector2 v in values)
			if (v.y > yAxisMaxValue) yAxisMaxValue = v.y * (1f + autoGrowAndShrinkByPercent);
	}
}

public class WMG_Series : MonoBehaviour
{
	public List<Vector2> pointValues = new List<Vector2>();
	public Color pointColor = Color.white;
	public float pointWidthHeight = 5f;
	/// <summary>Index of the graph's point prefab; kept.</summary>
	public int pointPrefab = 0;
	public bool hidePoints = false;
	public Color lineColor = Color.white;
	public float lineScale = 1f;
	public float linePadding = 0f;
	/// <summary>Index of the graph's link prefab; kept.</summary>
	public int linkPrefab = 0;
	/// <summary>When set, points are spaced evenly along x instead of by their x values.</summary>
	public bool UseXDistBetweenToSpace = false;

	GameObject mNodeParent;
	GameObject mLinkParent;
	readonly List<GameObject> mPoints = new List<GameObject>();
	readonly List<GameObject> mLinks = new List<GameObject>();

	/// <summary>The series' name, which is its object's name.</summary>
	public string seriesName
	{
		get { return gameObject.name; }
		set { gameObject.name = value; }
	}

	/// <summary>The node objects, one for each point value, after the graph placed them.</summary>
	public List<GameObject> getPoints() { return mPoints; }

	void Update()
	{
		UpdatePoints(NGUITools.FindInParents<WMG_Axis_Graph>(gameObject));
	}

	internal void UpdatePoints(WMG_Axis_Graph graph)
	{
		if (mNodeParent == null) mNodeParent = Child("nodeParent");
		if (mLinkParent == null) mLinkParent = Child("linkParent");
		if (graph != null) graph.Grow(pointValues);

		while (mPoints.Count < pointValues.Count) mPoints.Add(NewPart(mNodeParent, "Point", typeof(WMG_Node)));
		while (mPoints.Count > pointValues.Count) { Object.Destroy(mPoints[mPoints.Count - 1]); mPoints.RemoveAt(mPoints.Count - 1); }
		int links = Mathf.Max(pointValues.Count - 1, 0);
		while (mLinks.Count < links) mLinks.Add(NewPart(mLinkParent, "Link", typeof(WMG_Link)));
		while (mLinks.Count > links) { Object.Destroy(mLinks[mLinks.Count - 1]); mLinks.RemoveAt(mLinks.Count - 1); }

		for (int i = 0; i < mPoints.Count; ++i)
		{
			Vector2 v = pointValues[i];
			if (UseXDistBetweenToSpace && graph != null)
				v.x = pointValues.Count > 1 ? graph.xAxisMinValue + (graph.xAxisMaxValue - graph.xAxisMinValue) * i / (pointValues.Count - 1) : graph.xAxisMinValue;
			Vector2 p = graph != null ? graph.GetPosition(v) : v;
			GameObject go = mPoints[i];
			go.transform.localPosition = new Vector3(p.x, p.y, 0f);
			UISprite sp = go.GetComponent<UISprite>();
			sp.color = pointColor;
			sp.width = sp.height = Mathf.Max(2, Mathf.RoundToInt(pointWidthHeight));
			if (hidePoints) sp.alpha = 0f;
		}
		for (int i = 0; i < mLinks.Count; ++i)
		{
			WMG_Link link = mLinks[i].GetComponent<WMG_Link>();
			link.Connect(mPoints[i].GetComponent<WMG_Node>(), mPoints[i + 1].GetComponent<WMG_Node>(), lineColor, lineScale, linePadding);
		}
	}

	GameObject Child(string name)
	{
		Transform t = transform.Find(name);
		if (t != null) return t.gameObject;
		GameObject go = new GameObject(name);
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	static GameObject NewPart(GameObject parent, string name, System.Type type)
	{
		GameObject go = new GameObject(name + parent.transform.childCount);
		go.transform.parent = parent.transform;
		go.transform.localScale = Vector3.one;
		go.AddComponent(type);
		go.AddComponent<UISprite>();
		return go;
	}
}

/// <summary>A point of a series; knows the links that join it.</summary>
public class WMG_Node : MonoBehaviour
{
	public List<WMG_Link> links = new List<WMG_Link>();
}

/// <summary>A line between two nodes: a sprite from one to the other.</summary>
public class WMG_Link : MonoBehaviour
{
	public WMG_Node fromNode;
	public WMG_Node toNode;

	internal void Connect(WMG_Node from, WMG_Node to, Color color, float scale, float padding)
	{
		if (fromNode != from) { if (fromNode != null) fromNode.links.Remove(this); fromNode = from; from.links.Add(this); }
		if (toNode != to) { if (toNode != null) toNode.links.Remove(this); toNode = to; to.links.Add(this); }
		Vector3 a = from.transform.localPosition, b = to.transform.localPosition;
		Vector3 d = b - a;
		transform.localPosition = (a + b) * 0.5f;
		transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
		UISprite sp = GetComponent<UISprite>();
		sp.color = color;
		sp.width = Mathf.Max(2, Mathf.RoundToInt(d.magnitude - 2f * padding));
		sp.height = Mathf.Max(2, Mathf.RoundToInt(2f * scale));
	}
}
