// Stand-in for HTMLEngine's NGUI part (NGUIDevice, NGUIHTML, NGUILinkText): the HTML is shown as UILabel children, one for each run, and each link is an object named after it that sends HtEngine.LinkFunctionName when tapped.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using HTMLEngine;
using HTMLEngine.Core;

namespace HTMLEngine.NGUI
{
	public class NGUIDevice : HtDevice
	{
		internal override void Clear(Transform root)
		{
			for (int i = root.childCount - 1; i >= 0; --i) NGUITools.Destroy(root.GetChild(i).gameObject);
		}

		/// <summary>
		/// Only the size, color and text reach the label. run.style is never applied, so b, i, u
		/// and s runs look like plain text in this stub, while HTMLEngine draws them in the
		/// matching style.
		/// </summary>
		internal override void Draw(Transform root, HtRun run, float x, float y)
		{
			GameObject go = new GameObject(run.linkName ?? "text");
			go.layer = root.gameObject.layer;
			go.transform.parent = root;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(x, y, 0f);
			UILabel label = go.AddComponent<UILabel>();
			label.pivot = UIWidget.Pivot.TopLeft;
			label.fontSize = run.size;
			label.color = run.color;
			label.width = Mathf.Max(2, Mathf.CeilToInt(MeasureWidth(run)));
			label.height = Mathf.Max(2, run.size);
			label.text = run.text;
			if (run.linkText != null || run.linkName != null)
				go.AddComponent<NGUILinkText>().linkText = run.linkText ?? "";
		}
	}
}

/// <summary>Shows its html as labels laid out in lines no wider than maxLineWidth (0: no limit).</summary>
public class NGUIHTML : MonoBehaviour
{
	public int maxLineWidth = 0;

	[SerializeField] string mHtml = "";
	readonly List<HtRun> mRuns = new List<HtRun>();

	public string html
	{
		get { return mHtml; }
		set
		{
			mHtml = value ?? "";
			Rebuild();
		}
	}

	void Rebuild()
	{
		HtDevice device = HtEngine.Device ?? new HTMLEngine.NGUI.NGUIDevice();
		device.Clear(transform);
		Parse(mHtml, mRuns);
		float x = 0f, y = 0f, lineHeight = 0f;
		int spacing = 0;
		foreach (HtRun run in mRuns)
		{
			if (run.lineBreak)
			{
				y -= (lineHeight > 0f ? lineHeight : run.size) + spacing;
				x = 0f;
				lineHeight = 0f;
			}
			spacing = run.spacingY;
			if (run.text.Length == 0) continue;
			float w = device.MeasureWidth(run);
			if (maxLineWidth > 0 && x > 0f && x + w > maxLineWidth)
			{
				y -= lineHeight + spacing;
				x = 0f;
				lineHeight = 0f;
			}
			device.Draw(transform, run, x, y);
			x += w;
			lineHeight = Mathf.Max(lineHeight, run.size);
		}
	}

	class Style
	{
		public string tag;
		public int size;
		public Color color;
		public HTMLEngine.Core.FontStyle style;
		public int spacingY;
		public string linkName;
		public string linkText;
	}

	/// <summary>Reads font (size, color, spacing-y), b, i, u, s, a (name, href) and br into runs.</summary>
	static void Parse(string html, List<HtRun> runs)
	{
		runs.Clear();
		Stack<Style> stack = new Stack<Style>();
		stack.Push(new Style { size = 16, color = Color.white });
		bool lineBreak = false;
		Reader reader = new Reader(html);
		while (reader.ReadNext())
		{
			Style top = stack.Peek();
			if (!reader.IsTag)
			{
				runs.Add(new HtRun { text = reader.Text, size = top.size, color = top.color, style = top.style, spacingY = top.spacingY,
					linkName = top.linkName, linkText = top.linkText, lineBreak = lineBreak });
				lineBreak = false;
				continue;
			}
			string tag = reader.TagName;
			if (tag == "br" || tag == "p")
			{
				if (lineBreak) runs.Add(new HtRun { size = top.size, spacingY = top.spacingY, lineBreak = true });
				lineBreak = true;
				continue;
			}
			if (reader.IsClosing)
			{
				// Closes the innermost open tag of that name and all inside it.
				foreach (Style s in stack)
				{
					if (s.tag != tag) continue;
					while (stack.Count > 1 && stack.Pop() != s) { }
					break;
				}
				continue;
			}
			Style next = new Style { tag = tag, size = top.size, color = top.color, style = top.style, spacingY = top.spacingY, linkName = top.linkName, linkText = top.linkText };
			string v;
			switch (tag)
			{
				case "font":
					int n;
					if (reader.Attributes.TryGetValue("size", out v) && int.TryParse(v, out n)) next.size = n;
					if (reader.Attributes.TryGetValue("spacing-y", out v) && int.TryParse(v, out n)) next.spacingY = n;
					if (reader.Attributes.TryGetValue("color", out v)) next.color = ParseColor(v, top.color);
					break;
				case "b": next.style |= HTMLEngine.Core.FontStyle.Bold; break;
				case "i": next.style |= HTMLEngine.Core.FontStyle.Italic; break;
				case "u": next.style |= HTMLEngine.Core.FontStyle.Underline; break;
				case "s":
				case "strike": next.style |= HTMLEngine.Core.FontStyle.Strike; break;
				case "a":
					next.linkName = reader.Attributes.TryGetValue("name", out v) ? v : "link";
					next.linkText = reader.Attributes.TryGetValue("href", out v) ? v : "";
					break;
				default:
					HtEngine.Log(HtLogLevel.Debug, "tag not shown: " + tag);
					break;
			}
			stack.Push(next);
		}
		if (lineBreak) runs.Add(new HtRun { lineBreak = true });
	}

	static Color ParseColor(string v, Color fallback)
	{
		v = v.Trim().TrimStart('#');
		int rgb;
		if ((v.Length == 6 || v.Length == 8) && int.TryParse(v.Substring(0, 6), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out rgb))
		{
			float a = 1f;
			int aa;
			if (v.Length == 8 && int.TryParse(v.Substring(6, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out aa)) a = aa / 255f;
			return new Color(((rgb >> 16) & 0xff) / 255f, ((rgb >> 8) & 0xff) / 255f, (rgb & 0xff) / 255f, a);
		}
		switch (v.ToLowerInvariant())
		{
			case "white": return Color.white;
			case "black": return Color.black;
			case "red": return Color.red;
			case "green": return Color.green;
			case "blue": return Color.blue;
			case "yellow": return Color.yellow;
			case "cyan": return Color.cyan;
			case "magenta": return Color.magenta;
			case "gray":
			case "grey": return Color.gray;
		}
		return fallback;
	}
}

/// <summary>A link shown by NGUIHTML: linkText is its href. A tap sends HtEngine.LinkFunctionName up the tree with this object.</summary>
public class NGUILinkText : MonoBehaviour
{
	public string linkText = "";

	void OnClick()
	{
		gameObject.SendMessageUpwards(HtEngine.LinkFunctionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
