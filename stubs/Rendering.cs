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

	public class LineRenderer : Renderer
	{
		readonly List<Vector3> points = new List<Vector3>();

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

		public void CopyPropertiesFromMaterial(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			Copy(source.colors, colors);
			Copy(source.floats, floats);
			Copy(source.textures, textures);
		}

		static void Copy<T>(Dictionary<string, T> from, Dictionary<string, T> to)
		{
			to.Clear();
			foreach (KeyValuePair<string, T> pair in from)
			{
				to[pair.Key] = pair.Value;
			}
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
		public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Color c;
			return colors.TryGetValue(propertyName, out c) ? c : Color.white;
		}

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class Cubemap : Texture
	{
	}

	public class Sprite : Object
	{
	}

	public static class QualitySettings
	{
		static int level = 2;

		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
		{
			level = index;
		}

		public static int GetQualityLevel()
		{
			return level;
		}
	}

	public static class RenderSettings
	{
		public static bool fog;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
