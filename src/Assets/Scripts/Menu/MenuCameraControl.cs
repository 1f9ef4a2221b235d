/*
 * Drives the menu scene's camera each frame from GameData.CURRENT_GAME_STATE. On the main menu and
 * settings screens it jumps between authored anchor points every 15 seconds and drifts sideways.
 * On car selection and upgrade it glides into an orbit around the car spawn point, which drag
 * input or an auto-spin steers. On the location, game-type and difficulty screens it flies to a
 * monitor, and a small random sway is added in every state. It also keeps music and the lens
 * effect in step with GameData settings, spawns the display car, and runs a rate dialog whose
 * dismissal is stored in PlayerPrefs.
 */
using UnityEngine;

public class MenuCameraControl : MonoBehaviour {



	public GameObject[] carPrefabs;
	public int[] carIndexes;


	public GameObject rateDialog;

	//location points for main menu animation
	public Camera uiCamera;

	public Transform[] mainMenuAnimPoints;
	private int mainMenuAnimPointIndex;
	/// <summary>
	/// Starts at -1 so the first animateForMainMenu call sees a change, snaps to point 0 and
	/// schedules the next switch.
	/// </summary>
	private int mainMenuAnimPointOldIndex = -1;

	/// <summary>
	/// Serves both as the spot where generateCar places the car and as the pivot the selection
	/// orbit circles.
	/// </summary>
	public Vector3 carSpawnPoint;

	private GameObject currentCar;

	//select car options
	
	public Transform monitorLocation;
	/// <summary>
	/// While true, selectCarView only glides the camera to the orbit start and ignores input; every
	/// non-car state sets it back to true so the glide replays on return.
	/// </summary>
	private bool isFirstSelectCarView = true;

	/// <summary>
	/// Drag deltas in screen pixels per frame; they are scaled by scnCoefW before use and decay
	/// toward zero when input stops.
	/// </summary>
	private float velocityX;
	private float velocityY;
	private Vector2 currentMousePosition = Vector2.zero;
	private Vector2 deltaPositon  = Vector2.zero;
	private Vector2 lastMousePositon  = Vector2.zero;
	/// <summary>
	/// Equals (width/height)/width, which is 1/Screen.height; on a 1920x1080 screen it is 1/1080.
	/// </summary>
	private float scnCoefW;
	private bool isMouseDown;


	//random position options

	private float randomTimeout;
	private float randomWait;
	private Quaternion randomRotation = Quaternion.identity;
	
	//music
	private AudioSource menuMusicAudioSource;

	private LensDirtiness lensDirtiness;
	


	void Start () 
	{
		GameData.load ();

		lensDirtiness = GetComponent<LensDirtiness>();

		menuMusicAudioSource = GetComponent<AudioSource>();

		//hfov calculations
		camera.fieldOfView *= GameData.aspectCorrection;
		// Both cameras get the same correction factor so the 3D view and the UI camera stay
		// matched.
		uiCamera.fieldOfView *= GameData.aspectCorrection;

		// Invoked by name one second after start, so renaming checkRating silently stops the call.
		Invoke("checkRating", 1f);
	}

	public void checkRating()
	{
		GameData.CallAndroidMethodCurrentActivity ("checkRating", string.Empty);
	}

	void Update () 
	{


		// Rechecked every frame so a quality change in settings takes effect without reloading the
		// scene.
		if(GameData.CURRENT_GFX_QUALITY != GFXQuality.HIGH)
		{
			lensDirtiness.enabled = false;
		}
		else
		{
			lensDirtiness.enabled = true;
		}

		if (GameData.isMusicEnabled)
		{
			menuMusicAudioSource.volume = GameData.musicVolume;

			if(!menuMusicAudioSource.isPlaying)
			{
				menuMusicAudioSource.Play();
			}
		}
		else
		{
			if(menuMusicAudioSource.isPlaying)
			{
				menuMusicAudioSource.Stop();
			}
		}

		// States not listed here leave the camera to the random sway alone.
		switch(GameData.CURRENT_GAME_STATE)
		{
			case GameState.MAINMENU:
				animateForMainMenu();
				isFirstSelectCarView = true;
				break;
			case GameState.SETTINGS:
				animateForMainMenu();
				isFirstSelectCarView = true;
				break;
			case GameState.SELECTCAR:
				selectCarView();
				break;
			case GameState.UPGRADECAR:
				selectCarView();
				break;
			case GameState.SELECTLOCATION:
				isFirstSelectCarView = true;
				selectLocationView();
				break;
			case GameState.SELECTGAMETYPE:
				isFirstSelectCarView = true;
				selectLocationView();
				break;
			case GameState.SELECTDIFFICULTY:
				isFirstSelectCarView = true;
				selectLocationView();
				break;
		}
		// Runs after the state-specific movement, so the sway is layered on top of it.
		applyRandomRotation ();
	}

