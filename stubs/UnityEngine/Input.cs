// Stand-in for Unity's engine: Input, fed by the host. A button or key pressed in a frame is down for that frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9 }

	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>();
		internal static readonly HashSet<string> down = new HashSet<string>();
		internal const string MouseButton = "mouse 0";

		public static Vector3 mousePosition { get; internal set; }
		public static bool anyKeyDown { get { return down.Count > 0; } }
		public static bool GetButton(string buttonName) { return held.Contains(buttonName) || down.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }
		public static bool GetMouseButton(int button) { return GetButton("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return GetButtonDown("mouse " + button); }
	}
}
