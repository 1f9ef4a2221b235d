// Stand-in for Unity's physics (UnityEngine): colliders (box, sphere, wheel) and the wheel's hit and friction data.
using System;

namespace UnityEngine
{
	// A world-space shape: an oriented box (axes a0..a2, half sizes h) or a sphere (radius r).
	internal struct PhysicsShape
	{
		public bool sphere;
		public Vector3 c, a0, a1, a2, h;
		public float r;      // the sphere's radius, or the box's bounding radius
	}

	public class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public bool isTrigger;

		// The Rigidbody on this object or the nearest parent that has one.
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

		internal virtual bool GetShape(out PhysicsShape s) { s = default(PhysicsShape); return false; }

		// Length of a local vector once transformed (the scale along it).
		internal float ScaleAlong(Vector3 localPoint, Vector3 localDir)
		{
			return (transform.TransformPoint(localPoint + localDir) - transform.TransformPoint(localPoint)).magnitude;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool GetShape(out PhysicsShape s)
		{
			Transform t = transform;
			s = default(PhysicsShape);
			s.c = t.TransformPoint(center);
			s.a0 = t.TransformDirection(Vector3.right);
			s.a1 = t.TransformDirection(Vector3.up);
			s.a2 = t.TransformDirection(Vector3.forward);
			s.h = new Vector3(ScaleAlong(center, Vector3.right) * Math.Abs(size.x) * 0.5f,
				ScaleAlong(center, Vector3.up) * Math.Abs(size.y) * 0.5f,
				ScaleAlong(center, Vector3.forward) * Math.Abs(size.z) * 0.5f);
			s.r = s.h.magnitude;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override bool GetShape(out PhysicsShape s)
		{
			s = default(PhysicsShape);
			s.sphere = true;
			s.c = transform.TransformPoint(center);
			float scale = Math.Max(ScaleAlong(center, Vector3.right), Math.Max(ScaleAlong(center, Vector3.up), ScaleAlong(center, Vector3.forward)));
			s.r = Math.Abs(radius) * scale;
			return true;
		}
	}

	public struct WheelFrictionCurve
	{
		public float extremumValue, stiffness;
	}

	public struct WheelHit
	{
		public Collider collider;
	}

	// A wheel: casts its suspension down from its position (along its -up) over suspensionDistance + radius.
	// The plain model (PhysicsWorld): the grounded wheel holds the body up, pushes along its (steered)
	// forward with motorTorque / radius, brakes with brakeTorque / radius, and kills sideways speed,
	// each within grip (stiffness times the load; no grip once extremumValue falls to 0).
	public class WheelCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float suspensionDistance = 0.1f;
		public float motorTorque, brakeTorque, steerAngle;
		public WheelFrictionCurve forwardFriction = DefaultFriction();
		public WheelFrictionCurve sidewaysFriction = DefaultFriction();

		internal bool _grounded;
		internal WheelHit _hit;

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = _grounded ? _hit : default(WheelHit);
			return _grounded;
		}

		static WheelFrictionCurve DefaultFriction()
		{
			return new WheelFrictionCurve { extremumValue = 20000f, stiffness = 1f };
		}
	}
}
