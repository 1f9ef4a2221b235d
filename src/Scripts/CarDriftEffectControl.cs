using UnityEngine;

// Drift of a car: sliding sideways (or turning harder than the tyres hold) at speed on the ground.
// It shows smoke at the rear (road smoke, ground smoke on dirty ground) and leaves skid marks;
// for the player it sets isDrifting and adds the drift distance while the game is played.
public class CarDriftEffectControl : MonoBehaviour, ICarControl {

	public GameObject roadSmokePrefab;
	public GameObject groundSmokePrefab;
	public GameObject skidMarkPrefab;

	//the player's
	public static bool isDrifting = false;

	//this car's
	public bool drifting = false;

	//sideways speed (m/s), sideways acceleration (m/s²) and speed (m/s) that make a drift
	public float minSlip = 3f;
	public float minLateralAcceleration = 9f;
	public float minSpeed = 8f;
	public float skidMarkInterval = 0.1f;
	public float skidMarkLifeTime = 10f;

	BaseCarControl baseCarControl;
	Transform trans;
	Rigidbody _rigidbody;
	ParticleSystem roadSmoke;
	ParticleSystem groundSmoke;
	WheelCollider[] rearWheels = new WheelCollider[0];
	float lastYaw;
	float skidTimer = 0;

	public void Start_Controller (BaseCarControl baseCarControl) {
		this.baseCarControl = baseCarControl;
		trans = transform;
		_rigidbody = rigidbody;
		lastYaw = trans.eulerAngles.y;

		Vector3 rear = new Vector3(0, 0.2f, -baseCarControl.carHeight);
		roadSmoke = makeSmoke(roadSmokePrefab, rear);
		groundSmoke = makeSmoke(groundSmokePrefab, rear);

		System.Collections.Generic.List<WheelCollider> rears = new System.Collections.Generic.List<WheelCollider>();
		foreach(WheelCollider wc in GetComponentsInChildren<WheelCollider>()){
			if(wc.transform.name.StartsWith("r") || (!wc.transform.name.StartsWith("f") && trans.InverseTransformPoint(wc.transform.position).z < 0))
				rears.Add(wc);
		}
		rearWheels = rears.ToArray();
	}

	ParticleSystem makeSmoke (GameObject prefab, Vector3 localPosition) {
		if(prefab == null)
			return null;
		GameObject smoke = (GameObject)Instantiate(prefab, trans.position, trans.rotation);
		smoke.transform.parent = trans;
		smoke.transform.localPosition = localPosition;
		ParticleSystem ps = smoke.GetComponentInChildren<ParticleSystem>();
		if(ps)
			ps.enableEmission = false;
		return ps;
	}

	public void Update_Controller () {
		float dt = Time.deltaTime;
		if(dt <= 0 || baseCarControl == null)
			return;

		Vector3 velocity = _rigidbody.velocity;
		Vector3 localVelocity = trans.InverseTransformDirection(velocity);
		float speed = velocity.magnitude;
		float yaw = trans.eulerAngles.y;
		float yawRate = Mathf.DeltaAngle(lastYaw, yaw) * Mathf.Deg2Rad / dt;
		lastYaw = yaw;

		bool grounded = false;
		bool dirty = false;
		WheelHit hit;
		foreach(WheelCollider wc in rearWheels){
			if(wc.GetGroundHit(out hit)){
				grounded = true;
				if(hit.collider != null && hit.collider.tag == "dirtyGround")
					dirty = true;
			}
		}

		bool playing = GameData.CURRENT_GAME_STATE == GameState.PLAY || GameData.CURRENT_GAME_STATE == GameState.GAMOVERPREPARE;
		drifting = playing && grounded && speed > minSpeed
			&& (Mathf.Abs(localVelocity.x) > minSlip || speed * Mathf.Abs(yawRate) > minLateralAcceleration);

		setEmission(roadSmoke, drifting && (!dirty || groundSmoke == null));
		setEmission(groundSmoke, drifting && dirty);

		if(drifting && !dirty && skidMarkPrefab != null){
			skidTimer += dt;
			if(skidTimer >= skidMarkInterval){
				skidTimer = 0;
				foreach(WheelCollider wc in rearWheels){
					Vector3 pos = wc.transform.position;
					pos.y -= wc.radius;
					GameObject mark = (GameObject)Instantiate(skidMarkPrefab, pos, Quaternion.Euler(0, yaw, 0));
					Destroy(mark, skidMarkLifeTime);
				}
			}
		} else {
			skidTimer = skidMarkInterval;
		}

		if(baseCarControl.carType == CarType.PLAYER){
			isDrifting = drifting;
			if(drifting && GameData.CURRENT_GAME_STATE == GameState.PLAY)
				GameIstatistics.driftDistance += speed * dt;
		}
	}

	static void setEmission (ParticleSystem ps, bool on) {
		if(ps != null && ps.enableEmission != on)
			ps.enableEmission = on;
	}

	public void FixedUpdate_Controller () {
	}

	public void Destroy_Controller () {
		if(baseCarControl != null && baseCarControl.carType == CarType.PLAYER)
			isDrifting = false;
	}

	void OnDestroy () {
		Destroy_Controller();
	}
}
