// Stand-in for Unity's GameObject (UnityEngine): components, tag, layer, activation, finds and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool prefab;  // a template outside the scene (Engine.NewPrefab)
		internal bool kept;    // DontDestroyOnLoad (on the root)
		bool active = true;
		readonly Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			ownTransform = new Transform();
			ownTransform.go = this;
			components.Add(ownTransform);
			Engine.Register(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = ownTransform.parent;
				return active && ((object)parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public bool isStatic;

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			bool now = activeInHierarchy;
			if (was == now)
			{
				return;
			}
			if (now)
			{
				Engine.Activate(this);
			}
			else
			{
				Engine.Deactivate(this);
			}
		}

		internal void SetActiveQuiet(bool value)
		{
			active = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.Activate(this);
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour)
			{
				Engine.behaviours.Add((MonoBehaviour)c);
			}
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
			{
				if (c.GetType().Name == type && !c.destroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T && !c.destroyed)
				{
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		// This object and its children depth first; inactive objects are left out unless includeInactive.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			CollectInChildren(this, includeInactive, found);
			return found.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components)
			{
				if (c is T && !c.destroyed)
				{
					found.Add((T)(object)c);
				}
			}
			foreach (Transform child in go.transform.children)
			{
				CollectInChildren(child.gameObject, includeInactive, found);
			}
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		// Calls the named method on every MonoBehaviour of this object, as Unity does.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = Messages.SendToObject(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// First active scene object of that name; a path "a/b" goes down from a root "a".
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject go in Engine.SceneObjects())
				{
					if ((object)go.transform.parent == null && go.name == rootName && go.activeInHierarchy)
					{
						if (slash < 0)
						{
							return go;
						}
						Transform t = go.transform.Find(path.Substring(slash + 1));
						if ((object)t != null && t.gameObject.activeInHierarchy)
						{
							return t.gameObject;
						}
					}
				}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}
}
