using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A free ride from the start: the game scene, driving, crashes, pause and game over.
public class FreeRideTests
{
	static GameObject Get(string name) { return Scenes.FindInScene(name); }
	static string Shown(string text) { return Get(text).GetComponent<Text>().text; }
	static BaseCarControl Car { get { return GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>(); } }
	static CameraControl Cam { get { return Get("MainCamera").GetComponent<CameraControl>(); } }
	static PlayerCarController Driver { get { return Car.playerCarController; } }

	const string Go = "click MainCamera MenuManager.selectLocation 6", Start = "click MainCamera MenuManager.startGame",
		Ready = "click MainCamera CameraControl.setToReadyToGame", Help = "click inGamePanel InGamePanelOperations.closeHelpPanel",
		Over = "click gameoverPanel GamOverPanelControl.", Pause = "click pausePanel PausePanelControl.";
	static GameObject Traffic;

	// Free ride to PLAY, the first game's help panel closed; quiet: no traffic (its manager kept in Traffic).
	static Play Ride(params string[] then) { return Ride(new Play(), false, then); }

	static Play Ride(Play p, bool quiet, params string[] then)
	{
		p.Run(Go, Start, "seconds 1");
		Traffic = Get("VehicleManagerObj");
		Traffic.SetActive(!quiet);
		return p.Run(Ready, "seconds 2.5", Help).Run(then);
	}

	static void Fingers(params Vector2[] at) { Input.SetTouches(System.Array.ConvertAll(at, v => new Touch { position = v })); }

	// A wall across the road ahead.
	static void WallAhead(float distance)
	{
		Transform car = Car.transform;
		GameObject wall = new GameObject("wall");
		wall.transform.position = car.position + car.forward * distance + Vector3.up;
		wall.transform.rotation = car.rotation;
		wall.AddComponent<BoxCollider>().size = new Vector3(30, 4, 2);
	}

	[Fact]
	public void SetupSpawnsPlayerShowsMissionCountsDownToPlayAndHelpStopsTheFirstGameOnce()
	{
		Play p = new Play().Run(Go, Start, "seconds 1");
		Assert.Equal(GameState.PREPARETOPLAY, GameData.CURRENT_GAME_STATE);
		Assert.True(Get("missionPanel").activeSelf);
		Assert.True(p.Shows("text task1Text: FINISH 1 RACE 1ST"));
		Assert.True(Vector3.Distance(Car.transform.position, Cam.spawnNodes[6].position) < 4);
		Assert.NotNull(Car.GetComponentInChildren<HealthBarControl>());
		p.Run(Ready);
		Assert.True(GameData.CURRENT_GAME_STATE == GameState.READYTOPLAY && Cam.gameReadyPanel.activeSelf);
		p.Run("seconds 1.2");
		Assert.Equal(GameState.PLAY, GameData.CURRENT_GAME_STATE);
		Assert.True(Cam.inGamePanel.activeSelf && !Cam.gameReadyPanel.activeSelf);
		p.Run("seconds 1.3");
		GameObject help = Cam.inGamePanel.GetComponent<InGamePanelOperations>().helpPanel;
		Assert.True(help.activeSelf && Time.timeScale == 0);
		p.Run(Help);
		Assert.True(!help.activeSelf && Time.timeScale == 1 && Time.fixedDeltaTime == 0.025f);
		p.Run("click inGamePanel InGamePanelOperations.pauseGame", Pause + "RestartGame", "seconds 0.5", Ready, "seconds 3");
		Assert.True(!help.activeSelf && Time.timeScale == 1);
	}

	[Fact]
	public void CameraPositionsCycleRoundTheCar()
	{
		Play p = Ride();
		Transform cam = Get("MainCamera").transform;
		Vector3[] seen = new Vector3[5];
		for (int i = 1; i <= 5; i++)
		{
			p.Run("click inGamePanel InGamePanelOperations.changeCameraPosition");
			seen[i % 5] = Car.transform.InverseTransformPoint(cam.position);
		}
		Assert.Equal(0, GameData.CURRENT_CAMERA_POSITON);
		Assert.True(seen[1].magnitude < 0.1f);
		Assert.True(Vector3.Distance(seen[2], new Vector3(0, 1.15f, 0.9f)) < 0.1f);
		Assert.True(Vector3.Distance(seen[3], new Vector3(0, 0.5f, 2.5f)) < 0.1f);
		Assert.True(seen[0].z < -5 && seen[0].y > 2 && seen[4].z < seen[0].z && seen[4].y > seen[0].y);
	}

