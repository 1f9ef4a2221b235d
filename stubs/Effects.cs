// Stand-in for Unity's ParticleSystem and Animator (UnityEngine): plain holders; Animator keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public bool loop = true;
		public bool playOnAwake = true;
		public float duration = 5f;
		public float startLifetime = 5f;
		public float startSpeed = 5f;
		public float startSize = 1f;
		public float startRotation;
		public Color startColor = Color.white;
		public float gravityModifier;
		public float playbackSpeed = 1f;
		public int emitted;

		[System.NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public bool isPaused { get { return false; } }
		public int particleCount { get { return playing && enableEmission ? 1 : 0; } }

		internal override void OnEngineAwake()
		{
			if (playOnAwake)
			{
				playing = true;
			}
		}

		public void Play(bool withChildren = true)
		{
			playing = true;
		}

		public void Stop(bool withChildren = true)
		{
			playing = false;
		}

		public void Pause(bool withChildren = true)
		{
			playing = false;
		}

		public void Clear(bool withChildren = true)
		{
		}

		public void Emit(int count)
		{
			emitted += count;
		}
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		[System.NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[System.NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		[System.NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		[System.NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();

		public float speed = 1f;
		public bool applyRootMotion;
		public RuntimeAnimatorController runtimeAnimatorController;

		// The last state Play / CrossFade asked for.
		public string playedState;

		public void SetBool(string name, bool value) { bools[name] = value; }

		public bool GetBool(string name)
		{
			bool v;
			return bools.TryGetValue(name, out v) && v;
		}

		public void SetFloat(string name, float value) { floats[name] = value; }

		public float GetFloat(string name)
		{
			float v;
			return floats.TryGetValue(name, out v) ? v : 0f;
		}

		public void SetInteger(string name, int value) { ints[name] = value; }

		public int GetInteger(string name)
		{
			int v;
			return ints.TryGetValue(name, out v) ? v : 0;
		}

		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }

		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { playedState = stateName; }
		public void CrossFade(string stateName, float transitionDuration, int layer = -1) { playedState = stateName; }
	}
}
