/*
 * Sets up a race scene and then drives the main camera through each game state, moving it around
 * the player's car. Start loads the sounds, applies graphics quality settings and calls
 * prepareGame, which spawns the player car and any rivals, police car or other player for the
 * current game type and mode. Each LateUpdate reads GameData.CURRENT_GAME_STATE, switches the UI
 * panels and picks a camera behaviour: landscape shots, the countdown, chase or cockpit views, or
 * a slow-motion finish. FixedUpdate keeps currentVelocity, the direction the chase camera sits
 * behind. Static crash events, elimination counts and multiplayer flags feed in from other
 * classes.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraControl : MonoBehaviour
{
	public GameObject[] cars;
	public GameObject miniMap;
	public GameObject missionPanel;
	public GameObject gameReadyPanel;
	public GameObject gameoverPanel;
	public GameObject inGamePanel;
	public GameObject gameoverPreparePanel;
	public GameObject pausePanel;
	public GameObject multiAbortedPanel;

	RouteManager routeManager;

	/// <summary>
	/// Indexed by GameData.SPAWN_INDEX together with spawnReversed, so both arrays must be at least
	/// that long.
	/// </summary>
	public Transform[] spawnNodes;
	public bool[] spawnReversed;

	GameObject playerCar;
	BaseCarControl baseCarControl;

	/// <summary>
	/// Chase distance behind the car along currentVelocity; followCarPosition0 adds its extraHeight
	/// to this as well.
	/// </summary>
	public float distance=10.0f;
	public float height=5.0f;
	public float heightDamping = 2.0f;
	public float rotationDamping=3.0f;
	/// <summary>
	/// Extra pitch in degrees, applied around world X after the chase camera looks at the car.
	/// </summary>
	public float xRotation;
	/// <summary>
	/// Countdown step shown by showRaceArea; it is decremented after each step and ends at -1 when
	/// play starts.
	/// </summary>
	public int readyCounter;

	Vector3 finishPosition = Vector3.zero;
	/// <summary>
	/// Direction the chase camera follows. It is set to the car's forward axis outside PLAY, and
	/// eased toward the rigidbody velocity during PLAY.
	/// </summary>
	Vector3 currentVelocity = Vector3.zero;

	/// <summary>
	/// Accumulates scaled time in the GAMOVERPREPARE state. It is reset to 0 before leaving that
	/// state, so the next finish starts fresh.
	/// </summary>
	float slowMotionCounter = 0.0f;

	/// <summary>
	/// True means the next showLandscape call picks a new shot. The ready, play and pause states
	/// set it back to true.
	/// </summary>
	bool isFirstLandscapeView = true;

	CameraMotionEffectControl camEffect;

	/// <summary>
	/// Seconds spent airborne in the current jump; calculateHeightDamp reads it on landing and then
	/// clears it.
	/// </summary>
	float inFlyTime;
	/// <summary>
	/// Phase in radians of the landing dip; heightDamp is its sine while it is below about pi.
	/// </summary>
	float flyCoef;
	/// <summary>
	/// Depth of the landing dip, scaled from how long the car was airborne.
	/// </summary>
	float flyTimeCoef;
	float heightDamp;
	/// <summary>
	/// Extra camera height while flying: it eases toward 2 in the air and back toward 0 on the
	/// ground.
	/// </summary>
	float flyHeight;

	//COUNTER
	public GameObject counterObjPrefab;
	GameObject counterObj;
	//AUDIO
	AudioSource audioSource;
	AudioClip startCountDown1Clip;
	AudioClip startCountDown2Clip;

	//INTERCEPTOR
	bool lookToLastEliminatedRacer=false;
	Transform followedRival;
	Transform counterTransform;

	public GameObject cityDecors;
	public GameObject streetLights;
	public Camera roadMapCamera;

	/// <summary>
	/// Seconds left during which the vertical part of currentVelocity is forced to 0 after a crash
	/// or flip.
	/// </summary>
	float crashCounter=0.0f;
	/// <summary>
	/// Last elimination count seen, so controlElimination reacts once per new elimination.
	/// </summary>
	int oldEliminationCount=0;

	void Start ()
	{
		initSounds ();
		camEffect = GetComponent<CameraMotionEffectControl>();
		setGfxAdjustments ();
		routeManager = GameObject.FindGameObjectWithTag ("routeManager").GetComponent<RouteManager> ();
		prepareGame ();
	}
	/// <summary>
	/// Both crash and flip events start the same 1-second crashCounter window. OnDisable removes
	/// the handlers so these static events do not call a disabled camera.
	/// </summary>
	void OnEnable(){
		CarCrashController.OnCarCrash += OnCarCrashed;
		PlayerCarController.OnCarFlipped += OnCarCrashed;
	}
	void OnDisable(){
		CarCrashController.OnCarCrash -= OnCarCrashed;
		PlayerCarController.OnCarFlipped -= OnCarCrashed;
	}
	void OnCarCrashed(){
		crashCounter = 1.0f;
	}
	void initSounds(){
		startCountDown1Clip = Resources.Load<AudioClip> ("Sounds/startCountDown");
		startCountDown2Clip = Resources.Load<AudioClip> ("Sounds/startCountDownGo");
		audioSource = gameObject.AddComponent<AudioSource> ();
		audioSource.playOnAwake = false;
		audioSource.loop = false;
		// Volume is read once here, so later changes to GameData.soundVolume do not affect this
		// source.
		audioSource.volume = GameData.soundVolume;
		audioSource.dopplerLevel = 2;
	}
	public void setGfxAdjustments(){
		LensDirtiness lensDrity;
		lensDrity = GetComponent<LensDirtiness> ();
		lensDrity.enabled = true;
		camera.farClipPlane = 850;
		RenderSettings.fog = true;
		// One entry per Unity layer (32). An entry of 0 leaves that layer culled at the far clip
		// plane.
		float[] distances = new float[32];
		distances[21]=400.0f;
		distances[23]=250.0f;
		distances[31]=250.0f;
		// LOW lowers layer 21 to 300 and layer 23 to 200 while layer 31 keeps 250. It also turns
		// off fog, lens dirt, city decorations and street lights.
		if (GameData.CURRENT_GFX_QUALITY == GFXQuality.LOW) {
			lensDrity.enabled = false;
			camera.farClipPlane = 700;
			RenderSettings.fog = false;
			cityDecors.SetActive(false);
			streetLights.SetActive(false);
			distances[21]=300.0f;
			distances[23]=200.0f;
		} else if (GameData.CURRENT_GFX_QUALITY == GFXQuality.NORMAL) {
			lensDrity.enabled = false;
			camera.farClipPlane = 800;
			cityDecors.SetActive(false);
			distances[21]=350.0f;
		}
		camera.layerCullDistances=distances;
	}
	public void prepareGame(){
		if (GameData.CURRENT_GAME_TYPE == GameType.RACE || GameData.CURRENT_GAME_TYPE == GameType.TIMETRIAL) {
			routeManager.generateCurrentRoute (GameData.SPAWN_INDEX);
		}
		int tempCarIndex = 0;
		// Difficulty picks the first car index of the opponent block: EASY 0, MEDIUM 5, HARD 11.
		if (GameData.CURRENT_GAME_DIFICULTY == GameDifficulty.MEDIUM) {
			tempCarIndex=5;
		} else if (GameData.CURRENT_GAME_DIFICULTY == GameDifficulty.HARD){									
				tempCarIndex = 11;
		}
		// Random.Range with ints excludes the upper bound, so HARD gives 11, 12 or 13. The race
		// rivals then use the following indices, for example 12, 13 and 14.
		int policeCarId = tempCarIndex + Random.Range(0, 3); 
		int carIndex = policeCarId;
		Transform currentSpawnNode=spawnNodes[GameData.SPAWN_INDEX];
		// The player spawns 3 units above the node, with 90 degrees added to the node's X
		// rotation.
		playerCar=(GameObject)Instantiate(cars[GameData.CURRENT_CAR_INDEX],currentSpawnNode.position+Vector3.up*3,Quaternion.Euler(currentSpawnNode.rotation.eulerAngles.x+90, currentSpawnNode.rotation.eulerAngles.y, currentSpawnNode.rotation.eulerAngles.z));
		
		// A reversed node turns the car 180 degrees about world Y. Later offsets use the car's own
		// axes, so they follow this turn.
		if(spawnReversed[GameData.SPAWN_INDEX]){
			playerCar.transform.Rotate(0,180f,0,Space.World);
		}
		// The player who did not create the room sits 5 units to the right. The creator places its
		// copy of that player at the same offset in the race loop below, so both screens agree.
		if(GameData.CURRENT_GAME_MODE==GameMode.MULTI && !MultiPlayerHelper.isRoomCreator){
			playerCar.transform.position+=playerCar.transform.TransformDirection(Vector3.right*5);
		} 
		baseCarControl=playerCar.GetComponent<BaseCarControl>();
		baseCarControl.raceIndex = 0;
		baseCarControl.carType = CarType.PLAYER;
		baseCarControl.InitCar();
		if (GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR && GameData.CURRENT_GAME_MODE == GameMode.SINGLE) {
			// The rear camera is parented to the player car, carHeight behind it and 1 unit up,
			// and turned to face backward.
			GameObject backCam=(GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/backCamPrefab"),playerCar.transform.position+playerCar.transform.TransformDirection(Vector3.back*baseCarControl.carHeight+Vector3.up*1),Quaternion.identity);
			backCam.transform.parent=playerCar.transform;
			backCam.transform.localRotation=Quaternion.Euler(0,180,180);
			GameObject policeCarGameObj=(GameObject)Instantiate(cars[policeCarId],currentSpawnNode.position+Vector3.up*3,Quaternion.Euler(currentSpawnNode.rotation.eulerAngles.x+90, currentSpawnNode.rotation.eulerAngles.y, currentSpawnNode.rotation.eulerAngles.z));
			// The offset is taken before the 180-degree turn. On a reversed spawn, moving 45
			// forward and then turning still leaves the police car 45 units behind the player in
			// driving direction.
			if(spawnReversed[GameData.SPAWN_INDEX]){
				policeCarGameObj.transform.position+=policeCarGameObj.transform.TransformDirection(Vector3.forward*45);
			}else{
				policeCarGameObj.transform.position+=policeCarGameObj.transform.TransformDirection(Vector3.back*45);
			}
			if(spawnReversed[GameData.SPAWN_INDEX]){
				policeCarGameObj.transform.Rotate(0,180f,0,Space.World);
			}
			BaseCarControl policeBaseCarControl=policeCarGameObj.GetComponent<BaseCarControl>();
			policeBaseCarControl.raceIndex = 1;
			policeBaseCarControl.carType = CarType.RIVAL;
			policeBaseCarControl.InitCar();
			RivalControl rivalControl=(RivalControl)policeBaseCarControl.carController;
			// The rival starts from the spawn node's marker index in its parent group, so the node
			// must carry a RoadMarker and its parent a RoadMarkerGroup.
			RoadMarker rm= currentSpawnNode.GetComponent<RoadMarker>();
			RoadMarkerGroup rmg= currentSpawnNode.parent.GetComponent<RoadMarkerGroup>();
			rivalControl.setCurrentRoadMarkerValues(rmg,rm.index,spawnReversed[GameData.SPAWN_INDEX]);
		}else if (GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR && GameData.CURRENT_GAME_MODE == GameMode.MULTI) {
			if(MultiPlayerHelper.currentInterceptorAs==CarType.POLICE){
				GameObject backCam=(GameObject)Instantiate(Resources.Load<GameObject>("Prefabs/backCamPrefab"),playerCar.transform.position+playerCar.transform.TransformDirection(Vector3.back*baseCarControl.carHeight+Vector3.up*1),Quaternion.identity);
				backCam.transform.parent=playerCar.transform;
				backCam.transform.localRotation=Quaternion.Euler(0,180,180);
			}
			//the car is already turned for a reversed spawn: police behind, runner ahead
			if (MultiPlayerHelper.currentInterceptorAs == CarType.POLICE) {
				playerCar.transform.position+=playerCar.transform.TransformDirection(Vector3.back*45);
			}else{		
				playerCar.transform.position+=playerCar.transform.TransformDirection(Vector3.forward*45);
			}
			// The other player uses the same car index as the local player and is placed at the
			// node without the 45-unit shift.
			GameObject otherCarGameObj=(GameObject)Instantiate(cars[GameData.CURRENT_CAR_INDEX],currentSpawnNode.position+Vector3.up*3,Quaternion.Euler(currentSpawnNode.rotation.eulerAngles.x+90, currentSpawnNode.rotation.eulerAngles.y, currentSpawnNode.rotation.eulerAngles.z));
			if(spawnReversed[GameData.SPAWN_INDEX]){
				otherCarGameObj.transform.Rotate(0,180f,0,Space.World);
			}
			BaseCarControl otherCarBaseCarControl=otherCarGameObj.GetComponent<BaseCarControl>();
			otherCarBaseCarControl.raceIndex = 1;
			otherCarBaseCarControl.carType = CarType.RIVAL;
			otherCarBaseCarControl.InitCar();
			otherCarBaseCarControl.isOtherPlayer=true;
			RivalControl rivalControl=(RivalControl)otherCarBaseCarControl.carController;
			RoadMarker rm= currentSpawnNode.GetComponent<RoadMarker>();
			RoadMarkerGroup rmg= currentSpawnNode.parent.GetComponent<RoadMarkerGroup>();
			rivalControl.setCurrentRoadMarkerValues(rmg,rm.index,spawnReversed[GameData.SPAWN_INDEX]);
		}else if (GameData.CURRENT_GAME_TYPE == GameType.RACE || GameData.CURRENT_GAME_MODE == GameMode.MULTI) {
			int afterPlayerCars = 3;
			if(GameData.CURRENT_GAME_MODE == GameMode.MULTI){
				afterPlayerCars=1;
				carIndex=GameData.CURRENT_CAR_INDEX;
			}
			for (int i = 0; i <afterPlayerCars; i++) {
				// Rivals spawn at the node height, without the 3-unit lift given to the player.
				GameObject otherCarGameObj=(GameObject)Instantiate(cars[carIndex],currentSpawnNode.position,Quaternion.Euler(currentSpawnNode.rotation.eulerAngles.x+90, currentSpawnNode.rotation.eulerAngles.y, currentSpawnNode.rotation.eulerAngles.z));
				carIndex++;
				if(spawnReversed[GameData.SPAWN_INDEX]){
					otherCarGameObj.transform.Rotate(0,180f,0,Space.World);
				}
				if(GameData.CURRENT_GAME_MODE==GameMode.SINGLE){
					// The offset is 15*i forward and 5*(i-1) left. For i=0 the car is 5 right, for
					// i=1 it is 15 ahead in the centre, and for i=2 it is 30 ahead and 5 left.
					otherCarGameObj.transform.position=otherCarGameObj.transform.position+otherCarGameObj.transform.TransformDirection(Vector3.forward*15*i)+otherCarGameObj.transform.TransformDirection(Vector3.left*5*(i-1));
				}else if(MultiPlayerHelper.isRoomCreator){
					otherCarGameObj.transform.position+=otherCarGameObj.transform.TransformDirection(Vector3.right*5);
				}
				BaseCarControl otherCarBaseCarControl=otherCarGameObj.GetComponent<BaseCarControl>();
				otherCarBaseCarControl.raceIndex = i+1;
				otherCarBaseCarControl.carType = CarType.RIVAL;
				otherCarBaseCarControl.InitCar();
				if(GameData.CURRENT_GAME_MODE==GameMode.MULTI){
					otherCarBaseCarControl.isOtherPlayer=true;
				}
			}
		}

	}

	void LateUpdate ()
	{
		// Runs before the state switch so that an aborted multiplayer match shows its panel
		// whatever the state.
		checkForLeftMatch ();
		switch(GameData.CURRENT_GAME_STATE) {
		case GameState.GAMEOVER:
			if(inGamePanel.activeSelf){
				inGamePanel.SetActive(false);
			}
			if(missionPanel.activeSelf){
				missionPanel.SetActive(false);
			}
			if(gameoverPreparePanel.activeSelf){
				gameoverPreparePanel.SetActive(false);
			}
			if(pausePanel.activeSelf){
				pausePanel.SetActive(false);
			}
			if(!gameoverPanel.activeSelf){
				gameoverPanel.SetActive(true);
			}
			// The same landscape shot keeps drifting every frame until another state sets
			// isFirstLandscapeView back to true.
			showLandscape();
			break;
		case GameState.PREPARETOPLAY:
			if(inGamePanel.activeSelf){
				inGamePanel.SetActive(false);
			}
			if(gameoverPanel.activeSelf){
				gameoverPanel.SetActive(false);
			}
			if(gameoverPreparePanel.activeSelf){
				gameoverPreparePanel.SetActive(false);
			}
			if(pausePanel.activeSelf){
				pausePanel.SetActive(false);
			}
			showLandscape();
			if(GameData.CURRENT_GAME_MODE==GameMode.SINGLE){
				if(!missionPanel.activeSelf){
					missionPanel.SetActive(true);
				}
			}else{	
				// setToReadyToGame moves the state to READYTOPLAY, so in multiplayer this branch
				// runs only once.
				setToReadyToGame();		
			}
			break;
		case GameState.GAMOVERPREPARE:
			if(inGamePanel.activeSelf){
				inGamePanel.SetActive(false);
			}
			if(!gameoverPreparePanel.activeSelf){
				gameoverPreparePanel.SetActive(true);
			}
			// Free ride, interceptor and a destroyed player get 0.25 slow motion behind the car.
			// Time.deltaTime is scaled, so the 1.0 limit is reached after about 4 real seconds.
			if(GameData.CURRENT_GAME_TYPE == GameType.FREE_RIDE || GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR || baseCarControl.health<=0){
				followCar();
				Time.timeScale = 0.25f;
				// Scaling fixedDeltaTime with timeScale keeps the same number of physics steps per
				// real second, so slow motion stays smooth.
				Time.fixedDeltaTime=GameData.FIXED_TIME_VAL*Time.timeScale;
				slowMotionCounter+=Time.deltaTime;
				if(slowMotionCounter>1.0f){
					slowMotionCounter=0f;
					Time.timeScale=1;
					Time.fixedDeltaTime=GameData.FIXED_TIME_VAL*Time.timeScale;
					GameData.CURRENT_GAME_STATE=GameState.GAMEOVER;
				}
			}else{
				// Finish shot: on the first frame the camera is placed 4 right, 25 ahead and 2 up
				// of the car. It looks at the car for 0.1 s, then sways for up to 4 s.
				applyRandomRotation();				
				if(slowMotionCounter==0f){
					finishPosition=playerCar.transform.position+playerCar.transform.TransformDirection(Vector3.right*4)+playerCar.transform.TransformDirection(Vector3.forward*25)+playerCar.transform.TransformDirection(Vector3.up*2);
					transform.position=finishPosition;
				}
				slowMotionCounter+=Time.deltaTime;
				
				if(slowMotionCounter<0.1f){
					transform.LookAt(playerCar.transform);
				}
				if(slowMotionCounter>4.0f){
					slowMotionCounter=0f;
					GameData.CURRENT_GAME_STATE=GameState.GAMEOVER;
				}
			}
			break;
		case GameState.READYTOPLAY:
			// Only the single-player interceptor waits for the rival in showRival; every other
			// case slowly slides the camera sideways.
			if (GameData.CURRENT_GAME_TYPE != GameType.INTERCEPTOR || GameData.CURRENT_GAME_MODE == GameMode.MULTI) {
				moveCameraToRight ();
			}else{
				showRival();
			}
			if(GameData.CURRENT_GAME_MODE==GameMode.SINGLE){
				applyRandomRotation();	
			}
			isFirstLandscapeView=true;
			break;
		case GameState.PLAY:
			if(pausePanel.activeSelf){
				pausePanel.SetActive(false);
			}
			if(!inGamePanel.activeSelf){
				inGamePanel.SetActive(true);
			}
			followCar();
			isFirstLandscapeView=true;
			if (GameData.CURRENT_GAME_MODE == GameMode.MULTI && GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR) {
				checkMultiInterceptionTimeout();
			}
			// The road map camera renders one frame in three, when frameCount is a multiple of 3.
			if (Time.frameCount % 3 == 0) {
				roadMapCamera.enabled=true;
			} else {
				roadMapCamera.enabled=false;
			}
			break;
		case GameState.PAUSE:
			if(inGamePanel.activeSelf){
				inGamePanel.SetActive(false);
			}
			if(!pausePanel.activeSelf){
				pausePanel.SetActive(true);
			}
			followCar();
			isFirstLandscapeView=true;
			break;
		}

	}
	void checkForLeftMatch(){
		// The active panel acts as a guard, so leaveMatch is scheduled only once after the match
		// drops.
		if (GameData.CURRENT_GAME_MODE == GameMode.MULTI && !MultiPlayerHelper.isGameInMultiPlayer && !multiAbortedPanel.activeSelf) {
			multiAbortedPanel.SetActive(true);
			Invoke("leaveMatch",2);
		}
	}
	public void leaveMatch(){
		MultiPlayerHelper.cancelMultiplayer ();
		MultiPlayerHelper.MP_YOUR_CURRENT_STATE = MultiPlayerState.MAINMENU;
		GameIstatistics.reset ();
		GameData.CURRENT_GAME_STATE = GameState.SELECTCAR;
		GameLoadingSceneControl.TARGET_SCENE=GameScenes.MAINMENU;
		Application.LoadLevel ("GameLoadingScene");
	}
	void followCar(){
		// Unity's overloaded bool check also treats a destroyed car as absent, so no view is
		// computed for it.
		if (!playerCar) {
			return;
		}
		if (!miniMap.activeSelf) {
			miniMap.SetActive(true);
		}
		calculateHeightDamp();
		if (lookToLastEliminatedRacer) {
			followCarPosition0 (0f);
		} else {
			// Views 0 and 4 are both chase views, with view 4 raised 2 units and pulled 2 units
			// further back. View 1 is the interior, view 2 is near the hood and view 3 is further
			// forward.
			switch (GameData.CURRENT_CAMERA_POSITON) {
			case 0:
				followCarPosition0(0);
				break;
			case 1:
				followCarPosition1();
				break;
			case 2:
				followCarPosition2();
				break;
			case 3:
				followCarPosition3();
				break;
			case 4:
				followCarPosition0(2f);
				break;

			} 
		}
		if (lookToLastEliminatedRacer && GameIstatistics.lastEliminatedRacer!=null) {
			transform.LookAt (GameIstatistics.lastEliminatedRacer);		
		}
		controlElimination ();
		// Road shake and crash effects stop while paused, but the zoom effect still runs.
		if (GameData.CURRENT_GAME_STATE != GameState.PAUSE) {
			camEffect.roadShake ();
			camEffect.crashEffect ();
		}
		camEffect.zoomEffect ();
	}
	void FixedUpdate ()
	{
		if (playerCar && playerCar!=null) {
			if(GameData.CURRENT_GAME_STATE!=GameState.PLAY){
				currentVelocity =playerCar.transform.TransformDirection(Vector3.forward);
			}else{
				if(PlayerCarController.RearDriving){
					// When driving in reverse the velocity is negated, so the camera stays on the
					// side the car is coming from.
					currentVelocity=Vector3.Lerp(currentVelocity,playerCar.rigidbody.velocity*-1,3*Time.deltaTime);
				}else{
					currentVelocity=Vector3.Lerp(currentVelocity,playerCar.rigidbody.velocity,3*Time.deltaTime);
				}
				if(crashCounter>0f){
					crashCounter-=Time.deltaTime;
					// Flattening the direction for a second stops the chase camera from swinging
					// up or down with the crash bounce.
					currentVelocity.y=0;
				}
			}

		}

	}
	void followCarPosition0(float extraHeight){
		float wantedHeight =playerCar.transform.position.y + height;
		// heightDamp times flyTimeCoef lowers the camera after a landing, and flyHeight raises it
		// while airborne.
		float currentHeight =wantedHeight - heightDamp*flyTimeCoef+flyHeight+extraHeight;
		// Only the direction matters. With distance 10 and extraHeight 2, the camera sits 12 units
		// back along it.
		currentVelocity=currentVelocity.normalized;


		Vector3 temp = new Vector3 (playerCar.transform.position.x, currentHeight, playerCar.transform.position.z);
		transform.position =temp - currentVelocity * (distance+extraHeight);

		transform.LookAt (temp);
		// xRotation is applied after LookAt, so it tilts the view around world X without changing
		// the look target.
		transform.Rotate (xRotation, 0, 0f, Space.World);
	
		
	}
	/// <summary>
	/// Smoothed sway angle for the interior view, kept between -2 and 2 degrees.
	/// </summary>
	float driftZRot = 0f;
	void followCarPosition1(){
		if(baseCarControl.isInterior){
			transform.position =playerCar.transform.position +playerCar.transform.TransformDirection(Vector3.forward*baseCarControl.interiorVector.z+Vector3.up*baseCarControl.interiorVector.y+Vector3.left*baseCarControl.interiorVector.x);
			transform.localRotation=playerCar.transform.localRotation;
			// The angle eases toward 20 times the car's X angular velocity and is clamped to plus
			// or minus 2. It is then subtracted from yaw and added to roll.
			driftZRot=Mathf.Clamp(Mathf.Lerp(driftZRot,20*playerCar.rigidbody.angularVelocity.x,2*Time.deltaTime),-2,2);
			transform.localRotation=Quaternion.Euler(transform.localRotation.eulerAngles.x,transform.localRotation.eulerAngles.y-driftZRot,transform.localRotation.eulerAngles.z+driftZRot);
		}else{
			// Cars without an interior change the saved camera setting to the hood view, which
			// applies from the next frame on.
			GameData.CURRENT_CAMERA_POSITON=2;
		}
	}
	void followCarPosition2(){
		transform.position =playerCar.transform.position +playerCar.transform.TransformDirection(Vector3.forward*0.9f+Vector3.up*1.15f);
		transform.localRotation=playerCar.transform.localRotation;
	}
	void followCarPosition3(){
		transform.position =playerCar.transform.position +playerCar.transform.TransformDirection(Vector3.forward*2.5f+Vector3.up*0.5f);
		transform.localRotation=playerCar.transform.localRotation;
	}
	void calculateHeightDamp(){
		if (PlayerCarController.isFlying) {
			inFlyTime+=Time.deltaTime;
			flyHeight=Mathf.Lerp(flyHeight,2f,2*Time.deltaTime);
		}else{
			flyHeight=Mathf.Lerp(flyHeight,0f,5*Time.deltaTime);
			if(inFlyTime>0f){
				flyCoef=0;
				// Flight time maps to dip depth: 0.35 s gives 0.5*1.25 = 0.625, and any flight of
				// 0.595 s or more gives the maximum 0.85*1.25 = 1.0625.
				flyTimeCoef=Mathf.Clamp(inFlyTime/0.7f,0,0.85f)*1.25f;
				camEffect.setCrashEffect(1.0f);
				PlayerCarSoundController.crashType=1;
			}
			inFlyTime=0f;
		}
		heightDamp=0;
		// The phase rises at 6 rad/s up to about pi/2, then at 2 rad/s up to about pi. This makes
		// the sine dip fall quickly and recover slowly, and it stays 0 afterwards.
		if (flyCoef < 3.14f) {				
			if(flyCoef<1.57f){
				flyCoef+=6*Time.deltaTime;
			}else{
				flyCoef+=2*Time.deltaTime;
			}
			heightDamp=Mathf.Sin(flyCoef);
		}
	}
	void showLandscape(){
		if (isFirstLandscapeView) {
			miniMap.SetActive(false);
			isFirstLandscapeView=false;
			// Random.Range(0,2) with ints returns 0 or 1, choosing one of two fixed shots.
			int index=Random.Range(0,2);
			if(index==0){			
				transform.rotation=Quaternion.Euler(Vector3.up*180);
				transform.position=new Vector3(171f,108f,561f);
			}else{
				transform.rotation=Quaternion.Euler(Vector3.zero);
				transform.position=new Vector3(-888f,137f,1111f);
			}
		}
		// The camera drifts 2 units per second to its own left.
		transform.Translate(Vector3.left*2f*Time.deltaTime);
	}
	//COUNTER OBJ
	public void showRaceArea(){
		// Only acts in READYTOPLAY, so a pending Invoke does nothing once the state has changed.
		if (GameData.CURRENT_GAME_STATE == GameState.READYTOPLAY) {
			if (!counterObj) {
				counterObj=(GameObject)Instantiate(counterObjPrefab,Vector3.zero,Quaternion.identity);
			}
			float xPos=0f;
			float yPos=0f;
			float zPos=0f;
			Transform temp=null;
			// GetComponentsInChildren includes the root's own transform at index 0, so the count
			// markers are read from indices 1 to 4.
			Transform[] slideCounts=counterObj.GetComponentsInChildren<Transform>();
			foreach(Transform obj in slideCounts){
				if(obj.renderer){
					obj.renderer.enabled=false;
				}
			}

			// Counts 4 to 1 circle the camera around the car: 4 behind, 3 to the right, 2 in front
			// and 1 to the left, each 1 unit up. Count 0 matches no case, so it shows no marker
			// and plays no sound.
			switch(readyCounter){
			case 4:
				temp=slideCounts[3];
				xPos=0;
				zPos=-4;
				yPos=1;
				
				break;
			case 3:
				temp=slideCounts[2];
				xPos=4;
				zPos=0;
				yPos=1;
				
				break;
			case 2:
				temp=slideCounts[1];
				xPos=0;
				zPos=4;
				yPos=1;
				
				break;
			case 1:
				temp=slideCounts[4];
				xPos=-4;
				zPos=0;
				yPos=1;
				
				break;
			}
			if(GameData.isSoundEnabled){
				if(readyCounter>0){
					// Count 1 plays the "go" clip, except in free ride. Higher counts play the
					// tick clip.
					if(readyCounter==1){
						if(GameData.CURRENT_GAME_TYPE!=GameType.FREE_RIDE){
							audioSource.PlayOneShot(startCountDown2Clip);
						}
					}else{
						audioSource.PlayOneShot(startCountDown1Clip);
					}
				}
				
			}
			transform.position=new Vector3(playerCar.transform.position.x+xPos,playerCar.transform.position.y+yPos,playerCar.transform.position.z+zPos);
			transform.LookAt(playerCar.transform);
			if(temp!=null){
				temp.renderer.enabled=true;
				// The visible marker sits 1 unit in front of the camera and is turned to face it.
				temp.position=transform.position+transform.TransformDirection(Vector3.forward*1);
				temp.localRotation=Quaternion.Euler(temp.localEulerAngles.x,transform.localEulerAngles.y+180,temp.localEulerAngles.z);
			}
			// Post-decrement: with readyCounter 1 the check passes and schedules one more step, at
			// count 0. That step fails the check, removes the counter and starts PLAY.
			if(readyCounter-->0){
				Invoke("showRaceArea",1);
			}else{
				DestroyObject(counterObj);
				gameReadyPanel.SetActive(false);
				GameData.CURRENT_GAME_STATE=GameState.PLAY;
			}
		}
	}
	void showRival(){
		if (!counterObj) {
			counterObj=(GameObject)Instantiate(counterObjPrefab,Vector3.zero,Quaternion.identity);
			Transform[] slideCounts=counterObj.GetComponentsInChildren<Transform>();
			foreach(Transform obj in slideCounts){
				if(obj.renderer){
					obj.renderer.enabled=false;
				}
			}
			// Uses the same marker as count 1 of showRaceArea, shown once when the rival is near.
			counterTransform=slideCounts[4];
		}
		if (followedRival == null) {
			followedRival=GameObject.FindGameObjectWithTag("rival").transform;
		}
		transform.LookAt (followedRival);
		// When the rival comes within 15 units, the marker appears 2 units in front of the camera.
		if (Vector3.Distance (followedRival.position, playerCar.transform.position) <=15f && !counterTransform.renderer.enabled) {
			counterTransform.renderer.enabled=true;
			counterTransform.position=transform.position+transform.TransformDirection(Vector3.forward*2);
			counterTransform.localRotation=Quaternion.Euler(counterTransform.localEulerAngles.x,transform.localEulerAngles.y+180,counterTransform.localEulerAngles.z);
		}
		if (counterTransform.renderer.enabled) {
			// Once the rival is closer than 5 units, the camera clears its references and the race
			// starts.
			if(Vector3.Distance (followedRival.position, playerCar.transform.position) <5f){
				followedRival=null;
				counterTransform=null;
				DestroyObject(counterObj);
				gameReadyPanel.SetActive(false);
				GameData.CURRENT_GAME_STATE=GameState.PLAY;
			}
		}
	}
	void moveCameraToRight(){
		transform.Translate(transform.TransformDirection(Vector3.right*0.5f*Time.deltaTime),Space.World);
	}
	public void setToReadyToGame(){
		missionPanel.SetActive (false);
		GameData.CURRENT_GAME_STATE = GameState.READYTOPLAY;
		gameReadyPanel.SetActive (true);
		if (GameData.CURRENT_GAME_TYPE == GameType.FREE_RIDE) {
			// A count of 1 gives free ride a single one-second step with no "go" sound before
			// play.
			readyCounter = 1;
			showRaceArea ();
		} else if (GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR) {
			// The interceptor camera waits 3 units to the car's left and 3 up; showRival then only
			// turns it.
			transform.position=playerCar.transform.position - playerCar.transform.TransformDirection(Vector3.right*3)+Vector3.up*3;
		} else {			
			readyCounter=4;
			// In multiplayer the count is set to 4, but showRaceArea is not called from here.
			if(GameData.CURRENT_GAME_MODE==GameMode.SINGLE){
				showRaceArea();
			}
		}
	}
	Quaternion randomRotation=Quaternion.identity;
	float randomTimeout=0;
	float randomWait = 0;
	void pickRandomRotation(){
		float limit = 2;
		// Each component is drawn from -2 to 2; only the Euler angles of the result are used.
		randomRotation=new Quaternion(Random.Range(-limit,limit), Random.Range(-limit,limit), Random.Range(-limit,limit), Random.Range(-limit,limit));

	}
	void applyRandomRotation(){

		randomTimeout += Time.deltaTime;
		// A new sway target is picked after a random wait of 0.1 to 0.5 s.
		if (randomTimeout > randomWait) {
			randomWait = Random.RandomRange (0.1f, 0.5f);
			randomTimeout = 0f;
			pickRandomRotation();
		}
		float fixedTime=Mathf.Clamp (randomTimeout + 1, 1f, 100f);
		// The blend factor is small. At 60 fps with randomTimeout 0.2, it is 1.2*0.02*0.0167,
		// about 0.0004 per frame, so the motion is a slow drift.
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler (transform.rotation.eulerAngles + randomRotation.eulerAngles), fixedTime *  0.02f * Time.deltaTime);
	}
	void controlElimination(){
		// Only eliminations below a count of 3 trigger the slow-motion look at the eliminated
		// racer.
		if (oldEliminationCount != GameIstatistics.eliminateCount && GameIstatistics.eliminateCount<3) {
			lookToLastEliminatedRacer=true;
			oldEliminationCount=GameIstatistics.eliminateCount;
			Time.timeScale = 0.25f;
			Time.fixedDeltaTime=GameData.FIXED_TIME_VAL*Time.timeScale;
			// Invoke uses scaled time, so at 0.25 time scale this delay lasts about 1 real second.
			Invoke("cancelElimination",0.25f);
		}
	}
	public void cancelElimination(){
		Time.timeScale = 1f;
		Time.fixedDeltaTime=GameData.FIXED_TIME_VAL*Time.timeScale;
		lookToLastEliminatedRacer=false;
		// Clearing the racer ends the look-at in followCar, even if the flag is set again later.
		GameIstatistics.lastEliminatedRacer = null;
	}
	void checkMultiInterceptionTimeout(){
		// Only the room creator checks the timeout and ends the match.
		if (MultiPlayerHelper.isGameInMultiPlayer && MultiPlayerHelper.isRoomCreator) {
			float target=0;
			// The time limit depends on which side the local player is on: TARGET_TIME_1 for the
			// runner, TARGET_TIME_3 for the police.
			if(MultiPlayerHelper.currentInterceptorAs==CarType.PLAYER){
				target=GameData.TARGET_TIME_1;
			}else{
				target=GameData.TARGET_TIME_3;
			}
			if(GameIstatistics.raceTime>target){
				GameIstatistics.rivalEscaped=true;
				GameData.CURRENT_GAME_STATE=GameState.GAMOVERPREPARE;
			}
		}
	}
}
