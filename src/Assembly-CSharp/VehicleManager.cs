/*
 * Spawns, pools and updates traffic around the player. Each frame the manager moves to the
 * player's position, and each collider entering its trigger is read as a road marker. In single
 * mode that event may place a ramp, a police car or helicopter, or a pooled traffic car near the
 * marker, tried in that order. Spawn reuses inactive instances with the same prefab name and keeps
 * three parallel lists under the same index. FixedUpdate runs updateVehicleAI, which calls
 * AIUpdate on a rotating share of active cars and deactivates those flagged needDisactivation.
 */
using UnityEngine;
using System.Collections.Generic;

public class VehicleManager : MonoBehaviour {
	public GameObject[] vehiclePrefabs;    //All the vehicles
	/// <summary>
	/// Parallel to loadedVehicleList and vehicleControls: index i holds the prefab name hash, the
	/// instance and its VehicleControl.
	/// </summary>
	private List<int> hashList = new List<int>();
	private List<GameObject> loadedVehicleList = new List<GameObject>();
	private List<VehicleControl> vehicleControls = new List<VehicleControl>();
	
	public GameObject heliPrefab;
	public GameObject rampaPrefab;
	private float rampaTimeout = 50f;
	
	/// <summary>
	/// Increased by generateVehicle and decreased by updateVehicleAI; preloaded instances are not
	/// counted.
	/// </summary>
	public int currentActiveVehicleCount = 0;
	public int maxPoliceCount = 1;
	public int maxVehicleCount = 20;
	private int policeGenerateCounter = 0;
	/// <summary>
	/// Outside free ride this reserves 5 slots, so the traffic cap is 20 − 5 = 15 by default.
	/// </summary>
	private int raceVehicleCount = 0;
	private Vector3 lastVehiclePos = Vector3.zero;
	
	//40f is boss value, for ex. if around there is only 2 cars, and our speed is 5, set AI's to 20.
	public float percentageOfVehicleAI = 25f;
	private float percentageAI;
	
	private Transform player;
	private Transform trans;
	private CameraControl cameraControl;
	
	/// <summary>
	/// Cursor into loadedVehicleList that persists between calls, so the updates rotate through all
	/// cars.
	/// </summary>
	private int vehicleUpdateIndex = 0;
	/// <summary>
	/// Traffic prefabs are used round-robin.
	/// </summary>
	private int lastVehicleIndex = 0;
	private float rampaTimer = 0f;
	/// <summary>
	/// Vehicle hit count at the last police or helicopter spawn.
	/// </summary>
	private int oldVehicleHitCount = 0;
	
	//Preload
	private PreloadControl preloadControl;
	/// <summary>
	/// A police car built during preload; generatePolice uses it once and then sets this to null.
	/// </summary>
	private GameObject preloadedPoliceCar;
	private bool isPreloaded = false;
	
	public void Despawn( GameObject obj ) {           //Deactivate objects NOT destroy
		obj.SetActive(false);
	}
	
	private GameObject Spawn( GameObject original, Vector3 position, Quaternion rotation )  {  //Instantiate objects NOT create them
		// Instances are keyed by the prefab's name hash, and the first inactive match is moved and
		// reactivated.
		int iHash = original.name.GetHashCode();
		
		GameObject foundInactiveObj = null;
		for(int i=0; i < hashList.Count; i++) {
			if(hashList[i] == iHash && !loadedVehicleList[i].activeSelf) {
				foundInactiveObj = loadedVehicleList[i];
				foundInactiveObj.transform.position = position;
				foundInactiveObj.transform.rotation = rotation;
				foundInactiveObj.SetActive(true);
				break;
			}
		}
		
		if(foundInactiveObj != null)
			return foundInactiveObj;
		
		// New instances are appended to all three lists together, which keeps them aligned.
		foundInactiveObj = (GameObject)Instantiate( original, position, rotation);
		vehicleControls.Add(foundInactiveObj.GetComponent<VehicleControl>());
		hashList.Add(original.name.GetHashCode());
		loadedVehicleList.Add(foundInactiveObj);
		
		return foundInactiveObj;
	}
	
	void Start() {
		trans = transform;
		cameraControl = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraControl>();
		
		if(GameData.CURRENT_GAME_TYPE != GameType.FREE_RIDE) {
			raceVehicleCount = 5;
		}
		
		percentageAI = percentageOfVehicleAI / 100f;
	}
	
