// Stand-in for Unity's engine: GUIStyle, how GUI text is drawn.
namespace UnityEngine
{
	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;
		public FontStyle fontStyle;
		public Font font;
		public GUIStyleState normal = new GUIStyleState();

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			alignment = other.alignment;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			font = other.font;
			normal = new GUIStyleState { textColor = other.normal.textColor };
		}
	}
}
