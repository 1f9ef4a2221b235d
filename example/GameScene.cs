using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The GAME scene: a small road network built with the game's own tools, traffic, the game camera and
// its panels. Roads (x, z; markers at y = 2, traffic spawns 1.5 below them):
//   D(0,400) <-FD- F(500,400) <-CF- C(800,400)
//   |DA             ^EF (diagonal)     ^BC
//   A(0,0)   -AE->  E(300,0)   -EB->  B(800,0)
// Every road is two-way; its markers run in the arrow's direction, one every ~10 units, the first and
// last 10 units from the junction. The nodes of the route graph sit on the junctions and on the
// middle of the loop's roads (P on AE, Q on EB, R on BC, S on CF, T on FD, U on DA), where the events
// start: a race starts on the marker nearest its start node, and an interceptor rival only goes on
// along its road from a marker that leads to no other road.
public static partial class Scenes
{
	// Events 0..5: from eventStarts[i] to eventEnds[i], each a unique shortest path; 6 is free ride.
	//   0 P->C (P E F C, ~900, 90 markers)   1 S->A (S F E P A, ~900)   2 Q->A (Q E P A, 550)
	//   3 T->C (T F S C, 550)                4 R->F (R C S F, 500)      5 U->E (U A P E, 500)
	static readonly string[] eventStarts = { "P", "S", "Q", "T", "R", "U" };
	static readonly string[] eventEnds = { "C", "A", "A", "C", "F", "E" };

	static GameObject healthBarPrefab, rivalHealthBarPrefab, policeHealthBarPrefab, rivalCursorPrefab, policeCursorPrefab,
		nearMissColliderPrefab, roadSmokeEffectPrefab, groundSmokeEffectPrefab, skidMarkPrefab, backCamPrefab;
	static GameObject[] trafficPrefabs;
	static GameObject heliPrefab, rampaPrefab, nodePrefab, edgePrefab, checkPointPrefab, finishPointPrefab, counterObjPrefab;

	// VehicleManagerObj's layer (unnamed in the stand-in's layer list): its sphere meets road markers only, as
	// the project's layer collision matrix has it (VehicleManager.OnTriggerEnter takes every collider for a marker).
	const int vehicleManagerLayer = 14;