	private void preloadGameObjects() {
		preloadControl = GameObject.Find("PreloadControl").GetComponent<PreloadControl>();
		if(GameData.CURRENT_GAME_TYPE != GameType.INTERCEPTOR) {
			// The police car is the next car model after the player's, clamped: if the player
			// drives the last model, that same model is used.
			int carIndex = GameData.CURRENT_CAR_INDEX + 1;
			carIndex = Mathf.Clamp(carIndex, 0, cameraControl.cars.Length - 1);
			
			preloadedPoliceCar = (GameObject)Instantiate( cameraControl.cars[carIndex], Vector3.zero, Quaternion.identity);
			BaseCarControl bcc = preloadedPoliceCar.GetComponent<BaseCarControl>();
			bcc.carType = CarType.POLICE;
			bcc.InitCar();
			preloadControl.PreLoadObject(preloadedPoliceCar);
		}
		
		// Each traffic prefab gets one pooled instance at the origin.
		for(int i=0; i<vehiclePrefabs.Length; i++) {
			GameObject o = Spawn( vehiclePrefabs[i] , Vector3.zero, Quaternion.identity);
			preloadControl.PreLoadObject(o);
		}
		isPreloaded = true;
	}
	
	//
	// Update Method:
	//
	
	void Update() {
		// Preloading runs on the first Update rather than in Start.
		if(!isPreloaded)
			this.preloadGameObjects();
		
		// Outside PLAY the player is forgotten, which stops FixedUpdate from running the AI.
		if(GameData.CURRENT_GAME_STATE != GameState.PLAY) {
			player = null;
			policeGenerateCounter = 0;
		} else if(player != null) {
			trans.position = player.position;
		} else {
			if(GameObject.FindGameObjectWithTag("Player"))
				player = GameObject.FindGameObjectWithTag("Player").transform;
		}
	}
	
	//
	// FixedUpdate Method:
	//
	
	void FixedUpdate() {
		if(player != null) {
			updateVehicleAI();
		}
	}
	
	//
	// OnTriggerEnter Method:
	//
	
	void OnTriggerEnter(Collider coll) {
		if(GameData.CURRENT_GAME_STATE == GameState.PLAY) {
			if(GameData.CURRENT_GAME_MODE == GameMode.SINGLE && player) {
				// rampaTimer counts trigger events, not seconds. At the timeout (50 at first, then
				// 30 to 50) a ramp has a one-in-four chance.
				rampaTimer += 1f;
				bool rampaGenerated = false;
				if(rampaTimer >= rampaTimeout) {
					rampaTimer = 0f;
					if(Random.Range(0, 4) == 0) {
						if(this.generateRampa(coll.transform)) {
							rampaGenerated = true;
							rampaTimeout = Random.Range(30f, 50f);
						}
					}
				}
				
				// A generated ramp replaces this event's police and traffic spawns.
				if(!rampaGenerated) {
					if(!this.generatePoliceOrHeli(coll.transform)) {
						this.generateVehicle(coll.transform);
					}
				}
			}
		}
	}
	
	private bool generatePoliceOrHeli(Transform t) {
		if(GameData.CURRENT_GAME_TYPE != GameType.INTERCEPTOR) {
			// Requires at least 3 new vehicle hits since the last police or helicopter spawn, and
			// more than 30 s of race time.
			if(this.oldVehicleHitCount != GameIstatistics.vehicleHitCount && GameIstatistics.vehicleHitCount - this.oldVehicleHitCount >= 3 && GameIstatistics.raceTime > 30f) {
				// At even, nonzero counter values (2, 4, …) a helicopter comes instead, if none
				// exists, 50 units behind and 2 up from the player.
				if(this.policeGenerateCounter > 0 && this.policeGenerateCounter % 2 == 0 && HeliControl.currentHeliCount <= 0) {
					Instantiate( heliPrefab, this.player.position + this.player.TransformDirection (Vector3.back * 50f) + Vector3.up*2f, Quaternion.identity);
					this.oldVehicleHitCount = GameIstatistics.vehicleHitCount;
					this.policeGenerateCounter++;
					return true;
				}
				if(this.generatePolice(t)) {
					this.oldVehicleHitCount = GameIstatistics.vehicleHitCount;
					this.policeGenerateCounter++;
					return true;
				}
			}
		}
		return false;
	}
	
