// Stand-in for the rest of HTMLEngine (HtEngine, HtDevice, PoolableObject, Reader): the HTML the game sets is read into runs of text and links that a device (NGUIDevice) shows.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using HTMLEngine.Core;

namespace HTMLEngine
{
	public static class HtEngine
	{
		/// <summary>The message a tapped link sends up its object tree, with the link object as the argument.</summary>
		public static string LinkFunctionName = "onLinkClicked";
		public static HtLogLevel LogLevel = HtLogLevel.Warning;

		public static HtDevice Device { get; private set; }

		public static void RegisterDevice(HtDevice device)
		{
			Device = device;
		}

		public static void Log(HtLogLevel level, string message)
		{
			if (level < LogLevel) return;
			if (level >= HtLogLevel.Error) Debug.LogError("[HTMLEngine] " + message);
			else if (level == HtLogLevel.Warning) Debug.LogWarning("[HTMLEngine] " + message);
			else Debug.Log("[HTMLEngine] " + message);
		}
	}

	/// <summary>Shows the runs read from the HTML; one device for each UI system.</summary>
	public abstract class HtDevice
	{
		/// <summary>Removes what the device showed under root.</summary>
		internal abstract void Clear(Transform root);

		/// <summary>Shows the run at (x, y) under root, y going down from 0.</summary>
		internal abstract void Draw(Transform root, HtRun run, float x, float y);

		/// <summary>The width the run's text takes.</summary>
		internal virtual float MeasureWidth(HtRun run)
		{
			float w = 0f;
			foreach (char ch in run.text) w += ch < 0x1100 ? run.size * 0.5f : run.size;
			return w;
		}
	}

	/// <summary>An object a pool can hand out again once released.</summary>
	public abstract class PoolableObject
	{
		/// <summary>Puts the object back in its first state.</summary>
		public abstract void Reset();
	}

	/// <summary>A piece of text with one style, and the link it belongs to (if any).</summary>
	internal class HtRun : PoolableObject
	{
		public string text = "";
		public int size = 16;
		public Color color = Color.white;
		public HTMLEngine.Core.FontStyle style = HTMLEngine.Core.FontStyle.Normal;
		/// <summary>The link's name attribute (the object's name) and its payload (href).</summary>
		public string linkName;
		public string linkText;
		/// <summary>The run starts a new line; spacingY is the extra room between lines.</summary>
		public bool lineBreak;
		public int spacingY;

		public override void Reset()
		{
			text = "";
			size = 16;
			color = Color.white;
			style = HTMLEngine.Core.FontStyle.Normal;
			linkName = linkText = null;
			lineBreak = false;
			spacingY = 0;
		}
	}
}

namespace HTMLEngine.Core
{
	/// <summary>Reads HTML one piece at a time: a tag (name, closing or not, attributes) or the text between tags.</summary>
	internal class Reader
	{
		readonly string mHtml;
		int mPos;

		public bool IsTag { get; private set; }
		public bool IsClosing { get; private set; }
		public string TagName { get; private set; }
		public string Text { get; private set; }
		public readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();

		public Reader(string html)
		{
			mHtml = html ?? "";
		}

		public bool ReadNext()
		{
			if (mPos >= mHtml.Length) return false;
			Attributes.Clear();
			if (mHtml[mPos] == '<')
			{
				int end = mHtml.IndexOf('>', mPos);
				if (end > 0)
				{
					ParseTag(mHtml.Substring(mPos + 1, end - mPos - 1));
					mPos = end + 1;
					return true;
				}
			}
			int next = mHtml.IndexOf('<', mPos + 1);
			if (next < 0) next = mHtml.Length;
			IsTag = false;
			IsClosing = false;
			TagName = null;
			Text = Decode(mHtml.Substring(mPos, next - mPos));
			mPos = next;
			return true;
		}

		void ParseTag(string inner)
		{
			IsTag = true;
			Text = null;
			inner = inner.Trim();
			IsClosing = inner.StartsWith("/");
			if (IsClosing) inner = inner.Substring(1);
			if (inner.EndsWith("/")) inner = inner.Substring(0, inner.Length - 1);
			int i = 0;
			while (i < inner.Length && !char.IsWhiteSpace(inner[i])) ++i;
			TagName = inner.Substring(0, i).ToLowerInvariant();
			// name = value pairs; values may be quoted, spaces may stand around '='.
			while (i < inner.Length)
			{
				while (i < inner.Length && char.IsWhiteSpace(inner[i])) ++i;
				int start = i;
				while (i < inner.Length && inner[i] != '=' && !char.IsWhiteSpace(inner[i])) ++i;
				string name = inner.Substring(start, i - start).ToLowerInvariant();
				while (i < inner.Length && char.IsWhiteSpace(inner[i])) ++i;
				string value = "";
				if (i < inner.Length && inner[i] == '=')
				{
					++i;
					while (i < inner.Length && char.IsWhiteSpace(inner[i])) ++i;
					if (i < inner.Length && (inner[i] == '"' || inner[i] == '\''))
					{
						char q = inner[i++];
						int close = inner.IndexOf(q, i);
						if (close < 0) close = inner.Length;
						value = inner.Substring(i, close - i);
						i = close + 1;
					}
					else
					{
						start = i;
						while (i < inner.Length && !char.IsWhiteSpace(inner[i])) ++i;
						value = inner.Substring(start, i - start);
					}
				}
				if (name.Length > 0) Attributes[name] = value;
			}
		}

		static string Decode(string text)
		{
			StringBuilder sb = new StringBuilder(text);
			sb.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&nbsp;", " ").Replace("&amp;", "&");
			return sb.ToString();
		}
	}
}