	/// <summary>
	/// Destroys the previous display car first, so at most one exists; GameData.CURRENT_CAR_INDEX
	/// must be a valid index into carPrefabs. carType is assigned before InitCar runs.
	/// </summary>
	public BaseCarControl generateCar()
	{
		if(currentCar)
		{
			DestroyObject(currentCar);
		}

		currentCar = Instantiate (carPrefabs [GameData.CURRENT_CAR_INDEX], carSpawnPoint, Quaternion.identity) as GameObject;
		BaseCarControl carControl = currentCar.GetComponent<BaseCarControl> ();
		carControl.carType = CarType.PLAYER;
		carControl.InitCar ();
		return carControl;
	}

	
	/// <summary>
	/// Snaps only when the index has changed, with yaw set to the point's local Y angle plus 95
	/// degrees and no pitch or roll. The one Invoke per change means nextAnimIndex drives the next
	/// snap. Between snaps the camera drifts 0.05 units per second along its own right axis.
	/// </summary>
	void animateForMainMenu()
	{
		if (mainMenuAnimPointOldIndex != mainMenuAnimPointIndex) 
		{
			transform.position = mainMenuAnimPoints [mainMenuAnimPointIndex].position;
			transform.rotation = Quaternion.Euler (Vector3.up * (mainMenuAnimPoints [mainMenuAnimPointIndex].localEulerAngles.y + 95));
			mainMenuAnimPointOldIndex = mainMenuAnimPointIndex;
			Invoke ("nextAnimIndex", 15f);

		}
		transform.position += transform.TransformDirection(Vector3.right * 0.05f * Time.deltaTime);
	}

	/// <summary>
	/// Wraps around; with three points the index goes 0, 1, 2, 0.
	/// </summary>
	void nextAnimIndex()
	{
		mainMenuAnimPointIndex ++;
		if (mainMenuAnimPointIndex >= mainMenuAnimPoints.Length) 
		{
			mainMenuAnimPointIndex=0;
		}
	}

	void selectCarView()
	{
		if (isFirstSelectCarView) {
			isMouseDown = false;
			velocityX = 0f;
			velocityY = 0f;

			// Glide target is 1.2 units above and 3 units to the world left of the spawn point,
			// approached by a 5*deltaTime lerp.
			Vector3 targetPos = carSpawnPoint + Vector3.up * 1.2f + Vector3.left * 3f;
			transform.position = Vector3.Lerp (transform.position, targetPos, 5f * Time.deltaTime);

			float s = (float)Screen.width / (float)Screen.height;
			scnCoefW = s / Screen.width;

			transform.LookAt (carSpawnPoint);
			// Within 0.01 units the orbit starts. nextAnimIndex makes the main menu show a new
			// anchor later. CancelInvoke drops every pending invoke on this component, including a
			// scheduled nextAnimIndex.
			if (Vector3.Distance (transform.position, targetPos) < 0.01f) 
			{
				isFirstSelectCarView = false;
				nextAnimIndex();
				CancelInvoke();
			} else {
				return;
			}
		}

		calculateVectorXY ();




		// Aims smoothly at the car rather than snapping, so orbit steps don't jerk the view.
		Quaternion targetRot = Quaternion.LookRotation (carSpawnPoint - transform.position);
		transform.rotation = Quaternion.Lerp (transform.rotation, targetRot, Time.deltaTime * 4f);

		Vector3 position = transform.position - carSpawnPoint;

		// Rotates the camera's offset from the car around world Y. A 10-pixel drag per frame on a
		// 1080-high screen at deltaTime 0.016 gives 10/1080*2500*0.016, about 0.37 degrees.
		position = (Quaternion.Euler (new Vector3 (0f, ScnToNormX(velocityX) * 2500f * Time.deltaTime, 0f)) * position);

		position += carSpawnPoint;

		transform.position = new Vector3 (position.x, Mathf.Clamp (position.y, 0.50f, 3f), position.z);

		// At either height limit, velocityY is forced to ±3 so the next Translate pushes the
		// camera back inside the 0.5 to 3 band; the check reads localPosition.
		if (transform.localPosition.y <= 0.5f) {
			velocityY = -3f;
		} else if (transform.localPosition.y >= 3f) {
			velocityY = 3f;
		}

		// Translate works in the camera's local space, so a positive (upward) drag moves the
		// camera down.
		transform.Translate(Vector3.down * ScnToNormX(velocityY) * 100f * Time.deltaTime);

		transform.position = new Vector3 (transform.position.x, Mathf.Clamp (transform.position.y, 0.50f, 3f), transform.position.z);

		// Beyond 3.5 units the camera is slowly pulled back toward the car at 0.1*deltaTime per
		// frame.
		if (Vector3.Distance (transform.position, carSpawnPoint) > 3.5f) 
		{
			transform.position = Vector3.Lerp(transform.position, carSpawnPoint, 0.1f * Time.deltaTime);
		}

	}

