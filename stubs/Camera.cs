// Stand-in for Unity's Camera (UnityEngine): the values the game sets and reads.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float farClipPlane = 1000f;
		public float[] layerCullDistances = new float[32];
		public int renderCount;

		public void Render()
		{
			renderCount++;
		}
	}
}
