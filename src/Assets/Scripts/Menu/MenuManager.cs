/*
 * Switches menu screens by setting each panel Animator's "isEnabled" flag and recording the screen
 * in GameData.CURRENT_GAME_STATE, which the camera script reads to move. Escape steps back one
 * screen. Choosing a location writes the spawn index, game type and difficulty into GameData, and
 * startGame then loads the loading scene. Each screen change can also ask the native Android
 * activity to show ("1") or hide ("0") the banner ad. A one-time credit reward is granted when the
 * app resumes after the Facebook like button was pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour 
{
	public GameObject mainMenuPanel;
	public GameObject selectCarMenuPanel;
	public GameObject selectLocationMenuPanel;
	public GameObject selectLocationMonitorPanel;
	public GameObject multiplayerPanel;
	public GameObject selectEventInfoMonitorPanel;
	public GameObject settingsMenuPanel;

	public GameObject fbLikeButton;

	public GameObject quitApplicationDialog;

	/// <summary>
	/// Active only while the location monitor is shown; Start and showSelectCarMenu turn it off.
	/// </summary>
	public GameObject menuCanvasCamera;


	public GameObject msgBox;
	public Text msgBoxTitleText;
	public Text msgBoxDescText;
	
	/// <summary>
	/// Set by likeFacebook and consumed on the next resume, so the reward is granted once per
	/// press.
	/// </summary>
	private bool isWentToLikeFacebook;
	
	void Start () 
	{
		menuCanvasCamera.SetActive (false);
	}
	

	void OnEnable()
	{
		if (GameData.isFacebookLiked) {
			fbLikeButton.SetActive (false);
		} else {
			fbLikeButton.SetActive (true);
		}

		// Restores the panel for the saved state; null means there is no outgoing panel to close.
		// Other states open nothing here.
		switch(GameData.CURRENT_GAME_STATE)
		{
			case GameState.MAINMENU:
				showMainMenu(null);
				break;
			case GameState.SELECTCAR:
				showSelectCarMenu(null);
				break;
			case GameState.SELECTLOCATION:
				showSelectLocationMenu(null);
				break;
		}
	}

	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// On the main menu Escape opens the quit dialog; in settings it defers to the settings
			// panel's saveQuery. Other states ignore Escape.
			switch(GameData.CURRENT_GAME_STATE)
			{
				case GameState.MAINMENU:
					quitApplicationDialog.GetComponent<Animator>().SetBool("isEnabled", true);
					break;
				case GameState.SELECTCAR:
					showMainMenu(selectCarMenuPanel);
					break;
				case GameState.SELECTLOCATION:
					showSelectCarMenu(selectLocationMenuPanel);
					break;
				case GameState.SETTINGS:
					settingsMenuPanel.GetComponent<SettingsMenuOperations>().saveQuery();
					break;
			}
		}
	}
	
	public void showSelectLocationMenu(GameObject currentMenu)
	{
		if (currentMenu) 
		{
			currentMenu.GetComponent<Animator>().SetBool("isEnabled", false);
		}
		
		GameData.CURRENT_GAME_STATE = GameState.SELECTLOCATION;
		selectLocationMenuPanel.GetComponent<Animator>().SetBool("isEnabled", true);

		// The monitor opens 1.25 seconds later, giving the camera time to fly to it.
		Invoke ("showLocationMonitorDelayed", 1.25f);
		GameData.CallAndroidMethodCurrentActivity ("showBannerAd", "1");
	}

	void showLocationMonitorDelayed()
	{
		menuCanvasCamera.SetActive (true);
		// Single player shows the location monitor and checks for new events 0.1 s later;
		// multiplayer shows the multiplayer panel instead.
		if (GameData.CURRENT_GAME_MODE == GameMode.SINGLE) 
		{
			selectLocationMonitorPanel.GetComponent<Animator>().SetBool("isEnabled", true);
			Invoke ("checkForNewEvent", 0.1f);
		} 
		else 
		{
			multiplayerPanel.GetComponent<Animator>().SetBool("isEnabled", true);
		}

	}

	public void checkForNewEvent()
	{
		selectLocationMonitorPanel.GetComponent<locationMenuOperations> ().checkForNewEvent ();
	}
	
	public void showSelectCarMenu(GameObject currentMenu)
	{
		GameData.CURRENT_GAME_STATE = GameState.SELECTCAR;
		// Cancels a pending showLocationMonitorDelayed or checkForNewEvent, so backing out within
		// 1.25 s doesn't pop the monitor up afterwards.
		CancelInvoke ();
		menuCanvasCamera.SetActive (false);
		if (currentMenu != null) 
		{
			currentMenu.GetComponent<Animator>().SetBool("isEnabled", false);
		}
		selectCarMenuPanel.GetComponent<Animator>().SetBool("isEnabled", true);
		selectLocationMonitorPanel.GetComponent<Animator>().SetBool("isEnabled", false);
		selectEventInfoMonitorPanel.GetComponent<Animator>().SetBool("isEnabled", false);
		multiplayerPanel.GetComponent<Animator>().SetBool("isEnabled", false);
		GameData.CallAndroidMethodCurrentActivity ("showBannerAd", "0");
	}

	public void setGameMode(int m)
	{
		// 0 selects single player; any other value selects multiplayer.
		if(m == 0)
		{
			GameData.CURRENT_GAME_MODE = GameMode.SINGLE;
		}
		else
		{
			GameData.CURRENT_GAME_MODE = GameMode.MULTI;
		}
	}
	

	
	public void showMainMenu(GameObject currentMenu)
	{
		GameData.CURRENT_GAME_STATE = GameState.MAINMENU;
		
		if (currentMenu != null) 
		{
			currentMenu.GetComponent<Animator>().SetBool("isEnabled", false);
		}
		
		mainMenuPanel.GetComponent<Animator>().SetBool("isEnabled", true);
		GameData.CallAndroidMethodCurrentActivity ("showBannerAd", "1");
	}

	public void showSettingsMenu(GameObject currentMenu)
	{
		GameData.CURRENT_GAME_STATE = GameState.SETTINGS;
		// Unlike the other show methods, currentMenu must not be null here.
		currentMenu.GetComponent<Animator>().SetBool("isEnabled", false);
		settingsMenuPanel.GetComponent<Animator>().SetBool("isEnabled", true);
	}
	
	/// <summary>
	/// spawnIndex must be valid for LocationData.spawnPoints. The difficulty comes from the spawn
	/// point's entry for its game type, and FREE_RIDE is always EASY. The game state is not changed
	/// here.
	/// </summary>
	public void selectLocation(int spawnIndex)
	{
		GameData.SPAWN_INDEX = spawnIndex;
		GameData.CURRENT_GAME_TYPE = LocationData.spawnPoints [spawnIndex].type;

		switch (GameData.CURRENT_GAME_TYPE) 
		{
		case GameType.RACE:
			GameData.CURRENT_GAME_DIFICULTY = (LocationData.spawnPoints [spawnIndex].raceDifficulty);
			break;
		case GameType.TIMETRIAL:
			GameData.CURRENT_GAME_DIFICULTY = (LocationData.spawnPoints [spawnIndex].timeTrialDifficulty);
			break;
		case GameType.INTERCEPTOR:
			GameData.CURRENT_GAME_DIFICULTY = (LocationData.spawnPoints [spawnIndex].interceptorDifficulty);
			break;
		case GameType.FREE_RIDE:
			GameData.CURRENT_GAME_DIFICULTY = GameDifficulty.EASY;
			break;

		}

		selectEventInfoMonitorPanel.GetComponent<Animator> ().SetBool ("isEnabled", true);
	}

	public void cancelEventInfo()
	{
		GameData.CURRENT_GAME_STATE = GameState.SELECTLOCATION;
		selectEventInfoMonitorPanel.GetComponent<Animator> ().SetBool ("isEnabled", false);
	}

	public void startGame()
	{
		// Tracked before the state changes; the loading scene reads TARGET_SCENE to know where to
		// go next.
		trackEvent ();

		GameData.CURRENT_GAME_STATE = GameState.PREPARETOPLAY;
		GameLoadingSceneControl.TARGET_SCENE = GameScenes.GAME;
		Application.LoadLevel ("GameLoadingScene");
	}

	void trackEvent()
	{
		string eventCategory = string.Empty;
		string label = string.Empty;

		switch (GameData.CURRENT_GAME_TYPE) {
		case GameType.RACE:
			eventCategory = "RACE";
			break;
		case GameType.TIMETRIAL:
			eventCategory = "TIMETRIAL";
			break;
		case GameType.INTERCEPTOR:
			eventCategory = "INTERCEPTOR";
			break;
		case GameType.FREE_RIDE:
			eventCategory = "FREE_RIDE";
			break;
		}

		switch (GameData.CURRENT_GAME_DIFICULTY) {
		case GameDifficulty.EASY:
			label = "EASY";
			break;
		case GameDifficulty.MEDIUM:
			label = "MEDIUM";
			break;
		case GameDifficulty.HARD:
			label = "HARD";
			break;
		}

		// A RACE on HARD with car 3 logs "RACE (HARD)" and "CAR:3"; unmatched enum values leave
		// empty parts.
		GameData.trackEvent ((eventCategory + " (" + label + ")"), "PLAY", string.Empty, 1);
		GameData.trackEvent ("CAR:" + GameData.CURRENT_CAR_INDEX, "PLAY", string.Empty, 1);

	}

	public void quitApplication()
	{
		Application.Quit ();
	}



	public void likeFacebook()
	{
		isWentToLikeFacebook = true;
		GameData.CallAndroidMethodCurrentActivity ("likeFacebook", string.Empty);
	}
	
	void OnApplicationPause(bool isPaused)
	{
		// Runs on resume. The flag is cleared first so the 1000 credits are granted once, and
		// isFacebookLiked is saved before the credit is added.
		if (!isPaused) 
		{
			if(isWentToLikeFacebook)
			{
				isWentToLikeFacebook = false;
				GameData.isFacebookLiked = true;
				GameData.save();
				fbLikeButton.SetActive(false);
				GameData.addCredit(1000);
				msgBoxTitleText.text = "Congratulations";
				msgBoxDescText.text = "You like our facebook page & earned <b>1.000</b> credit.";
				msgBox.GetComponent<Animator>().SetBool("isEnabled", true);
			}
		}
	}

	public void closeDialog(GameObject go)
	{
		go.GetComponent<Animator> ().SetBool ("isEnabled", false);
	}

	public void cancelMultiplayer()
	{
		// Only acts in multiplayer mode.
		if (GameData.CURRENT_GAME_MODE == GameMode.MULTI) 
		{
			MultiPlayerHelper.cancelMultiplayer();
		}
	}
}
