// Stand-in for the Unity engine (UnityEngine): Physics (raycasts and a plain box simulation), RaycastHit, Collision, ContactPoint. Plain, for running the game's scripts off-engine.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	// Describes the other object of a collision, as Unity's does.
	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
		public Vector3 relativeVelocity { get; internal set; }
		Component Owner { get { return (object)rigidbody != null ? rigidbody : (Component)collider; } }
		public Transform transform { get { return Owner.transform; } }
		public GameObject gameObject { get { return Owner.gameObject; } }
	}

	public class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		const float Skin = 0.001f;

		sealed class PairComparer : IEqualityComparer<(Collider a, Collider b)>
		{
			public bool Equals((Collider a, Collider b) x, (Collider a, Collider b) y)
			{
				return ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b) || ReferenceEquals(x.a, y.b) && ReferenceEquals(x.b, y.a);
			}
			public int GetHashCode((Collider a, Collider b) p) { return RuntimeHelpers.GetHashCode(p.a) ^ RuntimeHelpers.GetHashCode(p.b); }
		}
		sealed class Contact
		{
			public Collider a, b;
			public Rigidbody ra, rb;
			public bool trigger;
			public Collision ca, cb;
		}
		sealed class Entry
		{
			public Collider c;
			public Rigidbody body;
			public Bounds box;
			public bool trigger, wheel;
			public bool Dyn { get { return body != null && !body.isKinematic; } }
		}

		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>(new PairComparer());
		static Dictionary<(Collider, Collider), Contact> contacts = new Dictionary<(Collider, Collider), Contact>(new PairComparer());
		static List<Contact> contactList = new List<Contact>();

		internal static void ResetState()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			ignored.Clear(); contacts.Clear(); contactList.Clear();
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (!collider1.Usable || !collider2.Usable)
			{
				Debug.LogError("Ignore collision failed. Both colliders need to be activated when calling this IgnoreCollision");
				return;
			}
			if (ignore) ignored.Add((collider1, collider2)); else ignored.Remove((collider1, collider2));
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, maxDistance, layerMask, out hitInfo);
		}

		// Nearest hit against the enabled colliders of active objects (wheel colliders are rays, not targets).
		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
		{
			var hits = new List<RaycastHit>();
			Walk(origin, direction, maxDistance, layerMask, hits);
			return Nearest(hits, out hit);
		}
		static bool Nearest(List<RaycastHit> hits, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			bool any = false;
			foreach (var h in hits) if (!any || h.distance < hit.distance) { hit = h; any = true; }
			return any;
		}
		static void Walk(Vector3 o, Vector3 d, float max, int mask, List<RaycastHit> hits)
		{
			foreach (var go in GameObject.sceneObjects.ToArray())
			{
				if (!go.Live || (mask & (1 << go.layer)) == 0) continue;
				foreach (var c in go.GetComponents<Collider>())
				{
					float t; Vector3 n;
					if (c.enabled && !(c is WheelCollider) && RayBox(c.bounds, o, d, max, out t, out n)) hits.Add(new RaycastHit { point = o + d * t, normal = n, distance = t, collider = c });
				}
			}
		}

		// Slab test; a ray starting inside the box does not hit it.
		internal static bool RayBox(Bounds b, Vector3 o, Vector3 d, float max, out float t, out Vector3 normal)
		{
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1; float sign = 0f;
			Vector3 mn = b.min, mx = b.max;
			t = 0f; normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < mn[i] || o[i] > mx[i]) return false;
					continue;
				}
				float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i], s = -1f;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
				if (t1 > enter) { enter = t1; axis = i; sign = s; }
				if (t2 < exit) exit = t2;
				if (enter > exit) return false;
			}
			if (axis < 0 || enter < 0f || enter > max) return false;
			t = enter;
			normal[axis] = sign;
			return true;
		}

		internal static void Simulate(float dt)
		{
			var entries = new List<Entry>();
			foreach (var go in GameObject.sceneObjects.ToArray())
			{
				if (!go.Live) continue;
				foreach (var r in go.GetComponents<Rigidbody>()) r.Step(dt);
				foreach (var c in go.GetComponents<Collider>())
					if (c.enabled) entries.Add(new Entry { c = c, body = c.attachedRigidbody, trigger = c.isTrigger, wheel = c is WheelCollider });
			}
			foreach (var e in entries) e.box = e.c.bounds;
			Wheels(entries);

			var now = new Dictionary<(Collider, Collider), Contact>(new PairComparer());
			var nowList = new List<Contact>();
			for (int i = 0; i < entries.Count; i++)
			{
				Entry A = entries[i];
				if (A.body == null || !A.body.detectCollisions) continue;
				for (int j = 0; j < entries.Count; j++)
				{
					Entry B = entries[j];
					if (j == i || B.body != null && (j < i && B.body.detectCollisions || !B.body.detectCollisions) || ReferenceEquals(A.body, B.body)) continue;
					if (ignored.Contains((A.c, B.c))) continue;
					Contact k = null;
					if (A.trigger || B.trigger)
					{
						if (A.box.Intersects(B.box)) k = new Contact { trigger = true };
					}
					else if (!A.wheel && !B.wheel && (A.Dyn || B.Dyn)) k = SolidContact(A, B, entries);
					if (k == null) continue;
					k.a = A.c; k.b = B.c; k.ra = A.body; k.rb = B.body;
					now[(A.c, B.c)] = k;
					nowList.Add(k);
				}
			}
			var prev = contacts; var prevList = contactList;
			contacts = now; contactList = nowList;
			foreach (var k in nowList)
			{
				Contact old;
				bool stay = prev.TryGetValue((k.a, k.b), out old) && old.trigger == k.trigger;
				Send(k, stay ? "Stay" : "Enter");
			}
			foreach (var k in prevList)
			{
				Contact cur;
				if (!now.TryGetValue((k.a, k.b), out cur) || cur.trigger != k.trigger) Send(k, "Exit");
			}
		}

		// Wheels cast down against this step's boxes (solid, not their own body's); a body whose wheels find the ground
		// nearer than their rest distance is lifted until they sit there. The second pass records what each wheel touches.
		static void Wheels(List<Entry> entries)
		{
			var lift = new Dictionary<Rigidbody, float>();
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (var e in entries)
				{
					var w = e.c as WheelCollider;
					if (w == null || pass == 1 && (e.body == null || !lift.ContainsKey(e.body))) continue;
					Vector3 down = -w.transform.up, o = w.worldCenter - down * w.radius;
					var hits = new List<RaycastHit>();
					foreach (var s in entries)
					{
						float t; Vector3 n;
						if (!s.trigger && !s.wheel && (e.body == null || !ReferenceEquals(s.body, e.body)) && RayBox(s.box, o, down, 2f * w.radius + w.suspensionDistance, out t, out n))
							hits.Add(new RaycastHit { point = o + down * t, normal = n, distance = t, collider = s.c });
					}
					RaycastHit h;
					bool ground = Nearest(hits, out h);
					float d = h.distance - w.radius, cur;
					w.SetGround(ground, h, d);
					// The lift comes from the deepest wheel alone and moves the whole body
					// straight up, with no spring or damper force and no tilt; Unity's wheels
					// apply a suspension force at each wheel, which can pitch and roll the body.
					if (pass == 0 && ground && e.Dyn && !e.body.Frozen(1, false) && w.restDistance - d > (lift.TryGetValue(e.body, out cur) ? cur : 0f)) lift[e.body] = w.restDistance - d;
				}
				if (pass == 0)
					foreach (var p in lift)
					{
						Push(p.Key, Vector3.up * p.Value, entries);
						Vector3 v = p.Key.velocity;
						if (v.y < 0f) { v.y = 0f; p.Key.velocity = v; }
					}
			}
		}

		// Two solid boxes: touching within a skin makes a contact; an overlap pushes the dynamic side(s) out along the
		// movable axis of least penetration and removes the velocity into each other.
		static Contact SolidContact(Entry A, Entry B, List<Entry> entries)
		{
			Vector3 amin = A.box.min, amax = A.box.max, bmin = B.box.min, bmax = B.box.max, pen = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				pen[i] = Mathf.Min(amax[i] - bmin[i], bmax[i] - amin[i]);
				if (pen[i] < -Skin) return null;
			}
			int axis = -1, leastAxis = 0;
			for (int i = 0; i < 3; i++)
			{
				bool movable = A.Dyn && !A.body.Frozen(i, false) || B.Dyn && !B.body.Frozen(i, false);
				if (pen[i] < pen[leastAxis]) leastAxis = i;
				if (movable && (axis < 0 || pen[i] < pen[axis])) axis = i;
			}
			if (axis < 0) axis = leastAxis;
			Vector3 n = Vector3.zero;
			n[axis] = A.box.center[axis] >= B.box.center[axis] ? 1f : -1f;
			Vector3 va = A.body.velocity, vb = B.body != null ? B.body.velocity : Vector3.zero;
			bool ma = A.Dyn && !A.body.Frozen(axis, false), mb = B.Dyn && !B.body.Frozen(axis, false);
			if (pen[axis] > 0f && (ma || mb))
			{
				float wa = ma ? (mb ? 0.5f : 1f) : 0f;
				Push(A.body, n * (pen[axis] * wa), entries);
				if (mb) Push(B.body, -n * (pen[axis] * (1f - wa)), entries);
				float na = Vector3.Dot(va, n), nb = Vector3.Dot(vb, n);
				if (na - nb < 0f)
				{
					// Impacts change linear velocity only; Unity's solver also applies torque from
					// off-centre contacts, so nothing here is set spinning by a collision.
					float c = ma && mb ? (A.body.mass * na + B.body.mass * nb) / (A.body.mass + B.body.mass) : ma ? nb : na;
					if (ma) A.body.velocity = Friction(va + n * (c - na), vb, n, c - na);
					if (mb) B.body.velocity = Friction(vb + n * (c - nb), va, n, nb - c);
				}
			}
			// One contact point at the centre of the overlap box; Unity reports points on the
			// colliders' actual surfaces, often several.
			Vector3 lo = Vector3.Max(A.box.min, B.box.min), hi = Vector3.Min(A.box.max, B.box.max), point = (lo + hi) * 0.5f;
			return new Contact
			{
				ca = new Collision { collider = B.c, rigidbody = B.body, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { point = point, normal = n, thisCollider = A.c, otherCollider = B.c } } },
				cb = new Collision { collider = A.c, rigidbody = A.body, relativeVelocity = va - vb, contacts = new[] { new ContactPoint { point = point, normal = Vector3.zero - n, thisCollider = B.c, otherCollider = A.c } } }
			};
		}

		// Coulomb friction (Unity's default 0.6): the sliding speed drops by at most 0.6 x the normal speed removed.
		static Vector3 Friction(Vector3 v, Vector3 other, Vector3 n, float removed)
		{
			Vector3 rel = v - other, t = rel - n * Vector3.Dot(rel, n);
			float m = t.magnitude, cut = 0.6f * Mathf.Abs(removed);
			return m <= cut ? v - t : v - t * (cut / m);
		}

		static void Push(Rigidbody body, Vector3 delta, List<Entry> entries)
		{
			body.transform.position += delta;
			foreach (var e in entries) if (ReferenceEquals(e.body, body)) e.box.center += delta;
		}

		static void Send(Contact k, string phase)
		{
			string m = (k.trigger ? "OnTrigger" : "OnCollision") + phase;
			SendTo(k.a, k.ra, m, k.trigger ? (object)k.b : k.ca);
			SendTo(k.b, k.rb, m, k.trigger ? (object)k.a : k.cb);
		}
		static void SendTo(Collider self, Rigidbody body, string method, object arg)
		{
			if (self != null && self.gameObject.Live) Messages.SendToGameObject(self.gameObject, method, arg);
			if (body != null && body.gameObject.Live && (self == null || !ReferenceEquals(body.gameObject, self.gameObject))) Messages.SendToGameObject(body.gameObject, method, arg);
		}
	}
}
