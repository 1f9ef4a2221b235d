// Stand-in for Unity's audio (UnityEngine): AudioSource and AudioClip hold what the game sets; nothing is heard.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;  // seconds; 0: a playing source plays until stopped
	}

	public enum AudioRolloffMode
	{
		Logarithmic = 0,
		Linear = 1,
		Custom = 2
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		public float dopplerLevel = 1f;
		public float minDistance = 1f;
		public float maxDistance = 500f;
		public float panLevel = 1f;
		public float spatialBlend;
		public float spread;
		public int priority = 128;
		public bool ignoreListenerVolume;
		public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;

		[System.NonSerialized] bool playing;
		[System.NonSerialized] double playStart;

		// The clips PlayOneShot was given, in order.
		[System.NonSerialized] public List<AudioClip> oneShots = new List<AudioClip>();

		public bool isPlaying
		{
			get
			{
				if (playing && !loop && (object)clip != null && clip.length > 0f && Time.unscaledTotal - playStart >= clip.length / System.Math.Max(pitch, 0.01f))
				{
					playing = false;
				}
				return playing;
			}
		}

		public float time
		{
			get { return playing ? (float)(Time.unscaledTotal - playStart) : 0f; }
			set { playStart = Time.unscaledTotal - value; }
		}

		internal override void OnEngineAwake()
		{
			if (playOnAwake && (object)clip != null && enabled)
			{
				Play();
			}
		}

		public void Play()
		{
			if ((object)clip == null)
			{
				return;
			}
			playing = true;
			playStart = Time.unscaledTotal;
		}

		public void Play(ulong delay)
		{
			Play();
		}

		public void Stop()
		{
			playing = false;
		}

		public void Pause()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			PlayOneShot(oneShot, 1f);
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShots == null)
			{
				oneShots = new List<AudioClip>();
			}
			oneShots.Add(oneShot);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
