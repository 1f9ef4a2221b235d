/*
 * Runs the end-of-run results panel each time it is enabled. OnEnable credits the run's earned
 * cash, records a new best score per game type, sets the button labels by mode, fills the
 * statistic texts, clears the level of rivals, police, helicopters and the player, then schedules
 * enableOperations 0.1 seconds later. From there either the level-up panel shows, or
 * displayEarnings starts two timed Invoke chains: showPanels reveals the six statistic rows one by
 * one, and incEarnedCredit counts the cash text up to the earned total. Button handlers restart,
 * continue, leave for the main menu, share the score, show a leaderboard or claim the surprise box
 * reward.
 */
using UnityEngine;
using UnityEngine.UI;


public class GamOverPanelControl : MonoBehaviour
{	
	private CameraControl cameraControl;
	
	/// <summary>
	/// Row objects whose Animator "isEnabled" bool is switched on one at a time by showPanels and
	/// off together by disableAllPanels.
	/// </summary>
	public GameObject distanceObj, distanceHighSpeedObj, driftObj, nearMissObj, escapeCopObj, cashPanelObj, jumpObj;
	public GameObject cashPanel, IstatisticPanel, levelUpPanel, bestScorePanel, socialPanel, supriseBox, kiipRewardPanel;
	
	public Text distanceText, distanceHighSpeedText, driftText, nearMissText, escapeCopText, earnedCashText, jumpText;
	public Text restartBtnText, mainMenuBtnText;
	
	public Text levelText;
	
	/// <summary>
	/// Index of the next statistic row to reveal; it runs from 0 to 6 during one showPanels chain.
	/// </summary>
	int panelVisibleIndex;
	/// <summary>
	/// earnedCash is the target the counter stops at, and earnedCashDisplayed is the value
	/// currently shown as it counts up.
	/// </summary>
	int earnedCash, earnedCashDisplayed;
	
	AudioSource 	audioSource;
	AudioClip		comboClip, collectClip;
	
	bool isBestScore=false;
	int score;
	/// <summary>
	/// Reward moment name; an empty value hides the surprise box.
	/// </summary>
	string kiipId = string.Empty;
		// Use this for initialization
	void Awake () {
		comboClip = (AudioClip)Resources.Load("Sounds/combosnd");
		collectClip = (AudioClip)Resources.Load("Sounds/collectCoin");
		
		audioSource = this.gameObject.AddComponent<AudioSource>();
		audioSource.playOnAwake = false;
		audioSource.loop = false;
	}
	
	// Use this for initialization
	void Start () {
		cameraControl = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraControl>(); 
	}
	
	void OnEnable()
	{
		// Cleared first so a moment from an earlier enable cannot carry over; checkBestScore may
		// then set it, and the spawn check below replaces it with "winner".
		kiipId = string.Empty;
		checkBestScore();
		
		mainMenuBtnText.text = "MAIN MENU";
		
		if(GameoverPreparePanelOperations.isSpawnUpdated) 
		{
			restartBtnText.text = "CONTINUE";
			kiipId = "winner";
		}
		else
		{
			restartBtnText.text = "RESTART";
		}
		
		// Multiplayer labels override both the CONTINUE and the RESTART text set just above.
		if(GameData.CURRENT_GAME_MODE == GameMode.MULTI)
		{
			restartBtnText.text = "RE-MATCH";
			mainMenuBtnText.text = "LEAVE MATCH";
		}
		
		if (kiipId != string.Empty) 
		{
			supriseBox.SetActive(true);
		}
		else
		{
			supriseBox.SetActive(false);
		}
		
		
		earnedCash = GameIstatistics.getEarnedCash();
		earnedCashDisplayed = 0;
		
		// Credit is added on every enable, so enabling the panel twice for one run adds the cash
		// twice.
		GameData.addCredit(earnedCash);
		
		disableAllPanels();
		
		setPanelValues();
		
		// Clears the scene while the panel is shown, so a plain restart starts from an empty
		// level.
		destroyGameObjects();
		
		Invoke("enableOperations", 0.1f);
		
		if(GameData.CURRENT_GAME_MODE == GameMode.SINGLE)
		{
			GameData.CallAndroidMethodCurrentActivity("showAd", "0");
		}
		
		if(GameData.isSocialEnabled) 
		{
			PlayGameServices.unlockAchievement("ACHIEVEMENT_ID_1", true);
            PlayGameServices.incrementAchievement("ACHIEVEMENT_ID_2", 1);
		}
		
		// Handlers are subscribed here and removed in OnDisable, so repeated enables do not stack
		// duplicate handlers.
		GooglePlusHelper.OnFirstLogin += showLeaderboard;
		KiipHelper.OnKiipFailed  += onKiipNotAvailable;
	}
	
