using System.Linq;
using UnityEngine;
using Xunit;

// Traffic, police and the living city, run from the start in a free ride.
public class TrafficTests
{
	static Play FreeRide(params string[] then)
	{
		return new Play(5).Run("click MainCamera MenuManager.selectLocation 6", "click MainCamera MenuManager.startGame", "seconds 2",
			"click MainCamera CameraControl.setToReadyToGame", "seconds 5", "click inGamePanel InGamePanelOperations.closeHelpPanel").Run(then);
	}

	static Transform Player { get { return GameObject.FindGameObjectWithTag("Player").transform; } }

	static void MovePlayer(Vector3 position, float heading)
	{
		Player.position = position;
		Player.rotation = Quaternion.Euler(0, heading, 0);
		Player.rigidbody.velocity = Vector3.zero;
	}

	static VehicleControl[] Traffic { get { return Object.FindObjectsOfType<VehicleControl>().Where(v => v.gameObject.activeSelf).ToArray(); } }

	static RoadMarker[] Road(string name) { return GameObject.Find(name).GetComponent<RoadMarkerGroup>().roadMarkers; }

	// The traffic vehicle farthest away put on a road as VehicleManager puts one (heading, lane, marker to aim at).
	static VehicleControl Place(string road, int index, float side)
	{
		RoadMarker marker = Road(road)[index];
		VehicleControl v = Traffic.OrderBy(t => -Vector3.Distance(t.transform.position, marker.transform.position)).First();
		v.transform.rotation = Quaternion.Euler(0, marker.transform.eulerAngles.y, 0);
		v.transform.position = marker.transform.position + v.transform.right * side + Vector3.down * 1.5f;
		v.rigidbody.velocity = Vector3.zero;
		v.setCurrentRoadMarkerValues(marker.transform.parent.GetComponent<RoadMarkerGroup>(), index + 1, side, false);
		return v;
	}

	[Fact]
	public void VehicleManagerPreloadsTrafficAndPoliceThroughPreloadControl()
	{
		Play p = new Play().Run("click MainCamera MenuManager.selectLocation 6", "click MainCamera MenuManager.startGame", "frames 1");
		Camera snapshot = GameObject.Find("PreloadControl").GetComponent<PreloadControl>().preloadCamera;
		Assert.Equal(4, snapshot.renderCount);
		Assert.Empty(Object.FindObjectsOfType<VehicleControl>());
		Assert.Empty(Object.FindObjectsOfType<PoliceControl>());
		p.Run("seconds 2");
		Assert.Null(GameObject.Find("PreloadControl"));
	}

	[Fact]
	public void TrafficSpawnsOnTheRoadSidesAwayFromThePlayerUpToTheLimit()
	{
		FreeRide("frames 1");
		Assert.Empty(Engine.exceptions);
		// the police car preloaded at the origin stays inactive and runs no AI
		Assert.Equal(9999999f, PoliceControl.NearestPoliceDistanceToPlayer);
		VehicleManager manager = Object.FindObjectOfType<VehicleManager>();
		Assert.Equal(20, manager.currentActiveVehicleCount);
		Assert.Equal(20, Traffic.Length);
		foreach (VehicleControl v in Traffic)
		{
			Assert.True(Vector3.Distance(v.transform.position, Player.position) > 45);
			RoadMarker marker = Object.FindObjectsOfType<RoadMarker>().OrderBy(m => Vector3.Distance(m.transform.position, v.transform.position)).First();
			float side = Mathf.Abs(marker.transform.InverseTransformPoint(v.transform.position).x);
			Assert.True(Mathf.Abs(side - 4) < 1 || Mathf.Abs(side - 10) < 1, "side " + side);
			float turn = Mathf.Abs(Mathf.DeltaAngle(v.transform.eulerAngles.y, marker.transform.eulerAngles.y));
			Assert.True(turn < 15 || turn > 165, "turn " + turn);
		}
	}

