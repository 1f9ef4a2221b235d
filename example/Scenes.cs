using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The scenes as the Unity editor would hold them: scene data, not game code. Art and sound are blank.
public static partial class Scenes
{
	public static GameObject[] carPrefabs;

	public static void Register()
	{
		Scene(GameScenes.MAINMENU, "MAINMENU", BuildMainMenu);
		Scene(GameScenes.GAMELOADING, "GameLoadingScene", BuildLoading);
		Scene(GameScenes.GAME, "GAME", BuildGame);
		RegisterResources();
		carPrefabs = new GameObject[16];
		for (int i = 0; i < carPrefabs.Length; i++)
		{
			carPrefabs[i] = CarPrefab(i);
		}
	}

	// a scene's build, told to the start as it loads
	public static Action<string> Loaded;

	static void Scene(GameScenes index, string name, Action build)
	{
		Engine.RegisterScene((int)index, name, () => { Loaded?.Invoke(name); build(); });
	}

	static Dictionary<FieldInfo, object> initialStatics;

	// The game keeps its state in statics: a new run (or test) starts them as they were at the first start.
	public static void ResetGameStatics()
	{
		if (initialStatics == null)
		{
			initialStatics = new Dictionary<FieldInfo, object>();
			foreach (Type type in typeof(GameData).Assembly.GetTypes())
			{
				if (type.ContainsGenericParameters)
				{
					continue;
				}
				foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
				{
					if (!field.IsLiteral)
					{
						initialStatics[field] = Copy(field.GetValue(null));
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> initial in initialStatics)
		{
			if (initial.Key.IsInitOnly && initial.Value is Array array)
			{
				Array.Copy((Array)Copy(array), (Array)initial.Key.GetValue(null), array.Length);
			}
			else if (initial.Key.IsInitOnly && initial.Value is IList list)
			{
				IList current = (IList)initial.Key.GetValue(null);
				current.Clear();
				foreach (object item in list)
				{
					current.Add(item);
				}
			}
			else if (!initial.Key.IsInitOnly)
			{
				initial.Key.SetValue(null, Copy(initial.Value));
			}
		}
		AndroidActivity.Reset();
		GPGMultiplayer.Reset();
		LocationData.load();
	}

	static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

	static object Copy(object value)
	{
		if (value is Array array)
		{
			Array copy = (Array)array.Clone();
			for (int i = 0; i < copy.Length; i++)
			{
				object item = copy.GetValue(i);
				if (item != null && item.GetType().Assembly == typeof(GameData).Assembly && !(item is UnityEngine.Object))
				{
					copy.SetValue(memberwiseClone.Invoke(item, null), i);
				}
			}
			return copy;
		}
		if (value is ICollection && value.GetType().IsGenericType)
		{
			return Activator.CreateInstance(value.GetType(), value);
		}
		return value;
	}

	public static GameObject FindInScene(string name)
	{
		GameObject found = GameObject.Find(name);
		if (found != null)
		{
			return found;
		}
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			if (t.name == name)
			{
				return t.gameObject;
			}
		}
		return null;
	}

	static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		return go;
	}

	static GameObject Panel(string name, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Animator>();
		return go;
	}

	static T[] Widgets<T>(string name, int count, Transform parent) where T : Component
	{
		T[] widgets = new T[count];
		for (int i = 0; i < count; i++)
		{
			widgets[i] = Obj(name + i, parent).AddComponent<T>();
		}
		return widgets;
	}

	static GameObject[] Objects(string name, int count, Transform parent)
	{
		GameObject[] objects = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			objects[i] = Panel(name + i, parent);
		}
		return objects;
	}

