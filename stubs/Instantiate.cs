// Stand-in for Unity's Object.Instantiate (UnityEngine): deep copy of a hierarchy, fields copied, references into the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		sealed class ByReference : IEqualityComparer<object>
		{
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject;
			Component component = original as Component;
			if ((object)go == null && (object)component == null)
			{
				Object asset = original is Material ? new Material((Material)original) : original.ShallowCopy();
				asset.name = original.name + "(Clone)";
				return asset;
			}
			GameObject source = (object)go != null ? go : component.gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(new ByReference());
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			Transform st = source.transform, ct = copy.transform;
			ct.localPosition = placed ? position : st.position;
			ct.localRotation = placed ? rotation : st.rotation;
			ct.localScale = st.localScale;
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					CopyFields(pair.Key, pair.Value, typeof(Component), map);
				}
			}
			Engine.Activate(copy);
			return (object)go != null ? copy : (Object)map[component];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.isStatic = source.isStatic;
			copy.SetActiveQuiet(source.activeSelf);
			map[source] = copy;
			map[source.transform] = copy.transform;
			if ((object)parent != null)
			{
				copy.transform.AttachQuiet(parent);
			}
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.children)
			{
				CopyTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		// Instance fields of the type and its bases below stop; [NonSerialized] ones are left as the new object has them.
		static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && f.FieldType.IsValueType == false && t.Assembly == typeof(Object).Assembly)
					{
						continue;
					}
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			object known;
			if (value is Object)
			{
				return map.TryGetValue(value, out known) ? known : value;
			}
			Type type = value.GetType();
			if (type.IsValueType || value is string || value is Delegate || value is Type)
			{
				return value;
			}
			if (map.TryGetValue(value, out known))
			{
				return known;
			}
			if (type.IsArray)
			{
				Array source = (Array)value;
				if (source.Rank != 1)
				{
					return value;
				}
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				map[value] = copy;
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), map), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				map[value] = list;
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map));
				}
				return list;
			}
			string ns = type.Namespace ?? "";
			if (ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft."))
			{
				return value;
			}
			// The game's own (serializable) classes are copied member by member, as Unity serializes them.
			object obj = RuntimeHelpers.GetUninitializedObject(type);
			map[value] = obj;
			CopyFields(value, obj, typeof(object), map);
			return obj;
		}
	}
}