	[Fact]
	public void KeysDriveShiftSteerBrakeAndReverse()
	{
		Play p = Ride("key UpArrow down", "seconds 4");
		Assert.True(GameIstatistics.currentSpeed > 15 && PlayerCarController.currentGear >= 1 && PlayerCarController.engineRpm > 0.25f);
		float heading = Car.transform.eulerAngles.y;
		p.Run("key LeftArrow down", "seconds 0.5", "key LeftArrow up");
		Assert.True(Mathf.DeltaAngle(heading, Car.transform.eulerAngles.y) < -5);
		p.Run("key UpArrow up", "key DownArrow down", "frames 5");
		Assert.True(PlayerCarController.isBreak);
		p.Run("seconds 5");
		Assert.True(PlayerCarController.RearDriving && !PlayerCarController.isBreak && PlayerCarController.currentGear == 0);
		Assert.True(Car.transform.InverseTransformDirection(Car.rigidbody.velocity).z < -1);
	}

	[Fact]
	public void NitroBurnsFuelAndUpgradeRechargesFaster()
	{
		Play p = Ride("key UpArrow down", "seconds 1");
		float plain = GameIstatistics.currentSpeed;
		AudioClip clip = Resources.Load<AudioClip>("Sounds/nitro");
		clip.length = 0.5f;  // ends while nitro is still held
		p.Run("key Space down", "seconds 1");
		Assert.True(Driver.isNitro && Car.transform.FindChild("nitroContainer").gameObject.activeSelf);
		Assert.True(GameIstatistics.currentSpeed > 2.5f * plain);
		Assert.InRange(PlayerCarController.nitroFuelVal, 1.55f, 1.65f);
		float burnt = PlayerCarController.nitroFuelVal;
		p.Run("key Space up", "key UpArrow up", "seconds 2");
		Assert.InRange(PlayerCarController.nitroFuelVal - burnt, 0.09f, 0.11f);
		p.Run("key UpArrow down", "key Space down", "frames 2");
		Assert.True(System.Array.Find(Car.GetComponents<AudioSource>(), a => a.clip == clip).isPlaying);
		p = new Play();
		PlayerPrefs.SetInt("car1Upgrade1", 5);
		Ride(p, false, "key UpArrow down", "key Space down", "seconds 1", "key Space up", "key UpArrow up");
		burnt = PlayerCarController.nitroFuelVal;
		p.Run("seconds 1");
		Assert.InRange(PlayerCarController.nitroFuelVal - burnt, 0.23f, 0.27f);
	}

	[Fact]
	public void TiltAndTouchSteerBySetting()
	{
		Play p = Ride("tilt 0.5", "seconds 0.5");
		Assert.True(Driver.throttle == 1 && Driver.steer > 0.9f);
		GameData.CURRENT_STEERING_TYPE = SteeringType.TOUCH;
		Fingers(new Vector2(10, 10));
		p.Run("seconds 1.2");
		Assert.True(Driver.throttle == 1 && Driver.steer < -0.9f);
		Fingers(new Vector2(10, 10), new Vector2(Screen.width - 10, 10));
		p.Run("frames 2");
		Assert.Equal(-1, Driver.throttle);
		Fingers(new Vector2(Screen.width / 2, Screen.height - 10));
		p.Run("frames 2");
		Assert.True(Driver.isNitro);
	}

	[Fact]
	public void RampJumpCountsAndFlippedCarIsPutBack()
	{
		Play p = Ride(new Play(), true, "key UpArrow down", "seconds 4");
		Transform car = Car.transform;
		// the scene's ramp, as VehicleManager places it on a marker 1.5 below (the road's markers at y = 2)
		Object.Instantiate(Traffic.GetComponent<VehicleManager>().rampaPrefab, new Vector3(car.position.x, 0.5f, car.position.z) + car.forward * 40,
			Quaternion.Euler(0, car.eulerAngles.y, 0));
		float health = Car.health;
		p.Run("seconds 2.5");
		Assert.True(PlayerCarController.isFlying);
		Assert.Equal(health, Car.health);
		p.Run("key UpArrow up", "seconds 1.5");
		Assert.Equal(1, GameIstatistics.jumpCount);
		Assert.True(p.Shows("text eventText: JUMP : 1"));
		p.Run("key DownArrow down", "seconds 4", "key DownArrow up");
		int flips = 0;
		PlayerCarController.OnCarFlipped += () => flips++;
		car.rotation = Quaternion.Euler(0, car.eulerAngles.y, 180);
		p.Run("seconds 3");
		Assert.Equal(1, flips);
		Assert.True(car.up.y > 0.9f);
		Assert.Equal(1, GameIstatistics.jumpCount);
	}

