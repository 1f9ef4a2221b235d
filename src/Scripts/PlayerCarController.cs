using UnityEngine;
using System;
using System.Collections.Generic;

// The player's car: reads the input (keys, tilt or touch), drives the wheel colliders with the car's
// upgraded stats, shifts gears, keeps the rpm, nitro, reverse and flip recovery, finds the nearest road
// marker and writes the player's statistics while the game is played.
// Wheels: WheelCollider children "flWheel","frWheel" (steer) and "rlWheel","rrWheel" (drive), each with
// a child "<name>Graphic" holding its renderer.
public class PlayerCarController : MonoBehaviour, ICarControl {

	public class Wheel {
		public WheelCollider collider;
		public Transform wheelGraphic;
		public bool steerWheel;
		public bool driveWheel;
		public float spin;
	}

	public Wheel[] wheels = new Wheel[0];

	//km/h, as BaseAIControl.maxSpeed
	public float topSpeed = 160;
	public int maximumTurn = 15;
	public int minimumTurn = 10;
	public int numberOfGears = 5;

	//-1 (brake / reverse) .. 1 (gas)
	public float throttle = 0;
	public float steer = 0;
	public bool isNitro = false;

	//nitro, brake and reverse keys
	public KeyCode nitroKey = KeyCode.Space;

	public float resetTime = 2f;
	public Vector3 dragMultiplier = new Vector3(2f, 5f, 1f);

	//0..1 of the max rpm
	public static float engineRpm = 0;
	//0..2
	public static float nitroFuelVal = maxNitroFuel;
	//0-based
	public static int currentGear = 0;
	public static RoadMarker nearestRoadMarker;
	public static bool isBreak = false;
	public static bool RearDriving = false;
	public static bool isFlying = false;

	public static event Action OnCarFlipped;

	const float maxNitroFuel = 2f;
	const float nitroUsePerSecond = 0.4f;
	const float nitroBonus = 0.25f;
	//km/h shown by the HUD (GameData.GetSpeedString) from which driving counts as high speed
	const float highSpeedShown = 100f;
	const float nearMissMinSpeed = 15f;
	const float jumpMinAirTime = 0.5f;

	BaseCarControl baseCarControl;
	Rigidbody _rigidbody;
	Transform trans;
	RouteManager routeManager;

	float[] gearSpeeds;
	bool canDrive = false;
	bool canSteer = false;
	bool onDirtyGround = false;
	float forwardSpeed = 0;
	float airTime = 0;
	//on its side or roof during this flight: not a jump, nor is the drop when checkFlipped sets it back
	bool rolledOver = false;
	float flipTimer = 0;
	int roadMarkerMask = 0;

	//traffic vehicles that went through the near-miss colliders, counted if not hit soon after
	class NearMiss {
		public Transform vehicle;
		public float time;
	}
	List<NearMiss> nearMisses = new List<NearMiss>();
	Transform lastNearMissVehicle;
	float lastNearMissTime = -100;
	Transform lastHitVehicle;
	float lastHitTime = -100;

	public void Start_Controller (BaseCarControl baseCarControl) {
		this.baseCarControl = baseCarControl;
		trans = transform;
		_rigidbody = rigidbody;
		_rigidbody.centerOfMass += new Vector3(0f, -0.9f, 0f);

		engineRpm = 0;
		nitroFuelVal = maxNitroFuel;
		currentGear = 0;
		isBreak = false;
		RearDriving = false;
		isFlying = false;
		nearestRoadMarker = null;

		SetupWheelColliders();
		SetupGears();

		if(GameData.GetCurrentScene() == GameScenes.GAME){
			int playerLayer = LayerMask.NameToLayer("player");
			if(playerLayer >= 0){
				gameObject.layer = playerLayer;
				Transform body = trans.FindChild("body");
				if(body)
					body.gameObject.layer = playerLayer;
			}
			int markerLayer = LayerMask.NameToLayer("roadMarker");
			if(markerLayer >= 0)
				roadMarkerMask = 1 << markerLayer;
			GameObject routeObj = GameObject.FindGameObjectWithTag("routeManager");
			if(routeObj)
				routeManager = routeObj.GetComponent<RouteManager>();
			findNearestRoadMarker();
		}
	}