	static void RegisterGamePrefabs()
	{
		for (int layer = 0; layer < 32; layer++)
		{
			Physics.IgnoreLayerCollision(vehicleManagerLayer, layer, layer != LayerMask.NameToLayer("roadMarker"));
		}
		healthBarPrefab = HealthBarPrefab("healthBarPrefab");
		rivalHealthBarPrefab = HealthBarPrefab("rivalHealthBarPrefab");
		policeHealthBarPrefab = HealthBarPrefab("policeHealthBarPrefab");
		rivalCursorPrefab = CursorPrefab("rivalCursorPrefab");
		policeCursorPrefab = CursorPrefab("policeCursorPrefab");

		// Beside the player's car (BaseCarControl puts one each side): a traffic vehicle passing through is a near miss.
		nearMissColliderPrefab = Engine.NewPrefab("nearMissColliderPrefab");
		nearMissColliderPrefab.layer = LayerMask.NameToLayer("Ignore Raycast");
		BoxCollider nearMiss = nearMissColliderPrefab.AddComponent<BoxCollider>();
		nearMiss.isTrigger = true;
		nearMiss.size = new Vector3(1.5f, 1.2f, 4.4f);

		roadSmokeEffectPrefab = EffectPrefab("roadSmokeEffectPrefab");
		groundSmokeEffectPrefab = EffectPrefab("groundSmokeEffectPrefab");
		skidMarkPrefab = Engine.NewPrefab("skidMarkPrefab");
		skidMarkPrefab.AddComponent<MeshRenderer>();

		backCamPrefab = Engine.NewPrefab("backCamPrefab");
		backCamPrefab.AddComponent<Camera>();

		foreach (GameObject prefab in new[] { healthBarPrefab, rivalHealthBarPrefab, policeHealthBarPrefab, rivalCursorPrefab,
			policeCursorPrefab, nearMissColliderPrefab, roadSmokeEffectPrefab, groundSmokeEffectPrefab, skidMarkPrefab, backCamPrefab })
		{
			Resources.Register("Prefabs/" + prefab.name, prefab);
		}

		// The scene's own prefabs (fields of its scripts, not loaded by name).
		trafficPrefabs = new GameObject[3];
		for (int i = 0; i < trafficPrefabs.Length; i++)
		{
			trafficPrefabs[i] = TrafficPrefab(i);
		}
		heliPrefab = HeliPrefab();
		rampaPrefab = Engine.NewPrefab("rampa");
		rampaPrefab.layer = LayerMask.NameToLayer("rampa");
		rampaPrefab.AddComponent<MeshRenderer>();
		// Placed 0.5 above the road, its local z along the marker (the way the traffic on the marker's right runs):
		// an incline rising 7° over 21.3 m along z, its low end at road level, its high end 2.6 m up; 3 m wide, it lies
		// between the traffic lanes 4 m and 10 m from the road's centre line (VehicleManager puts it at 7 m).
		GameObject incline = Obj("incline", rampaPrefab.transform);
		incline.layer = rampaPrefab.layer;
		incline.transform.localPosition = new Vector3(0, 0.3f, 0);
		incline.transform.localRotation = Quaternion.Euler(-7, 0, 0);
		incline.AddComponent<BoxCollider>().size = new Vector3(3, 1, 21.3f);

		nodePrefab = Engine.NewPrefab("node");
		nodePrefab.layer = LayerMask.NameToLayer("Ignore Raycast");
		SphereCollider nodeTrigger = nodePrefab.AddComponent<SphereCollider>();
		nodeTrigger.isTrigger = true;
		nodeTrigger.radius = 10;
		nodePrefab.AddComponent<Node>().connectedNodes = new Transform[0];
		edgePrefab = Engine.NewPrefab("edge");
		edgePrefab.AddComponent<Edge>();

		checkPointPrefab = RacePointPrefab("checkPoint");
		finishPointPrefab = RacePointPrefab("finishPoint");

		// The countdown: children 1..4 are "1", "2", "3", "GO" (CameraControl.showRaceArea shows them in turn).
		counterObjPrefab = Engine.NewPrefab("counterObj");
		foreach (string count in new[] { "1", "2", "3", "GO" })
		{
			Obj(count, counterObjPrefab.transform).AddComponent<MeshRenderer>();
		}
	}

	static GameObject HealthBarPrefab(string name)
	{
		GameObject bar = Engine.NewPrefab(name);
		GameObject fill = Obj("bar", bar.transform);
		fill.AddComponent<MeshRenderer>();
		HealthBarControl control = bar.AddComponent<HealthBarControl>();
		Fill(control);
		return bar;
	}

	static GameObject CursorPrefab(string name)
	{
		GameObject cursor = Engine.NewPrefab(name);
		cursor.AddComponent<MeshRenderer>();
		return cursor;
	}

	static GameObject EffectPrefab(string name)
	{
		GameObject effect = Engine.NewPrefab(name);
		effect.AddComponent<ParticleSystem>();
		return effect;
	}

	// A checkpoint or the finish line across the road: the tagged root holds the trigger's object, so a
	// car's OnTriggerEnter finds a parent as it does for every trigger of the scene.
	static GameObject RacePointPrefab(string tag)
	{
		GameObject point = Engine.NewPrefab(tag);
		point.tag = tag;
		point.layer = LayerMask.NameToLayer("Ignore Raycast");
		GameObject gate = Obj(tag + "Gate", point.transform);
		gate.layer = LayerMask.NameToLayer("Ignore Raycast");
		BoxCollider trigger = gate.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		// The marker's rotation (x = -90): local x across the road, local z up, local y along it.
		trigger.size = new Vector3(30, 2, 8);
		return point;
	}

