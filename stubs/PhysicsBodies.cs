// Stand-in for Unity's physics (UnityEngine): Rigidbody, forces, and the Collision a contact reports.
using System;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	// A body moved by PhysicsWorld each fixed step. Its position and rotation are its transform's;
	// velocity is the velocity of its centre of mass. Forces add up until the next step.
	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag = 0f;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic = false;
		public float maxAngularVelocity = 7f;
		public Vector3 velocity = Vector3.zero;
		public Vector3 angularVelocity = Vector3.zero;

		bool _comSet;
		Vector3 _com;
		internal Vector3 _force, _torque, _impulse, _angularImpulse;   // world space, until the next step

		// Local to the transform (its rotation, not its scale). Unset, the centre of the body's colliders.
		public Vector3 centerOfMass
		{
			get { return _comSet ? _com : PhysicsWorld.AutoCenterOfMass(this); }
			set { _com = value; _comSet = true; }
		}

		public Vector3 worldCenterOfMass { get { return transform.position + transform.rotation * centerOfMass; } }

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: _force += force; break;
				case ForceMode.Acceleration: _force += force * mass; break;
				case ForceMode.Impulse: _impulse += force; break;
				case ForceMode.VelocityChange: _impulse += force * mass; break;
			}
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }

		// Torque in world space; Acceleration and VelocityChange ignore the inertia, as Unity's do not (plain).
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force: _torque += torque; break;
				case ForceMode.Acceleration: _torque += torque * mass; break;
				case ForceMode.Impulse: _angularImpulse += torque; break;
				case ForceMode.VelocityChange: _angularImpulse += torque * mass; break;
			}
		}

		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.TransformDirection(torque), mode); }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}

		public Vector3 GetPointVelocity(Vector3 worldPoint)
		{
			return velocity + Vector3.Cross(angularVelocity, worldPoint - worldCenterOfMass);
		}

		public Vector3 GetRelativePointVelocity(Vector3 relativePoint) { return GetPointVelocity(transform.TransformPoint(relativePoint)); }
	}

	public struct ContactPoint
	{
		internal Vector3 _point, _normal;
		internal Collider _this, _other;
		public Vector3 point { get { return _point; } }
		public Vector3 normal { get { return _normal; } }   // from the other collider towards this one
		public Collider thisCollider { get { return _this; } }
		public Collider otherCollider { get { return _other; } }
	}

	// What OnCollisionEnter receives: the other side of the contact.
	public class Collision
	{
		internal Rigidbody _rigidbody;
		internal Collider _collider;
		internal Vector3 _relativeVelocity;
		internal ContactPoint[] _contacts;

		public Vector3 relativeVelocity { get { return _relativeVelocity; } }
		public Rigidbody rigidbody { get { return _rigidbody; } }
		public Collider collider { get { return _collider; } }
		public Transform transform { get { return _rigidbody != null ? _rigidbody.transform : _collider.transform; } }
		public GameObject gameObject { get { return _rigidbody != null ? _rigidbody.gameObject : _collider.gameObject; } }
		public ContactPoint[] contacts { get { return _contacts; } }
	}
}