	void SetupWheelColliders () {
		WheelCollider[] colliders = GetComponentsInChildren<WheelCollider>();
		wheels = new Wheel[colliders.Length];
		for(int i = 0; i < colliders.Length; i++){
			Wheel w = new Wheel();
			w.collider = colliders[i];
			Transform wt = colliders[i].transform;
			w.wheelGraphic = wt.FindChild(wt.name + "Graphic");
			if(w.wheelGraphic == null && wt.childCount > 0)
				w.wheelGraphic = wt.GetChild(0);
			if(wt.name.StartsWith("f")){
				w.steerWheel = true;
			} else if(wt.name.StartsWith("r")){
				w.driveWheel = true;
			} else if(transform.InverseTransformPoint(wt.position).z > 0){
				w.steerWheel = true;
			} else {
				w.driveWheel = true;
			}
			wheels[i] = w;
		}
	}

	void SetupGears () {
		gearSpeeds = gearSpeedsFor(topSpeed, numberOfGears);
	}

	//top speed (km/h) of each gear, each adding a quarter of what is left, the last one reaching topSpeed
	public static float[] gearSpeedsFor (float topSpeed, int numberOfGears) {
		float[] gearSpeeds = new float[numberOfGears];
		float tempTopSpeed = topSpeed;
		for(int i = 0; i < numberOfGears; i++){
			if(i > 0)
				gearSpeeds[i] = tempTopSpeed / 4f + gearSpeeds[i-1];
			else
				gearSpeeds[i] = tempTopSpeed / 4f;
			tempTopSpeed -= tempTopSpeed / 4f;
		}
		float scale = topSpeed / gearSpeeds[numberOfGears-1];
		for(int i = 0; i < numberOfGears; i++)
			gearSpeeds[i] *= scale;
		return gearSpeeds;
	}

	public void Update_Controller () {
		if(GameData.GetCurrentScene() != GameScenes.GAME){
			throttle = 0;
			steer = 0;
			isNitro = false;
			updateRpm(0);
			UpdateWheelGraphics();
			return;
		}

		switch(GameData.CURRENT_GAME_STATE){
		case GameState.PLAY:
			GetInput();
			GameIstatistics.raceTime += Time.deltaTime;
			checkFlipped();
			checkNearMisses();
			break;
		case GameState.PAUSE:
			break;
		default:
			throttle = 0;
			steer = Mathf.MoveTowards(steer, 0, 3 * Time.deltaTime);
			isNitro = false;
			break;
		}

		if(isNitro){
			nitroFuelVal = Mathf.Max(0, nitroFuelVal - nitroUsePerSecond * Time.deltaTime);
			if(nitroFuelVal <= 0)
				isNitro = false;
		} else if(GameData.CURRENT_GAME_STATE == GameState.PLAY){
			//the nitro upgrade "decreases nitro charge time": 0.05 fuel a second at its lowest, 0.25 at its top
			nitroFuelVal = Mathf.Min(maxNitroFuel, nitroFuelVal + baseCarControl.nitroUpgrade * Time.deltaTime);
		}

		if(Time.frameCount % 10 == 0)
			findNearestRoadMarker();

		updateRpm(forwardSpeed * 3.6f);
		UpdateWheelGraphics();
	}

	//keys always; on a device (it reports gravity, or a finger is down) the car gasses by itself,
	//TILT steers by Input.acceleration.x, TOUCH by the screen half touched
	void GetInput () {
		float gas = Input.GetAxis("Vertical");
		float steerInput = Input.GetAxis("Horizontal");
		bool nitroInput = Input.GetKey(nitroKey);
		float steerRate = 4f;

		Touch[] touches = Input.touches;
		bool deviceControl = Input.acceleration.sqrMagnitude > 0.0001f || (touches != null && touches.Length > 0);

		if(deviceControl && gas == 0 && steerInput == 0){
			bool leftTouch = false;
			bool rightTouch = false;
			bool topTouch = false;
			if(touches != null){
				foreach(Touch t in touches){
					if(t.position.y > Screen.height * 2f / 3f)
						topTouch = true;
					else if(t.position.x < Screen.width * 0.5f)
						leftTouch = true;
					else
						rightTouch = true;
				}
			}
			gas = 1;
			switch(GameData.CURRENT_STEERING_TYPE){
			case SteeringType.TILT:
				//left half brakes (and reverses), right half or top fires nitro
				steerInput = Mathf.Clamp(Input.acceleration.x * (2f + 3f * GameData.tiltSens), -1f, 1f);
				steerRate = 10f;
				if(leftTouch)
					gas = -1;
				if(rightTouch || topTouch)
					nitroInput = true;
				break;
			case SteeringType.TOUCH:
				//left half steers left, right half right, both brake; the top fires nitro
				steerRate = 2f + 6f * GameData.touchSens;
				if(leftTouch && rightTouch){
					gas = -1;
				} else if(leftTouch){
					steerInput = -1;
				} else if(rightTouch){
					steerInput = 1;
				}
				if(topTouch)
					nitroInput = true;
				break;
			}
		}

		throttle = Mathf.Clamp(gas, -1f, 1f);
		steer = Mathf.MoveTowards(steer, steerInput, steerRate * Time.deltaTime);
		isNitro = nitroInput && throttle > 0 && nitroFuelVal > 0;
	}