	// Unset fields of a scene script get blank objects named after the field, as the scene would hold them.
	static void Fill(MonoBehaviour script)
	{
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			object value = field.GetValue(script);
			if (value is UnityEngine.Object o ? o != null : value != null)
			{
				continue;
			}
			Type type = field.FieldType;
			if (type == typeof(GameObject))
			{
				field.SetValue(script, Panel(field.Name, script.transform));
			}
			else if (type == typeof(Transform))
			{
				field.SetValue(script, Obj(field.Name, script.transform).transform);
			}
			else if (typeof(Component).IsAssignableFrom(type))
			{
				field.SetValue(script, Obj(field.Name, script.transform).AddComponent(type));
			}
			else if (type == typeof(Sprite))
			{
				field.SetValue(script, new Sprite { name = field.Name });
			}
		}
	}

	static void RegisterResources()
	{
		foreach (string clip in new[] { "startCountDown", "startCountDownGo", "brakeLoop", "carHorn", "crash", "gameover", "nitro",
			"policeSiren", "smallCrash", "collectCoin", "combosnd" })
		{
			Resources.Register("Sounds/" + clip, new AudioClip { name = clip });
		}
		Resources.Register("CubeMaps/insideCubeMap", new Cubemap { name = "insideCubeMap" });
		Resources.Register("CubeMaps/skyBoxCupeMap1", new Cubemap { name = "skyBoxCupeMap1" });
		for (int carId = 1; carId <= 16; carId++)
		{
			foreach (string image in new[] { "red_car", "green_car", "blue_car", "silver_car", "gunmetal_car", "cop_car", "dirty_car" })
			{
				Resources.Register("car" + carId + "Textures/" + image + carId, new Texture2D(1, 1) { name = image + carId });
			}
		}
		RegisterGamePrefabs();
	}

	// A car as the 16 car prefabs are laid out: faces +z, its wheels "flWheel".."rrWheel".
	static GameObject CarPrefab(int index)
	{
		GameObject car = Engine.NewPrefab("car" + index);
		car.AddComponent<Rigidbody>().mass = 1000;
		car.AddComponent<AudioSource>();
		BaseCarControl control = car.AddComponent<BaseCarControl>();
		control.carIndex = index;
		control.carId = index + 1;
		control.price = index * 5000;
		control.minLevel = index / 2;
		control.defaultBodyColor = index % 5;
		control.topSpeed = 0.55f + index * 0.025f;
		control.acceleration = 0.5f + index * 0.03f;
		control.brake = 0.5f + index * 0.03f;
		control.strength = 0.4f + index * 0.03f;
		control.steering = 0.5f + index * 0.02f;
		control.isInterior = true;
		control.soundFxPrefab = SoundFxPrefab();

		BoxCollider body = Obj("body", car.transform).AddComponent<BoxCollider>();
		body.size = new Vector3(2, 1.2f, 4.4f);
		body.center = new Vector3(0, 0.4f, 0);
		for (int lod = 1; lod <= 3; lod++)
		{
			MeshRenderer renderer = Obj("body_LOD_" + lod, car.transform).AddComponent<MeshRenderer>();
			renderer.sharedMaterials = new[] { new Material(Shader.Find("Custom/carShader")) { name = "bodyMat" },
				new Material(Shader.Find("Custom/carShader")) { name = "backLightsMat" },
				new Material(Shader.Find("Custom/carShader")) { name = "windowMat" } };
		}
		Obj("nitroContainer", car.transform);
		Obj("HD_wheels", car.transform).SetActive(false);
		Obj("interior", car.transform).SetActive(false);
		GameObject lamp = Obj("policeLamp", car.transform);
		lamp.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) { name = "policeLampLeftMat" },
			new Material(Shader.Find("Diffuse")) { name = "policeLampRightMat" } };
		PoliceSirenControl siren = lamp.AddComponent<PoliceSirenControl>();
		siren.redLight = Obj("redLight", lamp.transform);
		siren.blueLight = Obj("blueLight", lamp.transform);
		lamp.SetActive(false);
		Obj("shadow", car.transform).AddComponent<SwiftShadow>();
		Wheels(car.transform);
		return car;
	}

	static void Wheels(Transform car)
	{
		string[] names = { "flWheel", "frWheel", "rlWheel", "rrWheel" };
		for (int i = 0; i < 4; i++)
		{
			GameObject wheel = Obj(names[i], car);
			wheel.transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, 0, i < 2 ? 1.4f : -1.4f);
			WheelCollider collider = wheel.AddComponent<WheelCollider>();
			collider.radius = 0.35f;
			collider.suspensionDistance = 0.2f;
			Obj(names[i] + "Graphic", wheel.transform).AddComponent<MeshRenderer>();
		}
	}

	static GameObject SoundFxPrefab()
	{
		GameObject sound = Engine.NewPrefab("carSoundFx");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<CarSoundFx>();
		return sound;
	}

	// "StaticGameControl": the plug-in helpers that receive the Android side's answers.
	static void AddStaticGameControl(GameObject statics)
	{
		statics.AddComponent<FacebookHelper>();
		statics.AddComponent<GooglePlusHelper>();
		statics.AddComponent<VungleHelper>();
		statics.AddComponent<KiipHelper>();
		statics.AddComponent<MultiPlayerHelper>();
	}

	static void BuildLoading()
	{
		Obj("GameLoadingSceneControl").AddComponent<GameLoadingSceneControl>();
	}

	static void BuildMainMenu()
	{
		Obj("shadowLightSource").transform.position = new Vector3(0, 20, 0);
		if (GameObject.Find("StaticGameControl") == null)
		{
			GameObject statics = Obj("StaticGameControl");
			AddStaticGameControl(statics);
			UnityEngine.Object.DontDestroyOnLoad(statics);
		}

		GameObject missions = Obj("MissionControl");
		Fill(missions.AddComponent<MissionControl>());

		GameObject cameraObj = Obj("MainCamera");
		cameraObj.tag = "MainCamera";
		cameraObj.AddComponent<Camera>();
		cameraObj.AddComponent<AudioSource>().clip = new AudioClip { name = "menuMusic" };
		cameraObj.AddComponent<LensDirtiness>();
		// first of the menu's scripts (as its script execution order): its Start loads the saved GameData
		// before SelectCarMenuOperations.Start saves it
		MenuCameraControl menuCamera = cameraObj.AddComponent<MenuCameraControl>();
		Transform canvas = Obj("Canvas").transform;

		MenuManager menu = cameraObj.AddComponent<MenuManager>();
		menu.mainMenuPanel = Panel("mainMenuPanel", canvas);
		Fill(menu.mainMenuPanel.AddComponent<MainMenuPanelControl>());
		menu.selectCarMenuPanel = Panel("selectCarMenuPanel", canvas);
		menu.selectLocationMenuPanel = Panel("selectLocationMenuPanel", canvas);
		menu.selectLocationMonitorPanel = Panel("selectLocationMonitorPanel", canvas);
		menu.multiplayerPanel = Panel("multiplayerPanel", canvas);
		Fill(menu.multiplayerPanel.AddComponent<MultiplayerPanelControl>());
		menu.selectEventInfoMonitorPanel = Panel("selectEventInfoMonitorPanel", canvas);
		Fill(menu.selectEventInfoMonitorPanel.AddComponent<EventInformationOperations>());
		menu.settingsMenuPanel = Panel("settingsMenuPanel", canvas);
		Fill(menu);

		GameObject store = Panel("storePanel", canvas);
		Fill(store.AddComponent<StorePanelControl>());
		Fill(Panel("missionPanel", canvas).AddComponent<MissionPanelOperations>());
		Fill(Panel("missionDialog", canvas).AddComponent<MissionDialogControl>());

		SelectCarMenuOperations selectCar = menu.selectCarMenuPanel.AddComponent<SelectCarMenuOperations>();
		selectCar.msgBox = menu.msgBox;
		selectCar.msgBoxTitleText = menu.msgBoxTitleText;
		selectCar.msgBoxDescText = menu.msgBoxDescText;
		selectCar.store = store;
		Fill(selectCar);

		locationMenuOperations locations = menu.selectLocationMonitorPanel.AddComponent<locationMenuOperations>();
		Transform list = Obj("eventList", locations.transform).transform;
		locations.titleTexts = Widgets<Text>("eventTitle", 7, list);
		locations.diffTexts = Widgets<Text>("eventDifficulty", 7, list);
		locations.icons = Widgets<Image>("eventIcon", 7, list);
		locations.spawnPoints = Objects("event", 7, list);
		locations.newImage = Objects("eventNew", 7, list);
		Fill(locations);

		SettingsMenuOperations settings = menu.settingsMenuPanel.AddComponent<SettingsMenuOperations>();
		settings.selectCarMenuOps = selectCar;
		settings.mainMenuObj = menu.mainMenuPanel;
		Fill(settings);
		foreach (Slider slider in new[] { settings.musicSlider, settings.soundSlider, settings.tiltSlider })
		{
			slider.onValueChanged.AddListener(v => settings.sliderValuesChanged());
		}
		foreach (Toggle toggle in new[] { settings.musicBtn, settings.soundBtn })
		{
			toggle.onValueChanged.AddListener(v => settings.toggleButtonValuesChanged());
		}

		menuCamera.carPrefabs = carPrefabs;
		menuCamera.carIndexes = new int[16];
		menuCamera.uiCamera = Obj("uiCamera", canvas).AddComponent<Camera>();
		Transform points = Obj("mainMenuAnimPoints").transform;
		menuCamera.mainMenuAnimPoints = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			menuCamera.mainMenuAnimPoints[i] = Obj("animPoint" + i, points).transform;
			menuCamera.mainMenuAnimPoints[i].position = new Vector3(10 - i * 10, 2, -8);
			menuCamera.mainMenuAnimPoints[i].rotation = Quaternion.Euler(0, i * 30, 0);
		}
		menuCamera.carSpawnPoint = Vector3.zero;
		menuCamera.monitorLocation = Obj("monitorLocation").transform;
		menuCamera.monitorLocation.position = new Vector3(6, 1.5f, 6);
		Fill(menuCamera);
	}
}
