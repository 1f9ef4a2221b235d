// Stand-in for Unity's physics (UnityEngine): Rigidbody, forces, and the Collision a contact reports.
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
		internal Vector3 _force, _impulse;   // world space, until the next step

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
	}

	// What OnCollisionEnter receives: the other side of the contact.
	public class Collision
	{
		internal Rigidbody _rigidbody;
		internal Collider _collider;
		internal Vector3 _relativeVelocity;

		public Vector3 relativeVelocity { get { return _relativeVelocity; } }
		public Transform transform { get { return _rigidbody != null ? _rigidbody.transform : _collider.transform; } }
	}
}
