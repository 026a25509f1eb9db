// Stand-in of the Unity engine (GUI, GUISkin, GUIStyle, GUIStyleState, TextAnchor, GUIUtility),
// written for this project: the immediate-mode GUI of debug overlays draws nothing here. Calls are
// harmless, styles keep what the game sets, and GUI.Button is true only when the host pressed a
// button of that text (EngineLoop.PressGUIButton) before the GUI pass that draws it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			alignment = other.alignment;
			fontSize = other.fontSize;
			fixedWidth = other.fixedWidth;
			richText = other.richText;
		}
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public TextAnchor alignment { get; set; }
		/// <summary>0 is the font's own size.</summary>
		public int fontSize { get; set; }
		public float fixedWidth { get; set; }
		public bool richText { get; set; }
	}

	public sealed class GUISkin
	{
		public GUIStyle box { get; } = new GUIStyle { alignment = TextAnchor.UpperCenter };
		public GUIStyle button { get; } = new GUIStyle { alignment = TextAnchor.MiddleCenter };
		public GUIStyle label { get; } = new GUIStyle();
		public GUIStyle verticalScrollbar { get; } = new GUIStyle();
	}

	public static class GUI
	{
		static readonly List<string> presses = new List<string>();
		internal static void Press(string text) => presses.Add(text);
		/// <summary>End of a GUI pass: presses that no button took are dropped.</summary>
		internal static void EndPass() => presses.Clear();

		public static GUISkin skin { get; } = new GUISkin();

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static bool Button(Rect position, string text) => presses.Remove(text);
		public static bool Button(Rect position, string text, GUIStyle style) => presses.Remove(text);
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		/// <summary>Nothing scrolls without a pointer: the position comes back as given.</summary>
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) => scrollPosition;
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) => scrollPosition;
		public static void EndScrollView() { }
	}

	public static class GUIUtility
	{
		/// <summary>The clipboard: keeps the last string put there.</summary>
		public static string systemCopyBuffer { get; set; } = "";
	}
}
