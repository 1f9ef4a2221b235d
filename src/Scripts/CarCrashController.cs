using UnityEngine;
using System;

// On every car (player, rival, police): a hit while the game is played costs health, by the impact
// speed over the car's strength. The player's hits go to the statistics, the crash sound and the
// camera (OnCarCrash); a wrecked player ends the game, a wrecked interceptor rival is eliminated.
public class CarCrashController : MonoBehaviour {

	public static event Action OnCarCrash;

	//smoke of a badly damaged car (BaseCarControl turns it on under a quarter of health)
	public ParticleSystem damageParticle;

	//impact (m/s) under which a touch does no harm, and health lost per m/s at strength 1
	public float minImpact = 3f;
	public float damagePerImpact = 0.004f;

	BaseCarControl baseCarControl;
	Transform lastHit;
	float lastHitTime = -100;

	void Awake () {
		baseCarControl = GetComponent<BaseCarControl>();
		Transform t = transform.FindChild("damageParticle");
		if(t)
			damageParticle = t.GetComponent<ParticleSystem>();
		if(!damageParticle){
			GameObject smoke = new GameObject("damageParticle");
			smoke.transform.parent = transform;
			smoke.transform.localPosition = new Vector3(0, 0.8f, baseCarControl ? baseCarControl.carHeight : 1.5f);
			damageParticle = smoke.AddComponent<ParticleSystem>();
		}
		damageParticle.enableEmission = false;
	}

	void OnCollisionEnter (Collision coll) {
		if(GameData.CURRENT_GAME_STATE != GameState.PLAY || baseCarControl == null)
			return;
		if(baseCarControl.isOtherPlayer && baseCarControl.carType == CarType.RIVAL && GameData.CURRENT_GAME_TYPE != GameType.INTERCEPTOR)
			return;

		Transform other = coll.transform;
		Rigidbody otherBody = findBody(other);
		if(otherBody == rigidbody)
			return;
		float impact = coll.relativeVelocity.magnitude;
		if(impact < minImpact)
			return;

		Transform hitRoot = otherBody ? otherBody.transform : other;
		if(hitRoot == lastHit && Time.time - lastHitTime < 0.5f)
			return;
		lastHit = hitRoot;
		lastHitTime = Time.time;

		float strength = baseCarControl.carType == CarType.PLAYER ? baseCarControl.strengthUpgrade : baseCarControl.strength;
		strength = Mathf.Max(0.1f, strength);
		baseCarControl.health = Mathf.Max(0, baseCarControl.health - impact * damagePerImpact / strength);

		switch(baseCarControl.carType){
		case CarType.PLAYER:
			playerHit(hitRoot, impact);
			break;
		case CarType.RIVAL:
			if(baseCarControl.health <= 0 && GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR){
				GameIstatistics.eliminateCount++;
				GameIstatistics.lastEliminatedRacer = transform;
				GameData.CURRENT_GAME_STATE = GameState.GAMOVERPREPARE;
			}
			break;
		case CarType.POLICE:
			break;
		}
	}

	void playerHit (Transform hitRoot, float impact) {
		if(hitRoot.GetComponent<VehicleControl>() != null){
			GameIstatistics.vehicleHitCount++;
			GameIstatistics.vehicleHitDistance = GameIstatistics.distance;
		}
		BaseCarControl otherCar = hitRoot.GetComponent<BaseCarControl>();
		if(otherCar != null && otherCar.carType == CarType.RIVAL){
			GameIstatistics.rivalHitCount++;
		}

		PlayerCarSoundController.crashType = impact > 15f ? 0 : 1;
		if(OnCarCrash != null)
			OnCarCrash();

		if(baseCarControl.health <= 0){
			GameData.CURRENT_GAME_STATE = GameState.GAMOVERPREPARE;
		}
	}

	//the body a collider belongs to: its own rigidbody or the nearest parent's
	static Rigidbody findBody (Transform t) {
		while(t != null){
			if(t.rigidbody)
				return t.rigidbody;
			t = t.parent;
		}
		return null;
	}
}