	public void FixedUpdate_Controller () {
		float dt = Time.fixedDeltaTime;
		Vector3 localVelocity = trans.InverseTransformDirection(_rigidbody.velocity);
		forwardSpeed = localVelocity.z;
		RearDriving = forwardSpeed < -1f;

		CalculateState(dt);

		bool playing = GameData.CURRENT_GAME_STATE == GameState.PLAY;
		if(!playing){
			//the game is over (or paused): no input, the car rolls to a stop
			throttle = 0;
			isNitro = false;
		}
		applyThrottle(localVelocity, playing);
		applySteering();
		UpdateDrag(localVelocity);

		if(playing)
			updateStatistics(dt);
	}

	//ground contact, gear, flight and jumps
	void CalculateState (float dt) {
		canDrive = false;
		canSteer = false;
		onDirtyGround = false;
		WheelHit hit;
		foreach(Wheel w in wheels){
			if(w.collider.GetGroundHit(out hit)){
				if(w.steerWheel) canSteer = true;
				if(w.driveWheel) canDrive = true;
				if(hit.collider != null && hit.collider.tag == "dirtyGround")
					onDirtyGround = true;
			}
		}

		bool wasFlying = isFlying;
		isFlying = wheels.Length > 0 && !canDrive && !canSteer;
		if(isFlying){
			airTime += dt;
			if(trans.up.y < 0.3f) rolledOver = true;
		} else {
			if(wasFlying && !rolledOver && airTime >= jumpMinAirTime && GameData.CURRENT_GAME_STATE == GameState.PLAY){
				GameIstatistics.jumpCount++;
				GameIstatistics.eventDescQueue.Enqueue(new GameIstatistics.EventInfoData(EventType.EVENT, "JUMP : " + GameIstatistics.jumpCount));
				nitroFuelVal = Mathf.Min(maxNitroFuel, nitroFuelVal + nitroBonus);
			}
			airTime = 0;
			rolledOver = false;
		}

		float speedKmh = Mathf.Abs(forwardSpeed) * 3.6f;
		currentGear = 0;
		if(forwardSpeed > 0){
			while(currentGear < numberOfGears-1 && speedKmh > gearSpeeds[currentGear])
				currentGear++;
		}
	}

	//motor on the drive wheels, brakes on all, from wanted accelerations (m/s²) and the car's upgrades
	void applyThrottle (Vector3 localVelocity, bool playing) {
		float mass = _rigidbody.mass;
		float speed = localVelocity.z;
		float topSpeedMs = topSpeed / 3.6f;
		float motorAcc = 0;
		float nitroAcc = 0;
		float brakeAcc = 0;
		bool nitroOn = isNitro && nitroFuelVal > 0;

		isBreak = false;
		if(!playing){
			brakeAcc = (baseCarControl.health <= 0 || raceOver()) ? 6f : 1f;
		} else if(throttle > 0){
			if(speed < -1f){
				isBreak = true;
				brakeAcc = 6f + 8f * baseCarControl.brakeUpgrade;
			} else {
				float limit = topSpeedMs * (nitroOn ? 1.15f + baseCarControl.nitroUpgrade : 1f);
				if(speed < limit){
					float gearFactor = 1.3f - 0.15f * currentGear;
					motorAcc = (3f + 7f * baseCarControl.acceUpgrade) * gearFactor * throttle;
					//nitro pushes the car itself: the tyres' grip already bounds the motor at low speed
					if(nitroOn)
						nitroAcc = 4f + 16f * baseCarControl.nitroUpgrade;
				} else {
					brakeAcc = Mathf.Min(8f, (speed - limit) * 2f);
				}
			}
		} else if(throttle < 0){
			if(speed > 1f){
				isBreak = true;
				brakeAcc = (6f + 8f * baseCarControl.brakeUpgrade) * -throttle;
			} else if(speed > -topSpeedMs * 0.2f){
				motorAcc = -3f * -throttle;
			}
		} else {
			//rolling and engine drag
			brakeAcc = 0.8f;
		}

		if(!canDrive){
			motorAcc = 0;
			nitroAcc = 0;
		}
		_rigidbody.AddForce(trans.forward * nitroAcc * mass);

		int driveCount = 0;
		foreach(Wheel w in wheels){
			if(w.driveWheel) driveCount++;
		}
		foreach(Wheel w in wheels){
			float radius = w.collider.radius > 0 ? w.collider.radius : 0.35f;
			w.collider.motorTorque = w.driveWheel && driveCount > 0 ? motorAcc * mass * radius / driveCount : 0;
			w.collider.brakeTorque = brakeAcc * mass * radius / wheels.Length;
		}
	}