	void selectLocationView()
	{
		// Looks at a point one unit to the monitor's local right while moving onto the monitor
		// position.
		Quaternion targetRot = Quaternion.LookRotation (monitorLocation.position + monitorLocation.TransformDirection (Vector3.right) - transform.position);
		transform.rotation = Quaternion.Slerp (transform.rotation, targetRot, Time.deltaTime * 4f);
		transform.position = Vector3.Lerp(transform.position, monitorLocation.position, 6f * Time.deltaTime);
	}

	/// <summary>
	/// In UPGRADECAR input is ignored and a constant velocityX of 3 spins the view. Otherwise the
	/// first touch's movement or a held left mouse drag sets both velocities, which then decay by a
	/// 3*deltaTime lerp each frame.
	/// </summary>
	void calculateVectorXY()
	{
		if(GameData.CURRENT_GAME_STATE != GameState.UPGRADECAR)
		{
			if(Input.touchCount > 0)
			{
				Touch touch = Input.touches[0];
				if(touch.phase == TouchPhase.Moved)
				{
					deltaPositon= touch.deltaPosition;
					velocityX = deltaPositon.x;
					velocityY = deltaPositon.y;
				}
			}


			if (Input.GetMouseButtonDown (0)) 
			{
				isMouseDown = true;
				currentMousePosition = Input.mousePosition;
				lastMousePositon = currentMousePosition;
			}
			
			if (Input.GetMouseButtonUp (0)) 
			{
				isMouseDown = false;
			}
			
			if (isMouseDown) 
			{
				currentMousePosition = Input.mousePosition;
				deltaPositon = currentMousePosition - lastMousePositon;
				lastMousePositon = currentMousePosition;
				velocityX = deltaPositon.x;
				velocityY = deltaPositon.y;
			}
			velocityX = Mathf.Lerp (velocityX, 0, 3f * Time.deltaTime);
			velocityY = Mathf.Lerp (velocityY, 0, 3f * Time.deltaTime);
		}
		else
		{
			//show car correctly
			velocityX = 3f;
			velocityY = 0f;
		}
	}

	/// <summary>
	/// Normalises by screen height; scnCoefW is only computed during the glide into orbit.
	/// </summary>
	float ScnToNormX(float  val)
	{
		return val * scnCoefW;
	}



	void pickRandomRotation()
	{
		float mult = 1;
		// Only the eulerAngles of this quaternion are read, by applyRandomRotation.
		randomRotation = new Quaternion (Random.Range (-mult, mult), Random.Range (-mult, mult), Random.Range (-mult * 0.25f, mult * 0.25f), Random.Range (-mult, mult));
	}

	void applyRandomRotation()
	{
		randomTimeout += Time.deltaTime;
		if (randomTimeout > randomWait) 
		{
			// Each new sway target lasts a random 0.25 to 2 seconds.
			randomWait = Random.RandomRange (0.25f, 2f);
			randomTimeout = 0f;

			pickRandomRotation();
		}

		// The blend factor grows with time since the last pick. At 0.5 s and deltaTime 0.016 it is
		// 1.5*0.007*0.016, about 0.00017, so the sway stays subtle.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(transform.rotation.eulerAngles + randomRotation.eulerAngles), Mathf.Clamp(randomTimeout + 1f, 1f, 100f) * 0.007f * Time.deltaTime);
	}


	void showRatingDialog()
	{
		// The dialog appears only while the "rated" key is still 0.
		if (PlayerPrefs.GetInt("rated", 0) == 0) 
		{
			rateDialog.GetComponent<Animator>().SetBool("isEnabled", true);
		}
	}

	/// <summary>
	/// Stores "rated" so the dialog never reappears, then hands off to the native activity's rate
	/// method.
	/// </summary>
	public void rate()
	{
		rateDialog.GetComponent<Animator>().SetBool("isEnabled", false);
		PlayerPrefs.SetInt("rated", 1);
		PlayerPrefs.Save();
		GameData.CallAndroidMethodCurrentActivity("rate",string.Empty);
	}

	/// <summary>
	/// Closes without storing anything, so showRatingDialog can open it again later.
	/// </summary>
	public void remindmelater()
	{
		rateDialog.GetComponent<Animator>().SetBool("isEnabled", false);
	}

	public void noThanks()
	{
		rateDialog.GetComponent<Animator>().SetBool("isEnabled", false);
		PlayerPrefs.SetInt("rated", 1);
		PlayerPrefs.Save();
	}
}
