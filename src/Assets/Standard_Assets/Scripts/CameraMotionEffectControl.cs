using UnityEngine;

// On the game camera. CameraControl places the camera each frame, then calls these to add to it:
// a light shake growing with the player's speed on the road, a hard shake that dies out after a
// crash or a landing (setCrashEffect, and every crash of the player), and a wider view with nitro.
public class CameraMotionEffectControl : MonoBehaviour {

	//shake (m) at the speed of roadShakeSpeed (m/s)
	public float roadShakeAmount = 0.03f;
	public float roadShakeSpeed = 50f;
	//shake (m) and roll (degrees) of a full crash effect, and how fast it dies out (per second)
	public float crashShakeAmount = 0.4f;
	public float crashRoll = 4f;
	public float crashDecay = 2f;
	//extra field of view with nitro
	public float nitroZoom = 10f;

	float crashVal = 0;
	float zoomVal = 0;
	float appliedFov = -1;
	float appliedZoom = 0;
	BaseCarControl player;

	void OnEnable () {
		CarCrashController.OnCarCrash += onCarCrash;
	}

	void OnDisable () {
		CarCrashController.OnCarCrash -= onCarCrash;
	}

	void onCarCrash () {
		setCrashEffect(1f);
	}

	public void setCrashEffect (float val) {
		crashVal = Mathf.Max(crashVal, val);
	}

	public void roadShake () {
		if(PlayerCarController.isFlying)
			return;
		float amount = roadShakeAmount * Mathf.Clamp01(GameIstatistics.currentSpeed / roadShakeSpeed);
		if(amount <= 0)
			return;
		transform.position += new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), Random.Range(-amount, amount));
	}

	public void crashEffect () {
		if(crashVal <= 0)
			return;
		float amount = crashShakeAmount * crashVal;
		transform.position += new Vector3(Random.Range(-amount, amount), Random.Range(-amount, amount), Random.Range(-amount, amount));
		transform.Rotate(0, 0, Random.Range(-crashRoll, crashRoll) * crashVal, Space.Self);
		crashVal = Mathf.Max(0, crashVal - crashDecay * Time.deltaTime);
	}

	public void zoomEffect () {
		if(!camera)
			return;
		if(player == null){
			GameObject p = GameObject.FindGameObjectWithTag("Player");
			if(p)
				player = p.GetComponent<BaseCarControl>();
		}
		bool nitro = player != null && player.playerCarController != null && player.playerCarController.isNitro
			&& GameData.CURRENT_GAME_STATE == GameState.PLAY;
		zoomVal = Mathf.Lerp(zoomVal, nitro ? nitroZoom : 0, 3f * Time.deltaTime);

		//the in-game panel sets a fresh field of view each frame; without it, take back the last zoom
		float baseFov = camera.fieldOfView;
		if(baseFov == appliedFov)
			baseFov -= appliedZoom;
		camera.fieldOfView = baseFov + zoomVal;
		appliedFov = camera.fieldOfView;
		appliedZoom = zoomVal;
	}
}
