/*
 * Drives one AI traffic car along a chain of road markers with wheel colliders. VehicleManager
 * calls AIUpdate on a rotating subset of cars; AIUpdate advances the target marker, reads wheel
 * ground contact, runs engine and horn audio, and casts five forward rays whose results land in
 * hitAngle, isBrake and hitDistanceBrakeCoef. FixedUpdate then reads those fields: updateRotation
 * steers the front wheels toward currentTarget plus the avoidance term, and updateMovement drives
 * or brakes the rear wheels. Traffic-light triggers, player collisions and camera distance set
 * brakeForTrafficLight, crashed and needDisactivation, and the manager reads needDisactivation to
 * recycle the car. Until setCurrentRoadMarkerValues is called, currentTarget stays at the world
 * origin.
 */
using UnityEngine;

//Name   : Vehicle Controller

public class VehicleControl : MonoBehaviour {
	//
	//  Variables:
	//
	
	//Internal Stuff
	private Transform trans;
	
	//Towards to road marker that is currently targetting
	private Vector3 currentTarget = Vector3.zero;
	
	//Sets a given speed to the untis(car wheel rotations)
	public float rotationSpeedFactorCoef = 0.25f;
	/// <summary>
	/// Set by checkDisactivation once the car is beyond visibleDistance from the camera;
	/// VehicleManager.updateVehicleAI clears it, deactivates the object and lowers its active
	/// count.
	/// </summary>
	public bool needDisactivation = false;
	/// <summary>
	/// Only read in OnCollisionEnter, where a player crash also sets holdVelocity.
	/// </summary>
	public bool bigVehicle = false;
	
	private Transform mainCamera;
	/// <summary>
	/// Radius of the VehicleManagerObj sphere collider times 1.1, so a radius of 200 gives 220.
	/// </summary>
	private float visibleDistance;
	private Transform shadow;
	
	//Set rigidbody and get transform component once
	private Rigidbody _rigidbody;
	
	//Current driving road marker group
	private RoadMarkerGroup currentRoadMarkerGroup;
	/// <summary>
	/// Index into currentRoadMarkerGroup.roadMarkers. It steps up or down according to goRevert,
	/// and when it leaves the array the car either jumps to a connected group or wraps around.
	/// </summary>
	private int currentRoadMarkerIndex;
	private RoadMarker currentRoadMarker;
	//We dont want to use the middle or side of the road always, we generate new side value
	private float currentRoadSideVal;
	/// <summary>
	/// True while the car walks its group from high marker indices to low ones.
	/// </summary>
	private bool goRevert;
	
	//Traffic Light
	private TrafficLightControl.TrafficLightGroup waittingTrafficLightGroup;
	/// <summary>
	/// A traffic light trigger within 100 units of this point is ignored, so several triggers at
	/// one light stop the car only once.
	/// </summary>
	private Vector3 lastTrafficLightPosition = Vector3.zero;
	/// <summary>
	/// While true, updateMovement applies full brake torque; controlTrafficLightWaitting clears it
	/// when the awaited group turns active.
	/// </summary>
	private bool brakeForTrafficLight = false;
	
	//Wheel cos
	private bool isBrake = false;
	
	//
	//  Public Variables:
	//
	
	//Define speed and steering angle
	public float maxAngle = 30f;
	public float maxSpeed = 20f;
	
	public float motorTorque = 500f;
	public float brakeTorque = 500f;
		
	//==========
	private float rotationAngleCoef = 2f;
	/// <summary>
	/// Recomputed every physics step by updateRotation: 1 when driving straight, lower under
	/// steering. It scales the speed limit in updateMovement.
	/// </summary>
	private float rotationSpeedFactor = 1f;
	//This is limit speed0.5 for other roads
	private float limitSpeedForRoad = 1f;
	
	//For calculations.
	private Vector3 tempVector = Vector3.zero;
	
