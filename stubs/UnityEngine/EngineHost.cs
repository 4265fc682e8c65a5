// Not Unity's API: the host's handle on the stand-in engine (example/ and the tests). It registers and loads scenes,
// runs frames, feeds input and makes prefabs; what the GUI drew is in GUI.Drawn.
namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameLength = 1f / 60f;

		// A scene is built in code by its builder; the first one registered has index 0.
		public static void RegisterScene(string name, System.Action build)
		{
			if (!Engine.builders.ContainsKey(name)) Engine.sceneOrder.Add(name);
			Engine.builders[name] = build;
		}

		public static bool HasScene(string name) { return Engine.builders.ContainsKey(name); }

		public static void LoadScene(string name) { Engine.LoadScene(name); }

		public static void RunFrame(float seconds = FrameLength) { Engine.RunFrame(seconds); }

		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds - 1e-4f; t += FrameLength) Engine.RunFrame(FrameLength);
		}

		// Takes an object out of the scene, with its children, to be copied in by Instantiate.
		public static T MakePrefab<T>(T original) where T : Object
		{
			GameObject root = original as GameObject ?? (original as Component).gameObject;
			Engine.SetPrefab(root, true);
			return original;
		}

		// A point on the screen from its top left, as GUI rects are.
		public static void SetMouse(float x, float y) { Input.mousePosition = new Vector3(x, Screen.height - y, 0f); }

		public static void Click(float x, float y)
		{
			SetMouse(x, y);
			Input.down.Add(Input.MouseButton);
		}

		// A button (such as "Interact") or a key (a KeyCode name such as "Alpha1"), down for one frame.
		public static void Press(string name) { Input.down.Add(name); }
		public static void Hold(string name) { Input.held.Add(name); Input.down.Add(name); }
		public static void Release(string name) { Input.held.Remove(name); }
	}
}