	[Fact]
	public void HudShowsSpeedDistanceCashGear()
	{
		Play p = Ride("key UpArrow down", "seconds 4", "frames 1");
		Assert.Equal(GameData.GetDistanceString(GameIstatistics.distance), Shown("distanceText"));
		Assert.True(int.Parse(Shown("speedText")) > 40);
		Assert.Equal((PlayerCarController.currentGear + 1).ToString(), Shown("gearText"));
		Assert.Equal("km/h", Shown("metricText"));
		GameIstatistics.nearMissCount = 3;
		GameData.CURRENT_METRIC_TYPE = MetricType.MILE;
		p.Run("frames 10");
		Assert.Equal(GameIstatistics.getEarnedCash().ToString(), Shown("cashText"));
		Assert.Equal("mph", Shown("metricText"));
	}

	[Fact]
	public void CrashCostsHealthAndWreckEndsGameInSlowMotion()
	{
		Play p = Ride();
		WallAhead(40);
		int crashes = 0;
		CarCrashController.OnCarCrash += () => crashes++;
		p.Run("key UpArrow down", "seconds 5");
		BaseCarControl car = Car;
		Assert.Equal(1, crashes);
		Assert.InRange(car.health, 0.3f, 0.9f);
		Assert.Equal(car.health, car.GetComponentInChildren<HealthBarControl>().transform.FindChild("bar").localScale.x, 3);
		car.health = 0.05f;
		p.Run("key UpArrow up", "key DownArrow down", "seconds 2", "key DownArrow up", "key UpArrow down", "seconds 3");
		Assert.True(car.GetComponent<CarCrashController>().damageParticle.enableEmission);
		Assert.Equal(GameState.GAMOVERPREPARE, GameData.CURRENT_GAME_STATE);
		Assert.True(Time.timeScale == 0.25f && Cam.gameoverPreparePanel.activeSelf);
		p.Run("seconds 4");
		Assert.Equal(GameState.GAMEOVER, GameData.CURRENT_GAME_STATE);
		Assert.True(Time.timeScale == 1 && Cam.gameoverPanel.activeSelf && car == null);
		p.Run(Over + "gotoMainMenu", "seconds 1");
		Assert.True(p.Shows("scene MAINMENU") && GameData.CURRENT_GAME_STATE == GameState.SELECTCAR);
	}

	[Fact]
	public void GameOverPanelCashCreditsBestScoreSurpriseShareRestart()
	{
		Play p = Ride();
		Car.health = 0.01f;
		WallAhead(150);
		p.Run("key UpArrow down", "key Space down", "seconds 12");
		GamOverPanelControl panel = Cam.gameoverPanel.GetComponent<GamOverPanelControl>();
		int earned = GameIstatistics.getEarnedCash();
		Assert.True(earned > 0);
		Assert.Equal(GameData.GetDistanceString(GameIstatistics.distance), panel.distanceText.text);
		Assert.Equal(earned.ToString(), panel.earnedCashText.text);
		Assert.True(GameData.getCredit() == earned && GameData.BEST_SCORE_FREE == earned);
		Assert.True(panel.bestScorePanel.activeSelf && panel.supriseBox.activeSelf);
		Assert.Equal("RESTART", panel.restartBtnText.text);
		Assert.False(panel.kiipRewardPanel.activeSelf);
		p.Run(Over + "showKiip");
		Assert.True(p.Shows("call Android.saveMoment(bestscoremoment)") && panel.kiipRewardPanel.activeSelf);
		Assert.Equal(earned + 1000, GameData.getCredit());
		p.Run(Over + "shareOnFacebook", Over + "showLeaderboard");
		Assert.True(p.Shows("call Android.scoreFeed(" + earned + ")"));
		Assert.True(p.Shows("call PlayGameServices.showLeaderboard(LEADERBOARD_ID_FREE_RIDE)"));
		p.Run(Over + "restartGame", "frames 2");
		Assert.True(GameData.CURRENT_GAME_STATE == GameState.PREPARETOPLAY && Cam.missionPanel.activeSelf && Car.health == 1);
	}

