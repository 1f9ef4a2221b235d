// Stand-in for Unity's Time, Application, Network, Screen and Debug (UnityEngine), and the log of stand-in services.
using System;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		internal static bool inFixedStep;

		public static float timeScale
		{
			get { return scale; }
			set { scale = Math.Max(0f, value); }
		}

		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 1 / 3f;
		public static int frameCount;
		public static float time;
		internal static double unscaledTotal;

		// Inside FixedUpdate Unity answers the fixed step, as here.
		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : Engine.frameTime * scale; }
		}

		internal static void Reset()
		{
			scale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
			time = 0f;
			unscaledTotal = 0;
			inFixedStep = false;
		}

		internal static void EndFrame()
		{
			float dt = Engine.frameTime * scale;
			frameCount++;
			time += dt;
			unscaledTotal += Engine.frameTime;
		}
	}

	public static class Network
	{
		// Seconds since Engine.Reset, unscaled: the sum of the frame times.
		public static double time
		{
			get { return Time.unscaledTotal; }
		}
	}

	public enum RuntimePlatform
	{
		Android = 11
	}

	public static class Application
	{
		public static int loadedLevel;
		public static string loadedLevelName = "";

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static void LoadLevel(int index)
		{
			Engine.RequestLevel(index);
		}

		public static void LoadLevel(string name)
		{
			int index = Engine.SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' is not registered");
				return;
			}
			Engine.RequestLevel(index);
		}

		public static void Quit()
		{
			StandInLog.Report("Application.Quit");
			PlayerPrefs.Save();  // as Unity writes them on quit
		}

		internal static void Reset()
		{
			loadedLevel = 0;
			loadedLevelName = "";
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	// Kept quiet: messages go to standard error only when STANDIN_DEBUG is set.
	public static class Debug
	{
		static readonly bool verbose = Environment.GetEnvironmentVariable("STANDIN_DEBUG") != null;

		public static void Log(object message)
		{
			Write("Log", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		static void Write(string kind, object message)
		{
			if (verbose)
			{
				Console.Error.WriteLine(kind + ": " + message);
			}
		}
	}

	// Every stand-in service (Android activity, Google Play, the application) reports each call it receives here.
	public static class StandInLog
	{
		public static event Action<string> Reported;

		public static void Report(string line)
		{
			Action<string> handler = Reported;
			if (handler != null)
			{
				handler(line);
			}
		}

		internal static void Clear()
		{
			Reported = null;
		}
	}
}
