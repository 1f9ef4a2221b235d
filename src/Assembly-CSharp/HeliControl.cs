using UnityEngine;

// The police helicopter VehicleManager sends after the player (heliPrefab): it flies above and behind
// the player, looking down at him, until the game's restart or end destroys it and sets
// currentHeliCount (helicopters out) back to 0.
public class HeliControl : MonoBehaviour {

	public static int currentHeliCount = 0;

	public float height = 20f;
	public float followDistance = 15f;
	public float maxSpeed = 45f;

	Transform player;

	void Awake () {
		currentHeliCount++;
	}

	void Update () {
		if(!player){
			GameObject p = GameObject.FindGameObjectWithTag("Player");
			if(!p)
				return;
			player = p.transform;
		}
		Vector3 target = player.position - player.forward * followDistance + Vector3.up * height;
		transform.position = Vector3.MoveTowards(transform.position, target, maxSpeed * Time.deltaTime);
		transform.LookAt(player);
	}
}
