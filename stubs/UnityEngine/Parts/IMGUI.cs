// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility, GUISkin, GUIStyle, GUILayoutOption): nothing
// is laid out, styled, scaled or drawn; each frame records the labels and buttons drawn, and a button returns true
// once when the host pressed its text (IMGUIState, filled and read by the Engine).
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class IMGUIState
	{
		public static string Pressed;
		public static List<string> Labels = new List<string>(), Buttons = new List<string>();

		public static void BeginFrame()
		{
			Labels.Clear();
			Buttons.Clear();
		}

		public static bool Button(string text)
		{
			Buttons.Add(text);
			if (Pressed == null || text != Pressed) return false;
			Pressed = null;
			return true;
		}
	}

	public sealed class GUIStyle
	{
		public int fontSize { set { } }
	}

	public sealed class GUISkin
	{
		public GUIStyle box { get; } = new GUIStyle();
		public GUIStyle button { get; } = new GUIStyle();
		public GUIStyle toggle { get; } = new GUIStyle();
		public GUIStyle label { get; } = new GUIStyle();
		public GUIStyle window { get; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin { get; } = new GUISkin();
		public static Matrix4x4 matrix { set { } }

		public static bool Button(Rect position, string text) => IMGUIState.Button(text);
		public static void DragWindow() { }
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
	}

	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) => IMGUIState.Button(text);
		public static void Label(string text, params GUILayoutOption[] options) => IMGUIState.Labels.Add(text);

		// The title is recorded as a label; the window's contents are drawn by func.
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
		{
			IMGUIState.Labels.Add(text);
			func(id);
			return screenRect;
		}

		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static void FlexibleSpace() { }
		public static GUILayoutOption MaxWidth(float maxWidth) => new GUILayoutOption();
		public static GUILayoutOption MaxHeight(float maxHeight) => new GUILayoutOption();
		public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
		public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();
	}
}
