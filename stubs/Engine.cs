// Stand-in for Unity's player loop (UnityEngine): the host API the start drives (Engine), scenes, activation, destroys, Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Engine
	{
		// The fixed time of one frame; Time.deltaTime = frameTime * Time.timeScale.
		public static float frameTime = 1 / 30f;

		// What game code threw inside a message (Unity logs it and goes on); also written to standard error.
		public static readonly List<Exception> exceptions = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static long invokeCount;
		static float fixedAccumulator;
		static bool inFrame, building, loading;
		static int pendingLevel = -1;

		class InvokeEntry
		{
			public MonoBehaviour target;
			public string method;
			public float due;
			public long order;
		}

		// Drops every object, scene, registered resource; resets Time, Input, Application; reloads PlayerPrefs.
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
				{
					c.destroyed = true;
				}
			}
			objects.Clear();
			behaviours.Clear();
			scenes.Clear();
			destroys.Clear();
			invokes.Clear();
			exceptions.Clear();
			reported.Clear();
			fixedAccumulator = 0;
			inFrame = building = loading = false;
			pendingLevel = -1;
			Resources.Clear();
			Time.Reset();
			Input.Reset();
			Application.Reset();
			StandInLog.Clear();
			PlayerPrefs.Load();
		}

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		internal static int SceneIndex(string name)
		{
			foreach (KeyValuePair<int, KeyValuePair<string, Action>> s in scenes)
			{
				if (s.Value.Key == name)
				{
					return s.Key;
				}
			}
			return -1;
		}

		// A template outside the scene: never updated nor found; its components get no Awake.
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (!mb.destroyed && !mb.go.prefab && mb.go.activeInHierarchy)
				{
					object result;
					Messages.TryCall(mb, "OnApplicationPause", paused, true, out result);
				}
			}
			if (paused)
			{
				PlayerPrefs.Save();  // as Unity on Android writes them when the app goes to the background
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		// One frame: Start, FixedUpdate + physics steps, Update, Invokes, coroutines, LateUpdate, destroys, level load.
		public static void Frame()
		{
			inFrame = true;
			try
			{
				RunStarts();
				if (Time.fixedDeltaTime > 0)
				{
					fixedAccumulator = Math.Min(fixedAccumulator + Time.deltaTime, Time.maximumDeltaTime);
					while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0)
					{
						fixedAccumulator -= Time.fixedDeltaTime;
						RunStarts();
						Time.inFixedStep = true;
						CallAll("FixedUpdate");
						Time.inFixedStep = false;
						PhysicsWorld.Step(Time.fixedDeltaTime);
					}
				}
				else
				{
					fixedAccumulator = 0;
				}
				RunStarts();
				CallAll("Update");
				RunInvokes();
				CallAll("LateUpdate");
				RunDestroys();
			}
			finally
			{
				Time.inFixedStep = false;
				inFrame = false;
			}
			LoadPendingLevel();
			Input.EndFrame();
			Time.EndFrame();
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			for (int i = 0; i < objects.Count; i++)
			{
				GameObject go = objects[i];
				if (!go.prefab && !go.destroyed)
				{
					yield return go;
				}
			}
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && !mb.go.prefab && mb.enabled && mb.go.activeInHierarchy;
		}

		static void RunStarts()
		{
			for (int round = 0; round < 100; round++)
			{
				List<MonoBehaviour> todo = behaviours.FindAll(mb => !mb.started && mb.awoken && Live(mb));
				if (todo.Count == 0)
				{
					return;
				}
				foreach (MonoBehaviour mb in todo)
				{
					if (!mb.started && Live(mb))
					{
						mb.started = true;
						Messages.Call(mb, "Start");
					}
				}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started && Live(mb) && Messages.Has(mb, message))
				{
					Messages.Call(mb, message);
				}
			}
		}

		// Awake (once) and OnEnable of the components of an active live object and its active children.
		internal static void Activate(GameObject go)
		{
			if (building || go.prefab || go.destroyed || !go.activeInHierarchy)
			{
				return;
			}
			ActivateTree(go);
		}

		static void ActivateTree(GameObject go)
		{
			if (!go.activeSelf || go.destroyed)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				Wake(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				ActivateTree(child.gameObject);
			}
		}

		static void Wake(Component c)
		{
			if (c.destroyed || !c.go.activeInHierarchy)
			{
				return;
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (!c.awoken)
			{
				c.awoken = true;
				if ((object)mb != null)
				{
					Messages.Call(mb, "Awake");
				}
				else
				{
					c.OnEngineAwake();
				}
			}
			Behaviour b = c as Behaviour;
			if ((object)b != null && b.enabled && !c.enableSent && !c.destroyed && c.go.activeInHierarchy)
			{
				c.enableSent = true;
				if ((object)mb != null)
				{
					Messages.Call(mb, "OnEnable");
				}
			}
		}

		internal static void Enable(Behaviour b)
		{
			Wake(b);
		}

		internal static void Disable(Component c)
		{
			if (!c.enableSent)
			{
				return;
			}
			c.enableSent = false;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				Messages.Call(mb, "OnDisable");
			}
		}

		internal static void Deactivate(GameObject go)
		{
			if (go.prefab)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				Disable(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Deactivate(child.gameObject);
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if ((object)obj != null && !obj.destroyed)
			{
				destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 100; round++)
			{
				List<KeyValuePair<Object, float>> due = destroys.FindAll(d => d.Value <= Time.time);
				if (due.Count == 0)
				{
					return;
				}
				destroys.RemoveAll(d => d.Value <= Time.time);
				foreach (KeyValuePair<Object, float> d in due)
				{
					DestroyNow(d.Key);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if ((object)go != null)
			{
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				DestroyTree(go);
				Transform parent = go.transform.parent;
				if ((object)parent != null)
				{
					parent.children.Remove(go.transform);
				}
			}
			else if ((object)component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Can't destroy Transform component of " + component.name);
					return;
				}
				Disable(component);
				DestroyComponent(component);
				component.go.components.Remove(component);
			}
			else
			{
				obj.destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				DestroyComponent(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				DestroyTree(child.gameObject);
			}
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				if (mb.awoken && !mb.go.prefab)
				{
					Messages.Call(mb, "OnDestroy");
				}
				behaviours.Remove(mb);
				CancelInvokes(mb, null);
			}
			c.destroyed = true;
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, order = invokeCount++ });
		}

		internal static void CancelInvokes(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			List<InvokeEntry> due = invokes.FindAll(e => e.due <= Time.time);
			due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.order.CompareTo(b.order));
			foreach (InvokeEntry e in due)
			{
				if (!invokes.Contains(e))
				{
					continue;
				}
				if (e.target.destroyed)
				{
					invokes.Remove(e);
					continue;
				}
				invokes.Remove(e);
				Messages.Call(e.target, e.method);
			}
		}

		// Application.LoadLevel: at frame end during a frame, at once outside one.
		internal static void RequestLevel(int index)
		{
			pendingLevel = index;
			if (!inFrame && !loading)
			{
				LoadPendingLevel();
			}
		}

		static void LoadPendingLevel()
		{
			while (pendingLevel >= 0)
			{
				int index = pendingLevel;
				pendingLevel = -1;
				LoadLevelNow(index);
			}
		}

		static void LoadLevelNow(int index)
		{
			KeyValuePair<string, Action> scene;
			if (!scenes.TryGetValue(index, out scene))
			{
				Debug.LogError("Level " + index + " is not registered");
				return;
			}
			loading = true;
			try
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (!go.prefab && !go.destroyed && (object)go.transform.parent == null && !go.kept)
					{
						DestroyNow(go);
					}
				}
				Application.loadedLevel = index;
				Application.loadedLevelName = scene.Key;
				// Scene data first, then Awake and OnEnable of all, as a Unity scene load.
				building = true;
				try
				{
					scene.Value();
				}
				finally
				{
					building = false;
				}
				foreach (GameObject go in objects.ToArray())
				{
					if (!go.prefab && !go.destroyed && (object)go.transform.parent == null)
					{
						Activate(go);
					}
				}
				foreach (MonoBehaviour mb in behaviours.ToArray())
				{
					if (!mb.destroyed && !mb.go.prefab && mb.go.activeInHierarchy)
					{
						object result;
						Messages.TryCall(mb, "OnLevelWasLoaded", index, true, out result);
					}
				}
			}
			finally
			{
				loading = false;
			}
		}

		static readonly HashSet<string> reported = new HashSet<string>();

		// Kept (the first 1000) and written once per kind to standard error; STANDIN_DEBUG adds the stack.
		internal static void ReportException(MonoBehaviour target, string method, Exception e)
		{
			if (exceptions.Count < 1000)
			{
				exceptions.Add(e);
			}
			string line = "Exception in " + target.GetType().Name + "." + method + ": " + e.GetType().Name + ": " + e.Message;
			if (reported.Add(line))
			{
				Console.Error.WriteLine(line + (Environment.GetEnvironmentVariable("STANDIN_DEBUG") != null ? "\n" + e.StackTrace : ""));
			}
		}
	}
}
