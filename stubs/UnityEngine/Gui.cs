// Stand-in for the game engine (UnityEngine): the immediate-mode GUI. Nothing is drawn: each pass
// records what would be (windows, buttons, labels, text areas) for the host to print, and a button
// answers true once when the host has pressed the button with its label.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUILayoutOption { }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		internal static readonly List<string> drawn = new List<string>();
		internal static string pressed;
		internal static List<string> row;
		private static int depth;

		public static GUISkin skin { get; set; }
		public static Color backgroundColor { get; set; } = Color.white;

		internal static void Clear() { drawn.Clear(); row = null; depth = 0; }

		internal static void Record(string item)
		{
			if (row != null) row.Add(item);
			else drawn.Add(new string(' ', depth * 2) + item);
		}

		internal static bool Pressed(string label)
		{
			Record("[" + label + "]");
			if (pressed != label) return false;
			pressed = null;
			return true;
		}

		public static bool Button(Rect position, string text) { return Pressed(text); }

		/// <summary>The window's function is called at once; the window stays where it is.</summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			Record("window " + text + ":");
			depth++;
			func(id);
			depth--;
			return clientRect;
		}

		/// <summary>The host never drags a window, so there is nothing to move.</summary>
		public static void DragWindow(Rect position) { }
	}

	public static class GUILayout
	{
		public static Vector2 BeginScrollView(Vector2 scrollPosition) { return scrollPosition; }
		/// <summary>Nothing is drawn, so nothing scrolls.</summary>
		public static void EndScrollView() { }
		public static string TextArea(string text, params GUILayoutOption[] options) { GUI.Record(text); return text; }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record(text); }

		/// <summary>The items of a horizontal group are recorded as one line.</summary>
		public static void BeginHorizontal() { GUI.row = new List<string>(); }

		public static void EndHorizontal()
		{
			List<string> items = GUI.row;
			GUI.row = null;
			GUI.Record(string.Join(" | ", items));
		}
	}
}