	[Fact]
	public void AShareOfTheTrafficAIRunsEachStep()
	{
		Play p = FreeRide("seconds 1");
		GameData.isSoundEnabled = false;
		p.Run("frames 1");
		Assert.InRange(Traffic.Count(v => v.GetComponent<AudioSource>().isPlaying), 10, 15);
		p.Run("frames 2");
		Assert.DoesNotContain(Traffic, v => v.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void TrafficLeftFarBehindIsParked()
	{
		Play p = FreeRide("seconds 1");
		MovePlayer(new Vector3(400, 0.4f, -700), 0);
		p.Run("seconds 2");
		Assert.Empty(Traffic);
		Assert.Equal(0, Object.FindObjectOfType<VehicleManager>().currentActiveVehicleCount);
	}

	[Fact]
	public void TrafficDrivesAlongItsRoadOntoAConnectedOne()
	{
		Play p = FreeRide("seconds 1");
		MovePlayer(new Vector3(-40, 0.4f, 60), 0);
		VehicleControl v = Place("road_DA", 36, 4);
		p.Run("seconds 7");
		Assert.True(v.transform.position.x > 10 && Mathf.Abs(v.transform.position.z) < 12, "at " + v.transform.position);
		Assert.InRange(v.transform.eulerAngles.y, 60, 120);
	}

	[Fact]
	public void TrafficBrakesAndHonksForThePlayerAhead()
	{
		Play p = FreeRide("seconds 1");
		VehicleControl v = Place("road_AE", 3, 4);
		MovePlayer(v.transform.position + new Vector3(10, 0, 0), 90);
		p.Run("frames 10");
		WheelCollider rear = v.GetComponentsInChildren<WheelCollider>().First(w => w.name == "rlWheel");
		Assert.Equal(0, rear.motorTorque);
		Assert.True(rear.brakeTorque > 0);
		Assert.True(v.GetComponents<AudioSource>()[1].isPlaying);
		MovePlayer(v.transform.position + new Vector3(0, 0, -40), 90);
		p.Run("frames 10");
		Assert.True(rear.motorTorque > 0);
	}

	[Fact]
	public void TrafficStopsAtTheRedLightAndGoesOnGreen()
	{
		Play p = FreeRide();
		while (TrafficLightControl.currentActiveGroup != TrafficLightControl.TrafficLightGroup.GROUP1) p.Run("frames 1");
		while (TrafficLightControl.currentActiveGroup != TrafficLightControl.TrafficLightGroup.GROUP2) p.Run("frames 1");
		VehicleControl v = Place("road_AE", 23, 4);
		MovePlayer(new Vector3(240, 0.4f, -40), 0);
		p.Run("seconds 4.5");
		Assert.Equal(TrafficLightControl.TrafficLightGroup.GROUP2, TrafficLightControl.currentActiveGroup);
		Assert.True(v.rigidbody.velocity.magnitude < 0.5f && v.transform.position.x < 260, "at " + v.transform.position);
		p.Run("seconds 1.5");
		Assert.Equal(TrafficLightControl.TrafficLightGroup.GROUP1, TrafficLightControl.currentActiveGroup);
		Assert.True(v.rigidbody.velocity.magnitude > 0.5f);
	}

	[Fact]
	public void TrafficHitByThePlayerIsKnockedOutForAWhile()
	{
		Play p = FreeRide("seconds 1");
		VehicleControl v = Place("road_AE", 4, 4);
		MovePlayer(v.transform.position - new Vector3(15, 0, 0), 90);
		Player.rigidbody.velocity = new Vector3(15, 0, 0);
		p.Run("seconds 1");
		WheelCollider rear = v.GetComponentsInChildren<WheelCollider>().First(w => w.name == "rlWheel");
		Assert.Equal(1, GameIstatistics.vehicleHitCount);
		Assert.Equal(0, rear.motorTorque);
		Assert.Equal(v.brakeTorque, rear.brakeTorque);
		MovePlayer(v.transform.position + new Vector3(0, 0, -40), 90);
		p.Run("seconds 4");
		Assert.True(rear.motorTorque > 0);
	}

	static GameObject Police { get { return GameObject.FindGameObjectWithTag("police"); } }

	// Three hits (arranged) while the player drives on: police once 30 s of the game have passed.
	static Play PoliceAfterHits()
	{
		Play p = FreeRide("key UpArrow down");
		GameIstatistics.vehicleHitCount = 3;
		p.Run("seconds 1");
		Assert.Null(Police);
		GameIstatistics.raceTime = 31;
		return p.Run("seconds 1");
	}

	[Fact]
	public void PoliceComeAfterThreeHitsAndThirtySecondsOnAMarkerAway()
	{
		PoliceAfterHits();
		Assert.Equal(1, PoliceControl.currentActivePoliceCount);
		Assert.Equal(CarType.POLICE, Police.GetComponent<BaseCarControl>().carType);
		Assert.True(Police.transform.FindChild("policeLamp").gameObject.activeSelf);
		Assert.True(Vector3.Distance(Police.transform.position, Player.position) > 45);
	}

	[Fact]
	public void EverySecondTimeAHelicopterFollowsThePlayer()
	{
		Play p = PoliceAfterHits();
		GameIstatistics.vehicleHitCount = 6;
		p.Run("seconds 1");
		Assert.Equal(2, PoliceControl.currentActivePoliceCount);
		Assert.Null(GameObject.FindGameObjectWithTag("heli"));
		GameIstatistics.vehicleHitCount = 9;
		p.Run("seconds 1");
		Assert.Equal(1, HeliControl.currentHeliCount);
		p.Run("seconds 3");
		Transform heli = GameObject.FindGameObjectWithTag("heli").transform;
		Assert.True(Vector3.Distance(heli.position, Player.position) < 40, "heli at " + heli.position + " player " + Player.position);
		Assert.True(heli.position.y > Player.position.y + 15);
	}

	[Fact]
	public void PoliceChaseThePlayerWithTheSirenBySettings()
	{
		Play p = PoliceAfterHits().Run("key UpArrow up");
		PoliceControl police = Police.GetComponent<PoliceControl>();
		Assert.Contains(police, Object.FindObjectOfType<IAManager>().iaObjects);
		AudioSource siren = police.GetComponents<AudioSource>().Last();
		Assert.True(siren.isPlaying);
		p.Run("seconds 8");
		Assert.True(police.isActiveTracking);
		Assert.True(Vector3.Distance(police.transform.position, Player.position) < 40);
		GameData.isSoundEnabled = false;
		p.Run("frames 1");
		Assert.False(siren.isPlaying);
	}

	[Fact]
	public void PoliceLeftFourHundredBehindIsAnEscape()
	{
		Play p = PoliceAfterHits();
		MissionControl.GameTaskList[0].type = GameTaskTypes.ESCAPE_COP;
		MovePlayer(Police.transform.position + new Vector3(0, 0, 500), 0);
		p.Run("seconds 2");
		Assert.Equal(1, GameIstatistics.escapeCopCount);
		Assert.True(p.Shows("text eventText: ESCAPED FROM COP : 1") || GameIstatistics.eventDescQueue.Any(e => e.desc == "ESCAPED FROM COP : 1"));
		Assert.True(MissionControl.GameTaskList[0].isFinished);
		Assert.Equal(0, PoliceControl.currentActivePoliceCount);
		Assert.Null(Police);
	}

	[Fact]
	public void PoliceSirenFlashesTheLampMaterials()
	{
		Play p = PoliceAfterHits();
		PoliceSirenControl siren = Police.GetComponentInChildren<PoliceSirenControl>();
		Material red = siren.GetComponent<MeshRenderer>().sharedMaterials[0];
		System.Collections.Generic.HashSet<string> seen = new System.Collections.Generic.HashSet<string>();
		for (int i = 0; i < 20; i++)
		{
			p.Run("frames 1");
			seen.Add(red.GetColor("_Color") + " " + siren.redLight.activeSelf + " " + siren.blueLight.activeSelf);
		}
		Assert.Contains("RGBA(1.000, 1.000, 1.000, 1.000) True False", seen);
		Assert.Contains("RGBA(0.100, 0.100, 0.100, 1.000) False True", seen);
	}

	static Play Game()
	{
		return new Play().Run("click MainCamera MenuManager.selectLocation 6", "click MainCamera MenuManager.startGame");
	}

	[Fact]
	public void WindMillsTurn()
	{
		Play p = Game();
		Transform mill = GameObject.Find("mill1").transform;
		float before = mill.localEulerAngles.y;
		p.Run("seconds 1");
		Assert.Equal(50, Mathf.DeltaAngle(before, mill.localEulerAngles.y), 1);
	}

	[Fact]
	public void KapanIsGoneAfterFiveSeconds()
	{
		Play p = Game().Run("seconds 4.5");
		Assert.NotNull(GameObject.Find("kapan"));
		p.Run("seconds 1");
		Assert.Null(GameObject.Find("kapan"));
	}

	[Fact]
	public void RampsNowAndThenBesideTheRoad()
	{
		Play p = FreeRide();
		for (int i = 0; i < 8; i++)
		{
			MovePlayer(i % 2 == 0 ? new Vector3(150, 0.4f, 30) : new Vector3(650, 0.4f, 370), 0);
			p.Run("frames 2");
		}
		Transform[] ramps = Object.FindObjectsOfType<Transform>().Where(t => t.name == "rampa(Clone)").ToArray();
		Assert.InRange(ramps.Length, 1, 4);
		foreach (Transform ramp in ramps)
		{
			RoadMarker marker = Object.FindObjectsOfType<RoadMarker>().OrderBy(m => Vector3.Distance(m.transform.position, ramp.position)).First();
			Assert.Equal(7, Mathf.Abs(marker.transform.InverseTransformPoint(ramp.position).x), 1);
			Assert.Equal(0, Mathf.DeltaAngle(ramp.eulerAngles.y, marker.transform.eulerAngles.y) % 180, 1);
		}
	}
}
