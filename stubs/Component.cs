// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): Invoke, coroutines, the shortcuts.
using System;
using System.Collections;

namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject go;
		internal bool awoken;      // Awake sent (or the engine component switched on)
		internal bool enableSent;  // OnEnable sent, OnDisable not yet
		internal bool started;     // Start sent

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return (object)go == null ? null : go.transform; }
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public override string name
		{
			get { return (object)go == null ? base.name : go.name; }
			set
			{
				if ((object)go == null)
				{
					base.name = value;
				}
				else
				{
					go.name = value;
				}
			}
		}

		public bool CompareTag(string otherTag)
		{
			return go.tag == otherTag;
		}

		// Engine components (audio, particles) hear of activation here; MonoBehaviours get messages instead.
		internal virtual void OnEngineAwake()
		{
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type, bool includeInactive = false) { return go.GetComponentInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			go.SendMessage(methodName, null, options);
		}

		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.BroadcastMessage(methodName, parameter, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessageUpwards(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		// Switching a behaviour of an active object sends OnEnable / OnDisable.
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value)
				{
					return;
				}
				isEnabled = value;
				if ((object)go == null || go.prefab || !awoken)
				{
					return;
				}
				if (value && go.activeInHierarchy)
				{
					Engine.Enable(this);
				}
				else if (!value)
				{
					Engine.Disable(this);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && (object)go != null && go.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		// Calls the method after time seconds of scaled time (in the frame's Invoke step).
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Engine.CancelInvokes(this, methodName);
		}

		public bool IsInvoking()
		{
			return Engine.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return Engine.IsInvoking(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutines.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			IEnumerator routine = Messages.Call(this, methodName, value, value != null) as IEnumerator;
			return routine == null ? null : Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Coroutines.Stop(this, methodName, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Coroutines.Stop(this, null, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				Coroutines.Stop(this, null, routine.routine);
			}
		}

		public void StopAllCoroutines()
		{
			Coroutines.Stop(this, null, null);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}
}
