// Stand-in for Unity's engine: RenderSettings, the scene's light settings. As in Unity, each loaded scene brings its own.
namespace UnityEngine
{
	public class RenderSettings
	{
		public static Color ambientLight;

		static RenderSettings() { LoadScene(); }

		internal static void LoadScene() { ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f); }
	}
}
