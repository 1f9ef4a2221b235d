// Stand-in for Unity's audio (UnityEngine): AudioSource and AudioClip hold what the game sets; nothing is heard.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;  // seconds; 0: a playing source plays until stopped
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
		public int priority = 128;

		[System.NonSerialized] bool playing;
		[System.NonSerialized] double playStart;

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

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip oneShot)
		{
			PlayOneShot(oneShot, 1f);
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
		}
	}
}