	private bool generateRampa(Transform t) {
		RoadMarker rm = t.GetComponent<RoadMarker>();
		// Ramps appear only at the marker the player is nearest to.
		if (rm.name.Equals (PlayerCarController.nearestRoadMarker.name))
		{
			RoadMarkerGroup rmg = t.parent.GetComponent<RoadMarkerGroup>();
			int sideVal = 0;
			bool tr = false;
			// Wide roads choose ±1 and others 1, giving a 7-unit offset; two-way roads may mirror
			// it to the left.
			if(rmg.isWideRoad)
				sideVal = Random.Range(-1, 2);
			if(sideVal == 0)
				sideVal = 1;
			
			if(!rmg.isSingleWay) {
				tr = Random.Range(0, 2) == 1;
				sideVal = Mathf.Abs (sideVal);
			}
			
			float sidePos = 0f;
			switch(sideVal) {
			case -1:
				sidePos = -7f;
				break;
			case 1:
				sidePos = 7f;
				break;
			}
			
			Vector3 targetPos = Vector3.zero;
			if(!tr) {
				targetPos = t.position + t.TransformDirection( Vector3.right * sidePos ) + Vector3.down * 1.5f;
			} else {
				targetPos = t.position + t.TransformDirection( Vector3.left * sidePos ) + Vector3.down * 1.5f;
			}
			
			// Same orientation formula as the police and traffic spawns.
			Instantiate(rampaPrefab, targetPos, Quaternion.Euler( t.rotation.eulerAngles.x+90f, t.rotation.eulerAngles.y, t.rotation.eulerAngles.z ));
			
			return true;
		}
		return false;
	}
	
	private bool generatePolice(Transform t) {
		// Police spawn only on markers more than 50 units from the player.
		if(Vector3.Distance(t.position, player.position) > 50f) {
			RoadMarker rm = t.GetComponent<RoadMarker>();
			if(rm.forVehicleGeneration && PlayerCarController.nearestRoadMarker != null && rm.name.Equals(PlayerCarController.nearestRoadMarker.name)) {
					RoadMarkerGroup rmg = t.parent.GetComponent<RoadMarkerGroup>();
					// Lane choice follows VehicleControl.checkForNewTarget: −1..1 (−2..2 on wide
					// roads), with 0 turned into 1.
					int sideVal = Random.Range(-1, 2);
					float carRotation = 0f;
					bool tr = false;
					if(rmg.isWideRoad)
						sideVal = Random.Range(-2, 3);
					if(sideVal == 0)
						sideVal = 1;
					
					if(!rmg.isSingleWay) {
						int c = Random.Range(0, 2);
						// On two-way roads a flipped spawn uses the left side and turns the car
						// 180° to face the oncoming direction.
						tr = c == 1; //0 is front
						if(c == 1)
							carRotation = 180f;
						
						sideVal = Mathf.Abs (sideVal);
					}
					
					float sidePos = 0f;
					switch(sideVal) {
					case -2:
						sidePos = -10f;
						break;
					case -1:
						sidePos = -4f;
						break;
					case 1:
						sidePos = 4f;
						break;
					case 2:
						sidePos = 10f;
						break;
					}
					
					Vector3 targetPos = Vector3.zero;
					if(!tr) {
						targetPos = t.position + t.TransformDirection( Vector3.right * sidePos ) + Vector3.down * 1.5f;
					} else {
						targetPos = t.position + t.TransformDirection( Vector3.left * sidePos ) + Vector3.down * 1.5f;
					}
				
				int carIndex = GameData.CURRENT_CAR_INDEX + 1;
				carIndex = Mathf.Clamp(carIndex, 0, cameraControl.cars.Length - 1);
				
				GameObject policeCar = null;
				bool init = true;
				// The preloaded car is already initialised, so it skips InitCar.
				if(preloadedPoliceCar != null) {
					policeCar = preloadedPoliceCar;
					policeCar.SetActive(true);
					policeCar.transform.position = targetPos;
					policeCar.transform.rotation =  Quaternion.Euler( t.rotation.eulerAngles.x+90f, t.rotation.eulerAngles.y, t.rotation.eulerAngles.z );
					init = false;
					preloadedPoliceCar = null;
				} else {
					policeCar = (GameObject)Instantiate( cameraControl.cars[carIndex] , targetPos , Quaternion.Euler( t.rotation.eulerAngles.x+90f, t.rotation.eulerAngles.y, t.rotation.eulerAngles.z ));
				}
				
				policeCar.transform.Rotate(0f, carRotation, 0f, Space.Self);
				if(init) {
					BaseCarControl bcc = policeCar.GetComponent<BaseCarControl>();
					bcc.carType = CarType.POLICE;
					bcc.InitCar();
				}
				
				policeCar.rigidbody.angularVelocity = Vector3.zero;
				policeCar.rigidbody.velocity = Vector3.zero;
				// Raises the shared police count read elsewhere as
				// PoliceControl.currentActivePoliceCount.
				PoliceControl.currentActivePoliceCount += 1;
				return true;
			}
		}
		return false;
	}
	