	bool raceOver () {
		return baseCarControl.raceFinished;
	}

	//front wheels: maximumTurn at low speed down to minimumTurn at half the top speed, less near the top
	void applySteering () {
		float speed = _rigidbody.velocity.magnitude;
		float topSpeedMs = topSpeed / 3.6f;
		float turn = EvaluateSpeedToTurn(speed, topSpeedMs) * (1f + baseCarControl.steeringUpgrade / 300f);
		turn *= Mathf.Lerp(1f, 0.35f, Mathf.Clamp01(speed / Mathf.Max(1f, topSpeedMs)));
		float angle = steer * turn;
		foreach(Wheel w in wheels){
			if(w.steerWheel)
				w.collider.steerAngle = angle;
		}
	}

	float EvaluateSpeedToTurn (float speed, float topSpeedMs) {
		if(speed > topSpeedMs / 2f)
			return minimumTurn;
		float speedIndex = 1f - speed / (topSpeedMs / 2f);
		return minimumTurn + speedIndex * (maximumTurn - minimumTurn);
	}

	//air drag and a little sideways damping on top of the tyres' grip, scaled by dragMultiplier
	void UpdateDrag (Vector3 localVelocity) {
		if(!canDrive && !canSteer)
			return;
		Vector3 drag = new Vector3(-localVelocity.x * 0.25f,
		                           0,
		                           -localVelocity.z * Mathf.Abs(localVelocity.z) * 0.0005f);
		drag = Vector3.Scale(dragMultiplier, drag);
		_rigidbody.AddForce(trans.TransformDirection(drag) * _rigidbody.mass);
	}

	void updateRpm (float speedKmh) {
		float target = 0.15f;
		if(isFlying && throttle != 0){
			target = 1f;
		} else if(Mathf.Abs(speedKmh) > 1f && gearSpeeds != null){
			float low = currentGear > 0 ? gearSpeeds[currentGear-1] : 0;
			float high = gearSpeeds[currentGear];
			float f = Mathf.Clamp01((Mathf.Abs(speedKmh) - low) / Mathf.Max(1f, high - low));
			target = 0.25f + 0.75f * f;
		} else if(throttle != 0){
			target = 0.35f;
		}
		engineRpm = Mathf.Clamp01(Mathf.Lerp(engineRpm, target, 8f * Time.deltaTime));
	}

	void UpdateWheelGraphics () {
		float dt = Time.deltaTime;
		float speed = forwardSpeed;
		foreach(Wheel w in wheels){
			if(w.wheelGraphic == null)
				continue;
			float radius = w.collider.radius > 0 ? w.collider.radius : 0.35f;
			w.spin = Mathf.Repeat(w.spin + speed / radius * Mathf.Rad2Deg * dt, 360f);
			float steerAngle = w.steerWheel ? w.collider.steerAngle : 0;
			w.wheelGraphic.localRotation = Quaternion.Euler(w.spin, steerAngle, 0);
		}
	}

	void updateStatistics (float dt) {
		float speed = _rigidbody.velocity.magnitude;
		float step = speed * dt;
		GameIstatistics.currentSpeed = speed;
		GameIstatistics.distance += step;
		if(speed * 3f >= highSpeedShown)
			GameIstatistics.highSpeedDistance += step;
		if(onDirtyGround)
			GameIstatistics.dirtyGroundDistance += step;
	}

	//on its side or roof for resetTime: put back on the wheels
	void checkFlipped () {
		if(trans.up.y < 0.3f && _rigidbody.velocity.magnitude < 5f){
			flipTimer += Time.deltaTime;
		} else {
			flipTimer = 0;
		}
		if(flipTimer > resetTime){
			flipTimer = 0;
			trans.position += Vector3.up * 1f;
			trans.rotation = Quaternion.Euler(0, trans.eulerAngles.y, 0);
			_rigidbody.velocity = Vector3.zero;
			_rigidbody.angularVelocity = Vector3.zero;
			if(OnCarFlipped != null)
				OnCarFlipped();
		}
	}

