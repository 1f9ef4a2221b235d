using UnityEngine;

// Engine sound of the player's car, on the car's sound prefab. It loops the AudioSources it holds:
// one source is pitched by the rpm; several are layers from low to high rpm, cross-faded by the rpm.
// PlayerCarSoundController sets rpm and volume each frame and calls start() / stop().
public class CarSoundFx : MonoBehaviour {

	public float rpm = 0;
	public float volume = 0;

	//rpm range the layers are spread over, and the rpm a layer plays at its own pitch
	public float minRpm = 1000;
	public float maxRpm = 7000;
	public float baseRpm = 3000;

	AudioSource[] sources = new AudioSource[0];
	bool isStarted = false;

	void Awake () {
		sources = GetComponentsInChildren<AudioSource>();
		foreach(AudioSource s in sources){
			s.loop = true;
			s.playOnAwake = false;
			s.volume = 0;
		}
	}

	public void start () {
		isStarted = true;
		foreach(AudioSource s in sources){
			if(!s.isPlaying)
				s.Play();
		}
	}

	public void stop () {
		isStarted = false;
		foreach(AudioSource s in sources){
			if(s.isPlaying)
				s.Stop();
		}
	}

	void Update () {
		if(!isStarted || sources.Length == 0)
			return;

		if(sources.Length == 1){
			sources[0].pitch = Mathf.Clamp(Mathf.Max(rpm, minRpm) / baseRpm, 0.3f, 3f);
			sources[0].volume = volume;
			return;
		}

		float spacing = (maxRpm - minRpm) / (sources.Length - 1);
		float r = Mathf.Clamp(rpm, minRpm, maxRpm);
		for(int i = 0; i < sources.Length; i++){
			float center = minRpm + spacing * i;
			float weight = Mathf.Clamp01(1f - Mathf.Abs(r - center) / spacing);
			sources[i].volume = volume * weight;
			sources[i].pitch = Mathf.Clamp(r / center, 0.3f, 3f);
		}
	}
}
