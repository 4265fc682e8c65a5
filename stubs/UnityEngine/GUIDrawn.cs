// Stand-in for Unity's engine, not Unity's API: one thing the GUI drew this frame (see GUI.Drawn).
namespace UnityEngine
{
	public class GUIDrawn
	{
		public string Kind, Text;
		public Rect Rect;
		public float Alpha;
		public bool Clicked;
	}
}
