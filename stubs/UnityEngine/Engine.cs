// Stand-in for Unity's engine: the player loop. It keeps the scene, calls the scripts' messages by name and runs frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static string pendingLevel;
		internal static bool loading;
		static Collider mouseOver;

		internal static IEnumerable<GameObject> SceneObjects() { return scene.Where(g => !g.destroyed && !g.prefab).ToArray(); }
		internal static int SceneIndex(string name) { return sceneOrder.IndexOf(name); }
		internal static string SceneName(int index) { return sceneOrder[index]; }

		internal static void LoadScene(string name)
		{
			pendingLevel = null;
			if (!builders.ContainsKey(name))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject g in SceneObjects()) DestroyNow(g);
			scene.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			Time.timeSinceLevelLoad = 0f;
			RenderSettings.LoadScene();
			Application.loadedLevelName = name;
			loading = true;
			try { builders[name](); }
			finally { loading = false; }
			foreach (GameObject g in SceneObjects()) AwakeAll(g, false);
		}

		internal static void AddToScene(GameObject root)
		{
			foreach (Transform t in root.transform.SelfAndDescendants()) { t.gameObject.prefab = false; scene.Add(t.gameObject); }
			if (!loading) AwakeAll(root, true);
		}

		internal static void SetPrefab(GameObject root, bool prefab)
		{
			foreach (Transform t in root.transform.SelfAndDescendants()) t.gameObject.prefab = prefab;
		}

		internal static void AwakeAll(GameObject g, bool children)
		{
			foreach (Transform t in children ? g.transform.SelfAndDescendants() : new[] { g.transform })
				if (t.gameObject.active)
					foreach (Component c in t.gameObject.components.ToArray()) Awake(c);
		}

		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour b && !b.awoken && !b.destroyed)
			{
				b.awoken = true;
				// Only Awake is called here, with no OnEnable after it, unlike Unity, which calls
				// OnEnable right after Awake on an enabled script.
				Call(b, "Awake", null);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Method(Type type, string name)
		{
			if (!methods.TryGetValue((type, name), out MethodInfo m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(type, name)] = m;
			}
			return m;
		}

		// Calls a message on a script by name, private methods included; a message that returns IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator routine) StartCoroutine(b, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static readonly Dictionary<Coroutine, Func<bool>> waits = new Dictionary<Coroutine, Func<bool>>();

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError(e); more = false; }
			if (!more) { c.done = true; coroutines.Remove(c); waits.Remove(c); return; }
			object current = c.routine.Current;
			if (current is WaitForSeconds w) { float until = Time.time + w.seconds; waits[c] = () => Time.time >= until; }
			else if (current is Coroutine inner) waits[c] = () => inner.done;
			else waits.Remove(c);
		}

		static IEnumerable<MonoBehaviour> Behaviours(bool enabledOnly)
		{
			return SceneObjects().Where(g => g.active).SelectMany(g => g.components.ToArray()).OfType<MonoBehaviour>()
				.Where(b => !b.destroyed && (b.enabled || !enabledOnly)).ToArray();
		}

		static void Message(string name)
		{
			foreach (MonoBehaviour b in Behaviours(true))
				if (b.gameObject.active && !b.destroyed && b.enabled) Call(b, name, null);
		}

		internal static void RunFrame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.realtimeSinceStartup += seconds;
			Time.frameCount++;

			foreach (MonoBehaviour b in Behaviours(true))
				if (b.awoken && !b.started) { b.started = true; Call(b, "Start", null); }
			// FixedUpdate runs once a frame on the frame's scaled time, unlike Unity, which runs
			// it zero or more times a frame at the fixed timestep.
			if (Time.timeScale > 0f) { Message("FixedUpdate"); Physics.MoveBodies(Time.deltaTime); }
			Physics.UpdateTriggers();
			MouseOver();
			// No LateUpdate phase follows Update, unlike Unity, which calls LateUpdate on every
			// enabled script after all Updates.
			Message("Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.owner && c.owner.gameObject.active && (!waits.TryGetValue(c, out Func<bool> ready) || ready())) Step(c);
			foreach (Component c in SceneObjects().Where(g => g.active).SelectMany(g => g.components.ToArray()).ToArray())
				if (!c.destroyed && (!(c is Behaviour b) || b.enabled)) c.EngineTick(Time.deltaTime);
			GUI.BeginFrame();
			foreach (MonoBehaviour b in Behaviours(true))
				if (Method(b.GetType(), "OnGUI") != null) { GUI.BeginOnGUI(); Call(b, "OnGUI", null); }
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.Key); }
			if (pendingLevel != null) LoadScene(pendingLevel);
			Input.down.Clear();
		}

		static void MouseOver()
		{
			Camera camera = Camera.main;
			RaycastHit hit;
			Collider over = camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit) ? hit.collider : null;
			if (mouseOver && mouseOver != over) mouseOver.gameObject.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
			mouseOver = over;
			if (over != null) over.gameObject.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform t in g.transform.SelfAndDescendants().Reverse())
					foreach (Component c in t.gameObject.components.ToArray()) DestroyNow(c);
				foreach (Transform t in g.transform.SelfAndDescendants()) t.gameObject.destroyed = true;
				g.transform.parentTransform = null;
				return;
			}
			var component = (Component)o;
			if (component is MonoBehaviour b && b.awoken) Call(b, "OnDestroy", null);
			component.destroyed = true;
			if (!(component is Transform)) component.gameObject.components.Remove(component);
			coroutines.RemoveAll(c => c.owner == component);
		}
	}
}
