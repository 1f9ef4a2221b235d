// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in memory at once, written to a file (PlayerPrefs.path) on Save, on
// Application.Quit and when the app goes to the background.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// The file: PLAYERPREFS_PATH from the environment, else "playerprefs.prefs" in the working directory.
		public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.prefs";

		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static bool loaded;

		// One entry a line: kind (i, f, s), tab, key, tab, value; tabs, newlines and backslashes escaped.
		internal static void Load()
		{
			values.Clear();
			loaded = true;
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]), text = Unescape(parts[2]);
				switch (parts[0])
				{
					case "i": values[key] = int.Parse(text, CultureInfo.InvariantCulture); break;
					case "f": values[key] = float.Parse(text, CultureInfo.InvariantCulture); break;
					case "s": values[key] = text; break;
				}
			}
		}

		static void EnsureLoaded()
		{
			if (!loaded)
			{
				Load();
			}
		}

		public static void Save()
		{
			EnsureLoaded();
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string text = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, sb.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) { EnsureLoaded(); values[key] = value; }
		public static void SetFloat(string key, float value) { EnsureLoaded(); values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			EnsureLoaded();
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			EnsureLoaded();
			object v;
			return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}
	}
}
