// Stand-in for Unity 4's component shortcuts (UnityEngine): rigidbody, collider, renderer, camera... as GetComponent.
namespace UnityEngine
{
	public partial class Component
	{
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public sealed partial class GameObject
	{
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
	}
}
