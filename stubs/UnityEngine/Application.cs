// Stand-in for Unity's engine: Application. A loaded level replaces the scene at the end of the frame.
namespace UnityEngine
{
	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get { return Engine.SceneIndex(loadedLevelName); } }
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void LoadLevel(int index) { Engine.pendingLevel = Engine.SceneName(index); }
	}
}