	// A traffic vehicle: faces +z; VehicleControl reads the root's BoxCollider, "shadow" and the 4 wheels.
	static GameObject TrafficPrefab(int index)
	{
		GameObject vehicle = Engine.NewPrefab("trafficCar" + index);
		vehicle.layer = LayerMask.NameToLayer("vehicle");
		Obj("body", vehicle.transform).AddComponent<MeshRenderer>();
		Obj("shadow", vehicle.transform).AddComponent<MeshRenderer>();
		Wheels(vehicle.transform);
		foreach (Transform t in vehicle.GetComponentsInChildren<Transform>(true))
		{
			t.gameObject.layer = vehicle.layer;
		}
		vehicle.AddComponent<Rigidbody>().mass = index == 2 ? 3000 : 1200;
		BoxCollider box = vehicle.AddComponent<BoxCollider>();
		box.size = index == 2 ? new Vector3(2.4f, 2.6f, 7f) : new Vector3(2, 1.4f, 4.4f);
		box.center = new Vector3(0, index == 2 ? 1.1f : 0.5f, 0);   // the bottom 0.2 under the wheel centres: wheels on the ground
		vehicle.AddComponent<AudioSource>().clip = new AudioClip { name = "trafficEngine" };
		VehicleControl control = vehicle.AddComponent<VehicleControl>();
		control.bigVehicle = index == 2;
		control.maxSpeed = index == 2 ? 14 : 18 + index * 4;
		control.brakeTorque = 1500;
		return vehicle;
	}

	static GameObject HeliPrefab()
	{
		GameObject heli = Engine.NewPrefab("heli");
		heli.tag = "heli";
		Obj("rotor", heli.transform).AddComponent<MeshRenderer>();
		heli.AddComponent<AudioSource>();
		Fill(heli.AddComponent<HeliControl>());
		return heli;
	}

	static void BuildGame()
	{
		GameObject light = Obj("shadowLightSource");
		light.transform.position = new Vector3(0, 20, 0);

		Dictionary<string, RoadMarker[]> roads = BuildRoads();
		Dictionary<string, Node> nodes = BuildNodes();
		BuildTrafficLights();

		GameObject routeObj = Obj("routeManager");
		routeObj.tag = "routeManager";
		routeObj.AddComponent<LineRenderer>();
		RouteManager route = routeObj.AddComponent<RouteManager>();
		route.checkPointPrefab = checkPointPrefab;
		route.finishPointPrefab = finishPointPrefab;
		route.nodeManager = nodes["A"].transform.parent;
		route.startPoints = new Node[eventStarts.Length];
		route.endPoints = new Node[eventEnds.Length];
		for (int i = 0; i < eventStarts.Length; i++)
		{
			route.startPoints[i] = nodes[eventStarts[i]];
			route.endPoints[i] = nodes[eventEnds[i]];
		}

		// Spawn markers: the marker of each event's start node, facing the way of its path (reversed where
		// the path runs against the road's markers), and the middle of EF for free ride.
		Transform[] spawnNodes = { Marker(roads["road_AE"], "P"), Marker(roads["road_CF"], "S"), Marker(roads["road_EB"], "Q"),
			Marker(roads["road_FD"], "T"), Marker(roads["road_BC"], "R"), Marker(roads["road_DA"], "U"), roads["road_EF"][22].transform };
		bool[] spawnReversed = { false, false, true, true, false, false, false };

		GameObject statistics = Obj("GameIstatistics");
		statistics.AddComponent<GameIstatistics>();

		GameObject managers = Obj("GameManagers");
		GameObject vehicleManagerObj = Obj("VehicleManagerObj", managers.transform);
		vehicleManagerObj.layer = vehicleManagerLayer;
		Rigidbody managerBody = vehicleManagerObj.AddComponent<Rigidbody>();
		managerBody.isKinematic = true;
		managerBody.useGravity = false;
		SphereCollider sphere = vehicleManagerObj.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 150;
		VehicleManager vehicles = vehicleManagerObj.AddComponent<VehicleManager>();
		vehicles.vehiclePrefabs = trafficPrefabs;
		vehicles.heliPrefab = heliPrefab;
		vehicles.rampaPrefab = rampaPrefab;

		Obj("IAManagerObj", managers.transform).AddComponent<IAManager>();

		GameObject preload = Obj("PreloadControl");
		preload.transform.position = new Vector3(0, -100, 0);
		PreloadControl preloadControl = preload.AddComponent<PreloadControl>();
		preloadControl.preloadCamera = Obj("preloadCamera", preload.transform).AddComponent<Camera>();

		GameObject cityDecors = Obj("cityDecors");
		Obj("buildings", cityDecors.transform).AddComponent<MeshRenderer>();
		GameObject streetLights = Obj("streetLights");
		Obj("lamps", streetLights.transform).AddComponent<MeshRenderer>();
		GameObject windMills = Obj("windMills");
		windMills.transform.position = new Vector3(400, 0, 700);
		WindMillRotation mills = windMills.AddComponent<WindMillRotation>();
		mills.mills = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			mills.mills[i] = Obj("mill" + i, windMills.transform).transform;
			mills.mills[i].localPosition = new Vector3(i * 60, 30, 0);
		}
		GameObject kapan = Obj("kapan");
		kapan.transform.position = new Vector3(150, 0, 200);
		kapan.AddComponent<kapanControl>();

