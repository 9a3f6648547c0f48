// Stand-in for the Unity engine: physics. Not an engine: oriented-box raycasts with layer masks, and a plain per-step
// simulation (velocity, forces, spring joints, gravity on bodies no box holds up, no rotation from contacts, contact messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
		public float staticFriction = 0.6f;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal Rigidbody m_Rigidbody;
		internal Vector3 m_RelativeVelocity;

		public GameObject gameObject => m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject;
		public Vector3 relativeVelocity => m_RelativeVelocity;
	}

	public class Rigidbody : Component
	{
		internal Vector3 m_Velocity, m_AngularVelocity;
		Vector3 m_Inertia;
		internal Vector3 m_Force, m_Torque, m_Impact;
		internal bool m_Sleeping;
		internal int m_Quiet;
		bool m_InertiaSet;

		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		/// <summary>
		/// The simulation here never reads interpolation or centerOfMass, unlike Unity, which uses
		/// them for smoothing and for the point that forces act on.
		/// </summary>
		public RigidbodyInterpolation interpolation;
		public Vector3 centerOfMass;

		public Vector3 velocity { get => m_Velocity; set { m_Velocity = value; if (value.sqrMagnitude > 0f) WakeUp(); } }
		public Vector3 angularVelocity { get => m_AngularVelocity; set { m_AngularVelocity = value; if (value.sqrMagnitude > 0f) WakeUp(); } }
		public Vector3 inertiaTensor
		{
			get
			{
				// When no value has been set, the tensor comes from the first BoxCollider on this
				// object as a solid box, or from a unit cube if there is none, not from all
				// attached colliders as in Unity.
				if (m_InertiaSet) return m_Inertia;
				BoxCollider bc = GetComponent<BoxCollider>();
				Vector3 s = bc != null ? Vector3.Scale(bc.size, transform.lossyScale) : Vector3.one;
				return new Vector3(s.y * s.y + s.z * s.z, s.x * s.x + s.z * s.z, s.x * s.x + s.y * s.y) * (mass / 12f);
			}
			set { m_Inertia = value; m_InertiaSet = true; }
		}
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

		public void AddRelativeForce(Vector3 f) { m_Force += transform.rotation * f; WakeUp(); }
		public void AddRelativeTorque(Vector3 t) { m_Torque += transform.rotation * t; WakeUp(); }
		public void AddRelativeTorque(float x, float y, float z) => AddRelativeTorque(new Vector3(x, y, z));
		public void MovePosition(Vector3 p) { transform.position = p; WakeUp(); }
		public void Sleep() { m_Sleeping = true; m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; }
		public void WakeUp() { m_Sleeping = false; m_Quiet = 0; }
		public bool IsSleeping() => m_Sleeping;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		PhysicMaterial m_Material;
		int m_MaterialOwner;

		// As Unity's collider.material: an instance of its own per collider (clones share nothing).
		public PhysicMaterial material
		{
			get
			{
				if (m_Material == null || m_MaterialOwner != GetInstanceID())
				{
					PhysicMaterial m = new PhysicMaterial();
					if (m_Material != null) { m.name = m_Material.name; m.dynamicFriction = m_Material.dynamicFriction; m.staticFriction = m_Material.staticFriction; }
					m_Material = m; m_MaterialOwner = GetInstanceID();
				}
				return m_Material;
			}
			set { m_Material = value; m_MaterialOwner = GetInstanceID(); }
		}
		/// <summary>
		/// Only dynamic friction enters the sliding slowdown, and staticFriction is never read,
		/// unlike in Unity.
		/// </summary>
		internal float Friction => m_Material != null ? m_Material.dynamicFriction : 0.6f;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
		/// <summary>
		/// Colliders other than BoxCollider have no shape here: bounds is a zero box at the origin
		/// and Raycast always misses, unlike Unity.
		/// </summary>
		internal virtual bool Box(out Obb box) { box = default; return false; }
		internal bool Usable { get { if (!enabled || !gameObject.activeInHierarchy) return false; Rigidbody rb = attachedRigidbody; return rb == null || rb.detectCollisions; } }

		public Bounds bounds { get { Obb b; Box(out b); return new Bounds(b.c, b.Extents() * 2f); } }
		public Vector3 ClosestPointOnBounds(Vector3 p) => bounds.ClosestPoint(p);
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			Obb b;
			return enabled && gameObject.activeInHierarchy && Box(out b) && b.Ray(ray.origin, ray.direction, maxDistance, this, out hitInfo);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Box(out Obb box)
		{
			Transform t = transform;
			Quaternion r = t.rotation;
			Vector3 s = Vector3.Scale(size, t.lossyScale) * 0.5f;
			box = new Obb { c = t.TransformPoint(center), a0 = r * Vector3.right, a1 = r * Vector3.up, a2 = r * Vector3.forward,
				h = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) };
			return true;
		}
	}

	public class Joint : Component
	{
		Rigidbody m_ConnectedBody;
		public Vector3 anchor;
		public Vector3 connectedAnchor;

		// Setting the body fixes connectedAnchor where the joint's anchor is now (Unity's autoConfigureConnectedAnchor).
		public Rigidbody connectedBody
		{
			get => m_ConnectedBody;
			set { m_ConnectedBody = value; if (value != null) connectedAnchor = value.transform.InverseTransformPoint(transform.TransformPoint(anchor)); }
		}
	}

	public class SpringJoint : Joint
	{
		public float spring = 10f;
		public float damper = 0.2f;
		public float minDistance;
		public float maxDistance;
	}

	/// <summary>
	/// This class has no behaviour here: the simulation never reads a FixedJoint, so, unlike in
	/// Unity, it does not hold two bodies together.
	/// </summary>
	public class FixedJoint : Joint { }

	// World-space oriented box: centre, unit axes, half extents.
	internal struct Obb
	{
		public Vector3 c, a0, a1, a2, h;

		public Vector3 Axis(int i) => i == 0 ? a0 : i == 1 ? a1 : a2;
		public Vector3 Extents() => new Vector3(
			h.x * Math.Abs(a0.x) + h.y * Math.Abs(a1.x) + h.z * Math.Abs(a2.x),
			h.x * Math.Abs(a0.y) + h.y * Math.Abs(a1.y) + h.z * Math.Abs(a2.y),
			h.x * Math.Abs(a0.z) + h.y * Math.Abs(a1.z) + h.z * Math.Abs(a2.z));
		float Radius(Vector3 l) => h.x * Math.Abs(Vector3.Dot(a0, l)) + h.y * Math.Abs(Vector3.Dot(a1, l)) + h.z * Math.Abs(Vector3.Dot(a2, l));

		// Separating-axis test. True when the boxes overlap or lie within tol; depth = smallest overlap (negative: gap),
		// n = unit normal of that axis pointing from b towards this box. Face axes are preferred over edge axes.
		public bool Overlap(in Obb b, float tol, out float depth, out Vector3 n)
		{
			depth = float.MaxValue; n = Vector3.up;
			Vector3 d = b.c - c;
			for (int i = 0; i < 15; i++)
			{
				Vector3 l = i < 3 ? Axis(i) : i < 6 ? b.Axis(i - 3) : Vector3.Cross(Axis((i - 6) / 3), b.Axis((i - 6) % 3));
				if (i >= 6)
				{
					float m = l.magnitude;
					if (m < 1e-3f) continue;
					l = l / m;
				}
				float dist = Vector3.Dot(d, l), o = Radius(l) + b.Radius(l) - Math.Abs(dist);
				if (o < -tol) return false;
				if (i < 6 ? o < depth : o + 1e-3f < depth) { depth = o; n = dist > 0 ? -l : l; }
			}
			return true;
		}

		// Ray against the box (slabs). Misses when the origin is inside, as Unity's raycasts do.
		public bool Ray(Vector3 origin, Vector3 dir, float maxDistance, Collider col, out RaycastHit hit)
		{
			hit = default;
			dir = dir.normalized;
			Vector3 p = origin - c;
			float tIn = float.NegativeInfinity, tOut = float.PositiveInfinity;
			int axis = -1;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				Vector3 a = Axis(i);
				float o = Vector3.Dot(p, a), dd = Vector3.Dot(dir, a), e = h[i];
				if (Math.Abs(o) >= e) inside = false;
				if (Math.Abs(dd) < 1e-9f) { if (Math.Abs(o) >= e) return false; continue; }
				float t1 = (-e - o) / dd, t2 = (e - o) / dd;
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > tIn) { tIn = t1; axis = i; }
				if (t2 < tOut) tOut = t2;
			}
			if (inside || axis < 0 || tIn > tOut || tIn < 0 || tIn > maxDistance - 1e-4f) return false;
			hit = new RaycastHit { point = origin + dir * tIn, distance = tIn, collider = col };
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		const float ContactTolerance = 0.005f, Slop = 0.001f, MaxStepLength = 0.1f;
		static readonly Vector3 DefaultGravity = new Vector3(0, -9.81f, 0);
		static Vector3 s_Gravity = DefaultGravity;
		static HashSet<(int, int)> s_Contacts = new HashSet<(int, int)>();

		public static Vector3 gravity { get => s_Gravity; set => s_Gravity = value; }

		internal static void EngineReset() { s_Gravity = DefaultGravity; s_Contacts.Clear(); }

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			bool found = false;
			float best = maxDistance;
			// Only BoxCollider components are tested, here and in Simulate, unlike Unity, which
			// casts against every collider shape.
			foreach (BoxCollider c in EngineRuntime.AllComponents<BoxCollider>())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Usable) continue;
				Obb b;
				if (c.Box(out b) && b.Ray(origin, direction, best, c, out RaycastHit h)) { hitInfo = h; best = h.distance; found = true; }
			}
			return found;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
			Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

		class Entry
		{
			public Collider col;
			public Rigidbody body;
			public Obb box;
			public Vector3 ext;
			public bool dyn;
			public void Refresh() { col.Box(out box); ext = box.Extents(); }
			public bool Near(Entry o, float tol)
			{
				Vector3 d = o.box.c - box.c;
				return Math.Abs(d.x) <= ext.x + o.ext.x + tol && Math.Abs(d.y) <= ext.y + o.ext.y + tol && Math.Abs(d.z) <= ext.z + o.ext.z + tol;
			}
		}

		// One fixed step, called by the runtime after FixedUpdate.
		internal static void Simulate(float dt)
		{
			if (dt <= 0f) return;
			var all = new List<Entry>();
			var own = new Dictionary<Rigidbody, List<Entry>>();
			foreach (BoxCollider c in EngineRuntime.AllComponents<BoxCollider>())
			{
				if (c.isTrigger || !c.enabled) continue;
				Rigidbody rb = c.attachedRigidbody;
				if (rb != null && !rb.detectCollisions) continue;
				var e = new Entry { col = c, body = rb, dyn = rb != null && !rb.isKinematic };
				e.Refresh();
				all.Add(e);
				if (rb != null) { if (!own.TryGetValue(rb, out var l)) own[rb] = l = new List<Entry>(); l.Add(e); }
			}
			Vector3 g = s_Gravity, up = g.sqrMagnitude > 1e-8f ? -g.normalized : Vector3.up;
			var bodies = EngineRuntime.AllComponents<Rigidbody>().FindAll(b => !b.isKinematic);
			var height = new Dictionary<Rigidbody, float>();
			foreach (Rigidbody b in bodies) height[b] = Vector3.Dot(b.transform.position, up);
			bodies.Sort((a, b) => height[a].CompareTo(height[b]));
			var springs = EngineRuntime.AllComponents<SpringJoint>();
			foreach (Rigidbody b in bodies)
				StepBody(b, own.TryGetValue(b, out var l) ? l : new List<Entry>(), all, springs, g, up, dt);
			foreach (Rigidbody b in own.Keys) if (b.isKinematic) b.m_Impact = Vector3.zero;
			foreach (Entry e in all) e.Refresh();
			SendContacts(all);
		}

		static void StepBody(Rigidbody b, List<Entry> mine, List<Entry> all, List<SpringJoint> springs, Vector3 g, Vector3 up, float dt)
		{
			Transform t = b.transform;
			float m = Math.Max(b.mass, 1e-6f);
			Vector3 v = b.m_Velocity, w = b.m_AngularVelocity;
			bool pushed = b.m_Force.sqrMagnitude > 0f || b.m_Torque.sqrMagnitude > 0f;
			v += b.m_Force / m * dt;
			if (b.m_Torque.sqrMagnitude > 0f)
			{
				Quaternion r = t.rotation;
				Vector3 lt = Quaternion.Inverse(r) * b.m_Torque, I = b.inertiaTensor;
				w += r * new Vector3(lt.x / Math.Max(I.x, 1e-4f), lt.y / Math.Max(I.y, 1e-4f), lt.z / Math.Max(I.z, 1e-4f)) * dt;
			}
			b.m_Force = b.m_Torque = Vector3.zero;
			// A spring changes only the velocity of its connected body, and a joint with no
			// connected body does nothing, unlike Unity, which pulls both bodies or ties the
			// joint's body to a world point.
			foreach (SpringJoint j in springs)
			{
				if (j.connectedBody != b) continue;
				Vector3 delta = j.transform.TransformPoint(j.anchor) - t.TransformPoint(j.connectedAnchor);
				float dist = delta.magnitude, stretch = dist > j.maxDistance ? dist - j.maxDistance : dist < j.minDistance ? dist - j.minDistance : 0f;
				if (dist < 1e-6f || stretch == 0f) continue;
				Vector3 dir = delta / dist;
				v += dir * ((j.spring * stretch - j.damper * Vector3.Dot(v, dir)) / m * dt);
				pushed = true;
			}
			Entry support = Support(b, mine, all, up);
			if (b.useGravity)
			{
				Vector3 ga = g;
				if (support != null && Vector3.Dot(g, up) < 0f) ga -= up * Vector3.Dot(g, up);
				v += ga * dt;
			}
			if (support != null)
			{
				w = up * Vector3.Dot(w, up);	// what it rests on keeps it from tilting
				float vu = Vector3.Dot(v, up);
				if (vu < 0f) v -= up * vu;
				if (b.useGravity)
				{
					Vector3 lat = v - up * Vector3.Dot(v, up);
					float ls = lat.magnitude, dec = (mine[0].col.Friction + support.col.Friction) * 0.5f * g.magnitude * dt;
					v -= ls <= dec ? lat : lat * (dec / ls);
				}
			}
			v *= Math.Max(0f, 1f - b.drag * dt);
			w *= Math.Max(0f, 1f - b.angularDrag * dt);
			// A body sleeps after 15 steps in a row with no force and with speed and angular speed
			// under 0.01, unlike Unity, which compares kinetic energy with sleepThreshold.
			if (pushed || v.sqrMagnitude >= 1e-4f || w.sqrMagnitude >= 1e-4f) { b.m_Quiet = 0; b.m_Sleeping = false; }
			else if (++b.m_Quiet >= 15) { b.m_Sleeping = true; v = w = Vector3.zero; }
			b.m_Impact = v;

			if (w.sqrMagnitude > 1e-12f)
			{
				t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
				foreach (Entry e in mine) e.Refresh();
				Resolve(b, mine, all, up, ref v, Vector3.zero);
			}
			Vector3 d = v * dt;
			if (d.sqrMagnitude > 1e-14f)
			{
				int n = Math.Min(50, (int)Math.Ceiling(d.magnitude / MaxStepLength));
				for (int i = 0; i < n; i++) Resolve(b, mine, all, up, ref v, v * (dt / n));
			}
			b.m_Velocity = v;
			b.m_AngularVelocity = w;
		}

		static Entry Support(Rigidbody b, List<Entry> mine, List<Entry> all, Vector3 up)
		{
			foreach (Entry e in mine)
				foreach (Entry o in all)
					if (o.body != b && e.Near(o, ContactTolerance) && e.box.Overlap(o.box, ContactTolerance, out _, out Vector3 n) && Vector3.Dot(n, up) > 0.7f)
						return o;
			return null;
		}

		static void Move(Transform t, List<Entry> mine, Vector3 delta)
		{
			t.position += delta;
			foreach (Entry e in mine) { e.box.c += delta; }
		}

		// Moves the body by delta, then pushes it out of what it overlaps: up off what lies below it, back from what it
		// runs into; a resting dynamic neighbour is never moved.
		static void Resolve(Rigidbody b, List<Entry> mine, List<Entry> all, Vector3 up, ref Vector3 v, Vector3 delta)
		{
			Transform t = b.transform;
			if (delta.sqrMagnitude > 0f) Move(t, mine, delta);
			foreach (Entry e in mine)
				foreach (Entry o in all)
				{
					if (o.body == b || !e.Near(o, 0f) || !e.box.Overlap(o.box, 0f, out float p, out Vector3 n) || p <= Slop) continue;
					float nu = Vector3.Dot(n, up);
					if (!(nu > 0.7f || !o.dyn || (nu >= -0.7f && v.sqrMagnitude > o.body.velocity.sqrMagnitude + 1e-4f))) continue;
					Move(t, mine, n * p);
					float vn = Vector3.Dot(v, n);
					if (vn < 0f) v -= n * vn;
				}
		}

		static GameObject Receiver(Entry e) => e.body != null ? e.body.gameObject : e.col.gameObject;

		/// <summary>
		/// Only OnCollisionEnter and OnCollisionStay are sent: unlike Unity, no OnCollisionExit
		/// follows a contact that ends, and trigger colliders, skipped in Simulate, never get
		/// OnTrigger messages.
		/// </summary>
		static void SendContacts(List<Entry> all)
		{
			var now = new HashSet<(int, int)>();
			var sends = new List<(GameObject, string, Collision)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Entry a = all[i], b = all[j];
					if (!a.dyn && !b.dyn || a.body != null && a.body == b.body) continue;
					if (!a.Near(b, ContactTolerance) || !a.box.Overlap(b.box, ContactTolerance, out _, out _)) continue;
					int ia = a.col.GetInstanceID(), ib = b.col.GetInstanceID();
					var key = ia < ib ? (ia, ib) : (ib, ia);
					now.Add(key);
					bool enter = !s_Contacts.Contains(key);
					if (!enter && !(a.dyn && !a.body.m_Sleeping) && !(b.dyn && !b.body.m_Sleeping)) continue;
					string msg = enter ? "OnCollisionEnter" : "OnCollisionStay";
					Vector3 va = a.body != null ? a.body.m_Impact : Vector3.zero, vb = b.body != null ? b.body.m_Impact : Vector3.zero;
					sends.Add((Receiver(a), msg, new Collision { m_Collider = b.col, m_Rigidbody = b.body, m_RelativeVelocity = va - vb }));
					sends.Add((Receiver(b), msg, new Collision { m_Collider = a.col, m_Rigidbody = a.body, m_RelativeVelocity = vb - va }));
				}
			s_Contacts = now;
			foreach (var (go, msg, c) in sends)
				if (go != null) go.SendMessage(msg, c, SendMessageOptions.DontRequireReceiver);
		}
	}
}
