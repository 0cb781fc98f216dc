// Stand-in for the Unity engine's immediate-mode GUI: it records the boxes, labels and buttons
// drawn in a frame, and a button answers true when the player clicked its text for that frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, MiddleCenter }

	public class GUIContent
	{
		public string text;
		public GUIContent(string text = "") { this.text = text; }
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin
	{
		readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>();
		public GUIStyle GetStyle(string name) => styles.TryGetValue(name, out var s) ? s : styles[name] = new GUIStyle();
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		// What was drawn in the last frame, one line each, and the text of the button to click.
		public static List<string> drawn = new List<string>(), drawing = new List<string>();
		public static string click;

		public static void Box(Rect r, GUIContent content) => drawing.Add("box " + content.text);
		public static void Label(Rect r, string text, GUIStyle style) => drawing.Add("label " + text);

		public static bool Button(Rect r, string text, GUIStyle style)
		{
			drawing.Add("button " + text);
			if (click != text) return false;
			click = null;
			return true;
		}

		internal static void EndFrame()
		{
			drawn = drawing;
			drawing = new List<string>();
			click = null;
		}
	}
}