	///Rays
	private WheelCollider flWheel;
	private WheelCollider frWheel;
	private WheelCollider rlWheel;
	private WheelCollider rrWheel;
	private bool isFlGround = false;
	private bool isFrGround = false;
	private bool isRlGround = false;
	private bool isRrGround = false;
	private int layerMask1;
	/// <summary>
	/// Brake multiplier from the middle ray. It grows as the hit gets closer, and updateMovement
	/// uses it only while isBrake is set.
	/// </summary>
	private float hitDistanceBrakeCoef;
	/// <summary>
	/// Steering bias from the side rays, added before the ×20 scaling in updateRotation. Left-side
	/// hits make it positive and right-side hits negative.
	/// </summary>
	private float hitAngle;
	private int groundHitCount = 0;
	private int frontHitCount = 0;
	
	//Ray Distance
	public float hitDistance = 15f;
	/// <summary>
	/// Length of the four side rays used for avoidance steering; hitDistance applies only to the
	/// middle braking ray.
	/// </summary>
	private float hitRotationDistance = 15f;
	//Ray start points
	private Vector3 rayStartPoint_FL = Vector3.zero;
	private Vector3 rayStartPoint_FM = Vector3.zero;
	private Vector3 rayStartPoint_FR = Vector3.zero;
	
	//BoxCollider
	private float carWidth;
	private float carHeight;
	
	//Sound
	private AudioSource engineSound;
	private AudioSource hornSound;
	private bool crashed = false;
	/// <summary>
	/// Counts AIUpdate calls in which the middle ray is clear while the horn is playing; the horn
	/// stops after more than 20 such calls.
	/// </summary>
	private int hornStopTimer = 0;
	
	//Hold Velocity After Crash
	private bool holdVelocity = false;
	private float holdVelocityTime = 0f;
	
	//
	//  Awake Method:
	//
	
	void Awake () {
		//Get transform component
		trans = transform;
		_rigidbody = rigidbody;
	}
	
	void OnEnable() {
		// Pooled cars are reactivated by VehicleManager.Spawn, so a crash flag left from before
		// deactivation is cleared here.
		crashed = false;
	}
	
	//
	// Start Method:
	//
	
	void Start () {
		firstInitialise();
	}
	