	void findNearestRoadMarker () {
		if(roadMarkerMask == 0 || trans == null)
			return;
		Collider[] found = Physics.OverlapSphere(trans.position, 100f, roadMarkerMask);
		float best = float.MaxValue;
		RoadMarker bestMarker = null;
		foreach(Collider c in found){
			RoadMarker rm = c.GetComponent<RoadMarker>();
			if(rm == null)
				continue;
			float d = (c.transform.position - trans.position).sqrMagnitude;
			if(d < best){
				best = d;
				bestMarker = rm;
			}
		}
		if(bestMarker != null)
			nearestRoadMarker = bestMarker;
	}

	void OnTriggerEnter (Collider coll) {
		if(GameData.GetCurrentScene() != GameScenes.GAME || baseCarControl == null)
			return;

		RoadMarker rm = coll.GetComponent<RoadMarker>();
		if(rm != null)
			nearestRoadMarker = rm;

		if(GameData.CURRENT_GAME_STATE != GameState.PLAY)
			return;

		bool routeGame = GameData.CURRENT_GAME_TYPE == GameType.RACE || GameData.CURRENT_GAME_TYPE == GameType.TIMETRIAL;

		if(routeGame && hasTag(coll.transform, "finishPoint")){
			finishRace();
			return;
		}

		Node node = coll.GetComponent<Node>();
		if(node != null){
			if(routeGame && routeManager != null)
				routeManager.updateRouteForPlayer(node);
			return;
		}

		//only the near-miss colliders are triggers of this car, so a traffic vehicle here passed beside it
		Transform vehicle = findVehicle(coll.transform);
		if(vehicle != null && _rigidbody.velocity.magnitude >= nearMissMinSpeed){
			if(vehicle == lastNearMissVehicle && Time.time - lastNearMissTime < 3f)
				return;
			foreach(NearMiss nm in nearMisses){
				if(nm.vehicle == vehicle)
					return;
			}
			NearMiss n = new NearMiss();
			n.vehicle = vehicle;
			n.time = Time.time;
			nearMisses.Add(n);
		}
	}

	void OnCollisionEnter (Collision coll) {
		Transform vehicle = findVehicle(coll.transform);
		if(vehicle != null){
			lastHitVehicle = vehicle;
			lastHitTime = Time.time;
		}
	}

	//a vehicle that went by and was not hit within half a second is a near miss
	void checkNearMisses () {
		for(int i = nearMisses.Count - 1; i >= 0; i--){
			NearMiss nm = nearMisses[i];
			if(Time.time - nm.time < 0.5f)
				continue;
			nearMisses.RemoveAt(i);
			bool hit = nm.vehicle == lastHitVehicle && lastHitTime >= nm.time - 0.5f;
			if(!hit && nm.vehicle != null){
				lastNearMissVehicle = nm.vehicle;
				lastNearMissTime = Time.time;
				GameIstatistics.nearMissCount++;
				GameIstatistics.eventDescQueue.Enqueue(new GameIstatistics.EventInfoData(EventType.EVENT, "NEAR MISS : " + GameIstatistics.nearMissCount));
				nitroFuelVal = Mathf.Min(maxNitroFuel, nitroFuelVal + nitroBonus);
			}
		}
	}

	void finishRace () {
		if(baseCarControl.raceFinished)
			return;
		baseCarControl.raceFinished = true;
		GameIstatistics.racersFinished[baseCarControl.raceIndex] = true;
		GameIstatistics.racersFinishDistance[baseCarControl.raceIndex] = 0;
		GameData.CURRENT_GAME_STATE = GameState.GAMOVERPREPARE;
	}

	static bool hasTag (Transform t, string tag) {
		while(t != null){
			if(t.tag == tag)
				return true;
			t = t.parent;
		}
		return false;
	}

	//the traffic vehicle (VehicleControl) a collider belongs to
	static Transform findVehicle (Transform t) {
		while(t != null){
			if(t.GetComponent<VehicleControl>() != null)
				return t;
			t = t.parent;
		}
		return null;
	}

	public void Destroy_Controller () {
		engineRpm = 0;
		currentGear = 0;
		isBreak = false;
		RearDriving = false;
		isFlying = false;
		nearestRoadMarker = null;
	}
}
