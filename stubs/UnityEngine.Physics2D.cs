// Stand-in for the Unity engine (UnityEngine): plain 2D physics. Bodies integrate on fixed steps; colliders are
// axis-aligned boxes; solid bodies are pushed out of what they hit; trigger and collision messages carry contacts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool fixedAngle;
		internal Vector2 _force;
		internal float _torque;

		public void AddForce(Vector2 force) { _force += force; }
		/// <summary>
		/// Torque is taken about transform.position in this stub; Unity takes it about the body's
		/// centre of mass, which can lie elsewhere.
		/// </summary>
		public void AddForceAtPosition(Vector2 force, Vector2 at)
		{
			AddForce(force);
			Vector2 r = at - (Vector2)transform.position;
			AddTorque(r.x * force.y - r.y * force.x);
		}
		public void AddTorque(float torque) { _torque += torque; }
		/// <summary>
		/// Does nothing in this stub, where every dynamic body is moved on each step; in Unity it
		/// wakes a sleeping body.
		/// </summary>
		public void WakeUp() { }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Vector2 center { get { return offset; } set { offset = value; } }
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		internal virtual Vector2 LocalSize { get { return Vector2.one; } }
		/// <summary>
		/// Here the box follows scale and offset but never the transform's rotation; Unity's bounds
		/// enclose the rotated shape.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(transform.lossyScale, LocalSize);
				return new Bounds(transform.TransformPoint(offset), new Vector3(Math.Abs(s.x), Math.Abs(s.y), 0));
			}
		}
		public bool OverlapPoint(Vector2 p) { return bounds.Contains(p); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector2 LocalSize { get { return size; } }
	}


	public struct ContactPoint2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		/// <summary>The other collider of the contact.</summary>
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public ContactPoint2D[] contacts { get; internal set; }
		public Vector2 relativeVelocity { get; internal set; }
		/// <summary>
		/// Always true in this stub; in Unity it is false when the contact's response was disabled,
		/// for instance by a platform effector.
		/// </summary>
		public bool enabled { get { return true; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public float fraction { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = -1;
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public static bool queriesHitTriggers = true;
		private static readonly HashSet<int> _ignoredLayers = new HashSet<int>();

		private struct Pair
		{
			public Collider2D a, b;
			public Pair(Collider2D a, Collider2D b) { this.a = a; this.b = b; }
		}
		private static HashSet<Pair> _touching = new HashSet<Pair>();

		public static void IgnoreLayerCollision(int a, int b) { IgnoreLayerCollision(a, b, true); }
		public static void IgnoreLayerCollision(int a, int b, bool ignore)
		{
			int key = Math.Min(a, b) * 32 + Math.Max(a, b);
			if (ignore) _ignoredLayers.Add(key); else _ignoredLayers.Remove(key);
		}
		public static bool GetIgnoreLayerCollision(int a, int b) { return _ignoredLayers.Contains(Math.Min(a, b) * 32 + Math.Max(a, b)); }

		private static List<Collider2D> Colliders()
		{
			List<Collider2D> all = new List<Collider2D>();
			List<GameObject> objects = Engine.Objects;
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject go = objects[i];
				if (go._destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go._components)
					if (c is Collider2D && ((Collider2D)c).enabled && !c._destroyed) all.Add((Collider2D)c);
			}
			return all;
		}

		private static bool Dynamic(Rigidbody2D rb) { return rb != null && !rb.isKinematic; }

		internal static void Simulate(float dt)
		{
			Dictionary<Rigidbody2D, Bounds> before = new Dictionary<Rigidbody2D, Bounds>();
			List<Collider2D> colliders = Colliders();
			Dictionary<Collider2D, Rigidbody2D> bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			// every body moves, also one whose colliders are off
			foreach (Rigidbody2D rb in Engine.Objects.Where(g => !g._destroyed && g.activeInHierarchy).SelectMany(g => g._components.OfType<Rigidbody2D>()).Where(rb => !rb._destroyed && Dynamic(rb)).ToList())
			{
				if (!rb.gameObject.activeInHierarchy) continue;
				rb.velocity += (gravity * rb.gravityScale + rb._force / rb.mass) * dt;
				if (rb.drag > 0) rb.velocity *= 1f / (1f + rb.drag * dt);
				if (!rb.fixedAngle)
				{
					rb.angularVelocity += rb._torque / rb.mass * Mathf.Rad2Deg * dt;
					rb.angularVelocity *= 1f / (1f + rb.angularDrag * dt);
					rb.transform.rotation = Quaternion.Euler(0, 0, rb.transform.eulerAngles.z + rb.angularVelocity * dt);
				}
				rb._force = Vector2.zero; rb._torque = 0;
				before[rb] = new Bounds(rb.transform.position, Vector3.zero);
				rb.transform.position += (Vector3)(rb.velocity * dt);
			}

			Dictionary<Collider2D, Bounds> boxes = new Dictionary<Collider2D, Bounds>();
			Func<Collider2D, Bounds> box = c => { Bounds b; if (!boxes.TryGetValue(c, out b)) boxes[c] = b = c.bounds; return b; };
			HashSet<Pair> touching = new HashSet<Pair>();
			List<KeyValuePair<Pair, Vector2>> contacts = new List<KeyValuePair<Pair, Vector2>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					Rigidbody2D ra = bodies[a], rb = bodies[b];
					if (ra == null && rb == null) continue;
					if (ra == rb) continue;
					if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
					if (!trigger && !Dynamic(ra)) { Collider2D t = a; a = b; b = t; Rigidbody2D tr = ra; ra = rb; rb = tr; }
					Bounds ba = box(a), bb = box(b);
					float ox = Math.Min(ba.max.x, bb.max.x) - Math.Max(ba.min.x, bb.min.x);
					float oy = Math.Min(ba.max.y, bb.max.y) - Math.Max(ba.min.y, bb.min.y);
					if (trigger)
					{
						if (ox > 0 && oy > 0) touching.Add(new Pair(a, b));
						continue;
					}
					if (ox < 0 || oy < 0) continue;
					// the side it came from decides the push: from above or below it lands, else it hits a wall
					Vector3 moved = before.ContainsKey(ra) ? ra.transform.position - before[ra].center : Vector3.zero;
					Bounds prev = new Bounds(ba.center - moved, ba.size);
					bool wasApartY = prev.min.y >= bb.max.y - 1e-4f || prev.max.y <= bb.min.y + 1e-4f;
					bool wasApartX = prev.min.x >= bb.max.x - 1e-4f || prev.max.x <= bb.min.x + 1e-4f;
					bool alongY = wasApartY || (!wasApartX && oy <= ox);
					Vector2 n = alongY ? new Vector2(0, ba.center.y >= bb.center.y ? 1 : -1) : new Vector2(ba.center.x >= bb.center.x ? 1 : -1, 0);
					float depth = alongY ? oy : ox;
					float share = Dynamic(rb) ? 0.5f : 1f;
					ra.transform.position += (Vector3)(n * depth * share);
					if (Dynamic(rb)) rb.transform.position -= (Vector3)(n * depth * share);
					foreach (Collider2D other in colliders)
						if (bodies[other] == ra || bodies[other] == rb) boxes.Remove(other);
					float vn = Vector2.Dot2(ra.velocity, n);
					if (vn < 0) ra.velocity -= n * vn;
					if (Dynamic(rb)) { float vb = Vector2.Dot2(rb.velocity, n); if (vb > 0) rb.velocity -= n * vb; }
					Pair p = new Pair(a, b);
					touching.Add(p);
					contacts.Add(new KeyValuePair<Pair, Vector2>(p, n));
				}
			}

			HashSet<Pair> last = _touching;
			_touching = touching;
			foreach (Pair p in touching)
			{
				bool isNew = !last.Contains(p);
				if (p.a.isTrigger || p.b.isTrigger)
				{
					if (isNew) { Send(p.a, "OnTriggerEnter2D", p.b); Send(p.b, "OnTriggerEnter2D", p.a); }
					continue;
				}
				Vector2 n = contacts.First(c => c.Key.Equals(p)).Value;
				string msg = isNew ? "OnCollisionEnter2D" : "OnCollisionStay2D";
				Send(p.a, msg, MakeCollision(p.a, p.b, n));
				Send(p.b, msg, MakeCollision(p.b, p.a, -n));
			}
			foreach (Pair p in last)
			{
				if (touching.Contains(p)) continue;
				if (p.a._destroyed || p.b._destroyed) continue;
				if (p.a.isTrigger || p.b.isTrigger) { Send(p.a, "OnTriggerExit2D", p.b); Send(p.b, "OnTriggerExit2D", p.a); }
				else { Send(p.a, "OnCollisionExit2D", MakeCollision(p.a, p.b, Vector2.zero)); Send(p.b, "OnCollisionExit2D", MakeCollision(p.b, p.a, Vector2.zero)); }
			}
		}

		private static Collision2D MakeCollision(Collider2D self, Collider2D other, Vector2 normal)
		{
			Bounds a = self.bounds, b = other.bounds;
			Vector2 point = new Vector2(Mathf.Clamp(a.center.x, b.min.x, b.max.x), Mathf.Clamp(a.center.y, b.min.y, b.max.y));
			Rigidbody2D ra = self.attachedRigidbody, rb = other.attachedRigidbody;
			Vector2 rel = (ra != null ? ra.velocity : Vector2.zero) - (rb != null ? rb.velocity : Vector2.zero);
			return new Collision2D
			{
				collider = other,
				relativeVelocity = rel,
				contacts = new[] { new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self } }
			};
		}

		private static void Send(Collider2D to, string message, object arg)
		{
			if (to._destroyed || !to.gameObject.activeInHierarchy) return;
			to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody2D rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !queriesHitTriggers)) continue;
				Bounds b = c.bounds;
				float tMin = 0f, tMax = distance;
				Vector2 normal = Vector2.zero;
				if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tMin, ref tMax, ref normal, true)) continue;
				if (!Slab(origin.y, d.y, b.min.y, b.max.y, ref tMin, ref tMax, ref normal, false)) continue;
				if (tMin < bestT)
				{
					bestT = tMin;
					best = new RaycastHit2D { collider = c, point = origin + d * tMin, normal = normal, distance = tMin, fraction = float.IsInfinity(distance) ? 0 : tMin / distance };
				}
			}
			return best;
		}

		private static bool Slab(float o, float d, float min, float max, ref float tMin, ref float tMax, ref Vector2 normal, bool x)
		{
			if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			float sign = -1f;
			if (t1 > t2) { float t = t1; t1 = t2; t2 = t; sign = 1f; }
			if (t1 > tMin) { tMin = t1; normal = x ? new Vector2(sign, 0) : new Vector2(0, sign); }
			tMax = Math.Min(tMax, t2);
			return tMin <= tMax;
		}

		/// <summary>
		/// This stub tests every layer by default and ignores queriesHitTriggers. Unity defaults to
		/// DefaultRaycastLayers and skips triggers when that flag is false.
		/// </summary>
		public static Collider2D OverlapPoint(Vector2 p) { return OverlapPoint(p, AllLayers); }
		public static Collider2D OverlapPoint(Vector2 p, int layerMask)
		{
			return Colliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(p));
		}
	}
}
