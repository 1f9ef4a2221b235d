// Stand-in for Unity's renderers, materials, shaders and textures (UnityEngine): plain holders of values, no drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		Material[] shared = new Material[0];
		[NonSerialized] Material[] instances;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public bool castShadows = true;
		public bool receiveShadows = true;
		public int sortingOrder;

		public bool isVisible
		{
			get { return isEnabled && (object)go != null && go.activeInHierarchy; }
		}

		// The originals.
		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set
			{
				shared = value == null ? new Material[0] : (Material[])value.Clone();
				instances = null;
			}
		}

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set
			{
				if (shared.Length == 0)
				{
					shared = new Material[1];
				}
				shared[0] = value;
				instances = null;
			}
		}

		// The renderer's own copies, named "<name> (Instance)", made on first access; they become its shared materials too.
		public Material[] materials
		{
			get
			{
				if (instances == null)
				{
					instances = new Material[shared.Length];
					for (int i = 0; i < shared.Length; i++)
					{
						instances[i] = (object)shared[i] == null ? null : new Material(shared[i]) { name = shared[i].name + " (Instance)" };
					}
				}
				return (Material[])instances.Clone();
			}
			set
			{
				shared = value == null ? new Material[0] : (Material[])value.Clone();
				instances = (Material[])shared.Clone();
			}
		}

		public Material material
		{
			get
			{
				Material[] all = materials;
				return all.Length > 0 ? all[0] : null;
			}
			set
			{
				Material[] all = materials;
				if (all.Length == 0)
				{
					all = new Material[1];
				}
				all[0] = value;
				materials = all;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> points = new List<Vector3>();
		public bool useWorldSpace = true;
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;

		public int positionCount
		{
			get { return points.Count; }
			set { SetVertexCount(value); }
		}

		public void SetVertexCount(int count)
		{
			while (points.Count < count)
			{
				points.Add(Vector3.zero);
			}
			if (points.Count > count)
			{
				points.RemoveRange(count, points.Count - count);
			}
		}

		public void SetPosition(int index, Vector3 position)
		{
			points[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return points[index];
		}

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f, endWidth = 1f;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

		// Any name gives a shader of that name.
		public static Shader Find(string name)
		{
			Shader s;
			if (!known.TryGetValue(name, out s))
			{
				s = new Shader { name = name };
				known[name] = s;
			}
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		readonly Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Shader shader;
		public int renderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			CopyPropertiesFromMaterial(source);
		}

		public Material(string contents)
		{
			shader = Shader.Find("Diffuse");
		}

		public void CopyPropertiesFromMaterial(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			Copy(source.colors, colors);
			Copy(source.floats, floats);
			Copy(source.textures, textures);
			Copy(source.offsets, offsets);
			Copy(source.scales, scales);
		}

		static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
		{
			to.Clear();
			foreach (KeyValuePair<string, T> pair in from)
			{
				to[pair.Key] = pair.Value;
			}
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public bool HasProperty(string propertyName)
		{
			return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetInt(string propertyName, int value) { floats[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
		public void SetTextureOffset(string propertyName, Vector2 value) { offsets[propertyName] = value; }
		public void SetTextureScale(string propertyName, Vector2 value) { scales[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		public int GetInt(string propertyName)
		{
			return (int)GetFloat(propertyName);
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public Vector2 GetTextureOffset(string propertyName)
		{
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public Vector2 GetTextureScale(string propertyName)
		{
			Vector2 v;
			return scales.TryGetValue(propertyName, out v) ? v : Vector2.one;
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public void Apply()
		{
		}
	}

	public class Cubemap : Texture
	{
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class Mesh : Object
	{
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh;
	}

	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2
	}

	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
	}

	public static class QualitySettings
	{
		static int level = 2;
		public static string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		public static float shadowDistance = 40f;
		public static int antiAliasing;
		public static int vSyncCount = 1;
		public static int pixelLightCount = 1;
		public static float lodBias = 1f;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			level = index;
		}

		public static int GetQualityLevel()
		{
			return level;
		}
	}

	public enum FogMode
	{
		Linear = 1,
		Exponential = 2,
		ExponentialSquared = 3
	}

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogDensity = 0.01f;
		public static float fogStartDistance;
		public static float fogEndDistance = 300f;
		public static FogMode fogMode = FogMode.ExponentialSquared;
		public static Color ambientLight = Color.gray;
		public static Material skybox;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
