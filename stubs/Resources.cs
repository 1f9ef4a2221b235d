// Stand-in for Unity's Resources (UnityEngine): assets the start registers under their paths; unregistered paths give null.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset)
		{
			assets[path] = asset;
		}

		internal static void Clear()
		{
			assets.Clear();
		}

		public static Object Load(string path)
		{
			Object asset;
			return assets.TryGetValue(path, out asset) && asset ? asset : null;
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path) as T;
		}
	}
}
