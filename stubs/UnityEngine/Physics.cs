// Stand-in for the Unity engine's physics, kept plain: colliders are axis-aligned boxes, nothing is
// simulated but overlap events, queries and the character controller standing on what lies under it.
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		public Bounds bounds {
			// Only the center turns with the rotation; the box keeps its size on the world axes,
			// unlike Unity's bounds, which enclose the rotated, scaled collider.
			get { return new Bounds(transform.position + transform.rotation * center, size); }
		}

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) {
						return body;
					}
				}
				return null;
			}
		}

		internal bool Live () {
			return this != null && enabled && !gameObject.isPrefab && gameObject.activeInHierarchy;
		}
	}

	public class BoxCollider : Collider {
	}

	public class CharacterController : Collider {
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }

		// Moves by the motion and stands on the top of a non-trigger box under it.
		public void Move (Vector3 motion) {
			Vector3 start = transform.position;
			float oldBottom = bounds.min.y;
			transform.position = start + motion;
			Bounds b = bounds;
			bool found = false;
			float top = 0;
			foreach (Collider other in Physics.Colliders()) {
				if (other == this || other.isTrigger || Physics.Ignored(this, other)) {
					continue;
				}
				Bounds o = other.bounds;
				bool over = b.min.x < o.max.x && b.max.x > o.min.x && b.min.z < o.max.z && b.max.z > o.min.z;
				if (over && o.max.y <= oldBottom + 0.01f && o.max.y >= b.min.y && (!found || o.max.y > top)) {
					found = true;
					top = o.max.y;
				}
			}
			if (found) {
				transform.position = transform.position + new Vector3(0, top - b.min.y, 0);
			}
			isGrounded = found;
			velocity = (transform.position - start) / Time.deltaTime;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;

		// Forces change the velocity only; nothing moves the body.
		public void AddForce (Vector3 force) {
			// Unity's default force mode divides by the mass; this stub has no mass, as if every
			// body weighed 1.
			velocity = velocity + force * Time.deltaTime;
		}

		public void AddExplosionForce (float explosionForce, Vector3 explosionPosition, float explosionRadius) {
			Vector3 away = transform.position - explosionPosition;
			// With an explosionRadius of 0 Unity applies the full force at any distance; here the
			// ratio is infinite, Clamp01 makes it 1 and the falloff 0.
			float falloff = 1 - Mathf.Clamp01(away.magnitude / explosionRadius);
			velocity = velocity + away.normalized * explosionForce * falloff * Time.deltaTime;
		}
	}

	public class Collision {
		public Collider collider;
	}

	public static class LayerMask {
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

		// Each new name gets the next free layer from 8.
		public static int NameToLayer (string layerName) {
			// Unity returns -1 for a layer name that is not defined; here every name gets a layer.
			if (!layers.TryGetValue(layerName, out int layer)) {
				layer = 8 + layers.Count;
				layers[layerName] = layer;
			}
			return layer;
		}
	}

	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset () {
			ignored.Clear();
			touching.Clear();
		}

		internal static List<Collider> Colliders () {
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in World.Objects()) {
				foreach (Component c in go.components) {
					if (c is Collider col && col.Live()) {
						list.Add(col);
					}
				}
			}
			return list;
		}

		internal static bool Ignored (Collider a, Collider b) {
			return ignored.Contains((a, b)) || ignored.Contains((b, a));
		}

		public static void IgnoreCollision (Collider collider1, Collider collider2) {
			ignored.Add((collider1, collider2));
		}

		public static Collider[] OverlapSphere (Vector3 position, float radius, int layerMask) {
			List<Collider> hits = new List<Collider>();
			foreach (Collider c in Colliders()) {
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && Vector3.Distance(c.bounds.ClosestPoint(position), position) <= radius) {
					hits.Add(c);
				}
			}
			return hits.ToArray();
		}

		public static bool CheckSphere (Vector3 position, float radius) {
			return OverlapSphere(position, radius, ~0).Length > 0;
		}

		// A box that holds the origin is not hit, as in the engine.
		public static bool Raycast (Vector3 origin, Vector3 direction, float distance) {
			Vector3 d = direction.normalized;
			// Unity's default mask leaves out the Ignore Raycast layer; this stub tests every live
			// collider whatever its layer.
			foreach (Collider c in Colliders()) {
				Bounds b = c.bounds;
				if (b.ClosestPoint(origin).Equals(origin)) {
					continue;
				}
				float near = 0;
				float far = distance;
				if (Slab(origin.x, d.x, b.min.x, b.max.x, ref near, ref far) && Slab(origin.y, d.y, b.min.y, b.max.y, ref near, ref far) && Slab(origin.z, d.z, b.min.z, b.max.z, ref near, ref far)) {
					return true;
				}
			}
			return false;
		}

		static bool Slab (float origin, float direction, float min, float max, ref float near, ref float far) {
			if (Mathf.Abs(direction) < 1e-6f) {
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / direction;
			float t2 = (max - origin) / direction;
			near = System.Math.Max(near, System.Math.Min(t1, t2));
			far = System.Math.Min(far, System.Math.Max(t1, t2));
			return near <= far;
		}

		// Sends enter and exit messages for pairs whose boxes start or stop overlapping, where one
		// of them has a Rigidbody or is a CharacterController.
		internal static void Step () {
			List<Collider> all = Colliders();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider a = all[i];
					Collider b = all[j];
					Rigidbody ra = a.attachedRigidbody;
					Rigidbody rb = b.attachedRigidbody;
					bool moving = ra != null || rb != null || a is CharacterController || b is CharacterController;
					if (moving && a.gameObject != b.gameObject && (ra == null || ra != rb) && !Ignored(a, b) && a.bounds.Intersects(b.bounds)) {
						now.Add((a, b));
					}
				}
			}
			// Unlike Unity, no Stay messages are sent while a pair keeps touching.
			foreach ((Collider, Collider) pair in now) {
				if (!touching.Contains(pair)) {
					Send(pair.Item1, pair.Item2, "Enter");
				}
			}
			foreach ((Collider, Collider) pair in touching) {
				if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null) {
					Send(pair.Item1, pair.Item2, "Exit");
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send (Collider a, Collider b, string phase) {
			if (a.isTrigger || b.isTrigger) {
				a.gameObject.SendMessage("OnTrigger" + phase, b);
				b.gameObject.SendMessage("OnTrigger" + phase, a);
			} else {
				a.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = b });
				b.gameObject.SendMessage("OnCollision" + phase, new Collision { collider = a });
			}
		}
	}
}
