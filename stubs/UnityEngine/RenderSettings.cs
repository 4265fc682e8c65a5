// Stand-in for Unity's engine: RenderSettings, the scene's light settings.
namespace UnityEngine
{
	public class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}
}
