// Stand-in for NGUI's helper classes (NGUITools, NGUIMath, NGUIText, RealTime): the helpers the game calls.
using System.Text;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Instantiates the prefab under the parent, with a reset local transform and the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject("GameObject");
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Destroys the object; a GameObject leaves its parent at once, so child counts and grids no longer see it.</summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}
}

public static class NGUIMath
{
	/// <summary>Wraps the index into 0..max-1, negative values included.</summary>
	public static int RepeatIndex(int val, int max)
	{
		if (max < 1) return 0;
		while (val < 0) val += max;
		while (val >= max) val -= max;
		return val;
	}

	/// <summary>The bounds of the active widgets under content, in relativeTo's local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			foreach (Vector3 c in w.localCorners)
			{
				Vector3 v = relativeTo.InverseTransformPoint(w.transform.TransformPoint(c));
				if (!any) { b = new Bounds(v, Vector3.zero); any = true; }
				else b.Encapsulate(v);
			}
		}
		if (!any) b = new Bounds(relativeTo.InverseTransformPoint(content.position), Vector3.zero);
		return b;
	}
}

public static class NGUIText
{
	/// <summary>Removes NGUI's markup from the text: colours [rrggbb], [rrggbbaa], [-], [b] [i] [u] [s] [c] [sub] [sup], [url=...] and their closing tags.</summary>
	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			if (text[i] == '[')
			{
				int len = SymbolLength(text, i);
				if (len > 0) { i += len; continue; }
			}
			sb.Append(text[i++]);
		}
		return sb.ToString();
	}

	static readonly string[] Styles = { "b", "i", "u", "s", "c", "t", "sub", "sup" };

	static int SymbolLength(string text, int index)
	{
		int close = text.IndexOf(']', index + 1);
		if (close < 0) return 0;
		string inner = text.Substring(index + 1, close - index - 1);
		if (inner == "-") return close - index + 1;
		string name = inner.StartsWith("/") ? inner.Substring(1) : inner;
		foreach (string s in Styles)
			if (name == s) return close - index + 1;
		if (inner.StartsWith("url=") || inner == "/url") return close - index + 1;
		if ((inner.Length == 6 || inner.Length == 8) && IsHex(inner)) return close - index + 1;
		return 0;
	}

	static bool IsHex(string s)
	{
		foreach (char ch in s)
			if (!((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F'))) return false;
		return true;
	}
}

/// <summary>Time that ignores Time.timeScale.</summary>
public static class RealTime
{
	public static float time { get { return Time.realtimeSinceStartup; } }
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
