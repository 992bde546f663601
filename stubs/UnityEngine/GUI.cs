// Part of the Unity engine stand-in: the immediate-mode GUI (state only: nothing is drawn, buttons are never pressed).
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public static GUIContent none { get { return new GUIContent(string.Empty); } }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// This copies only alignment, font size and the normal state, leaving wordWrap at its
		/// default; Unity's copy constructor copies every setting.
		/// </summary>
		public GUIStyle(GUIStyle other) { alignment = other.alignment; fontSize = other.fontSize; normal.textColor = other.normal.textColor; normal.background = other.normal.background; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUISkin : Object
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static GUISkin skin { get; set; } = new GUISkin();
		public static int depth { get; set; }

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return false; }
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
	}

	public sealed class GUILayoutOption { }
}