	void OnDisable()
	{
		GooglePlusHelper.OnFirstLogin -= showLeaderboard;
		KiipHelper.OnKiipFailed  -= onKiipNotAvailable;
	}
	
	void onKiipNotAvailable()
	{
		// Fallback when the reward moment fails: grants 1000 credit directly and shows the notice
		// that closePanel hides.
		GameData.addCredit(1000);
		kiipRewardPanel.SetActive(true);
	}
	
	public void closePanel()
	{
		kiipRewardPanel.SetActive(false);
	}
	
	public void showKiip()
	{
		KiipHelper.saveMoment(kiipId);
		supriseBox.SetActive(false);
	}
	
	private void showLeaderboard(bool isShow)
	{
		// A game type with no matching case shows no leaderboard.
		switch(GameData.CURRENT_GAME_TYPE)
		{
			case GameType.FREE_RIDE:
				PlayGameServices.showLeaderboard ("LEADERBOARD_ID_FREE_RIDE");
				break;
			case GameType.RACE:
				PlayGameServices.showLeaderboard ("LEADERBOARD_ID_RACE");
				break;
			case GameType.TIMETRIAL:
				PlayGameServices.showLeaderboard ("LEADERBOARD_ID_TIMETRIAL");
				break;
			case GameType.INTERCEPTOR:
				PlayGameServices.showLeaderboard ("LEADERBOARD_ID_INTERCEPTOR");
				break;
		}
	}
	
	public void shareOnFacebook()
	{
		FacebookHelper face = GameObject.Find("StaticGameControl").GetComponent<FacebookHelper>();
		face.ScoreFeed(score);
	}
	
	/// <summary>
	/// With social features off, this only starts a login; the OnFirstLogin event then calls the
	/// overload above to show the board.
	/// </summary>
	public void showLeaderboard()
	{
		
		if(GameData.isSocialEnabled) 
		{
			showLeaderboard(true);
		}
		else
		{
			GooglePlusHelper.Login();
		}
		
	}
	
	void checkBestScore()
	{
		isBestScore=false;
		score = GameIstatistics.getEarnedCash();
		// Scores above 100000 count as 0, so they never replace a stored best.
		if(score>100000) score = 0;
		switch(GameData.CURRENT_GAME_TYPE)
		{
			case GameType.FREE_RIDE: if(score> GameData.BEST_SCORE_FREE)
								{ 
									GameData.BEST_SCORE_FREE = score; 
									GameData.save(); 
									if(GameData.isSocialEnabled) { 
										PlayGameServices.submitScore ("LEADERBOARD_ID_FREE_RIDE", score); 
									}
									isBestScore=true;
								}
			break;
			case GameType.RACE: if(score> GameData.BEST_SCORE_RACE)
								{ 
									GameData.BEST_SCORE_RACE = score; 
									GameData.save(); 
									if(GameData.isSocialEnabled) { 
										PlayGameServices.submitScore ("LEADERBOARD_ID_RACE", score); 
									}
									isBestScore=true;
								}
			break;
			case GameType.TIMETRIAL: if(score> GameData.BEST_SCORE_TIME)
								{ 
									GameData.BEST_SCORE_TIME = score;
									GameData.save();
									if(GameData.isSocialEnabled) { 
										PlayGameServices.submitScore ("LEADERBOARD_ID_TIMETRIAL", score); 
									}
									isBestScore=true;
								}
			break;
			case GameType.INTERCEPTOR: if(score> GameData.BEST_SCORE_INTER)
								{ 
									GameData.BEST_SCORE_INTER = score; 
									GameData.save(); 
									if(GameData.isSocialEnabled) { 
										PlayGameServices.submitScore ("LEADERBOARD_ID_INTERCEPTOR", score); 
									}
									isBestScore=true;
								}
			break;
	
		}
		
		
		// Reports a best only when the score is strictly greater than the stored one; a tie leaves
		// the panel hidden.
		if(isBestScore) {
			kiipId = "bestscoremoment";
			bestScorePanel.SetActive(true);
		} 
		else bestScorePanel.SetActive(false);
		
	}
	
