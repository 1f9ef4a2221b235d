// Stand-in for Unity's physics (UnityEngine): the plain world stepped after each FixedUpdate (ground at y = 0, gravity, contacts, wheels, triggers, queries).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Each fixed step: forces and gravity change the velocities; wheels, ground and collider contacts are
	// solved as impulses (a few passes); bodies move; no collider or wheel point ends below y = 0; then
	// OnTriggerEnter/Exit and OnCollisionEnter/Exit go to the objects whose colliders began or stopped touching.
	internal static class PhysicsWorld
	{
		internal static readonly bool[,] layerIgnored = new bool[32, 32];
		static HashSet<Pair> triggerPairs = new HashSet<Pair>();
		static HashSet<Pair> collisionPairs = new HashSet<Pair>();

		const int Iterations = 8;
		const float Slop = 0.005f, Beta = 0.2f, MaxBias = 3f, Margin = 0.02f;
		const float GroundFriction = 0.6f, BodyFriction = 0.3f, BodyRestitution = 0.2f;

		// ---------- the step's data ----------

		class Body
		{
			public Rigidbody rb;
			public bool dynamic;
			public float invMass;
			public Vector3 invI;        // local diagonal inverse inertia
			public Quaternion rot;
			public Vector3 com, v, w, v0;
			public List<Item> items = new List<Item>();
			public List<WheelCollider> wheels = new List<WheelCollider>();
		}

		class Item
		{
			public int index;
			public Collider col;
			public Body body;           // null: static
			public PhysicsShape s;
		}

		class Contact
		{
			public Body a, b;           // b null: static ground or collider
			public Vector3 p, n;        // n pushes a away from b
			public float depth, mu, e, kN, vn0, accN;
			public Vector3 accT;
			public Collider colA, colB; // colB null: the ground plane
			// a wheel's contact
			public WheelCollider wheel;
			public Vector3 fwd, side;
			public float drive, brakeMax, muF, muS, accB, accF, accS, kF, kS;
		}

		struct Pair : IEquatable<Pair>
		{
			public readonly object x, y;
			public Pair(object a, object b) { x = a; y = b; }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(x) ^ RuntimeHelpers.GetHashCode(y); }
			public override bool Equals(object o) { return o is Pair && Equals((Pair)o); }
			public bool Equals(Pair p)
			{
				return (ReferenceEquals(x, p.x) && ReferenceEquals(y, p.y)) || (ReferenceEquals(x, p.y) && ReferenceEquals(y, p.x));
			}
		}

		static List<Item> items = new List<Item>();
		static List<Body> bodies = new List<Body>();

		static bool Live(Component c)
		{
			return c != null && !c.gameObject.prefab && c.gameObject.activeInHierarchy;
		}

		static Body FindBody(Dictionary<Rigidbody, Body> map, Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				Rigidbody rb = t.GetComponent<Rigidbody>();
				if (rb != null)
				{
					Body b;
					return map.TryGetValue(rb, out b) ? b : null;
				}
			}
			return null;
		}

		// The live colliders and bodies of the scene, their shapes now.
		static void Collect()
		{
			items.Clear();
			bodies.Clear();
			Dictionary<Rigidbody, Body> map = new Dictionary<Rigidbody, Body>();
			foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
			{
				if (!Live(rb)) continue;
				Body b = new Body { rb = rb, dynamic = !rb.isKinematic };
				map[rb] = b;
				bodies.Add(b);
			}
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!Live(c) || !c.enabled) continue;
				Body b = FindBody(map, c);
				WheelCollider wc = c as WheelCollider;
				if (wc != null)
				{
					if (b != null) b.wheels.Add(wc);
					else wc._grounded = false;
					continue;
				}
				Item it = new Item { index = items.Count, col = c, body = b };
				if (!c.GetShape(out it.s)) continue;
				items.Add(it);
				if (b != null) b.items.Add(it);
			}
			foreach (Body b in bodies) Prepare(b);
		}

		static void Prepare(Body b)
		{
			Rigidbody rb = b.rb;
			b.rot = rb.transform.rotation;
			b.com = rb.worldCenterOfMass;
			b.v = rb.velocity;
			b.w = rb.angularVelocity;
			float m = rb.mass > 0f ? rb.mass : 1f;
			b.invMass = b.dynamic ? 1f / m : 0f;
			// inertia of the box around the body's colliders and wheels (in its own axes)
			Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
			Quaternion inv = Quaternion.Inverse(b.rot);
			foreach (Item it in b.items)
			{
				if (it.col.isTrigger) continue;
				foreach (Vector3 p in Points(ref it.s, true)) Grow(ref min, ref max, inv * (p - b.com));
			}
			foreach (WheelCollider wc in b.wheels)
			{
				Vector3 p = wc.transform.TransformPoint(wc.center);
				Grow(ref min, ref max, inv * (p - b.com + Vector3.down * wc.radius));
				Grow(ref min, ref max, inv * (p - b.com + Vector3.up * wc.radius));
			}
			Vector3 size = min.x > max.x ? Vector3.one : max - min;
			float sx = Math.Max(size.x, 0.2f), sy = Math.Max(size.y, 0.2f), sz = Math.Max(size.z, 0.2f);
			b.invI = b.dynamic ? new Vector3(12f / (m * (sy * sy + sz * sz)), 12f / (m * (sx * sx + sz * sz)), 12f / (m * (sx * sx + sy * sy))) : Vector3.zero;
		}

		static void Grow(ref Vector3 min, ref Vector3 max, Vector3 p)
		{
			min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
			max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
		}

		// A box's 8 corners, or a sphere's lowest point (allAround: its 6 extreme points).
		static IEnumerable<Vector3> Points(ref PhysicsShape s, bool allAround)
		{
			List<Vector3> list = new List<Vector3>(8);
			if (s.sphere)
			{
				list.Add(s.c + Vector3.down * s.r);
				if (allAround)
				{
					list.Add(s.c + Vector3.up * s.r);
					list.Add(s.c + Vector3.left * s.r);
					list.Add(s.c + Vector3.right * s.r);
					list.Add(s.c + Vector3.forward * s.r);
					list.Add(s.c + Vector3.back * s.r);
				}
				return list;
			}
			for (int i = 0; i < 8; i++)
			{
				list.Add(s.c + s.a0 * (((i & 1) == 0 ? -1 : 1) * s.h.x) + s.a1 * (((i & 2) == 0 ? -1 : 1) * s.h.y) + s.a2 * (((i & 4) == 0 ? -1 : 1) * s.h.z));
			}
			return list;
		}

		// ---------- body math ----------

		static Vector3 InvI(Body b, Vector3 t)
		{
			if (!b.dynamic) return Vector3.zero;
			Vector3 l = Quaternion.Inverse(b.rot) * t;
			return b.rot * new Vector3(l.x * b.invI.x, l.y * b.invI.y, l.z * b.invI.z);
		}

		static Vector3 PointVel(Body b, Vector3 p)
		{
			return b == null ? Vector3.zero : b.v + Vector3.Cross(b.w, p - b.com);
		}

		static float K(Body b, Vector3 p, Vector3 n)
		{
			if (b == null || !b.dynamic) return 0f;
			Vector3 r = p - b.com;
			return b.invMass + Vector3.Dot(n, Vector3.Cross(InvI(b, Vector3.Cross(r, n)), r));
		}

		static void Apply(Body b, Vector3 p, Vector3 j)
		{
			if (b == null || !b.dynamic) return;
			b.v += j * b.invMass;
			b.w += InvI(b, Vector3.Cross(p - b.com, j));
		}

		static void ApplyPair(Contact c, Vector3 j)
		{
			Apply(c.a, c.p, j);
			Apply(c.b, c.p, -j);
		}

		static Vector3 RelVel(Contact c) { return PointVel(c.a, c.p) - PointVel(c.b, c.p); }

		static bool Collides(Collider x, Collider y)
		{
			return !layerIgnored[x.gameObject.layer & 31, y.gameObject.layer & 31];
		}

		internal static Vector3 AutoCenterOfMass(Rigidbody rb)
		{
			Vector3 sum = Vector3.zero;
			float total = 0f;
			foreach (Collider c in rb.GetComponentsInChildren<Collider>(true))
			{
				PhysicsShape s;
				if (c.isTrigger || c is WheelCollider || c.attachedRigidbody != rb || !c.GetShape(out s)) continue;
				float vol = s.sphere ? s.r * s.r * s.r * 4.19f : 8f * s.h.x * s.h.y * s.h.z;
				vol = Math.Max(vol, 1e-4f);
				sum += s.c * vol;
				total += vol;
			}
			if (total <= 0f) return Vector3.zero;
			return Quaternion.Inverse(rb.transform.rotation) * (sum / total - rb.transform.position);
		}

		// ---------- the step ----------

		internal static void Step(float dt)
		{
			if (dt <= 0f) return;
			Collect();

			// forces, gravity, drag
			foreach (Body b in bodies)
			{
				Rigidbody rb = b.rb;
				if (b.dynamic)
				{
					Vector3 f = rb._force + (rb.useGravity ? Physics.gravity * rb.mass : Vector3.zero);
					b.v += f * (b.invMass * dt) + rb._impulse * b.invMass;
					b.v *= Mathf.Clamp01(1f - rb.drag * dt);
					b.w *= Mathf.Clamp01(1f - rb.angularDrag * dt);
				}
				rb._force = rb._impulse = Vector3.zero;
				b.v0 = b.v;
			}

			Sort();
			List<Contact> contacts = new List<Contact>();
			foreach (Body b in bodies)
			{
				if (!b.dynamic) continue;
				GroundContacts(b, dt, contacts);
				foreach (WheelCollider wc in b.wheels) WheelContact(b, wc, dt, contacts);
			}
			List<Item> near = new List<Item>();
			foreach (Item x in items)
			{
				if (x.body == null || x.col.isTrigger) continue;
				Near(x.s.c, x.s.r + Margin, near);
				foreach (Item y in near)
				{
					if (!Unvisited(x, y) || y.col.isTrigger || x.body == y.body) continue;
					bool xd = x.body.dynamic, yd = y.body != null && y.body.dynamic;
					if (!xd && !yd) continue;
					if (!Collides(x.col, y.col)) continue;
					if (xd) ShapeContacts(x, y, contacts);
					else ShapeContacts(y, x, contacts);
				}
			}

			foreach (Contact c in contacts) Setup(c);
			for (int k = 0; k < Iterations; k++)
			{
				foreach (Contact c in contacts)
				{
					if (c.wheel != null) SolveWheel(c, dt);
					else Solve(c, dt);
				}
			}

			// move
			foreach (Body b in bodies)
			{
				if (!b.dynamic) continue;
				Rigidbody rb = b.rb;
				float wmax = rb.maxAngularVelocity;
				if (b.w.magnitude > wmax) b.w = b.w.normalized * wmax;
				Transform t = rb.transform;
				Vector3 offset = b.com - t.position;
				Quaternion q = b.rot;
				float angle = b.w.magnitude * dt;
				if (angle > 1e-7f)
				{
					Quaternion dq = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, b.w / b.w.magnitude);
					q = Normalize(dq * q);
					offset = dq * offset;
				}
				t.rotation = q;
				t.position = b.com + b.v * dt - offset;
				rb.velocity = b.v;
				rb.angularVelocity = b.w;
			}

			// nothing below the ground
			foreach (Body b in bodies)
			{
				if (!b.dynamic) continue;
				float low = float.MaxValue;
				foreach (Item it in b.items)
				{
					if (it.col.isTrigger) continue;
					it.col.GetShape(out it.s);
					foreach (Vector3 p in Points(ref it.s, false)) low = Math.Min(low, p.y);
				}
				foreach (WheelCollider wc in b.wheels)
				{
					Vector3 p = wc.transform.TransformPoint(wc.center) - wc.transform.TransformDirection(Vector3.up) * wc.radius;
					low = Math.Min(low, p.y);
				}
				if (low < 0f)
				{
					b.rb.transform.position += Vector3.up * -low;
					if (b.rb.velocity.y < 0f) b.rb.velocity = new Vector3(b.rb.velocity.x, 0f, b.rb.velocity.z);
				}
			}

			Events(contacts);
		}

		static Quaternion Normalize(Quaternion q)
		{
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return m > 0f ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : Quaternion.identity;
		}

		// ---------- contacts ----------

		static void GroundContacts(Body b, float dt, List<Contact> contacts)
		{
			foreach (Item it in b.items)
			{
				if (it.col.isTrigger) continue;
				foreach (Vector3 p in Points(ref it.s, false))
				{
					float reach = Margin + Math.Max(0f, -PointVel(b, p).y * dt);
					if (p.y > reach) continue;
					contacts.Add(new Contact { a = b, p = p, n = Vector3.up, depth = -p.y, mu = GroundFriction, colA = it.col });
				}
			}
		}

		// The wheel's ray down its suspension; grounded within suspensionDistance + radius.
		static void WheelContact(Body b, WheelCollider wc, float dt, List<Contact> contacts)
		{
			Transform t = wc.transform;
			Vector3 top = t.TransformPoint(wc.center);
			Vector3 up = t.TransformDirection(Vector3.up);
			float length = Math.Max(wc.suspensionDistance, 0f) + wc.radius;
			float dist = float.PositiveInfinity;
			Vector3 normal = Vector3.up;
			Collider hitCol = null;
			Body other = null;
			if (up.y > 1e-4f) dist = Math.Max(top.y, 0f) / up.y;
			List<Item> near = new List<Item>();
			Near(top - up * (length * 0.5f), length * 0.5f, near);
			foreach (Item it in near)
			{
				if (it.body == b || it.col.isTrigger || !Collides(wc, it.col)) continue;
				float d; Vector3 n;
				if (RayShape(ref it.s, top, -up, length, out d, out n) && d < dist)
				{
					dist = d; normal = n; hitCol = it.col; other = it.body;
				}
			}
			wc._grounded = dist <= length;
			if (!wc._grounded)
			{
				return;
			}
			float rest = wc.radius + Math.Max(wc.suspensionDistance, 0f) * 0.5f;
			Vector3 steered = Quaternion.AngleAxis(wc.steerAngle, up) * t.TransformDirection(Vector3.forward);
			Vector3 fwd = (steered - normal * Vector3.Dot(steered, normal)).normalized;
			Vector3 side = Vector3.Cross(normal, fwd);
			float r = Math.Max(wc.radius, 0.01f);
			Contact c = new Contact
			{
				a = b, b = other, p = top - up * dist, n = normal, depth = rest - dist, colA = wc, colB = hitCol,
				wheel = wc, fwd = fwd, side = side,
				drive = wc.motorTorque / r * dt, brakeMax = Math.Abs(wc.brakeTorque) / r * dt,
				muF = Grip(wc.forwardFriction), muS = Grip(wc.sidewaysFriction),
			};
			contacts.Add(c);
			wc._hit = new WheelHit { collider = hitCol };
		}

		// Grip of a friction curve: its stiffness, fading as extremumValue falls below 100 (none at 0).
		static float Grip(WheelFrictionCurve f)
		{
			return Math.Max(f.stiffness, 0f) * Mathf.Clamp01(f.extremumValue / 100f);
		}

		static void Setup(Contact c)
		{
			c.kN = K(c.a, c.p, c.n) + K(c.b, c.p, c.n);
			c.vn0 = Vector3.Dot(RelVel(c), c.n);
			if (c.wheel != null)
			{
				c.kF = K(c.a, c.p, c.fwd) + K(c.b, c.p, c.fwd);
				c.kS = K(c.a, c.p, c.side) + K(c.b, c.p, c.side);
			}
		}

		static float NormalTarget(Contact c, float dt)
		{
			float target = c.depth < 0f ? c.depth / dt : Math.Min(Beta * Math.Max(c.depth - Slop, 0f) / dt, MaxBias);
			if (c.e > 0f && c.vn0 < -1f) target = Math.Max(target, -c.e * c.vn0);
			return target;
		}

		static void SolveNormal(Contact c, float dt)
		{
			if (c.kN <= 0f) return;
			float vn = Vector3.Dot(RelVel(c), c.n);
			float acc = Math.Max(c.accN + (NormalTarget(c, dt) - vn) / c.kN, 0f);
			ApplyPair(c, c.n * (acc - c.accN));
			c.accN = acc;
		}

		static void Solve(Contact c, float dt)
		{
			SolveNormal(c, dt);
			Vector3 vel = RelVel(c);
			Vector3 vt = vel - c.n * Vector3.Dot(vel, c.n);
			float speed = vt.magnitude;
			if (speed < 1e-6f && c.accT == Vector3.zero) return;
			Vector3 dir = speed > 1e-6f ? vt / speed : c.accT.normalized;
			float kT = K(c.a, c.p, dir) + K(c.b, c.p, dir);
			if (kT <= 0f) return;
			Vector3 acc = c.accT - vt / kT;
			float limit = c.mu * c.accN;
			if (acc.magnitude > limit) acc = acc.normalized * limit;
			ApplyPair(c, acc - c.accT);
			c.accT = acc;
		}

		static void SolveWheel(Contact c, float dt)
		{
			SolveNormal(c, dt);
			Vector3 vel = RelVel(c);
			// sideways: stop the slide, within grip
			if (c.kS > 0f)
			{
				float limit = c.muS * c.accN;
				float acc = Mathf.Clamp(c.accS - Vector3.Dot(vel, c.side) / c.kS, -limit, limit);
				ApplyPair(c, c.side * (acc - c.accS));
				c.accS = acc;
			}
			// along: the motor's push plus the brake (which stops but does not reverse), within grip
			if (c.kF > 0f)
			{
				vel = RelVel(c);
				c.accB = Mathf.Clamp(c.accB - Vector3.Dot(vel, c.fwd) / c.kF, -c.brakeMax, c.brakeMax);
				float limit = c.muF * c.accN;
				float want = c.drive + c.accB;
				float total = Mathf.Clamp(want, -limit, limit);
				ApplyPair(c, c.fwd * (total - c.accF));
				c.accF = total;
			}
		}

		// Contacts of x (on a dynamic body) with y: a box's corners inside the other, a sphere's nearest point.
		static void ShapeContacts(Item x, Item y, List<Contact> contacts)
		{
			int before = contacts.Count;
			PhysicsShape a = x.s, b = y.s;
			if (a.sphere && b.sphere)
			{
				Vector3 d = a.c - b.c;
				float dist = d.magnitude;
				Vector3 n = dist > 1e-6f ? d / dist : Vector3.up;
				float depth = a.r + b.r - dist;
				if (depth > -Margin) Add(contacts, x, y, b.c + n * b.r, n, depth);
			}
			else if (a.sphere || b.sphere)
			{
				PhysicsShape sph = a.sphere ? a : b, box = a.sphere ? b : a;
				Vector3 q = ClosestOnBox(ref box, sph.c);
				Vector3 d = sph.c - q;
				float dist = d.magnitude;
				Vector3 n; float depth;
				if (dist > 1e-6f) { n = d / dist; depth = sph.r - dist; }
				else { depth = sph.r + FaceOut(ref box, sph.c, out n); }
				if (depth > -Margin) Add(contacts, x, y, q, a.sphere ? n : -n, depth);
			}
			else
			{
				// the least deep separating axis is the normal; corners inside the other box are the points
				Vector3 n; float overlap;
				if (!BoxesOverlap(ref a, ref b, out n, out overlap)) return;
				float maxB = Vector3.Dot(b.c, n) + Project(ref b, n), minA = Vector3.Dot(a.c, n) - Project(ref a, n);
				Vector3 ignored;
				foreach (Vector3 p in Points(ref a, false))
				{
					if (FaceOut(ref b, p, out ignored) > -Margin) Add(contacts, x, y, p, n, maxB - Vector3.Dot(p, n));
				}
				foreach (Vector3 p in Points(ref b, false))
				{
					if (FaceOut(ref a, p, out ignored) > -Margin) Add(contacts, x, y, p, n, Vector3.Dot(p, n) - minA);
				}
				if (contacts.Count == before) Add(contacts, x, y, (a.c + b.c) * 0.5f, n, overlap);
			}
		}

		static void Add(List<Contact> contacts, Item x, Item y, Vector3 p, Vector3 n, float depth)
		{
			contacts.Add(new Contact { a = x.body, b = y.body, p = p, n = n, depth = depth, mu = BodyFriction, e = BodyRestitution, colA = x.col, colB = y.col });
		}

		// How deep p is inside the box (negative: outside) and the face normal out of which it is nearest.
		static float FaceOut(ref PhysicsShape box, Vector3 p, out Vector3 n)
		{
			Vector3 d = p - box.c;
			float l0 = Vector3.Dot(d, box.a0), l1 = Vector3.Dot(d, box.a1), l2 = Vector3.Dot(d, box.a2);
			float p0 = box.h.x - Math.Abs(l0), p1 = box.h.y - Math.Abs(l1), p2 = box.h.z - Math.Abs(l2);
			if (p0 < -Margin || p1 < -Margin || p2 < -Margin) { n = Vector3.up; return -1f; }
			if (p0 <= p1 && p0 <= p2) { n = box.a0 * (l0 < 0 ? -1f : 1f); return p0; }
			if (p1 <= p2) { n = box.a1 * (l1 < 0 ? -1f : 1f); return p1; }
			n = box.a2 * (l2 < 0 ? -1f : 1f);
			return p2;
		}

		static Vector3 ClosestOnBox(ref PhysicsShape box, Vector3 p)
		{
			Vector3 d = p - box.c;
			return box.c
				+ box.a0 * Mathf.Clamp(Vector3.Dot(d, box.a0), -box.h.x, box.h.x)
				+ box.a1 * Mathf.Clamp(Vector3.Dot(d, box.a1), -box.h.y, box.h.y)
				+ box.a2 * Mathf.Clamp(Vector3.Dot(d, box.a2), -box.h.z, box.h.z);
		}

		// Separating-axis test of two oriented boxes (touching within Margin); axis (from b to a) and overlap of the least deep axis.
		static bool BoxesOverlap(ref PhysicsShape a, ref PhysicsShape b, out Vector3 axis, out float overlap)
		{
			Vector3[] A = { a.a0, a.a1, a.a2 }, B = { b.a0, b.a1, b.a2 };
			Vector3 d = a.c - b.c;
			axis = Vector3.up;
			overlap = float.MaxValue;
			List<Vector3> axes = new List<Vector3>(15);
			axes.AddRange(A);
			axes.AddRange(B);
			foreach (Vector3 u in A) foreach (Vector3 v in B) axes.Add(Vector3.Cross(u, v));
			foreach (Vector3 raw in axes)
			{
				float len = raw.magnitude;
				if (len < 1e-5f) continue;
				Vector3 l = raw / len;
				float o = Project(ref a, l) + Project(ref b, l) - Math.Abs(Vector3.Dot(d, l));
				if (o < -Margin) return false;
				if (o < overlap)
				{
					overlap = o;
					axis = Vector3.Dot(d, l) < 0f ? -l : l;
				}
			}
			return true;
		}

		static float Project(ref PhysicsShape s, Vector3 l)
		{
			if (s.sphere) return s.r;
			return s.h.x * Math.Abs(Vector3.Dot(s.a0, l)) + s.h.y * Math.Abs(Vector3.Dot(s.a1, l)) + s.h.z * Math.Abs(Vector3.Dot(s.a2, l));
		}

		static bool Overlap(ref PhysicsShape a, ref PhysicsShape b)
		{
			if ((a.c - b.c).magnitude > a.r + b.r) return false;
			if (a.sphere && b.sphere) return true;
			if (a.sphere) return (ClosestOnBox(ref b, a.c) - a.c).magnitude <= a.r;
			if (b.sphere) return (ClosestOnBox(ref a, b.c) - b.c).magnitude <= b.r;
			Vector3 axis; float o;
			return BoxesOverlap(ref a, ref b, out axis, out o) && o >= 0f;
		}

		// ---------- events ----------

		// Pairs (i on a body, j any) once each: a pair of two bodies' items is taken when i < j.
		static bool Unvisited(Item x, Item y) { return x != y && (y.body == null || x.index < y.index); }

		// Broadphase: small items sorted by the x of their centres, big ones (radius over 50) always looked at.
		static Item[] sorted = new Item[0];
		static float[] sortedX = new float[0];
		static readonly List<Item> big = new List<Item>();
		static float maxSmallR;

		static void Sort()
		{
			big.Clear();
			maxSmallR = 0f;
			List<Item> small = new List<Item>(items.Count);
			foreach (Item it in items)
			{
				if (it.s.r > 50f) big.Add(it);
				else { small.Add(it); maxSmallR = Math.Max(maxSmallR, it.s.r); }
			}
			small.Sort((a, b) => a.s.c.x.CompareTo(b.s.c.x));
			sorted = small.ToArray();
			sortedX = new float[sorted.Length];
			for (int i = 0; i < sorted.Length; i++) sortedX[i] = sorted[i].s.c.x;
		}

		// Items whose bounding spheres meet the sphere (c, r).
		static void Near(Vector3 c, float r, List<Item> result)
		{
			result.Clear();
			foreach (Item it in big) if ((it.s.c - c).sqrMagnitude <= (r + it.s.r) * (r + it.s.r)) result.Add(it);
			float lo = c.x - r - maxSmallR, hi = c.x + r + maxSmallR;
			int i = Array.BinarySearch(sortedX, lo);
			if (i < 0) i = ~i;
			while (i > 0 && sortedX[i - 1] >= lo) i--;
			for (; i < sorted.Length && sortedX[i] <= hi; i++)
			{
				Item it = sorted[i];
				if ((it.s.c - c).sqrMagnitude <= (r + it.s.r) * (r + it.s.r)) result.Add(it);
			}
		}

		static void Events(List<Contact> contacts)
		{
			// shapes where the bodies now are
			foreach (Item it in items) if (it.body != null) it.col.GetShape(out it.s);
			Sort();
			List<Item> near = new List<Item>();

			List<Action> calls = new List<Action>();

			// triggers: a trigger and another collider overlapping, one of them on a body
			HashSet<Pair> nowTriggers = new HashSet<Pair>();
			foreach (Item x in items)
			{
				if (x.body == null) continue;
				Near(x.s.c, x.s.r, near);
				foreach (Item y in near)
				{
					if (!Unvisited(x, y) || x.body == y.body || (!x.col.isTrigger && !y.col.isTrigger)) continue;
					if (!Collides(x.col, y.col) || !Overlap(ref x.s, ref y.s)) continue;
					Pair p = new Pair(x.col, y.col);
					nowTriggers.Add(p);
					if (!triggerPairs.Contains(p))
					{
						calls.Add(() => Trigger("OnTriggerEnter", x.col, y.col));
						calls.Add(() => Trigger("OnTriggerEnter", y.col, x.col));
					}
				}
			}
			foreach (Pair p in triggerPairs)
			{
				if (nowTriggers.Contains(p)) continue;
				Collider x = (Collider)p.x, y = (Collider)p.y;
				if (!Live(x) || !Live(y) || !x.enabled || !y.enabled) continue;
				calls.Add(() => Trigger("OnTriggerExit", x, y));
				calls.Add(() => Trigger("OnTriggerExit", y, x));
			}
			triggerPairs = nowTriggers;

			// collisions: bodies (or a body and a collider) touching; the ground plane sends none
			Dictionary<Pair, List<Contact>> now = new Dictionary<Pair, List<Contact>>();
			foreach (Contact c in contacts)
			{
				if (c.wheel != null || c.colB == null) continue;
				Pair p = new Pair(c.a != null ? (object)c.a.rb : c.colA, c.b != null ? (object)c.b.rb : c.colB);
				List<Contact> list;
				if (!now.TryGetValue(p, out list)) now[p] = list = new List<Contact>();
				list.Add(c);
			}
			foreach (KeyValuePair<Pair, List<Contact>> kv in now)
			{
				if (collisionPairs.Contains(kv.Key)) continue;
				List<Contact> list = kv.Value;
				Contact first = list[0];
				Vector3 rel = (first.a != null ? first.a.v0 : Vector3.zero) - (first.b != null ? first.b.v0 : Vector3.zero);
				Collision toA = MakeCollision(list, true, rel), toB = MakeCollision(list, false, -rel);
				calls.Add(() => Collide("OnCollisionEnter", first.colA, first.a, toA));
				calls.Add(() => Collide("OnCollisionEnter", first.colB, first.b, toB));
			}
			foreach (Pair p in collisionPairs)
			{
				if (now.ContainsKey(p)) continue;
				Rigidbody ra = p.x as Rigidbody, rb = p.y as Rigidbody;
				Collider ca = p.x as Collider, cb = p.y as Collider;
				Component x = (Component)ra ?? ca, y = (Component)rb ?? cb;
				if (!Live(x) || !Live(y)) continue;
				Collision toX = new Collision { _rigidbody = rb, _collider = cb ?? rb.GetComponentInChildren<Collider>() };
				Collision toY = new Collision { _rigidbody = ra, _collider = ca ?? ra.GetComponentInChildren<Collider>() };
				calls.Add(() => Send(x.gameObject, "OnCollisionExit", toX));
				calls.Add(() => Send(y.gameObject, "OnCollisionExit", toY));
			}
			collisionPairs = new HashSet<Pair>(now.Keys);

			foreach (Action call in calls) call();
		}

		static Collision MakeCollision(List<Contact> list, bool forA, Vector3 rel)
		{
			Contact first = list[0];
			Body other = forA ? first.b : first.a;
			return new Collision { _rigidbody = other != null ? other.rb : null, _collider = forA ? first.colB : first.colA, _relativeVelocity = rel };
		}

		// To the trigger's (or collider's) object and to its rigidbody's object.
		static void Trigger(string message, Collider self, Collider other)
		{
			if (!Live(self) || !Live(other)) return;
			Send(self.gameObject, message, other);
			Rigidbody rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Send(rb.gameObject, message, other);
		}

		static void Collide(string message, Collider self, Body body, Collision collision)
		{
			if (!Live(self)) return;
			Send(self.gameObject, message, collision);
			if (body != null && Live(body.rb) && body.rb.gameObject != self.gameObject) Send(body.rb.gameObject, message, collision);
		}

		static void Send(GameObject go, string message, object arg)
		{
			if (go != null && go.activeInHierarchy) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		// ---------- queries ----------

		static bool RayShape(ref PhysicsShape s, Vector3 o, Vector3 dir, float maxDist, out float dist, out Vector3 normal)
		{
			dist = 0f;
			normal = Vector3.up;
			// the bounding sphere first
			Vector3 m = o - s.c;
			float along = -Vector3.Dot(m, dir);
			float t = along < 0f ? 0f : (along > maxDist ? maxDist : along);
			if ((m + dir * t).sqrMagnitude > s.r * s.r) return false;
			if (s.sphere)
			{
				float bq = -along, cq = Vector3.Dot(m, m) - s.r * s.r;
				if (cq <= 0f) return false;   // starts inside
				float disc = bq * bq - cq;
				if (bq > 0f || disc < 0f) return false;
				dist = -bq - (float)Math.Sqrt(disc);
				normal = (o + dir * dist - s.c).normalized;
				return dist <= maxDist;
			}
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			Vector3 hitNormal = Vector3.up;
			bool inside = true;
			for (int i = 0; i < 3; i++)
			{
				Vector3 axis = i == 0 ? s.a0 : (i == 1 ? s.a1 : s.a2);
				float half = i == 0 ? s.h.x : (i == 1 ? s.h.y : s.h.z);
				float ol = Vector3.Dot(m, axis), dl = Vector3.Dot(dir, axis);
				if (Math.Abs(ol) > half) inside = false;
				if (Math.Abs(dl) < 1e-8f)
				{
					if (Math.Abs(ol) > half) return false;
					continue;
				}
				float t1 = (-half - ol) / dl, t2 = (half - ol) / dl;
				float sign = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
				if (t1 > tmin) { tmin = t1; hitNormal = axis * sign; }
				if (t2 < tmax) tmax = t2;
				if (tmin > tmax) return false;
			}
			if (inside || float.IsNegativeInfinity(tmin) || tmin < 0f || tmin > maxDist) return false;
			dist = tmin;
			normal = hitNormal;
			return true;
		}

		internal static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask, out RaycastHit hit)
		{
			hit = default(RaycastHit);
			if (direction.magnitude < 1e-8f) return false;
			Vector3 dir = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!Live(c) || !c.enabled || c is WheelCollider || (layerMask & (1 << (c.gameObject.layer & 31))) == 0) continue;
				if (c.isTrigger && !Physics.raycastsHitTriggers) continue;
				PhysicsShape s;
				if (!c.GetShape(out s)) continue;
				float d; Vector3 n;
				if (RayShape(ref s, origin, dir, best, out d, out n))
				{
					best = d;
					found = true;
					hit = new RaycastHit { _distance = d, _collider = c };
				}
			}
			return found;
		}

		internal static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			PhysicsShape probe = new PhysicsShape { sphere = true, c = position, r = radius };
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!Live(c) || !c.enabled || c is WheelCollider || (layerMask & (1 << (c.gameObject.layer & 31))) == 0) continue;
				PhysicsShape s;
				if (c.GetShape(out s) && Overlap(ref probe, ref s)) found.Add(c);
			}
			return found.ToArray();
		}
	}
}
