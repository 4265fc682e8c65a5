// Stand-in for Unity's engine: GUIContent, what a GUI control shows.
namespace UnityEngine
{
	public class GUIContent
	{
		public string tooltip;
		public Texture image;

		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
	}
}