		// The game camera and its panels.
		GameObject cameraObj = Obj("MainCamera");
		cameraObj.tag = "MainCamera";
		Camera gameCamera = cameraObj.AddComponent<Camera>();
		cameraObj.AddComponent<AudioSource>().clip = new AudioClip { name = "gameMusic" };
		cameraObj.AddComponent<LensDirtiness>();
		Transform canvas = Obj("Canvas").transform;

		CameraControl cameraControl = cameraObj.AddComponent<CameraControl>();
		cameraControl.cars = carPrefabs;
		cameraControl.spawnNodes = spawnNodes;
		cameraControl.spawnReversed = spawnReversed;
		cameraControl.counterObjPrefab = counterObjPrefab;
		cameraControl.cityDecors = cityDecors;
		cameraControl.streetLights = streetLights;
		GameObject roadMap = Obj("roadMapCamera");
		roadMap.transform.position = new Vector3(400, 600, 200);
		roadMap.transform.rotation = Quaternion.Euler(90, 0, 0);
		cameraControl.roadMapCamera = roadMap.AddComponent<Camera>();
		cameraControl.miniMap = Panel("miniMap", canvas);
		cameraControl.missionPanel = InactivePanel("missionPanel", canvas);
		cameraControl.gameReadyPanel = InactivePanel("gameReadyPanel", canvas);
		cameraControl.inGamePanel = InactivePanel("inGamePanel", canvas);
		cameraControl.gameoverPreparePanel = InactivePanel("gameoverPreparePanel", canvas);
		cameraControl.gameoverPanel = InactivePanel("gameoverPanel", canvas);
		cameraControl.pausePanel = InactivePanel("pausePanel", canvas);
		cameraControl.multiAbortedPanel = InactivePanel("multiAbortedPanel", canvas);
		cameraObj.AddComponent<CameraMotionEffectControl>();
		Fill(cameraObj.GetComponent<CameraMotionEffectControl>());
		cameraObj.AddComponent<ImmersiveControl>();

		Fill(cameraControl.missionPanel.AddComponent<MissionPanelOperations>());

		InGamePanelOperations inGame = cameraControl.inGamePanel.AddComponent<InGamePanelOperations>();
		inGame.inGameCamera = gameCamera;
		inGame.eventDesc = Panel("eventDesc", inGame.transform);
		inGame.eventDesc.AddComponent<EventDescControl>();
		inGame.eventDesc.AddComponent<EventDescClip>();
		inGame.missionDesc = Panel("missionDesc", inGame.transform);
		inGame.missionDesc.AddComponent<EventDescControl>();
		inGame.missionDesc.AddComponent<EventDescClip>();
		inGame.helpPanel = InactivePanel("helpPanel", inGame.transform);
		inGame.abortMultiPanel = InactivePanel("abortMultiPanel", inGame.transform);
		inGame.abortMultiPanel.AddComponent<AbortMatchControl>();
		inGame.inputPanel = InactivePanel("inputPanel", inGame.transform);
		inGame.mirror = InactivePanel("mirror", inGame.transform);
		inGame.pauseForSingleImg = new Sprite { name = "pauseForSingleImg" };
		inGame.pauseForMultiImg = new Sprite { name = "pauseForMultiImg" };
		Fill(inGame);

		Fill(cameraControl.gameoverPreparePanel.AddComponent<GameoverPreparePanelOperations>());
		GamOverPanelControl gameover = cameraControl.gameoverPanel.AddComponent<GamOverPanelControl>();
		gameover.kiipRewardPanel = InactivePanel("kiipRewardPanel", gameover.transform);
		Fill(gameover);

		PausePanelControl pause = cameraControl.pausePanel.AddComponent<PausePanelControl>();
		pause.rootPanel = Panel("rootPanel", pause.transform);
		pause.settingsPanel = InactivePanel("settingsPanel", pause.transform);
		GameSettings(pause.settingsPanel);

