using UnityEngine;

// The police helicopter VehicleManager sends after the player (heliPrefab). It climbs above and
// behind the player and follows him, looking at him, with its rotor ("rotor" child) turning and
// its sound playing. Outrun by more than escapeDistance, it counts as an escape from the cops; after
// chaseTime it gives up; either way it flies off and is destroyed. currentHeliCount: helicopters out.
public class HeliControl : MonoBehaviour {

	public static int currentHeliCount = 0;

	public float height = 20f;
	public float followDistance = 15f;
	public float maxSpeed = 45f;
	public float chaseTime = 60f;
	public float escapeDistance = 300f;
	public float rotorSpeed = 1500f;

	Transform trans;
	Transform player;
	Transform rotor;
	AudioSource sound;
	float chaseTimer = 0;
	bool leaving = false;
	bool counted = false;

	void Awake () {
		trans = transform;
		currentHeliCount++;
		counted = true;
	}

	void Start () {
		GameObject p = GameObject.FindGameObjectWithTag("Player");
		if(p)
			player = p.transform;
		rotor = trans.FindChild("rotor");
		sound = GetComponent<AudioSource>();
		if(sound){
			sound.loop = true;
			sound.playOnAwake = false;
		}
	}

	void Update () {
		float dt = Time.deltaTime;
		if(dt <= 0)
			return;

		if(rotor)
			rotor.Rotate(0, rotorSpeed * dt, 0, Space.Self);
		soundControl();

		if(!player){
			leave();
		}

		if(leaving){
			trans.position += (Vector3.up * 0.5f + trans.forward) * maxSpeed * dt;
			return;
		}

		Vector3 target = player.position - player.forward * followDistance + Vector3.up * height;
		trans.position = Vector3.MoveTowards(trans.position, target, maxSpeed * dt);
		trans.LookAt(player);

		if(GameData.CURRENT_GAME_STATE != GameState.PLAY)
			return;

		chaseTimer += dt;
		float distance = Vector3.Distance(trans.position, player.position);
		if(distance > escapeDistance){
			GameIstatistics.escapeCopCount++;
			GameIstatistics.eventDescQueue.Enqueue(new GameIstatistics.EventInfoData(EventType.EVENT, "ESCAPED FROM COP : " + GameIstatistics.escapeCopCount));
			leave();
		} else if(chaseTimer > chaseTime){
			leave();
		}
	}

	void leave () {
		if(leaving)
			return;
		leaving = true;
		uncount();
		Destroy(gameObject, 5f);
	}

	void soundControl () {
		if(!sound)
			return;
		if(GameData.isSoundEnabled && GameData.CURRENT_GAME_STATE != GameState.PAUSE){
			if(!sound.isPlaying)
				sound.Play();
			sound.volume = GameData.soundVolume;
		} else if(sound.isPlaying){
			sound.Stop();
		}
	}

	void uncount () {
		if(counted){
			counted = false;
			if(currentHeliCount > 0)
				currentHeliCount--;
		}
	}

	void OnDestroy () {
		uncount();
	}
}
