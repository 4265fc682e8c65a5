// Stand-in for Unity's engine: GUI, the immediate-mode GUI that scripts draw in OnGUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static int depth;

		public static void Label(Rect position, string text, GUIStyle style) { Draw("Label", position, text); }
		public static void Label(Rect position, Texture image, GUIStyle style) { Draw("Label", position, NameOf(image)); }
		public static void DrawTexture(Rect position, Texture image) { Draw("Texture", position, NameOf(image)); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Click(Draw("Button", position, text), position); }
		public static bool Button(Rect position, Texture image, GUIStyle style) { return Click(Draw("Button", position, NameOf(image)), position); }
		public static bool Button(Rect position, GUIContent content) { return Click(Draw("Button", position, NameOf(content.image)), position); }

		// Not Unity's API: what the GUI drew in the current frame (rects in screen pixels, y from the top), for the host and tests.
		static readonly List<GUIDrawn> drawn = new List<GUIDrawn>();
		public static IList<GUIDrawn> Drawn { get; } = drawn.AsReadOnly();
		static bool clickUsed;

		// The engine calls these: once a frame before the OnGUI phase, and before each script's OnGUI.
		internal static void BeginFrame() { drawn.Clear(); clickUsed = false; }
		internal static void BeginOnGUI() { matrix = Matrix4x4.identity; color = Color.white; }

		static string NameOf(Texture t) { return t != null ? t.name : null; }

		static GUIDrawn Draw(string kind, Rect r, string text)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width, r.y + r.height, 0));
			var d = new GUIDrawn { Kind = kind, Text = text, Alpha = color.a,
				Rect = new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y)) };
			drawn.Add(d);
			return d;
		}

		// A click goes to the first button under the mouse, tested in GUI space (y from the top, through GUI.matrix).
		static bool Click(GUIDrawn d, Rect r)
		{
			if (clickUsed || !Input.GetMouseButtonDown(0)) return false;
			Vector3 mouse = Input.mousePosition;
			Vector3 p = matrix.inverse.MultiplyPoint3x4(new Vector3(mouse.x, Screen.height - mouse.y, 0));
			d.Clicked = clickUsed = r.Contains(new Vector2(p.x, p.y));
			return d.Clicked;
		}
	}
}