	private void generateVehicle(Transform t) {
		float d = Vector3.Distance(lastVehiclePos, t.position);
		bool shouldSpawn = false;
		float spawnDistance = 2f;
		// Spacing grows with the player's speed: at speed 20 a new car needs more than 40 units
		// from the last spawn.
		if(d > GameIstatistics.currentSpeed * spawnDistance) {
			shouldSpawn = true;
		}
		if(shouldSpawn) {
			// Cars must be more than 50 units from the player and under the cap of maxVehicleCount
			// minus raceVehicleCount.
			if (Vector3.Distance(t.position, player.position) > 50f && currentActiveVehicleCount < maxVehicleCount - raceVehicleCount) {
				RoadMarker rm = t.GetComponent<RoadMarker>();
				if(rm.forVehicleGeneration) {
					RoadMarkerGroup rmg = t.parent.GetComponent<RoadMarkerGroup>();
					int sideVal = Random.Range(-1, 2);
					float carRotation = 0f;
					bool tr = false;
					if(rmg.isWideRoad)
						sideVal = Random.Range(-2, 3);
					if(sideVal == 0)
						sideVal = 1;
					
					if(!rmg.isSingleWay) {
						int c = Random.Range(0, 2);
						tr = c == 1; //0 is front
						if(c == 1)
							carRotation = 180f;
						
						sideVal = Mathf.Abs (sideVal);
					}
					
					float sidePos = 0f;
					switch(sideVal) {
					case -2:
						sidePos = -10f;
						break;
					case -1:
						sidePos = -4f;
						break;
					case 1:
						sidePos = 4f;
						break;
					case 2:
						sidePos = 10f;
						break;
					}
					
					Vector3 targetPos = Vector3.zero;
					if(!tr) {
						targetPos = t.position + t.TransformDirection( Vector3.right * sidePos ) + Vector3.down * 1.5f;
					} else {
						targetPos = t.position + t.TransformDirection( Vector3.left * sidePos ) + Vector3.down * 1.5f;
					}
					
					GameObject vehicle = Spawn( vehiclePrefabs[lastVehicleIndex] , targetPos , Quaternion.Euler( t.rotation.eulerAngles.x+90f, t.rotation.eulerAngles.y, t.rotation.eulerAngles.z ));
					lastVehiclePos = vehicle.transform.position;
					vehicle.transform.Rotate(0f, carRotation, 0f, Space.Self);
					VehicleControl vc = vehicle.GetComponent<VehicleControl>();
					// The car gets its marker, lane offset and direction; checkForNewTarget then
					// advances it at once if it spawned within 15 units of that target.
					vc.setCurrentRoadMarkerValues(rmg, rm.index, sidePos, tr);
					vc.checkForNewTarget();
					
					vehicle.rigidbody.angularVelocity = Vector3.zero;
					vehicle.rigidbody.velocity = Vector3.zero;
					
					if(++ lastVehicleIndex > vehiclePrefabs.Length - 1) lastVehicleIndex = 0;
					currentActiveVehicleCount++;
				}
			}
		}
	}
	
	private void updateVehicleAI() {
		int k = 0;
		// k counts only the cars that got AIUpdate; cars deactivated here do not add to it. With
		// 10 active cars and 0.25, the loop stops after 3 updates, since 3 is the first count ≥
		// 2.5.
		while(currentActiveVehicleCount > 0) {
			GameObject t = loadedVehicleList[vehicleUpdateIndex];
			if(t.activeSelf) {
				VehicleControl vc = vehicleControls[vehicleUpdateIndex];
				if(vc.needDisactivation) {
					vc.needDisactivation = false;
					t.SetActive(false);
					currentActiveVehicleCount--;
				} else {
					vc.AIUpdate();
					k++;
				}
			}
			
			// The cursor wraps, so the next physics step resumes where this one stopped.
			if(++ vehicleUpdateIndex >= loadedVehicleList.Count) vehicleUpdateIndex = 0;
			if(k >= Mathf.Max(1f, currentActiveVehicleCount * percentageAI))
				break;
		}
	}
}