	public void enableOperations()
	{ 
		// On a level-up, the earnings rows and the counter wait; displayEarnings is public so it
		// can be called later to show them.
		if(!GameIstatistics.isLevelUp)
		{
			displayEarnings();
		}
		else
		{
			if(GameData.isSoundEnabled) {
				audioSource.volume = GameData.soundVolume;
				audioSource.PlayOneShot(comboClip);
			}
			
			cashPanel.SetActive(false);
			socialPanel.SetActive(false);
			IstatisticPanel.SetActive(false);
			
			levelUpPanel.SetActive(true);
			levelText.text = GameData.currentLevel.ToString();
			
			levelUpPanel.GetComponent<Animator>().SetBool("isEnabled",true);
		}
		
	}
	
	public void displayEarnings()
	{
		levelUpPanel.SetActive(false);
		
		cashPanel.SetActive(true);
		socialPanel.SetActive(true);
		IstatisticPanel.SetActive(true);
		
		// Resets the index so each call replays all six rows from the first.
		panelVisibleIndex = 0;
		Invoke("showPanels", 0.25f);
		Invoke("incEarnedCredit", 0.1f);
		cashPanelObj.GetComponent<Animator>().SetBool("isEnabled",true);
	}
	
	public void destroyGameObjects()
	{
		GameObject[] heli = GameObject.FindGameObjectsWithTag("heli");
		foreach(GameObject g in heli)
		{
			DestroyObject(g);
		}
		HeliControl.currentHeliCount = 0;
		
		GameObject[] rivals = GameObject.FindGameObjectsWithTag("rival");
		foreach(GameObject g in rivals)
		{
			DestroyObject(g);
		}
		GameObject[] police = GameObject.FindGameObjectsWithTag("police");
		foreach(GameObject g in police)
		{
			DestroyObject(g);
		}	
		PoliceControl.currentActivePoliceCount = 0;
		
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		DestroyObject(player);
	}
	
	public void incEarnedCredit()
	{
		int remainedCredit = earnedCash - earnedCashDisplayed;
		
		// Step size shrinks as the gap closes and never exceeds the gap, so the count lands
		// exactly on earnedCash. For 5300 the text shows 1000 and 2000, then moves in steps of 500
		// once 3300 remains.
		if(remainedCredit>4000)
		{
			earnedCashDisplayed += 1000;
		}
		else if(remainedCredit>2000)
		{
			earnedCashDisplayed += 500;
		}
		else if(remainedCredit>1000)
		{
			earnedCashDisplayed += 250;
		}
		else if(remainedCredit>500)
		{
			earnedCashDisplayed += 100;
		}
		else if(remainedCredit>100)
		{
			earnedCashDisplayed += 50;
		}
		else if(remainedCredit>50)
		{
			earnedCashDisplayed += 10;
		}
		else if(remainedCredit>25)
		{
			earnedCashDisplayed += 5;
		}
		else if(remainedCredit>0)
		{
			earnedCashDisplayed ++;
		}
		
		// A total of zero or less still shows the text and plays the sound once; the check below
		// then ends the chain.
		earnedCashText.text = earnedCashDisplayed.ToString();

		if(GameData.isSoundEnabled) {
			audioSource.volume =  GameData.soundVolume;
			audioSource.PlayOneShot(collectClip);
		}
		
		if( earnedCashDisplayed < earnedCash )
		{
			Invoke("incEarnedCredit", 0.075f);
		}
	}
	