	//
	//  FirstInitialise Method:
	//
	private void firstInitialise () {
		// The engine uses the AudioSource already on the object; the horn gets a second, added
		// source so the two play independently.
		engineSound = gameObject.GetComponent<AudioSource>();
		
		hornSound = gameObject.AddComponent<AudioSource>();
		hornSound.clip = Resources.Load<AudioClip>("Sounds/carHorn");
		hornSound.playOnAwake = false;
		hornSound.loop = true;
		hornSound.dopplerLevel = 0f;
		hornSound.minDistance = 20f;
		hornSound.maxDistance = 50f;
		
		//Set CenterOfMass
		_rigidbody.centerOfMass = _rigidbody.centerOfMass + new Vector3(0f, -0.9f, 0f);
		
		mainCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;		
		visibleDistance = ((SphereCollider)GameObject.Find("VehicleManagerObj").collider).radius * 1.1f;
		
		WheelCollider[] wheelColliders = gameObject.GetComponentsInChildren<WheelCollider>();
		foreach(WheelCollider wheel in wheelColliders) {
			if(wheel.transform.name.Equals("flWheel")) {
				flWheel = wheel;
			} if(wheel.transform.name.Equals("frWheel")) {
				frWheel = wheel;
			} if(wheel.transform.name.Equals("rlWheel")) {
				rlWheel = wheel;
			} if(wheel.transform.name.Equals("rrWheel")) {
				rrWheel = wheel;
			}
		}
		
		// Rays hit only these six layers, so colliders on other layers neither steer nor brake the
		// car.
		layerMask1 =  (1 << LayerMask.NameToLayer ("vehicle")) + (1 << LayerMask.NameToLayer("Default")) + (1 << LayerMask.NameToLayer("player")) + (1 << LayerMask.NameToLayer("lowDistanceObj")) + (1 << LayerMask.NameToLayer("sideBarrier")) + (1 << LayerMask.NameToLayer("rampa"));
		
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		float xOffset = boxCollider.size.x / 2f;
		// Distance from the pivot to the collider's front face: for size.z 4 and center.z 0.5,
		// zOffset is 2.5.
		float zOffset = boxCollider.size.z / 2f + boxCollider.center.z;
		
		carWidth = xOffset;
		carHeight = zOffset;
		
		// Ray origins sit 0.7 units up on the front face, at the left corner, the middle and the
		// right corner, in local space; AIUpdate converts them with TransformDirection each call.
		rayStartPoint_FL = Vector3.left * xOffset + Vector3.forward * zOffset + Vector3.up * 0.7f;
		rayStartPoint_FM = Vector3.forward * zOffset + Vector3.up * 0.7f;
		rayStartPoint_FR = Vector3.right * xOffset + Vector3.forward * zOffset + Vector3.up * 0.7f;
		
		Transform[] childTransforms = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform t in childTransforms) {
			if(t.name.Equals("shadow")) {
				shadow = t;
				break;
			}
		}
	}
	
	void Update() {
		checkDisactivation();
	}
	
	void FixedUpdate () {
		// Rotation runs first because it updates rotationSpeedFactor, which updateMovement uses in
		// the same step.
		updateRotation();
		updateMovement();
	}
	
	private void soundControl() {
		if(!GameData.isSoundEnabled) {
			if(engineSound.isPlaying)
				engineSound.Stop();
		} else if(GameData.isSoundEnabled) {
			if(!engineSound.isPlaying)
				engineSound.Play();
			
			engineSound.volume = GameData.soundVolume;
		}
	}
	
	private void controlStability() {
	}
	
	//
	//  UpdateMovement Method:
	//
	
	private void updateMovement() {
		// For example, maxSpeed 20, rotationSpeedFactor 0.9 and limitSpeedForRoad 0.5 give a limit
		// of 9.
		float velocityLimit = maxSpeed * rotationSpeedFactor * limitSpeedForRoad;     
		
		if(!isBrake && !brakeForTrafficLight && !crashed) {
			if(_rigidbody.velocity.magnitude < velocityLimit) {
				rlWheel.motorTorque = motorTorque;
				rrWheel.motorTorque = motorTorque;
				
				rlWheel.brakeTorque = 0f;
				rrWheel.brakeTorque = 0f;
			} else {
				rlWheel.motorTorque = 0;
				rrWheel.motorTorque = 0;
				
				// The brake grows with the share of excess speed: a limit of 9 at speed 12 gives 1
				// − 0.75 = 0.25, which is 125 torque with brakeTorque 500.
				float brakeCoef = 1f - velocityLimit / _rigidbody.velocity.magnitude;
				
				rlWheel.brakeTorque = brakeTorque * brakeCoef;
				rrWheel.brakeTorque = brakeTorque * brakeCoef;
			}
		} else {
			float bt = brakeTorque;
			
			// A middle-ray hit at 5 units with hitDistance 15 gives 15/5 × 0.25 = 0.75 of
			// brakeTorque; hits closer than 3.75 units give more than full torque.
			if(isBrake)
				bt *= hitDistanceBrakeCoef;
			
			rlWheel.motorTorque = 0;
			rrWheel.motorTorque = 0;
			
			rlWheel.brakeTorque = bt;
			rrWheel.brakeTorque = bt;
		}
	}
	
	//
	//  UpdateRotation Method:
	//
	
	private void updateRotation() {
        // The target is moved to the car's own height, so slopes do not change the bearing.
        tempVector.x = currentTarget.x;
        tempVector.y = trans.position.y;
        tempVector.z = currentTarget.z;

        Vector3 relativePos = trans.InverseTransformPoint( tempVector );        
		// This is 0.5 at rest, 0 at maxSpeed, and negative above it, so the car steers harder when
		// slow.
		float speedFactor = (1f - _rigidbody.velocity.magnitude / maxSpeed) * 0.5f;
		// relativePos.x / magnitude is the sine of the bearing to the target, from −1 to 1. A
		// target straight to the right gives (2 + 0.5) × 1 = 2.5 at rest; ×20 makes 50, which is
		// then clamped to maxAngle, 30.
		float rotationCoef = (rotationAngleCoef + speedFactor) * (relativePos.x / relativePos.magnitude);
		
		//Add ray distance value
		rotationCoef += hitAngle;
		rotationCoef *= 20;
		rotationCoef = Mathf.Min(maxAngle, Mathf.Max(-maxAngle, rotationCoef));
		
		// At a full 30° with coefficient 0.25 this gives 1 − 7.5/30 = 0.75, so the car drives at
		// three quarters of its speed limit in hard turns.
		rotationSpeedFactor = 1f - Mathf.Abs(rotationCoef * rotationSpeedFactorCoef) / maxAngle;
		
        frWheel.steerAngle = rotationCoef;
		flWheel.steerAngle = rotationCoef;
	}
	
	//
	//  CheckForNewTarget Routine:
	//
	
	public void setCurrentRoadMarkerValues(RoadMarkerGroup rmg, int markerIndex, float roadSideVal, bool isReverted) {
		// Called by VehicleManager right after a spawn, and by checkForNewTarget when the car
		// moves to a connected group.
		currentRoadMarkerGroup = rmg;
		currentRoadMarkerIndex = markerIndex;
		currentRoadMarker = rmg.roadMarkers[markerIndex];
		currentRoadSideVal = roadSideVal;
		goRevert = isReverted;
		setTargetPosition();
	}
	
	private void setTargetPosition() {
		// The side offset is taken along the car's own right direction, not the marker's, so it
		// follows the car's heading when the target is chosen.
		currentTarget = currentRoadMarker.getPosition() + base.transform.TransformDirection(Vector3.right * currentRoadSideVal);
	}

    public void checkForNewTarget () {
        // The next marker is chosen once the car is within 15 units of the current target.
        if(Vector3.Distance(trans.position, currentTarget) <= 15f) {
			if(!goRevert)
				currentRoadMarkerIndex++;
			else
				currentRoadMarkerIndex--;
			
			// Past either end of the group: the car follows a connection if there is one,
			// otherwise it wraps within the same group.
			if(currentRoadMarkerIndex < 0 || currentRoadMarkerIndex > currentRoadMarkerGroup.roadMarkers.Length - 1) {
				if(currentRoadMarker.connectedMarkers != null && currentRoadMarker.connectedMarkers.Length > 0) {
					RoadMarker tempMarker = null;
					// The first connected marker not flagged forReverted is taken; if all of them
					// are flagged, the last one checked is used.
					foreach(Transform connectedTrans in currentRoadMarker.connectedMarkers) {
						tempMarker = connectedTrans.GetComponent<RoadMarker>();
						if(!tempMarker.forReverted)
							break;
					}
					//Connected Marker
					RoadMarkerGroup rmg = tempMarker.getTransform().parent.GetComponent<RoadMarkerGroup>();
					
					// Entering a two-way group at its last marker means the car walks that group
					// backward.
					if(tempMarker.index >= rmg.markerCount - 1 && !rmg.isSingleWay) {
						goRevert = true;
					} else {
						goRevert = false;
					}
					
					//Road Side Value
					int sideVal = Random.Range(-1, 2);
					if(rmg.isWideRoad)
						sideVal = Random.Range(-2, 3);
					
					if(sideVal == 0)
						sideVal = 1;
					
					switch(sideVal)
					{
					case -2:
						currentRoadSideVal = -10f;
						break;
					case -1:
						currentRoadSideVal = -4f;
						break;
					case 1:
						currentRoadSideVal = 4f;
						break;
					case 2:
						currentRoadSideVal = 10f;
						break;
					}
					// On two-way roads the offset is kept positive, so cars stay on the right of
					// their direction.
					if(!rmg.isSingleWay && currentRoadSideVal < 0)
						currentRoadSideVal = Mathf.Abs(currentRoadSideVal);
					
					//Speed Limit
					if(!rmg.isWideRoad)
						limitSpeedForRoad = 0.5f;
					else
						limitSpeedForRoad = 1f;
					
					setCurrentRoadMarkerValues(rmg, tempMarker.index, currentRoadSideVal, goRevert);
				} else {
					// Without connections the index wraps: stepping past the end returns to 0, and
					// stepping before 0 goes to the last marker.
					if(currentRoadMarkerIndex < 0)
						currentRoadMarkerIndex = currentRoadMarkerGroup.roadMarkers.Length - 1;
					else
						currentRoadMarkerIndex = 0;
					
					currentRoadMarker = currentRoadMarkerGroup.roadMarkers[currentRoadMarkerIndex];
					setTargetPosition();
				}
			} else {
				currentRoadMarker = currentRoadMarkerGroup.roadMarkers[currentRoadMarkerIndex];
				setTargetPosition();
			}
        }
	}
	
	//
	//  ControlTrafficLight Routine:
	//
	
	private void controlTrafficLightWaitting() {
		// Polls itself every 0.1 s until the awaited light group is active.
		if(waittingTrafficLightGroup == TrafficLightControl.TrafficLightGroup.GROUP1
			&& TrafficLightControl.currentActiveGroup == TrafficLightControl.TrafficLightGroup.GROUP1) {
			brakeForTrafficLight = false;
		} else if(waittingTrafficLightGroup == TrafficLightControl.TrafficLightGroup.GROUP2
			&& TrafficLightControl.currentActiveGroup == TrafficLightControl.TrafficLightGroup.GROUP2) {
			brakeForTrafficLight = false;
		} else {
			Invoke("controlTrafficLightWaitting", 0.1f);
		}
	}
	
	private void checkDisactivation() {
		if(!needDisactivation) {
			// Checked only every 30th frame to limit distance tests.
			if(Time.frameCount % 30 == 0) {
				if(Vector3.Distance(transform.position, mainCamera.position) > visibleDistance)
					needDisactivation = true;
			}
		}
	}
	
	//
	//  OnTriggerEnter Method:
	//
	
	private void OnTriggerEnter(Collider coll) {
		Transform t = coll.transform;
		// The light group is identified by the trigger's parent name.
		if(t.parent.name.Equals("Group1")) {
			float d = Vector3.Distance(lastTrafficLightPosition, t.position);
			lastTrafficLightPosition = t.position;
			// The position is stored before the distance test, so the next light trigger is
			// compared with this one whether or not the car stopped here.
			if(d > 100f) {
				if(TrafficLightControl.currentActiveGroup == TrafficLightControl.TrafficLightGroup.GROUP2) {
					brakeForTrafficLight = true;
					waittingTrafficLightGroup = TrafficLightControl.TrafficLightGroup.GROUP1;
					Invoke("controlTrafficLightWaitting", 0.1f);
				}
			}
		} else if(t.parent.name.Equals("Group2")) {
			float d = Vector3.Distance(lastTrafficLightPosition, t.position);
			lastTrafficLightPosition = t.position;
			if(d > 100f) {
				if(TrafficLightControl.currentActiveGroup == TrafficLightControl.TrafficLightGroup.GROUP1) {
					brakeForTrafficLight = true;
					waittingTrafficLightGroup = TrafficLightControl.TrafficLightGroup.GROUP2;
					Invoke("controlTrafficLightWaitting", 0.1f);
				}
			}
		}
	}
	
	private void OnCollisionEnter(Collision coll) {
		Transform t = coll.transform;
		// Only contact with the Player tag counts as a crash; it cuts drive torque and applies
		// full brakes until removeCrashed runs 4 s later.
		if(t.tag.Equals("Player")) {
			crashed = true;
			if(bigVehicle)
				holdVelocity = true;
			
			Invoke("removeCrashed", 4f);
		}
	}
	
	public void removeCrashed() {
		crashed = false;
	}
	
	//
	//  AIUpdate Routine:
	//  Called VehicleManager;s AIUpdate method.
	//
	public void AIUpdate() {
		// Target and ground checks run before the rays, and isBrake and hitAngle are rebuilt from
		// scratch on every call.
		checkForNewTarget();
		checkGroundHit();
		soundControl();
		
        RaycastHit hit;   
		
		float hitAngleTemp = 0f;
		isBrake = false;
		///FLWheel_Left Ray Check
		if(Physics.Raycast(trans.position + base.transform.TransformDirection(rayStartPoint_FL), trans.TransformDirection(Vector3.forward + Vector3.left), out hit, hitRotationDistance, layerMask1)) {
			// Closer hits weigh more: a hit at 5 units on a 15-unit ray adds 15/5 × 0.1 = 0.3,
			// which is 6° after the ×20 in updateRotation.
			hitAngleTemp += (hitRotationDistance / hit.distance) * 0.1f;
		} if(Physics.Raycast(trans.position + base.transform.TransformDirection(rayStartPoint_FL), trans.TransformDirection(Vector3.forward), out hit, hitRotationDistance, layerMask1)) {
			hitAngleTemp += (hitRotationDistance / hit.distance) * 0.15f;
		} if(Physics.Raycast(trans.position + base.transform.TransformDirection(rayStartPoint_FM), trans.TransformDirection(Vector3.forward), out hit, hitDistance, layerMask1)) {
			isBrake = true;
			hitDistanceBrakeCoef = (hitDistance / hit.distance) * 0.25f;
			
			if(GameData.isSoundEnabled) {
				// The horn sounds only when the blocking object is the player; other obstacles
				// silence it.
				if(hit.transform.tag.Equals("Player")) {
					if(!hornSound.isPlaying) {
						hornSound.volume = GameData.soundVolume;
						hornSound.Play();
						hornStopTimer = 0;
					}
				} else {
					if(hornSound.isPlaying)
						hornSound.Stop();
				}
			} else {
				if(hornSound.isPlaying)
					hornSound.Stop();
			}
		} else {
			// A clear middle ray lets a playing horn run for about 20 more AI updates before it
			// stops.
			if(hornSound.isPlaying) {
				hornStopTimer += 1;
				if(hornStopTimer > 20) {
					hornSound.Stop();
				}
			}
		}
		
		///FrWheel_Right Ray Check
		if(Physics.Raycast(trans.position + base.transform.TransformDirection(rayStartPoint_FR), trans.TransformDirection(Vector3.forward), out hit, hitRotationDistance, layerMask1)) {
			hitAngleTemp -= (hitRotationDistance / hit.distance) * 0.15f;
		} if(Physics.Raycast(trans.position + base.transform.TransformDirection(rayStartPoint_FR), trans.TransformDirection(Vector3.forward + Vector3.right), out hit, hitRotationDistance, layerMask1)) {
			hitAngleTemp -= (hitRotationDistance / hit.distance) * 0.1f;
		}
		
		// hitAngle is read by updateRotation on the next physics step.
		hitAngle = hitAngleTemp;
    }
	
	private void checkGroundHit() {
		WheelHit wheelHit;
		
		int groundHits = 0;
		int frontHits = 0;
		// Each wheel's contact is counted; front wheels are also counted separately.
		if(flWheel.GetGroundHit(out wheelHit)) {
			groundHits++;
			frontHits++;
			isFlGround = true;
		} else
			isFlGround = false;
		
		if(frWheel.GetGroundHit(out wheelHit)) {
			groundHits++;
			frontHits++;
			isFrGround = true;
		} else
			isFrGround = false;
		
		if(rlWheel.GetGroundHit(out wheelHit)) {
			groundHits++;
			isRlGround = true;
		} else
			isRlGround = false;
		
		if(rrWheel.GetGroundHit(out wheelHit)) {
			groundHits++;
			isRrGround = true;
		} else
			isRrGround = false;
		
		groundHitCount = groundHits;
		frontHitCount = frontHits;
		
		if(shadow) {
			// The shadow is hidden when two or fewer wheels touch the ground, for example when the
			// car tips or jumps.
			if(groundHitCount <= 2)
				shadow.renderer.enabled = false;
			else
				shadow.renderer.enabled = true;
		}
	}
}
