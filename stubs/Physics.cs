// Stand-in for Unity's physics (UnityEngine): Physics (gravity, Raycast, OverlapSphere, ignore rules), RaycastHit, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
		public const int AllLayers = ~0;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		public static bool raycastsHitTriggers = true;   // Unity 4's default

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hit;
			return PhysicsWorld.Raycast(origin, direction, distance, layerMask, out hit);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return PhysicsWorld.Raycast(origin, direction, distance, layerMask, out hitInfo);
		}

		// Colliders (triggers too) of the layers in layerMask that the sphere touches.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return PhysicsWorld.OverlapSphere(position, radius, layerMask);
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			PhysicsWorld.IgnorePair(collider1, collider2, ignore);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			PhysicsWorld.layerIgnored[layer1 & 31, layer2 & 31] = ignore;
			PhysicsWorld.layerIgnored[layer2 & 31, layer1 & 31] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return PhysicsWorld.layerIgnored[layer1 & 31, layer2 & 31]; }
	}

	public struct RaycastHit
	{
		internal Vector3 _point, _normal;
		internal float _distance;
		internal Collider _collider;

		public Vector3 point { get { return _point; } }
		public Vector3 normal { get { return _normal; } }
		public float distance { get { return _distance; } }
		public Collider collider { get { return _collider; } }
		public Rigidbody rigidbody { get { return _collider != null ? _collider.attachedRigidbody : null; } }
		// As Unity: the rigidbody's transform if the collider has one, else the collider's.
		public Transform transform
		{
			get
			{
				if (_collider == null) return null;
				Rigidbody rb = _collider.attachedRigidbody;
				return rb != null ? rb.transform : _collider.transform;
			}
		}
	}

	// Layers by number: Unity's built-in ones and the game's own.
	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "vehicle";
			names[9] = "player";
			names[10] = "lowDistanceObj";
			names[11] = "sideBarrier";
			names[12] = "rampa";
			names[13] = "roadMarker";
		}

		int mask;
		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int m) { return new LayerMask { mask = m }; }

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] ?? "" : ""; }
	}
}
