// Stand-in for Unity's message calls and coroutines (UnityEngine): methods found by name, private too, in any base class.
using System;
using System.Collections;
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

		internal static object Call(MonoBehaviour target, string name, object arg, bool hasArg)
		{
			object result;
			TryCall(target, name, arg, hasArg, out result);
			return result;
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

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal float waitUntil;
		internal Coroutine waitFor;
		internal bool done;
		internal int lastStepFrame = -1;
	}

	// Coroutines run to their first yield at once, then resume after Update (WaitForSeconds in scaled time).
	internal static class Coroutines
	{
		internal static readonly List<Coroutine> running = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine { routine = routine, owner = owner, methodName = methodName };
			running.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastStepFrame = Engine.frameSerial;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Engine.ReportException(c.owner, c.methodName ?? "coroutine", e);
				more = false;
			}
			if (!more)
			{
				c.done = true;
				running.Remove(c);
				return;
			}
			object current = c.routine.Current;
			c.waitUntil = 0;
			c.waitFor = null;
			if (current is WaitForSeconds)
			{
				c.waitUntil = Time.time + ((WaitForSeconds)current).seconds;
			}
			else if (current is Coroutine)
			{
				c.waitFor = (Coroutine)current;
			}
			else if (current is IEnumerator)
			{
				c.waitFor = Start(c.owner, (IEnumerator)current, null);
			}
		}

		internal static void Stop(MonoBehaviour owner, string methodName, IEnumerator routine)
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.owner == (object)owner && (methodName == null || c.methodName == methodName) && (routine == null || c.routine == routine))
				{
					c.done = true;
					running.Remove(c);
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			Stop(owner, null, null);
		}

		internal static void Resume()
		{
			foreach (Coroutine c in running.ToArray())
			{
				if (c.done || !running.Contains(c))
				{
					continue;
				}
				if (c.waitFor != null && !c.waitFor.done)
				{
					continue;
				}
				if (c.waitUntil > Time.time || c.lastStepFrame == Engine.frameSerial)
				{
					continue;
				}
				Step(c);
			}
		}
	}
}
