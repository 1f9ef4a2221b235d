// Stand-in for Unity's Component, Behaviour and MonoBehaviour (UnityEngine): Invoke, the shortcuts.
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

		// Engine components (audio, particles) hear of activation here; MonoBehaviours get messages instead.
		internal virtual void OnEngineAwake()
		{
		}

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			go.SendMessage(methodName, value, options);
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
	}

	public class MonoBehaviour : Behaviour
	{
		// Calls the method after time seconds of scaled time (in the frame's Invoke step).
		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			Engine.CancelInvokes(this, null);
		}
	}
}
