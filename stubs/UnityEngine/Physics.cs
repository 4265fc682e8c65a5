// Stand-in for Unity's engine: Physics (raycasts, trigger contacts and plain body motion over colliders as axis-aligned boxes), RaycastHit and LayerMask.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<int> ignoredLayerPairs = new HashSet<int>();

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) ignoredLayerPairs.Add(key); else ignoredLayerPairs.Remove(key);
		}
		static bool Ignored(int layer1, int layer2) { return ignoredLayerPairs.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2)); }

		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, Mathf.Infinity); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(origin, direction, distance, layerMask).Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
			hitInfo = hits.FirstOrDefault();
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}
		public static RaycastHit[] RaycastAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return RaycastAll(ray.origin, ray.direction, distance, layerMask);
		}

		// Every enabled collider the ray enters within the distance, nearest first; a collider the ray starts inside is not hit,
		// one it starts on the surface of is hit at distance 0.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			direction = direction.normalized;
			var hits = new List<RaycastHit>();
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3; i++)
				{
					if (Mathf.Abs(direction[i]) < 1e-8f)
					{
						if (origin[i] < b.min[i] || origin[i] > b.max[i]) { enter = float.PositiveInfinity; break; }
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / direction[i], t2 = (b.max[i] - origin[i]) / direction[i];
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > enter) { enter = t1; axis = i; }
					exit = Mathf.Min(exit, t2);
				}
				if (axis < 0 || enter < 0f || enter > exit || enter > distance) continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = -Mathf.Sign(direction[axis]);
				hits.Add(new RaycastHit { point = origin + direction * enter, normal = normal, distance = enter, collider = c });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		internal static IEnumerable<Collider> Colliders()
		{
			return Engine.SceneObjects().Where(g => g.active).SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);
		}

		// Once a frame after FixedUpdate: plain motion, not a solver. A body that is not kinematic moves with its velocity,
		// Physics.gravity added where it uses gravity. Along each axis its solid colliders stop at the first solid collider
		// ahead of their center (its own aside); one sunk into the ground below its center is lifted onto it, and ground it
		// rests on holds it with Unity's default friction.
		internal static void MoveBodies(float deltaTime)
		{
			const float friction = 0.6f;
			Collider[] solid = Colliders().Where(c => !c.isTrigger).ToArray();
			foreach (Rigidbody body in Engine.SceneObjects().Where(g => g.active).Select(g => g.rigidbody).Where(r => r != null && !r.isKinematic).ToArray())
			{
				if (body.useGravity) body.velocity += gravity * deltaTime;
				Collider[] owned = solid.Where(c => c.attachedRigidbody == body).ToArray(), others = solid.Except(owned).ToArray();
				foreach (int axis in new[] { 1, 0, 2 })
				{
					float move = body.velocity[axis] * deltaTime, low = float.NegativeInfinity, high = float.PositiveInfinity;
					foreach (Collider own in owned)
					{
						Bounds b = own.bounds;
						foreach (Collider other in others)
						{
							Bounds o = other.bounds;
							if (Ignored(own.gameObject.layer, other.gameObject.layer) || !Across(b, o, axis)) continue;
							if (o.max[axis] <= b.center[axis]) low = Mathf.Max(low, o.max[axis] - b.min[axis]);
							else if (o.min[axis] >= b.center[axis]) high = Mathf.Min(high, o.min[axis] - b.max[axis]);
						}
					}
					high = Mathf.Max(high, 0f);
					if (axis != 1) low = Mathf.Min(low, 0f);
					if (move <= low && axis == 1)
					{
						Vector3 slide = new Vector3(body.velocity.x, 0f, body.velocity.z);
						float speed = slide.magnitude;
						if (speed > 0f) slide *= Mathf.Max(0f, speed - friction * Mathf.Abs(body.velocity.y)) / speed;
						body.velocity = slide;
					}
					if (move <= low || move >= high)
					{
						move = move <= low ? low : high;
						body.velocity[axis] = 0f;
					}
					Vector3 step = Vector3.zero;
					step[axis] = move;
					body.transform.position += step;
				}
			}
		}

		// Whether two boxes overlap on the axes other than the given one.
		static bool Across(Bounds a, Bounds b, int axis)
		{
			for (int i = 0; i < 3; i++)
				if (i != axis && (a.min[i] >= b.max[i] || b.min[i] >= a.max[i])) return false;
			return true;
		}

		static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

		// Once a frame: trigger messages for overlapping pairs where one is a trigger and one has a Rigidbody.
		internal static void UpdateTriggers()
		{
			Collider[] all = Colliders().ToArray();
			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || Ignored(a.gameObject.layer, b.gameObject.layer)) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if ((ra == null && rb == null) || ra == rb || !Overlap(a.bounds, b.bounds)) continue;
					now[(a, b)] = true;
				}
			foreach (var pair in now.Keys)
				Send(pair, contacts.ContainsKey(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in contacts.Keys.Where(p => !now.ContainsKey(p)).ToArray())
				if (pair.Item1 && pair.Item2) Send(pair, "OnTriggerExit");
			contacts = now;
		}

		static void Send((Collider, Collider) pair, string message)
		{
			SendTo(pair.Item1, pair.Item2, message);
			SendTo(pair.Item2, pair.Item1, message);
		}
		static void SendTo(Collider self, Collider other, string message)
		{
			if (!self || !other) return;
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			const float skin = 1e-3f;
			for (int i = 0; i < 3; i++)
				if (a.min[i] >= b.max[i] - skin || b.min[i] >= a.max[i] - skin) return false;
			return true;
		}
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		static Dictionary<string, int> layers;

		// The layer names are project settings, read from Layers.txt beside the game ("NUMBER NAME" a line).
		public static int NameToLayer(string layerName)
		{
			if (layers == null)
			{
				layers = new Dictionary<string, int>();
				foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Layers.txt")))
				{
					string[] parts = line.Trim().Split(new[] { ' ' }, 2);
					if (parts.Length == 2 && int.TryParse(parts[0], out int number)) layers[parts[1]] = number;
				}
			}
			return layers.TryGetValue(layerName, out int layer) ? layer : -1;
		}
	}
}
