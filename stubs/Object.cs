// Stand-in for Unity's Object (UnityEngine): names, Unity's null semantics, Instantiate, Destroy and the finds.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.destroyed;
		}

		// A destroyed object equals null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return IsNull(this);
			}
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode()
		{
			return RuntimeHelpers.GetHashCode(this);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, true, position, rotation);
		}

		// Done at frame end (or after t seconds of scaled time).
		public static void Destroy(Object obj, float t = 0f)
		{
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyObject(Object obj, float t = 0f)
		{
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if ((object)go != null)
			{
				go.transform.root.gameObject.kept = true;
			}
		}

		// Components (or GameObjects) of active scene objects; prefabs and assets are left out.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed)
					{
						found.Add(c);
					}
				}
			}
			return found.ToArray();
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] typed = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
			{
				typed[i] = (T)all[i];
			}
			return typed;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
