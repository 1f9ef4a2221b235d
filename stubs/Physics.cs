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

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return PhysicsWorld.Raycast(origin, direction, distance, layerMask, out hitInfo);
		}

		// Colliders (triggers too) of the layers in layerMask that the sphere touches.
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return PhysicsWorld.OverlapSphere(position, radius, layerMask);
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			PhysicsWorld.layerIgnored[layer1 & 31, layer2 & 31] = ignore;
			PhysicsWorld.layerIgnored[layer2 & 31, layer1 & 31] = ignore;
		}
	}

	public struct RaycastHit
	{
		internal float _distance;
		internal Collider _collider;

		public float distance { get { return _distance; } }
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

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName); }
	}
}
