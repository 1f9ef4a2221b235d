/*
 * Sets up and runs one car in a Unity scene. Update and FixedUpdate dereference carController, so
 * InitCar must run first: it reads the body collider and materials, then, depending on carType,
 * adds a player, rival or police controller and the matching sound, drift, crash, health bar and
 * cursor objects, starting each controller with this component. Each frame the work goes through
 * the ICarControl controllers. A remote multiplayer car instead replays buffered network
 * snapshots. In multiplayer the component also syncs clocks and sends the local player's physics
 * state through MultiPlayerHelper. Purchase state and body color are stored in PlayerPrefs under
 * keys built from carId.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BaseCarControl : MonoBehaviour {

	/// <summary>
	/// carId builds PlayerPrefs keys and texture resource paths; raceIndex indexes
	/// GameIstatistics.racersFinishDistance, where updateRacePosition reads slot 0 as the player's
	/// distance.
	/// </summary>
	public int carId = 0,
				carIndex = 0,
				raceIndex = 0;
	public bool raceFinished = false;
	public float health = 1;
	public float topSpeed = 0.1f;
	public float acceleration = 0.1f;
	public float brake = 0.1f;
	public float strength = 0.1f;
	public float steering = 0.1f;
	public float maxRpmForSound = 6000;
	public float minRpmForSound = 1000;
	public int maximumTurn = 15;
	public int minimumTurn = 10;
	public int upgrageMultiplier = 1;
	public int price = 0;
	public bool isOtherPlayer = false;
	public bool isBuyed = false;
	public bool isInterior = false;
	public Vector3 interiorVector = Vector3.zero;
	public int minLevel = 0;
	public CarType carType = CarType.PLAYER;
	/// <summary>
	/// Set by the init methods: from CarFeaturesControl coefficients for the player, and from
	/// difficulty data or the player's own values for rivals and police.
	/// </summary>
	public float strengthUpgrade,
				steeringUpgrade,
				brakeUpgrade,
				acceUpgrade,
				nitroUpgrade;
	public int defaultBodyColor = 0;
	public float maxTopSpeed = 250;
	private float maxAcceleration = 1;
	private float maxBrake = 1;

	/// <summary>
	/// Filled in prepareCar with every instanced material whose name contains "bodyMat (Instance)",
	/// across all three LOD renderers. changeBodyColor retextures all of them, but updateCarParts
	/// writes dirt only to the first.
	/// </summary>
	List<Material> bodyMaterials = new List<Material>();

	public static bool isInTunnel = false;

	/// <summary>
	/// carWidth is half the body collider's x size; carHeight is half its z size plus its center z,
	/// which is the collider's front edge in local space. Both place the health bar and the
	/// near-miss colliders.
	/// </summary>
	public float carWidth;
	public float carHeight;
	GameObject nitroContainer;

	public ICarControl carController;
	public ICarControl carDriftController;
	public ICarControl carSoundController;
	public PlayerCarController playerCarController;
	public CarFeaturesControl carFeatures;

	CarCrashController carCrashController;

	Material backLightsMat;
	float backLightIntensity;

	public GameObject soundFxPrefab;
	public GameObject cursor;
	public GameObject interior;

	#region Multiplayer variables

	/// <summary>
	/// syncTimeCount counts time-request replies, delay sums half round trips, and timeErrorVal is
	/// the clock offset that getNetworkTime subtracts.
	/// </summary>
	int syncTimeCount = 0;
	double delay = 0;
	double timeErrorVal = 0;
	/// <summary>
	/// One snapshot of the remote car. timestamp is the local arrival time and clientTimestamp is
	/// the sender's clock.
	/// </summary>
	protected struct State
	{
		internal double timestamp;
		internal double clientTimestamp;
		internal Vector3 pos;
		internal Vector3 velocity;
		internal Quaternion rot;
		internal Vector3 angularVelocity;
	}
	/// <summary>
	/// Snapshots older than 0.5 s are not applied. The 0.1 factor is the per-step position blend
	/// and is also added to the player's acceleration for police cars.
	/// </summary>
	const double m_ExtrapolationLimit = 0.5;
	const float constantInterpolation = 0.1f;
	/// <summary>
	/// Newest snapshot at index 0; each message shifts the rest down and drops the oldest, and
	/// applyPosition reads only index 0.
	/// </summary>
	State[] m_BufferedState = new State[5];
	int m_TimestampCount;
	/// <summary>
	/// Counts fixed steps so that a position message goes out on every second step.
	/// </summary>
	int sendDelay = 0;


	#endregion


	/// <summary>
	/// The first time request starts the chain that onTimeRequestReceived repeats until 20 replies
	/// arrive.
	/// </summary>
	void OnEnable () {
		if(GameData.CURRENT_GAME_MODE == GameMode.MULTI){
			MultiPlayerHelper.OnPositionMessageReceived+=onPositionMessageReceived;
			MultiPlayerHelper.OnTimeRequestReceived+=onTimeRequestReceived;
			MultiPlayerHelper.sendRealTimeMessageTIME_REQUEST();
		}
	}

	/// <summary>
	/// Removes the same two handlers added in OnEnable, so a disabled car no longer reacts to
	/// network messages.
	/// </summary>
	void OnDisable () {
		if(GameData.CURRENT_GAME_MODE == GameMode.MULTI){
			MultiPlayerHelper.OnPositionMessageReceived-=onPositionMessageReceived;
			MultiPlayerHelper.OnTimeRequestReceived-=onTimeRequestReceived;
		}
	}

	/// <summary>
	/// prepareCar must come first because it finds nitroContainer and fills the dimensions and body
	/// materials used below. Nitro stays hidden for AI cars, while for the player updateCarParts
	/// toggles it every frame.
	/// </summary>
	public void InitCar(){
		prepareCar ();
		switch (carType) {
		case CarType.PLAYER:
			initPlayerCar();
			break;
		case CarType.RIVAL:
			initRivalCar ();
			nitroContainer.SetActive(false);
			break;
		case CarType.POLICE:
			initPoliceCar ();
			nitroContainer.SetActive(false);
			break;
		}
	}


	void initPlayerCar(){
		carController = gameObject.AddComponent<PlayerCarController>();
		playerCarController = (PlayerCarController)carController;
		playerCarController.tag = "Player";
		
		carFeatures = new CarFeaturesControl (this);
		
		// Example: maxTopSpeed 250 with a top speed coefficient of 0.8 gives a controller top
		// speed of 200.
		playerCarController.topSpeed = maxTopSpeed*carFeatures.getTopSpeedCoef();
		steeringUpgrade = 150 * carFeatures.getSteeringCoef();
		strengthUpgrade = carFeatures.getStrengthCoef();
		brakeUpgrade = carFeatures.getBrakeCoef();
		acceUpgrade = carFeatures.getAcceCoef();
		nitroUpgrade = carFeatures.getNitroCoef()*0.25f;
		playerCarController.maximumTurn = maximumTurn;
		playerCarController.minimumTurn = minimumTurn;

		// Runs after the speed, turn and upgrade values above have been assigned.
		carController.Start_Controller (this);

		if(GameData.GetCurrentScene() == GameScenes.MAINMENU){
			// In the main menu the physics wheel meshes are hidden and the HD_wheels child is
			// shown instead; the repeated SetActive per wheel has no further effect.
			foreach (PlayerCarController.Wheel mySubWheel in playerCarController.wheels) {
				mySubWheel.wheelGraphic.renderer.enabled = false;
				transform.FindChild("HD_wheels").gameObject.SetActive(true);
			}
		}

		GetComponentInChildren<SwiftShadow>().LightSourceObject = GameObject.Find("shadowLightSource").transform;

		// The engine sound object is parented at the car's origin, and its CarSoundFx is handed to
		// the sound controller before it starts.
		carSoundController = gameObject.AddComponent<PlayerCarSoundController>();
		((PlayerCarSoundController)carSoundController).minRpm = minRpmForSound;
		((PlayerCarSoundController)carSoundController).maxRpm = maxRpmForSound;
		GameObject soundPlayer = (GameObject)Instantiate(soundFxPrefab,Vector3.zero,Quaternion.identity);
		soundPlayer.transform.parent = transform;
		soundPlayer.transform.localPosition = Vector3.zero;
		((PlayerCarSoundController)carSoundController).carEngineSound = soundPlayer.GetComponent<CarSoundFx>();
		carSoundController.Start_Controller (this);

		if(isInterior){
			interior = transform.FindChild("interior").gameObject;
		}

		// Driving-only extras. Update calls carDriftController only in this scene, which matches
		// where the player's drift controller is created.
		if(GameData.GetCurrentScene() == GameScenes.GAME){
			
			carDriftController = gameObject.AddComponent<CarDriftEffectControl>();
			((CarDriftEffectControl)carDriftController).roadSmokePrefab = Resources.Load<GameObject>("Prefabs/roadSmokeEffectPrefab");
			((CarDriftEffectControl)carDriftController).groundSmokePrefab = Resources.Load<GameObject>("Prefabs/groundSmokeEffectPrefab");
			((CarDriftEffectControl)carDriftController).skidMarkPrefab = Resources.Load<GameObject>("Prefabs/skidMarkPrefab");
			carDriftController.Start_Controller (this);

			carCrashController = gameObject.AddComponent<CarCrashController>();

			GameObject healthBar = Resources.Load<GameObject>("Prefabs/healthBarPrefab");
			GameObject myHealthBar = (GameObject)Instantiate(healthBar,Vector3.zero,Quaternion.identity);
			myHealthBar.transform.parent = transform;
			myHealthBar.transform.localPosition = new Vector3(-carWidth,1f,-carHeight);
			myHealthBar.transform.localRotation = Quaternion.Euler(0,0,0);

			// The lamp is shown when the player is the interceptor in single mode, or chose the
			// police role in multiplayer.
			if(GameData.CURRENT_GAME_MODE == GameMode.SINGLE && GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR){
				transform.FindChild("policeLamp").gameObject.SetActive(true);
			}else if(GameData.CURRENT_GAME_MODE == GameMode.MULTI && GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR){
				if(MultiPlayerHelper.currentInterceptorAs == CarType.POLICE){
					transform.FindChild("policeLamp").gameObject.SetActive(true);
				}
			}

			// One collider per side: i = 0 gives sign -1. Example: carWidth 0.9 puts them at x =
			// -1.9 and x = 1.9.
			for(int i = 0 ; i < 2 ; i++){
				float sign = i == 0 ? -1 : 1;
				GameObject nearMissCollider = Resources.Load<GameObject>("Prefabs/nearMissColliderPrefab");
				GameObject newNearMissCollider = (GameObject)Instantiate(nearMissCollider,Vector3.zero,Quaternion.identity);
				newNearMissCollider.transform.parent = transform;
				newNearMissCollider.transform.localPosition = new Vector3((carWidth+1)*sign,0.7f,0);
				newNearMissCollider.transform.localRotation = Quaternion.Euler(0,0,0);
			}
		}
		// Ownership is read from "car{carId}Buyed"; car 1 counts as owned whatever is stored.
		isBuyed = PlayerPrefs.GetInt("car"+carId+"Buyed",0) == 1 ? true : false ;
		if(carId == 1){
			isBuyed = true;
		}
	}

	/// <summary>
	/// Rival speed is maxTopSpeed times the difficulty factor. An unlisted difficulty leaves the
	/// controller's maxSpeed and acceUpgrade untouched.
	/// </summary>
	void initRivalCar(){
		carController = gameObject.AddComponent<RivalControl>();
		((RivalControl)carController).tag = "rival";
		BaseCarControl player = GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>();
		switch (GameData.CURRENT_GAME_DIFICULTY) {
		case GameDifficulty.EASY:
			((RivalControl)carController).maxSpeed = maxTopSpeed * GameData.AI_SPEED_EASY;
			acceUpgrade = GameData.AI_ACCE_EASY;
			break;
		case GameDifficulty.MEDIUM:
			((RivalControl)carController).maxSpeed = maxTopSpeed * GameData.AI_SPEED_MEDIUM;
			acceUpgrade = GameData.AI_ACCE_MEDIUM;
			break;
		case GameDifficulty.HARD:
			((RivalControl)carController).maxSpeed = maxTopSpeed*GameData.AI_SPEED_HARD;
			acceUpgrade = GameData.AI_ACCE_HARD;
			break;
		}

		if(GameData.CURRENT_GAME_TYPE == GameType.RACE){
			// Later race slots are slightly slower. Example: a speed of 200 becomes 198, 196 or
			// 190 for raceIndex 1, 2 or 3; other indexes keep 200.
			switch(raceIndex){
			case 1:
				((RivalControl)carController).maxSpeed *= 0.99f;
				break;
			case 2:
				((RivalControl)carController).maxSpeed *= 0.98f;
				break;
			case 3:
				((RivalControl)carController).maxSpeed *= 0.95f;
				break;
			}	
		}else if(GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR){
			((RivalControl)carController).maxSpeed *= 0.9f;
		}

		
		// Rivals get the base brake value with no upgrade.
		brakeUpgrade = brake;
		
		// This local hides the carCrashController field, so the field stays unset for rivals; it
		// is read only in updateCarParts, which runs only for the player.
		CarCrashController carCrashController = gameObject.AddComponent<CarCrashController>();

		carController.Start_Controller (this);

		// This bar stays visible and scales with distance, 1.5 units above the car.
		GameObject healthBar = Resources.Load<GameObject>("Prefabs/rivalHealthBarPrefab");
		GameObject myHealthBar = (GameObject)Instantiate(healthBar,Vector3.zero,Quaternion.identity);
		myHealthBar.GetComponent<HealthBarControl>().autoHide = false;
		myHealthBar.GetComponent<HealthBarControl>().distanceScaling = true;
		myHealthBar.transform.parent = transform;
		myHealthBar.transform.localPosition = new Vector3(0f,1.5f,0);
		myHealthBar.transform.localRotation = Quaternion.Euler(0,0,0);

		GameObject cursorPrefab=(GameObject)Resources.Load("Prefabs/rivalCursorPrefab");
		cursor = (GameObject)Instantiate(cursorPrefab,Vector3.zero,Quaternion.identity);
		cursor.transform.parent = transform;
		cursor.transform.localPosition = new Vector3(0,30,0);
		// The cursor sits 30 units overhead and keeps only its yaw.
		cursor.transform.localRotation = Quaternion.Euler(0,cursor.transform.localRotation.eulerAngles.y,0);

		// In multiplayer interceptor mode, when the local player has the PLAYER role, the remote
		// car is the police and shows the lamp.
		if(GameData.CURRENT_GAME_MODE == GameMode.MULTI && GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR){
			if(MultiPlayerHelper.currentInterceptorAs == CarType.PLAYER){
				transform.FindChild("policeLamp").gameObject.SetActive(true);
			}
		}

		carDriftController = gameObject.AddComponent<CarDriftEffectControl>();
		((CarDriftEffectControl)carDriftController).roadSmokePrefab = Resources.Load<GameObject>("Prefabs/roadSmokeEffectPrefab");
		carDriftController.Start_Controller (this);
	}

	/// <summary>
	/// Reads the Player-tagged car's playerCarController, so that car must already have run
	/// InitCar. Example: player top speed 200 gives police maxSpeed 225 and player acceleration
	/// plus 0.1.
	/// </summary>
	void initPoliceCar(){
		carController = gameObject.AddComponent<PoliceControl>();
		((PoliceControl)carController).tag = "police";
		BaseCarControl player = GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>();
		((PoliceControl)carController).maxSpeed = player.playerCarController.topSpeed + 25;
		acceUpgrade = player.acceUpgrade + constantInterpolation;

		CarCrashController carCrashController = gameObject.AddComponent<CarCrashController>();

		carController.Start_Controller (this);

		GameObject healthBar = Resources.Load<GameObject>("Prefabs/policeHealthBarPrefab");
		GameObject myHealthBar = (GameObject)Instantiate(healthBar,Vector3.zero,Quaternion.identity);
		myHealthBar.GetComponent<HealthBarControl>().autoHide = false;
		myHealthBar.GetComponent<HealthBarControl>().distanceScaling = true;
		myHealthBar.transform.parent = transform;
		myHealthBar.transform.localPosition = new Vector3(0f,1.5f,0);
		myHealthBar.transform.localRotation = Quaternion.Euler(0,0,0);

		GameObject cursorPrefab=(GameObject)Resources.Load("Prefabs/policeCursorPrefab");
		GameObject policeCursor = (GameObject)Instantiate(cursorPrefab,Vector3.zero,Quaternion.identity);
		policeCursor.transform.parent = transform;
		policeCursor.transform.localPosition = new Vector3(0,30,0);
		policeCursor.transform.localRotation = Quaternion.Euler(0,policeCursor.transform.localRotation.eulerAngles.y,0);

		transform.FindChild("policeLamp").gameObject.SetActive(true);

		carDriftController = gameObject.AddComponent<CarDriftEffectControl>();
		((CarDriftEffectControl)carDriftController).roadSmokePrefab = Resources.Load<GameObject>("Prefabs/roadSmokeEffectPrefab");
		carDriftController.Start_Controller (this);
	}
	
	/// <summary>
	/// Per-frame updates go through the controllers; only the player car gets part updates and
	/// sound.
	/// </summary>
	void Update () {
		
		carController.Update_Controller ();
		if(GameData.GetCurrentScene() == GameScenes.GAME){
			carDriftController.Update_Controller();
		}
		updateRacePosition();
		
		switch (carType) {
			case CarType.PLAYER:
				updateCarParts ();
				carSoundController.Update_Controller();
				break;
			case CarType.RIVAL:
				break;
			case CarType.POLICE:
				break;
		}
	}

	/// <summary>
	/// A remote car in multiplayer follows network snapshots instead of its controller. isMyCar
	/// marks the states (PLAY, GAMOVERPREPARE, READYTOPLAY, but not PAUSE) in which the local
	/// player's state is sent.
	/// </summary>
	void FixedUpdate () {

		if( GameData.CURRENT_GAME_MODE == GameMode.MULTI && isOtherPlayer){
			applyPosition();
		}else{

			bool isMyCar = false;

			switch (GameData.CURRENT_GAME_STATE) {
				case GameState.PLAY:
					carController.FixedUpdate_Controller ();
					isMyCar = true;
					break;
				case GameState.GAMOVERPREPARE:
					carController.FixedUpdate_Controller();
					isMyCar = true;
					break;
				case GameState.PAUSE:
					carController.FixedUpdate_Controller();
					break;
				case GameState.READYTOPLAY:
				// In interceptor mode the rival already drives during READYTOPLAY; all other cars
				// are held with only vertical velocity kept, so gravity still acts.
				if(GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR && carType == CarType.RIVAL){
					carController.FixedUpdate_Controller();
				}else{
					rigidbody.velocity = new Vector3(0,rigidbody.velocity.y,0);
				}
					isMyCar = true;
					break;
				default:
				// Any other state stops horizontal motion but leaves vertical velocity.
				rigidbody.velocity = new Vector3(0,rigidbody.velocity.y,0);
				break;
			}

			if(isMyCar && GameData.CURRENT_GAME_MODE == GameMode.MULTI && !isOtherPlayer && carType == CarType.PLAYER){
				sendPosition();	
			}
		}
	}

	/// <summary>
	/// Only the player car owns a sound controller, so only it is destroyed here before the main
	/// controller.
	/// </summary>
	void OnDestroy () {
		switch (carType) {
			case CarType.PLAYER:
				carSoundController.Destroy_Controller();
				break;
			case CarType.RIVAL:
				break;
			case CarType.POLICE:
				break;
		}
		carController.Destroy_Controller ();
	}

	/// <summary>
	/// Scans every descendant by name. loadBodyTexture runs once per LOD body found, each time
	/// retexturing the body materials gathered so far, so after the last LOD all of them share the
	/// chosen texture.
	/// </summary>
	void prepareCar(){
		raceFinished = false;
		Transform[] myTransforms =GetComponentsInChildren<Transform>();
		for(int i = 0 ; i < myTransforms.Length ; i++){
			if(myTransforms[i].name.Equals("body")){
				BoxCollider c = myTransforms[i].GetComponent<BoxCollider>();
				carWidth = c.size.x/2;
				carHeight = c.size.z/2 + c.center.z;
			}
			if(myTransforms[i].name.Equals("body_LOD_1") || myTransforms[i].name.Equals("body_LOD_2") || myTransforms[i].name.Equals("body_LOD_3")){
				// Unity's renderer.materials returns per-renderer instances, which is why the
				// names are matched with the " (Instance)" suffix.
				Material[] mats = myTransforms[i].renderer.materials;
				foreach(Material mat in mats){
					// The brake light material is taken only from the LOD_1 body.
					if(myTransforms[i].name.Equals("body_LOD_1") && mat.name.Equals("backLightsMat (Instance)")){
						backLightsMat = mat;
					}
					if(mat.name.Contains("bodyMat (Instance)")){
						bodyMaterials.Add(mat);
						if(carType == CarType.PLAYER){
							if(GameData.GetCurrentScene() == GameScenes.MAINMENU){
								mat.SetTexture("_Cube", (Cubemap) Resources.Load("CubeMaps/insideCubeMap"));
							}else{
								mat.SetTexture("_Cube", (Cubemap) Resources.Load("CubeMaps/skyBoxCupeMap1"));
							}
						}
					}
					// Player windows use the interior cubemap with a dimmer reflection in the
					// menu, and the sky cubemap with full reflection in game.
					if(mat.name.Contains("windowMat (Instance)") && carType == CarType.PLAYER){
						if(GameData.GetCurrentScene() == GameScenes.MAINMENU){
							mat.SetTexture("_Cube", (Cubemap) Resources.Load("CubeMaps/insideCubeMap"));
							mat.SetColor("_ReflectColor",new Color(0.3f,0.3f,0.3f,1f));
						}else{
							mat.SetTexture("_Cube", (Cubemap) Resources.Load("CubeMaps/skyBoxCupeMap1"));
							mat.SetColor("_ReflectColor",new Color(1f,1f,1f,1f));
						}
					}
				}
				loadBodyTexture();
			}
			if(myTransforms[i].name.Equals("nitroContainer")){
				nitroContainer = myTransforms[i].gameObject;
			}
		}
	}

	/// <summary>
	/// Starts from the saved color, or defaultBodyColor. Index 99 is the cop livery;
	/// Random.Range(0,5) returns 0 to 4. In single mode rivals get a random color, while police
	/// cars and the interceptor player in game get 99.
	/// </summary>
	void loadBodyTexture(){

		int colorIndex = PlayerPrefs.GetInt("car"+carId+"BodyColor"
		                                    ,defaultBodyColor);
		if(GameData.CURRENT_GAME_MODE == GameMode.SINGLE){
			if(carType == CarType.RIVAL){
				colorIndex = UnityEngine.Random.Range(0,5);
			}
			if(carType == CarType.POLICE){
				colorIndex = 99;
			}else if(
				carType == CarType.PLAYER 
				&& GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR 
				&& GameData.GetCurrentScene() == GameScenes.GAME){
				colorIndex = 99;
			}
		}

		// In multiplayer interceptor mode the livery follows the chosen role: a rival is random if
		// the local player is police, otherwise cop in game. A local player in the police role
		// gets the cop livery in game.
		if(GameData.CURRENT_GAME_MODE == GameMode.MULTI && GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR){
			if(carType == CarType.RIVAL){
				if(MultiPlayerHelper.currentInterceptorAs == CarType.POLICE){
					colorIndex = UnityEngine.Random.Range(0,5);
				}else if(GameData.GetCurrentScene() == GameScenes.GAME) {
					colorIndex = 99;
				}
			}else if(carType == CarType.PLAYER && MultiPlayerHelper.currentInterceptorAs == CarType.POLICE && GameData.GetCurrentScene() == GameScenes.GAME ){
				colorIndex = 99;
			}
		}
		
		changeBodyColor (colorIndex,false);
	}


	/// <summary>
	/// Maps 0–4 and 99 to texture names; any other index leaves the name empty. Example: carId 2
	/// and index 1 load "car2Textures/green_car2".
	/// </summary>
	public void changeBodyColor(int bodyColorIndex,bool saveCurrentColor){
		string imageName = string.Empty;
		switch (bodyColorIndex) {
			case 0:
				imageName = "red_car";
				break;
			case 1:
				imageName = "green_car";
				break;
			case 2:
				imageName = "blue_car";
				break;
			case 3:
				imageName = "silver_car";
				break;
			case 4:
				imageName = "gunmetal_car";
				break;
		case 99:
			imageName = "cop_car";
			break;
		}
		Texture curTexture = (Texture) Resources.Load("car"+carId+"Textures/"+imageName+carId);
		foreach(Material mat in bodyMaterials){
			// Player materials get the custom shader chosen by graphics quality; only HIGH loads
			// the dirt texture, and dirt starts at zero.
			if(carType == CarType.PLAYER){
				if(GameData.CURRENT_GFX_QUALITY == GFXQuality.HIGH ){
					mat.shader = Shader.Find("Custom/carShader");
					mat.SetTexture("_DirtyTex",(Texture) Resources.Load("car"+carId+"Textures/dirty_car"+carId));
				}else{
					mat.shader = Shader.Find("Custom/carShaderLow");
				}
				mat.SetFloat("_FresIn",0.7f);
				mat.SetFloat("_FresOut",0.2f);
				mat.SetFloat("_DirtyIntensity",0);
				mat.SetColor("_SpecColor",new Color(0.9f,0.9f,0.9f,1.0f));
				mat.SetFloat("_Shininess",0.8f);
				mat.SetColor("_ReflectColor",new Color(0.5f,0.5f,0.5f,1f));
			}
			// Silver (index 3) gets a darker tint of 0.4 instead of 0.5.
			if(bodyColorIndex == 3){
				mat.SetColor("_Color",new Color(0.4f,0.4f,0.4f,1));
			}else{
				mat.SetColor("_Color",new Color(0.5f,0.5f,0.5f,1));
			}
			mat.mainTexture = curTexture;
		}
		if(saveCurrentColor){
			PlayerPrefs.SetInt("car"+carId+"BodyColor",bodyColorIndex);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Shows the interior only for camera position 1, and the nitro effect only while nitro is on
	/// and fuel remains.
	/// </summary>
	void updateCarParts () {
		if(isInterior){
			if(GameData.CURRENT_CAMERA_POSITON == 1){
				if(!interior.activeSelf){
					interior.SetActive(true);
				}
			}else{
				if(interior.activeSelf){
					interior.SetActive(false);
				}
			}
		}
		if(playerCarController.isNitro && PlayerCarController.nitroFuelVal > 0){
			nitroContainer.SetActive(true);
		}else{
			nitroContainer.SetActive(false);
		}

		if(backLightsMat){
			if(playerCarController.throttle < 0){
				// Eases toward 3 while reversing or braking, otherwise toward 0. At 60 fps the
				// step is 0.25, so from 0 it goes to 0.75, then about 1.31.
				backLightIntensity = Mathf.Lerp(backLightIntensity,3,15*Time.deltaTime);
			}else{
				backLightIntensity = Mathf.Lerp(backLightIntensity,0,15*Time.deltaTime);
			}
			backLightsMat.SetFloat("_Intensity",backLightIntensity);
		}
		if(GameData.GetCurrentScene() == GameScenes.GAME && GameData.CURRENT_GFX_QUALITY == GFXQuality.HIGH ){
			// Dirt grows with distance on dirty ground: 500 gives 0.5, and 1000 or more is clamped
			// to 1.
			bodyMaterials[0].SetFloat("_DirtyIntensity",Mathf.Clamp(GameIstatistics.dirtyGroundDistance*0.001f,0,1));
		}

		// Emission switches on once health drops below 0.25; nothing here turns it off again.
		if(health < 0.25f && !carCrashController.damageParticle.enableEmission){
			carCrashController.damageParticle.enableEmission = true;
		}
	}

	/// <summary>
	/// Stores ownership under the same key that initPlayerCar reads.
	/// </summary>
	public void setBuyed(){
		isBuyed = true;
		PlayerPrefs.SetInt("car"+carId+"Buyed",1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only during race play. Distance is a straight line to the finish. The player's position
	/// starts at the racer count and drops by one for each unfinished opponent who is farther away.
	/// Example: player at 100 and opponents at 150, 80 and 200 gives 4 - 2 = 2. Finished opponents
	/// always stay ahead.
	/// </summary>
	void updateRacePosition(){
		if(GameData.CURRENT_GAME_TYPE == GameType.RACE && GameData.CURRENT_GAME_STATE == GameState.PLAY){
			if(!raceFinished){
					GameIstatistics.racersFinishDistance[raceIndex] = Vector3.Distance(transform.position,RouteManager.finishLinePosition);
			}
			if(carType == CarType.PLAYER){
				int position = 4;
				float playerDistance = GameIstatistics.racersFinishDistance[0];
				int racerCount = 4;
				if(GameData.CURRENT_GAME_MODE == GameMode.MULTI){
					racerCount = 2;
					position = 2;
				}
				for(int i = 1 ; i < racerCount ; i++){
					if(playerDistance < GameIstatistics.racersFinishDistance[i] && !GameIstatistics.racersFinished[i]){
						position --;
					}
				}
				GameIstatistics.racePosition = position;
			}
		}
	}

	#region Multiplayer Methods

	/// <summary>
	/// Each reply adds half the round trip since recordedTime and asks again until 20 replies. The
	/// offset is the local time since reset minus the requested time plus the average delay.
	/// Example: three replies summing 0.3 give an average delay of 0.1.
	/// </summary>
	void onTimeRequestReceived (string param){
		syncTimeCount++;
		delay += (Network.time - MultiPlayerHelper.recordedTime)/2f;
		if(syncTimeCount < 20){
			MultiPlayerHelper.sendRealTimeMessageTIME_REQUEST();
		}
		timeErrorVal = Network.time - MultiPlayerHelper.resetTime - (delay/syncTimeCount + MultiPlayerHelper.requestedTime);
		MultiPlayerHelper.otherDelay = delay/syncTimeCount;
	}

	/// <summary>
	/// Copies the latest remote state from MultiPlayerHelper's static fields into slot 0 after
	/// shifting older snapshots back.
	/// </summary>
	void onPositionMessageReceived (string param) //received Position
	{
		for(int i = m_BufferedState.Length-1; i >= 1; i--)
		{
			m_BufferedState[i] = m_BufferedState[i-1];
		}
		
		State state;
		state.timestamp = Network.time - MultiPlayerHelper.resetTime;
		state.clientTimestamp = MultiPlayerHelper.otherTime;
		state.pos = new Vector3(MultiPlayerHelper.otherPosition.x,MultiPlayerHelper.otherPosition.y,MultiPlayerHelper.otherPosition.z);
		state.velocity = new Vector3(MultiPlayerHelper.otherVelocity.x,MultiPlayerHelper.otherVelocity.y,MultiPlayerHelper.otherVelocity.z);
		state.rot = new Quaternion(MultiPlayerHelper.otherRotation.x,MultiPlayerHelper.otherRotation.y,MultiPlayerHelper.otherRotation.z,MultiPlayerHelper.otherRotation.w);
		state.angularVelocity = new Vector3(MultiPlayerHelper.otherAngularVelocity.x,MultiPlayerHelper.otherAngularVelocity.y,MultiPlayerHelper.otherAngularVelocity.z);
		m_BufferedState[0] = state;
		
		m_TimestampCount = Mathf.Min(m_TimestampCount + 1, m_BufferedState.Length);
	}

	/// <summary>
	/// Local clock mapped onto the sender's timeline, so it can be compared with clientTimestamp.
	/// </summary>
	double getNetworkTime(){
		return Network.time - timeErrorVal - MultiPlayerHelper.resetTime;
	}

	/// <summary>
	/// The age of the newest snapshot sets how far to predict. Rotation advances by angular
	/// velocity times age (converted to degrees), and position moves 10% toward pos plus velocity
	/// times age. Example: velocity (0,0,20) and age 0.05 predict 1 unit ahead. Older snapshots
	/// leave the rigidbody to its own physics.
	/// </summary>
	void applyPosition() // apply position.
	{
		State latest = m_BufferedState[0];
		
		float extrapolationLength = (float)(getNetworkTime() - latest.clientTimestamp);
		
		if (extrapolationLength < m_ExtrapolationLimit)
		{
			float axisLength = extrapolationLength * latest.angularVelocity.magnitude * Mathf.Rad2Deg;
			Quaternion angularRotation = Quaternion.AngleAxis(axisLength, latest.angularVelocity);
			rigidbody.rotation = angularRotation * latest.rot;
			rigidbody.position = Vector3.Lerp(rigidbody.position,latest.pos + latest.velocity * extrapolationLength,constantInterpolation);
			rigidbody.velocity = latest.velocity;
			rigidbody.angularVelocity = latest.angularVelocity;
		}
	}
	
	/// <summary>
	/// Health is copied every step, but a full state message goes out at half the fixed update
	/// rate. If the other player has LOST during play, the local game moves to GAMOVERPREPARE.
	/// </summary>
	void sendPosition(){
		if(MultiPlayerHelper.isGameInMultiPlayer){
			MultiPlayerHelper.myDamageCount = health;
			sendDelay++;
			if(sendDelay >= 2){
				sendDelay = 0;
				MultiPlayerHelper.sendRealTimeMessagePOSITION(rigidbody.position,rigidbody.rotation,rigidbody.velocity,rigidbody.angularVelocity,GameIstatistics.currentSpeed,PlayerCarController.isBreak,CarDriftEffectControl.isDrifting,health);
			}
			if(GameData.CURRENT_GAME_STATE == GameState.PLAY){
				if(MultiPlayerHelper.MP_OTHER_CURRENT_STATE == GameMultiState.LOST){
					GameData.CURRENT_GAME_STATE = GameState.GAMOVERPREPARE;
				}
			}
		}
	}
	#endregion
}