	[Fact]
	public void PauseStopsTimeAndPanelResumesSetsRestarts()
	{
		Play p = Ride("key UpArrow down", "seconds 1", "key Escape down", "key Escape up");
		PausePanelControl pause = Cam.pausePanel.GetComponent<PausePanelControl>();
		Assert.Equal(GameState.PAUSE, GameData.CURRENT_GAME_STATE);
		Assert.True(pause.gameObject.activeSelf && Time.timeScale == 0 && Time.fixedDeltaTime == 0);
		Vector3 at = Car.transform.position;
		p.Run("seconds 1", Pause + "showSettings");
		Assert.Equal(at, Car.transform.position);
		Assert.True(pause.settingsPanel.activeSelf && !pause.rootPanel.activeSelf);
		p.Run(Pause + "closeSettings", Pause + "ResumeGame");
		Assert.True(GameData.CURRENT_GAME_STATE == GameState.PLAY && !pause.gameObject.activeSelf && Time.timeScale == 1 && Time.fixedDeltaTime == GameData.FIXED_TIME_VAL);
		p.Run("click inGamePanel InGamePanelOperations.pauseGame", "frames 1");
		Assert.Equal(GameState.PAUSE, GameData.CURRENT_GAME_STATE);
		p.Run("key Escape down", "key Escape up", "pause");
		Assert.Equal(GameState.PAUSE, GameData.CURRENT_GAME_STATE);
		Assert.False(p.Shows("call Android.setImmersiveMode()"));
		p.Run("resume");
		Assert.True(p.Shows("call Android.setImmersiveMode()"));
		GameObject old = Car.gameObject;
		p.Run(Pause + "RestartGame", "seconds 0.5");
		Assert.True(GameData.CURRENT_GAME_STATE == GameState.PREPARETOPLAY && old == null && Car != null && Time.timeScale == 1);
	}

	[Fact]
	public void PlayTurnsIntoCashAndObjectiveProgress()
	{
		Play p = Ride();
		MissionControl.GameTaskList[0].type = GameTaskTypes.DISTANCE;
		MissionControl.GameTaskList[1].type = GameTaskTypes.COLLECT_CASH_INGANE;
		MissionControl.GameTaskList[2].type = GameTaskTypes.DISTANCE_WITHOUTHIT_INGAME;
		p.Run("key UpArrow down", "seconds 8");
		Assert.InRange(MissionControl.GameTaskList[0].val, GameIstatistics.distance - 50, GameIstatistics.distance);
		Assert.InRange(MissionControl.GameTaskList[2].val, GameIstatistics.distance - 50, GameIstatistics.distance);
		Assert.Equal((int)GameIstatistics.SessionCash, MissionControl.GameTaskList[1].val);
		Assert.True(GameIstatistics.SessionCash >= 1);
	}

	[Fact]
	public void DistanceAndDriftUnderAMetreBetweenChecksStillCount()
	{
		Play p = Ride(new Play(), true);
		MissionControl.GameTaskList[0].type = GameTaskTypes.DISTANCE;
		MissionControl.GameTaskList[1].type = GameTaskTypes.DRIFTDISTANCE;
		// a crawl: an eighth of a metre a frame, under a metre between the checks every five frames
		for (int frame = 0; frame < 80; frame++)
		{
			GameIstatistics.distance += 0.125f;
			GameIstatistics.driftDistance += 0.125f;
			p.Run("frames 1");
		}
		p.Run("frames 5");
		Assert.Equal(10, MissionControl.GameTaskList[0].val);
		Assert.Equal(10, MissionControl.GameTaskList[1].val);
	}

	[Fact]
	public void DistanceDriftAndNearMissAreCounted()
	{
		Play p = Ride(new Play(), true, "key UpArrow down", "seconds 4");
		Transform car = Car.transform;
		GameObject vehicle = (GameObject)Object.Instantiate(Traffic.GetComponent<VehicleManager>().vehiclePrefabs[0],
			car.position + car.forward * 40 + car.right * 3.6f, car.rotation);
		vehicle.GetComponent<VehicleControl>().enabled = false;
		p.Run("seconds 2.5");
		Assert.True(GameIstatistics.nearMissCount == 1 && GameIstatistics.vehicleHitCount == 0);
		Assert.True(p.Shows("text eventText: NEAR MISS : 1"));
		p.Run("key LeftArrow down", "seconds 1");
		Assert.True(CarDriftEffectControl.isDrifting && GameIstatistics.driftDistance > 5 && GameIstatistics.distance > 100);
	}
}
