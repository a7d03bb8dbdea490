// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIUtility, GUISkin, GUIStyle, GUILayoutOption): nothing
// is laid out or drawn; each frame records the labels and buttons drawn, and a button returns true once when the
// host pressed its text (IMGUIState, filled and read by the Engine).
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
		public int fontSize { get; set; }
	}

	public sealed class GUISkin
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle window { get; set; } = new GUIStyle();
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin { get; set; } = new GUISkin();
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static bool Button(Rect position, string text) => IMGUIState.Button(text);
		public static void DragWindow() { }
	}

	public static class GUIUtility
	{
		// GUI.matrix = translate(pivot) * scale * translate(-pivot) * GUI.matrix, which changes only its first two rows.
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
			var m = GUI.matrix;
			float sx = scale.x, sy = scale.y, tx = pivotPoint.x * (1 - sx), ty = pivotPoint.y * (1 - sy);
			m.m00 = sx * m.m00 + tx * m.m30; m.m01 = sx * m.m01 + tx * m.m31; m.m02 = sx * m.m02 + tx * m.m32; m.m03 = sx * m.m03 + tx * m.m33;
			m.m10 = sy * m.m10 + ty * m.m30; m.m11 = sy * m.m11 + ty * m.m31; m.m12 = sy * m.m12 + ty * m.m32; m.m13 = sy * m.m13 + ty * m.m33;
			GUI.matrix = m;
		}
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