		GameObject multiAborted = cameraControl.multiAbortedPanel;
		Widgets<Text>("abortedText", 1, multiAborted.transform)[0].text = "MATCH ABORTED";
	}

	static GameObject InactivePanel(string name, Transform parent)
	{
		GameObject panel = Obj(name, parent);
		panel.SetActive(false);
		panel.AddComponent<Animator>();
		return panel;
	}

	// The settings of the pause panel: the menu's settings without car select (its save only keeps GameData).
	static void GameSettings(GameObject panel)
	{
		SettingsMenuOperations settings = panel.AddComponent<SettingsMenuOperations>();
		Transform t = panel.transform;
		settings.meterValueText = Obj("meterValueText", t).AddComponent<Text>();
		settings.steeringValueText = Obj("steeringValueText", t).AddComponent<Text>();
		settings.gfxValueText = Obj("gfxValueText", t).AddComponent<Text>();
		settings.musicBtn = Obj("musicBtn", t).AddComponent<Toggle>();
		settings.soundBtn = Obj("soundBtn", t).AddComponent<Toggle>();
		settings.musicSlider = Obj("musicSlider", t).AddComponent<Slider>();
		settings.soundSlider = Obj("soundSlider", t).AddComponent<Slider>();
		settings.tiltSlider = Obj("tiltSlider", t).AddComponent<Slider>();
		settings.closeDialogObj = Panel("closeDialogObj", t);
		settings.mainMenuObj = Panel("mainMenuObj", t);
		settings.gfxPanel = Panel("gfxPanel", t);
		settings.tiltSens = Panel("tiltSens", t);
		foreach (Slider slider in new[] { settings.musicSlider, settings.soundSlider, settings.tiltSlider })
		{
			slider.onValueChanged.AddListener(v => settings.sliderValuesChanged());
		}
		foreach (Toggle toggle in new[] { settings.musicBtn, settings.soundBtn })
		{
			toggle.onValueChanged.AddListener(v => settings.toggleButtonValuesChanged());
		}
	}

	static readonly Dictionary<string, Vector3> junctions = new Dictionary<string, Vector3>
	{
		{ "A", new Vector3(0, 2, 0) }, { "E", new Vector3(300, 2, 0) }, { "B", new Vector3(800, 2, 0) },
		{ "C", new Vector3(800, 2, 400) }, { "F", new Vector3(500, 2, 400) }, { "D", new Vector3(0, 2, 400) },
	};

	// The nodes in the middle of the loop's roads, each on a marker.
	static readonly Dictionary<string, Vector3> middles = new Dictionary<string, Vector3>
	{
		{ "P", new Vector3(150, 2, 0) }, { "Q", new Vector3(550, 2, 0) }, { "R", new Vector3(800, 2, 200) },
		{ "S", new Vector3(650, 2, 400) }, { "T", new Vector3(250, 2, 400) }, { "U", new Vector3(0, 2, 200) },
	};

	static Transform Marker(RoadMarker[] road, string node)
	{
		RoadMarker nearest = road[0];
		foreach (RoadMarker marker in road)
		{
			if (Vector3.Distance(marker.getPosition(), middles[node]) < Vector3.Distance(nearest.getPosition(), middles[node]))
			{
				nearest = marker;
			}
		}
		return nearest.transform;
	}

	// The roads as marker groups, joined at the junctions, then indexed by RoadMarkerManager.
	static Dictionary<string, RoadMarker[]> BuildRoads()
	{
		GameObject managerObj = Obj("roadMarkers");
		Dictionary<string, RoadMarker[]> roads = new Dictionary<string, RoadMarker[]>();
		foreach (string road in new[] { "AE", "EB", "BC", "CF", "FD", "DA", "EF" })
		{
			roads["road_" + road] = Road("road_" + road, junctions[road.Substring(0, 1)], junctions[road.Substring(1, 1)], managerObj.transform);
		}
		// At each junction, the end markers of its roads lead to one another.
		foreach (string junction in junctions.Keys)
		{
			List<RoadMarker> ends = new List<RoadMarker>();
			foreach (KeyValuePair<string, RoadMarker[]> road in roads)
			{
				if (road.Key[5].ToString() == junction)
				{
					ends.Add(road.Value[0]);
				}
				if (road.Key[6].ToString() == junction)
				{
					ends.Add(road.Value[road.Value.Length - 1]);
				}
			}
			foreach (RoadMarker end in ends)
			{
				List<Transform> others = new List<Transform>();
				foreach (RoadMarker other in ends)
				{
					if (other != end)
					{
						others.Add(other.transform);
					}
				}
				end.connectedMarkers = others.ToArray();
			}
		}
		managerObj.AddComponent<RoadMarkerManager>().calculateIndexesAndDistances();
		return roads;
	}

	static RoadMarker[] Road(string name, Vector3 from, Vector3 to, Transform parent)
	{
		GameObject groupObj = Obj(name, parent);
		groupObj.transform.position = from;
		RoadMarkerGroup group = groupObj.AddComponent<RoadMarkerGroup>();
		group.isWideRoad = true;
		group.isSingleWay = false;
		Vector3 direction = (to - from).normalized;
		float length = Vector3.Distance(from, to) - 20;
		int count = Mathf.RoundToInt(length / 10) + 1;
		float heading = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
		int layer = LayerMask.NameToLayer("roadMarker");
		RoadMarker[] markers = new RoadMarker[count];
		for (int i = 0; i < count; i++)
		{
			GameObject markerObj = Obj("roadMarker", groupObj.transform);
			markerObj.layer = layer;
			markerObj.transform.position = from + direction * (10 + length * i / (count - 1));
			markerObj.transform.rotation = Quaternion.Euler(-90, heading, 0);
			SphereCollider trigger = markerObj.AddComponent<SphereCollider>();
			trigger.isTrigger = true;
			trigger.radius = 1;
			markers[i] = markerObj.AddComponent<RoadMarker>();
			markers[i].connectedMarkers = new Transform[0];
		}
		return markers;
	}

	// The route graph with NodeManager's tools: a first node, its connected nodes in turn round the
	// loop A P E Q B R C S F T D U, the loop's last link and the cross road, then the edges and their markers.
	static Dictionary<string, Node> BuildNodes()
	{
		GameObject managerObj = Obj("nodeManager");
		NodeManager manager = managerObj.AddComponent<NodeManager>();
		manager.nodePrefab = nodePrefab;
		manager.edgePrefab = edgePrefab;
		manager.newNode(null);
		Dictionary<string, Node> nodes = new Dictionary<string, Node>();
		Node node = managerObj.GetComponentInChildren<Node>();
		node.transform.position = junctions["A"];
		nodes["A"] = node;
		foreach (string next in new[] { "P", "E", "Q", "B", "R", "C", "S", "F", "T", "D", "U" })
		{
			node.newConnectedNode(node.transform);
			Node added = node.connectedNodes[node.connectedNodes.Length - 1].GetComponent<Node>();
			added.transform.position = junctions.ContainsKey(next) ? junctions[next] : middles[next];
			nodes[next] = added;
			node = added;
		}
		node.connectNodes(nodes["U"], nodes["A"]);
		node.connectNodes(nodes["E"], nodes["F"]);
		manager.fixNodeNames();
		manager.generateEdges();
		manager.findNearestRoadMarkerOfEdges();
		return nodes;
	}

	// One TrafficLightControl; its "Group1" stops cover the loop's roads into E and F, "Group2" the
	// cross road's, each a trigger on the driving side 50 units before the junction (a braking distance).
	static void BuildTrafficLights()
	{
		GameObject lights = Obj("trafficLights");
		lights.AddComponent<TrafficLightControl>();
		Transform group1 = Obj("Group1", lights.transform).transform;
		Transform group2 = Obj("Group2", lights.transform).transform;
		Stop(group1, "A", "E");
		Stop(group1, "B", "E");
		Stop(group1, "C", "F");
		Stop(group1, "D", "F");
		Stop(group2, "F", "E");
		Stop(group2, "E", "F");
	}

	static void Stop(Transform group, string from, string to)
	{
		Vector3 direction = (junctions[to] - junctions[from]).normalized;
		Vector3 right = new Vector3(direction.z, 0, -direction.x);
		GameObject stop = Obj("stop_" + from + to, group);
		stop.layer = LayerMask.NameToLayer("Ignore Raycast");
		stop.transform.position = new Vector3(junctions[to].x, 1, junctions[to].z) - direction * 50 + right * 7;
		stop.transform.rotation = Quaternion.LookRotation(direction);
		BoxCollider trigger = stop.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(14, 2, 2);
	}
}
