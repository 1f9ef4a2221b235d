// Stand-in for Unity's message calls (UnityEngine): methods found by name, private too, in any base class.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		// The methods of that name with no or one parameter, most derived first.
		static MethodInfo[] Find(Type type, string name)
		{
			MethodInfo[] methods;
			if (cache.TryGetValue((type, name), out methods))
			{
				return methods;
			}
			List<MethodInfo> found = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						found.Add(m);
					}
				}
				if (found.Count > 0)
				{
					break;
				}
			}
			methods = found.ToArray();
			cache[(type, name)] = methods;
			return methods;
		}

		internal static bool Has(MonoBehaviour target, string name)
		{
			return Find(target.GetType(), name).Length > 0;
		}

		// Calls target.name(arg) (or name() when it takes nothing); false when there is no such method.
		internal static bool TryCall(MonoBehaviour target, string name, object arg, bool hasArg, out object result)
		{
			result = null;
			MethodInfo[] methods = Find(target.GetType(), name);
			if (methods.Length == 0)
			{
				return false;
			}
			MethodInfo chosen = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)))
				{
					chosen = m;
					break;
				}
				if (ps.Length == 0 && chosen == null)
				{
					chosen = m;
				}
			}
			if (chosen == null)
			{
				Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name);
				return false;
			}
			try
			{
				result = chosen.Invoke(target, chosen.GetParameters().Length == 1 ? new[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Engine.ReportException(target, name, e.InnerException ?? e);
			}
			return true;
		}

		internal static void Call(MonoBehaviour target, string name)
		{
			object result;
			TryCall(target, name, null, false, out result);
		}

		// SendMessage: every MonoBehaviour of an active object, enabled or not, as Unity does.
		internal static bool SendToObject(GameObject go, string name, object value)
		{
			if (go.destroyed || !go.activeInHierarchy)
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				object result;
				if ((object)mb != null && !mb.destroyed && TryCall(mb, name, value, true, out result))
				{
					received = true;
				}
			}
			return received;
		}
	}
}