	public void showPanels()
	{
		switch(panelVisibleIndex)
		{
			case 0: distanceObj.GetComponent<Animator>().SetBool("isEnabled",true);
			break;
			case 1: distanceHighSpeedObj.GetComponent<Animator>().SetBool("isEnabled",true);
			break;
			case 2:driftObj.GetComponent<Animator>().SetBool("isEnabled",true);
			break;
			case 3:nearMissObj.GetComponent<Animator>().SetBool("isEnabled",true);
			break;
			case 4:escapeCopObj.GetComponent<Animator>().SetBool("isEnabled",true);
			break;
			case 5:jumpObj.GetComponent<Animator>().SetBool("isEnabled",true);
			break;
		}
		
		// Incrementing before the check stops the chain after index 5, giving six reveals 0.25
		// seconds apart.
		if( ++panelVisibleIndex < 6 )
		{
			Invoke("showPanels", 0.25f);
		}
	}
	
	private void setPanelValues()
	{
		distanceText.text = GameData.GetDistanceString(GameIstatistics.distance);
		distanceHighSpeedText.text = GameData.GetDistanceString(GameIstatistics.highSpeedDistance);
		driftText.text = GameData.GetDistanceString(GameIstatistics.driftDistance);
		nearMissText.text = GameIstatistics.nearMissCount.ToString();
		escapeCopText.text = GameIstatistics.escapeCopCount.ToString();
		jumpText.text = GameIstatistics.jumpCount.ToString();
	}
	
	public void restartGame()
	{
		GameIstatistics.reset();
		
		earnedCashText.text = "0";
		
		// After a spawn update, CONTINUE reloads through the loading scene into the main menu at
		// location selection instead of restarting in place.
		if(GameoverPreparePanelOperations.isSpawnUpdated) 
		{
			GameData.CURRENT_GAME_STATE = GameState.SELECTLOCATION;
			GameLoadingSceneControl.TARGET_SCENE = GameScenes.MAINMENU;
			Application.LoadLevel("GameLoadingScene");
		}
		else
		{
			disableAllPanels();
			cashPanelObj.GetComponent<Animator>().SetBool("isEnabled",false);

			// Fetched here as well, in case Start has not yet cached the camera.
			if(!cameraControl) cameraControl = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraControl>(); 
			cameraControl.prepareGame();
			
			GameData.CURRENT_GAME_STATE = GameState.PREPARETOPLAY;
		}
	}
	
	public void gotoMainMenu()
	{
		// Leaving a match cancels the multiplayer session before the scene change.
		if(GameData.CURRENT_GAME_MODE == GameMode.MULTI)
		{
			MultiPlayerHelper.cancelMultiplayer();
			MultiPlayerHelper.MP_YOUR_CURRENT_STATE = MultiPlayerState.MAINMENU;
		}
			
		GameIstatistics.reset();
		GameData.CURRENT_GAME_STATE = GameState.SELECTCAR;
		GameLoadingSceneControl.TARGET_SCENE = GameScenes.MAINMENU;
		Application.LoadLevel("GameLoadingScene");
	}
	
	private void disableAllPanels()
	{
		distanceObj.GetComponent<Animator>().SetBool("isEnabled",false);
		distanceHighSpeedObj.GetComponent<Animator>().SetBool("isEnabled",false);
		
		driftObj.GetComponent<Animator>().SetBool("isEnabled",false);
		nearMissObj.GetComponent<Animator>().SetBool("isEnabled",false);
	
		escapeCopObj.GetComponent<Animator>().SetBool("isEnabled",false);
		jumpObj.GetComponent<Animator>().SetBool("isEnabled",false);
	}

}
