// Stand-in for Unity's ParticleSystem and Animator (UnityEngine): plain holders; Animator keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public class Animator : Behaviour
	{
		[System.NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		public void SetBool(string name, bool value) { bools[name] = value; }

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}
	}
}
