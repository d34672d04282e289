// Stand-in of the game engine's physics, written for this project: colliders, rigid bodies and the
// character controller, computed plainly in world space (see README).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// No Force member here, unlike Unity's ForceMode.Force = 0. A zero mode still reaches the last
	/// branch of AddForce, which gives force times the fixed step over mass, as Force does in
	/// Unity.
	/// </summary>
	public enum ForceMode { Impulse = 1, VelocityChange = 2, Acceleration = 5 }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : rigidbody != null ? rigidbody.transform : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}
	public struct ContactPoint { public Vector3 point, normal; public Collider thisCollider; }
	public class Collision
	{
		public ContactPoint[] contacts = new ContactPoint[0];
		public Collider collider;
		public Vector3 relativeVelocity;
	}
	public class ControllerColliderHit
	{
		public Collider collider;
		public Vector3 normal, moveDirection;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public partial class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
	}
	public partial class BoxCollider : Collider { public Vector3 center = Vector3.zero, size = Vector3.one; }
	public partial class SphereCollider : Collider { public Vector3 center = Vector3.zero; public float radius = 0.5f; }
	public partial class CapsuleCollider : Collider { public Vector3 center = Vector3.zero; public float radius = 0.5f, height = 2f; }
	public partial class MeshCollider : Collider { public Mesh sharedMesh; }
	public partial class CharacterController : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f, height = 2f;
		public CollisionFlags collisionFlags;
		public bool isGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
		/// <summary>
		/// Unity's controller also honours skinWidth, stepOffset and slopeLimit. None of these
		/// exist in this stub, so Move neither climbs steps nor treats slopes specially.
		/// </summary>
		public CollisionFlags Move(Vector3 motion) { return collisionFlags = Physics.Move(this, motion); }
	}
	public partial class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic, freezeRotation, detectCollisions = true;
		public void AddForce(Vector3 force, ForceMode mode) { velocity += mode == ForceMode.VelocityChange ? force : mode == ForceMode.Impulse ? force / mass : mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force * Time.fixedDeltaTime / mass; }
		/// <summary>
		/// Sets the transform at once. Unity applies MoveRotation during the next physics step.
		/// </summary>
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		/// <summary>
		/// Unity sweeps the whole collider shape. Physics.Sweep here only casts rays from sample
		/// points: part centres, box corners, segment ends pushed forward by the radius, and
		/// triangle corners. An obstacle that falls between those rays is missed.
		/// </summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hit, float distance) { return Physics.Sweep(this, direction, out hit, distance); }
	}

	public static partial class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = ~4;
		const float Eps = 1e-4f, Skin = 0.005f, Friction = 0.6f, Inf = float.PositiveInfinity;
		static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
		static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();
		static Dictionary<(Collider, Collider), Collision> touching = new Dictionary<(Collider, Collider), Collision>();
		internal static void Reset() { gravity = new Vector3(0, -9.81f, 0); ignored.Clear(); triggers.Clear(); touching.Clear(); }

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(origin, direction, out _, distance, layerMask); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hit, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(origin, direction, distance, layerMask);
			hit = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(origin, direction, Inf, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return hits.ToArray();
			foreach (Collider c in All().Where(c => InMask(c, layerMask)))
				if (Cast(Parts(c), origin, d, distance, out RaycastHit h)) { h.collider = c; hits.Add(h); }
			// Sorted nearest first. Unity's RaycastAll does not guarantee any order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return All().Where(c => InMask(c, layerMask) && Parts(c).Any(p => (Closest(p, position) - position).magnitude <= radius + p.r)).ToArray();
		}
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { if (ignore) ignored.Add(Id(a, b)); else ignored.Remove(Id(a, b)); }
		static (int, int) Id(Collider a, Collider b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? (x, y) : (y, x); }
		static bool Ignored(Collider a, Collider b) { return ignored.Contains(Id(a, b)); }
		/// <summary>
		/// Layer 2 never matches, even for a mask that includes it. In Unity the Ignore Raycast
		/// layer is left out only through the default mask.
		/// </summary>
		static bool InMask(Collider c, int mask) { return c.gameObject.layer != 2 && (mask & (1 << c.gameObject.layer)) != 0; }
		static List<Collider> All() { return Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider>()).Where(c => c && c.enabled).ToList(); }

		// World shapes: kind 0 an oriented box (centre c, unit axes u, half sizes h), 1 a segment a-b swept by radius r
		// (sphere, capsule), 2 a triangle a, b, c (mesh); box is the world bounds.
		sealed class Part
		{
			public int kind; public Vector3 a, b, c, h; public Vector3[] u; public float r; public Bounds box;
			public Part Fit() { Vector3 lo, hi; Span(this, Vector3.right, out lo.x, out hi.x); Span(this, Vector3.up, out lo.y, out hi.y); Span(this, Vector3.forward, out lo.z, out hi.z); box.SetMinMax(lo, hi); return this; }
			public void Shift(Vector3 d) { a += d; b += d; c += d; box.center += d; }
		}
		static Part Round(Vector3 centre, Vector3 axis, float r, float height)
		{
			Vector3 e = axis * Math.Max(height / 2 - r, 0);
			return new Part { kind = 1, a = centre - e, b = centre + e, r = r }.Fit();
		}
		static List<Part> Parts(Collider col)
		{
			var ps = new List<Part>();
			Matrix4x4 w = col.transform.localToWorldMatrix;
			Vector3 x = w.MultiplyVector(Vector3.right), y = w.MultiplyVector(Vector3.up), z = w.MultiplyVector(Vector3.forward);
			Vector3 s = new Vector3(x.magnitude, y.magnitude, z.magnitude);
			if (col is BoxCollider bx)
			{
				Vector3 h = Vector3.Scale(bx.size, s) * 0.5f;
				ps.Add(new Part { c = w.MultiplyPoint3x4(bx.center), u = new[] { x.normalized, y.normalized, z.normalized }, h = new Vector3(Math.Abs(h.x), Math.Abs(h.y), Math.Abs(h.z)) }.Fit());
			}
			else if (col is SphereCollider sp) ps.Add(Round(w.MultiplyPoint3x4(sp.center), Vector3.up, sp.radius * Math.Max(s.x, Math.Max(s.y, s.z)), 0));
			else if (col is CapsuleCollider cp) ps.Add(Round(w.MultiplyPoint3x4(cp.center), y.normalized, cp.radius * Math.Max(s.x, s.z), cp.height * s.y));
			else if (col is CharacterController cc) ps.Add(Round(w.MultiplyPoint3x4(cc.center), Vector3.up, cc.radius * Math.Max(s.x, s.z), cc.height * s.y));
			else if (col is MeshCollider mc)
			{
				Mesh m = mc.sharedMesh;
				MeshFilter f = m == null ? col.GetComponent<MeshFilter>() : null;
				if (f != null) m = f.mesh ?? f.sharedMesh;
				if (m == null) return ps;
				Vector3[] v = m.vertices.Select(w.MultiplyPoint3x4).ToArray();
				for (int i = 0; i + 2 < m.triangles.Length; i += 3)
				{
					var p = new Part { kind = 2, a = v[m.triangles[i]], b = v[m.triangles[i + 1]], c = v[m.triangles[i + 2]] };
					if (Vector3.Cross(p.b - p.a, p.c - p.a).sqrMagnitude > 1e-12f) ps.Add(p.Fit());
				}
			}
			return ps;
		}
		static Bounds WorldBounds(List<Part> ps) { Bounds b = ps[0].box; foreach (Part p in ps) b.Encapsulate(p.box); return b; }
		static Bounds Grow(Bounds b, float d) { b.extents += Vector3.one * d; return b; }

		static Vector3 Seg(Vector3 a, Vector3 b, Vector3 p)
		{
			Vector3 ab = b - a; float l = ab.sqrMagnitude;
			return l < 1e-12f ? a : a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
		}
		static Vector3 Tri(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
		{
			Vector3 ab = b - a, ac = c - a, ap = p - a;
			float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
			if (d1 <= 0 && d2 <= 0) return a;
			Vector3 bp = p - b; float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
			if (d3 >= 0 && d4 <= d3) return b;
			float vc = d1 * d4 - d3 * d2;
			if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
			Vector3 cp = p - c; float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
			if (d6 >= 0 && d5 <= d6) return c;
			float vb = d5 * d2 - d1 * d6;
			if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
			float va = d3 * d6 - d5 * d4;
			if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / (d4 - d3 + d5 - d6));
			float den = 1 / (va + vb + vc);
			return a + ab * (vb * den) + ac * (vc * den);
		}
		// Closest point of the part's core (the box, the segment, the triangle) to p.
		static Vector3 Closest(Part p, Vector3 x)
		{
			if (p.kind == 1) return Seg(p.a, p.b, x);
			if (p.kind == 2) return Tri(x, p.a, p.b, p.c);
			Vector3 r = p.c;
			for (int i = 0; i < 3; i++) r += p.u[i] * Mathf.Clamp(Vector3.Dot(x - p.c, p.u[i]), -p.h[i], p.h[i]);
			return r;
		}
		static void Span(Part p, Vector3 n, out float lo, out float hi)
		{
			if (p.kind == 0)
			{
				float m = Vector3.Dot(p.c, n), e = Math.Abs(Vector3.Dot(p.u[0], n)) * p.h.x + Math.Abs(Vector3.Dot(p.u[1], n)) * p.h.y + Math.Abs(Vector3.Dot(p.u[2], n)) * p.h.z;
				lo = m - e; hi = m + e; return;
			}
			float x = Vector3.Dot(p.a, n), y = Vector3.Dot(p.b, n), z = p.kind == 2 ? Vector3.Dot(p.c, n) : x;
			lo = Math.Min(x, Math.Min(y, z)) - p.r; hi = Math.Max(x, Math.Max(y, z)) + p.r;
		}
		static Vector3 Mid(Part p) { return p.kind == 0 ? p.c : p.kind == 1 ? (p.a + p.b) * 0.5f : (p.a + p.b + p.c) / 3f; }
		// Closest points of two cores by alternating projection (both are convex).
		static void Pair(Part A, Part B, out Vector3 pa, out Vector3 pb)
		{
			pa = Closest(A, Mid(B)); pb = Closest(B, pa);
			for (int i = 0; i < 12; i++) { pa = Closest(A, pb); pb = Closest(B, pa); }
		}
		// How far A must move along n to leave B (separating axes: faces, edge crosses, the cores' closest pair); below 0 a gap.
		static float Depth(Part A, Part B, out Vector3 n)
		{
			var axes = new List<Vector3>();
			void Add(Vector3 v, float min) { float m = v.magnitude; if (m > min) axes.Add(v / m); }
			foreach (Part p in new[] { A, B })
				if (p.kind == 0) foreach (Vector3 f in p.u) Add(f, 0); else if (p.kind == 2) Add(Vector3.Cross(p.b - p.a, p.c - p.a), 0);
			foreach (Vector3 e in Edges(A)) foreach (Vector3 f in Edges(B)) Add(Vector3.Cross(e, f), 1e-3f);
			if (A.kind == 1 || B.kind == 1) { Pair(A, B, out Vector3 pa, out Vector3 pb); Add(pa - pb, 1e-6f); }
			float best = Inf; n = Vector3.zero;
			foreach (Vector3 ax in axes)
			{
				Span(A, ax, out float la, out float ha); Span(B, ax, out float lb, out float hb);
				if (hb - la < best) { best = hb - la; n = ax; }
				if (ha - lb < best) { best = ha - lb; n = -ax; }
			}
			return best == Inf ? -1 : best;
		}
		static IEnumerable<Vector3> Edges(Part p)
		{
			if (p.kind == 0) return p.u;
			if (p.kind == 1) return new[] { (p.b - p.a).normalized };
			return new[] { (p.b - p.a).normalized, (p.c - p.b).normalized, (p.a - p.c).normalized };
		}

		static float Sphere(Vector3 o, Vector3 d, Vector3 c, float r)
		{
			Vector3 m = o - c; float b = Vector3.Dot(m, d), D = b * b - m.sqrMagnitude + r * r;
			if (D < 0) return Inf;
			float t = -b - Mathf.Sqrt(D);
			return t >= -Eps ? Math.Max(t, 0) : Inf;
		}
		// Entry distance of the ray (d unit) into the part, Inf when it misses or starts inside; n the outward normal there.
		static float Ray(Part p, Vector3 o, Vector3 d, out Vector3 n)
		{
			n = Vector3.zero;
			if (p.kind == 0)
			{
				float t0 = float.NegativeInfinity, t1 = Inf;
				for (int i = 0; i < 3; i++)
				{
					float lo = Vector3.Dot(o - p.c, p.u[i]), ld = Vector3.Dot(d, p.u[i]), h = p.h[i];
					if (Math.Abs(ld) < 1e-9f) { if (Math.Abs(lo) > h + Eps) return Inf; continue; }
					float a = (-h - lo) / ld, b = (h - lo) / ld;
					if (a > b) (a, b) = (b, a);
					if (a > t0) { t0 = a; n = ld > 0 ? -p.u[i] : p.u[i]; }
					t1 = Math.Min(t1, b);
				}
				return t0 >= -Eps && t0 <= t1 ? Math.Max(t0, 0) : Inf;
			}
			if (p.kind == 1)
			{
				if ((o - Seg(p.a, p.b, o)).magnitude < p.r - Eps) return Inf;
				float t = Math.Min(Sphere(o, d, p.a, p.r), Sphere(o, d, p.b, p.r));
				Vector3 ax = p.b - p.a; float L = ax.magnitude;
				if (L > 1e-6f)
				{
					ax /= L;
					Vector3 m = o - p.a, mp = m - ax * Vector3.Dot(m, ax), dp = d - ax * Vector3.Dot(d, ax);
					float A = dp.sqrMagnitude, B = Vector3.Dot(mp, dp), D = B * B - A * (mp.sqrMagnitude - p.r * p.r);
					if (A > 1e-12f && D >= 0)
					{
						float tc = (-B - Mathf.Sqrt(D)) / A, s = Vector3.Dot(m + d * tc, ax);
						if (tc >= -Eps && s >= 0 && s <= L) t = Math.Min(t, Math.Max(tc, 0));
					}
				}
				if (t < Inf) { Vector3 x = o + d * t; n = (x - Seg(p.a, p.b, x)).normalized; }
				return t;
			}
			Vector3 e1 = p.b - p.a, e2 = p.c - p.a, pv = Vector3.Cross(d, e2);
			float det = Vector3.Dot(e1, pv);
			if (Math.Abs(det) < 1e-12f) return Inf;
			Vector3 tv = o - p.a, qv = Vector3.Cross(tv, e1);
			float u = Vector3.Dot(tv, pv) / det, v = Vector3.Dot(d, qv) / det, tt = Vector3.Dot(e2, qv) / det;
			if (u < 0 || v < 0 || u + v > 1 || tt < -Eps) return Inf;
			n = Vector3.Cross(e1, e2).normalized;
			if (Vector3.Dot(n, d) > 0) n = -n;
			return Math.Max(tt, 0);
		}
		static bool Cast(List<Part> ps, Vector3 o, Vector3 d, float distance, out RaycastHit hit)
		{
			hit = new RaycastHit { distance = Inf };
			foreach (Part p in ps)
			{
				float t = Ray(p, o, d, out Vector3 n);
				if (t <= distance && t < hit.distance) { hit.distance = t; hit.point = o + d * t; hit.normal = n; }
			}
			return hit.distance < Inf;
		}

		static List<(Collider col, Part part)> Solids(Func<Collider, bool> keep)
		{
			return All().Where(c => !c.isTrigger && keep(c)).SelectMany(c => Parts(c).Select(p => (c, p))).ToList();
		}
		// Sub-steps of at most half the radius; after each the capsule is pushed out of every solid it overlaps.
		internal static CollisionFlags Move(CharacterController cc, Vector3 motion)
		{
			Transform t = cc.transform;
			Vector3 pos = t.position;
			Part me = Parts(cc)[0];
			Bounds reach = me.box;
			reach.Encapsulate(new Bounds(me.box.center + motion, me.box.size));
			var solids = Solids(c => !c.transform.IsChildOf(t) && !Ignored(cc, c)).Where(x => Grow(reach, 0.1f).Intersects(x.part.box)).ToList();
			var hits = new List<ControllerColliderHit>();
			CollisionFlags flags = CollisionFlags.None;
			int steps = Math.Max(1, (int)Math.Ceiling(motion.magnitude / Math.Max(me.r * 0.5f, 1e-3f)));
			for (int i = 0; i < steps; i++)
			{
				me.Shift(motion / steps); pos += motion / steps;
				for (int k = 0; k < 4; k++)
				{
					bool moved = false;
					foreach (var (col, part) in solids)
					{
						if (!me.box.Intersects(part.box)) continue;
						float d = Depth(me, part, out Vector3 n);
						if (d <= 1e-5f) continue;
						me.Shift(n * d); pos += n * d; moved = true;
						flags |= n.y > 0.1f ? CollisionFlags.Below : n.y < -0.1f ? CollisionFlags.Above : CollisionFlags.Sides;
						if (hits.Any(h => h.collider == col)) continue;
						hits.Add(new ControllerColliderHit { collider = col, normal = n, moveDirection = motion.normalized });
					}
					if (!moved) break;
				}
			}
			t.position = pos;
			foreach (ControllerColliderHit h in hits) cc.gameObject.Receive("OnControllerColliderHit", h);
			return flags;
		}
		internal static void Step(float dt)
		{
			List<Collider> all = All();
			var shapes = all.ToDictionary(c => c, Parts);
			var body = all.ToDictionary(c => c, c => c.attachedRigidbody);
			var contacts = new Dictionary<(Collider, Collider), Collision>();
			foreach (Rigidbody rb in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
				if (rb && rb.gameObject.activeInHierarchy && !rb.isKinematic) Integrate(rb, dt, all.Where(c => body[c] == rb).ToList(), all.Where(c => body[c] != rb), shapes, contacts);
			all.RemoveAll(c => shapes[c].Count == 0 || body[c] != null && !body[c].detectCollisions);
			bool[] trig = all.Select(c => c.isTrigger).ToArray(), moving = all.Select(c => body[c] != null || c is CharacterController).ToArray();
			Bounds[] bounds = all.Select(c => WorldBounds(shapes[c])).ToArray();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					if (!trig[i] && !trig[j] || !moving[i] && !moving[j] || !bounds[i].Intersects(bounds[j])) continue;
					Collider a = all[i], b = all[j];
					if (a.GetInstanceID() > b.GetInstanceID()) (a, b) = (b, a);
					if (a.gameObject == b.gameObject || body[a] != null && body[a] == body[b] || Ignored(a, b)) continue;
					// A pair involving a mesh collider counts as overlapping as soon as the world
					// bounds meet. Unity tests the actual shapes.
					if (a is MeshCollider || b is MeshCollider || shapes[a].Any(p => shapes[b].Any(q => p.box.Intersects(q.box) && Depth(p, q, out _) > 0))) now.Add((a, b));
				}
			HashSet<(Collider, Collider)> was = triggers;
			triggers = now;
			foreach (var (a, b) in was.Where(k => !now.Contains(k)).ToList()) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
			foreach (var (a, b) in now.ToList()) { string m = was.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter"; Send(a, m, b); Send(b, m, a); }
			Dictionary<(Collider, Collider), Collision> had = touching;
			touching = contacts;
			foreach (var (a, b) in had.Keys.Where(k => !contacts.ContainsKey(k)).ToList())
			{
				Send(a, "OnCollisionExit", new Collision { collider = b });
				Send(b, "OnCollisionExit", new Collision { collider = a });
			}
			// Only enter and exit messages are sent. Unity also sends OnCollisionStay each step
			// while contact lasts.
			foreach (Collision c in contacts.Where(k => !had.ContainsKey(k.Key)).Select(k => k.Value).ToList())
			{
				ContactPoint p = c.contacts[0];
				Send(p.thisCollider, "OnCollisionEnter", c);
				Send(c.collider, "OnCollisionEnter", new Collision { collider = p.thisCollider, relativeVelocity = -c.relativeVelocity,
					contacts = new[] { new ContactPoint { point = p.point, normal = -p.normal, thisCollider = c.collider } } });
			}
		}
		// Gravity, drag, motion; then pushed out of others' solid colliders, losing the speed into them (no bounce, some friction).
		static void Integrate(Rigidbody rb, float dt, List<Collider> mine, IEnumerable<Collider> rest, Dictionary<Collider, List<Part>> shapes, Dictionary<(Collider, Collider), Collision> contacts)
		{
			if (rb.useGravity) rb.velocity += gravity * dt;
			rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
			rb.angularVelocity *= Math.Max(0, 1 - rb.angularDrag * dt);
			Transform t = rb.transform;
			t.position += rb.velocity * dt;
			Vector3 w = rb.angularVelocity;
			if (!rb.freezeRotation && w.sqrMagnitude > 1e-12f) t.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * t.rotation;
			foreach (Collider c in mine) shapes[c] = Parts(c);
			if (!rb.detectCollisions) return;
			var own = mine.Where(c => !c.isTrigger).SelectMany(c => shapes[c].Select(p => (col: c, part: p))).ToList();
			if (own.Count == 0) return;
			Bounds reach = Grow(WorldBounds(own.Select(o => o.part).ToList()), 0.1f);
			// Character controllers are left out, so rigid bodies pass through them. In Unity the
			// controller's capsule still blocks rigid bodies.
			var others = rest.Where(c => !c.isTrigger && !(c is CharacterController)).SelectMany(c => shapes[c].Where(p => p.box.Intersects(reach)).Select(p => (c, p))).ToList();
			for (int k = 0; k < 4; k++)
			{
				bool moved = false;
				foreach (var (a, pa) in own)
					foreach (var (b, pb) in others)
					{
						if (!Grow(pa.box, Skin).Intersects(pb.box) || Ignored(a, b)) continue;
						float d = Depth(pa, pb, out Vector3 n);
						if (d <= -Skin) continue;
						Vector3 v = rb.velocity;
						if (d > 0)
						{
							t.position += n * d;
							foreach (Collider c in mine) foreach (Part o in shapes[c]) o.Shift(n * d);
							moved = true;
							float vn = Vector3.Dot(v, n), slide = (v - n * vn).magnitude;
							if (vn < 0) rb.velocity = (v - n * vn) * (slide > 0 ? Math.Max(0, 1 - Friction * -vn / slide) : 0);
						}
						var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
						if (contacts.ContainsKey(key)) continue;
						Pair(pa, pb, out _, out Vector3 q);
						Rigidbody ob = b.attachedRigidbody;
						contacts[key] = new Collision { collider = b, relativeVelocity = (ob != null ? ob.velocity : Vector3.zero) - v,
							contacts = new[] { new ContactPoint { point = q + n * pb.r, normal = n, thisCollider = a } } };
					}
				if (!moved) break;
			}
		}
		internal static bool Sweep(Rigidbody rb, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit { distance = Inf };
			Vector3 d = direction.normalized;
			List<Collider> all = All();
			List<Collider> own = all.Where(c => c.attachedRigidbody == rb).ToList();
			var from = new List<Vector3>();
			foreach (Part p in own.SelectMany(Parts))
			{
				from.Add(Mid(p));
				if (p.kind == 0) for (int i = 0; i < 8; i++) from.Add(p.c + p.u[0] * ((i & 1) == 0 ? -p.h.x : p.h.x) + p.u[1] * ((i & 2) == 0 ? -p.h.y : p.h.y) + p.u[2] * ((i & 4) == 0 ? -p.h.z : p.h.z));
				else if (p.kind == 1) { from.Add(p.a + d * p.r); from.Add(p.b + d * p.r); }
				else { from.Add(p.a); from.Add(p.b); from.Add(p.c); }
			}
			foreach (Collider c in all.Where(c => !c.isTrigger && c.attachedRigidbody != rb && !own.Any(o => Ignored(o, c))))
			{
				List<Part> ps = Parts(c);
				foreach (Vector3 o in from)
					if (Cast(ps, o, d, distance, out RaycastHit h) && h.distance < hit.distance) { hit = h; hit.collider = c; }
			}
			return hit.distance < Inf;
		}
		static void Send(Collider c, string message, object arg)
		{
			GameObject g = c.gameObject;
			if (g == null) return;
			g.Receive(message, arg);
			Rigidbody r = c.attachedRigidbody;
			if (r != null && r.gameObject != g) r.gameObject.Receive(message, arg);
		}
	}
}
