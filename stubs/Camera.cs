// Stand-in for Unity's Camera (UnityEngine): the values the game sets and reads, a plain perspective for screen points.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;
		public float aspect = (float)Screen.width / Screen.height;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Color backgroundColor = Color.black;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float[] layerCullDistances = new float[32];
		public int renderCount;

		// The first enabled camera tagged "MainCamera" on an active scene object.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects())
				{
					if (go.tag == "MainCamera" && go.activeInHierarchy)
					{
						Camera c = go.GetComponent<Camera>();
						if ((object)c != null && c.enabled)
						{
							return c;
						}
					}
				}
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get
			{
				return Array.FindAll(Object.FindObjectsOfType<Camera>(), c => c.enabled);
			}
		}

		public void Render()
		{
			renderCount++;
		}

		// Pixels from the bottom left, z the distance along the view.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = transform.InverseTransformPoint(position);
			float z = local.z;
			float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * Math.Max(Math.Abs(z), 1e-6f);
			float halfWidth = halfHeight * Screen.width / Screen.height;
			float x = (local.x / halfWidth * 0.5f + 0.5f) * Screen.width;
			float y = (local.y / halfHeight * 0.5f + 0.5f) * Screen.height;
			return new Vector3(x, y, z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width - 0.5f) * 2f * halfWidth, (position.y / Screen.height - 0.5f) * 2f * halfHeight, position.z);
			return transform.TransformPoint(local);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}
}
