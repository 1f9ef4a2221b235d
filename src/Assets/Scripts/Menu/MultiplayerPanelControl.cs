/*
 * Shows one of the multiplayer sub-panels based on MultiPlayerHelper.MP_CONN_CURRENT_STATE, polled
 * every frame, and animates a back-and-forth progress ring while waiting. The room creator picks
 * the game type, and for interceptor a side. That choice sets GameData rewards and target times,
 * sends the car selection to the opponent and loads the game through the loading scene. The
 * joining player meanwhile sees the host's name. MultiPlayerHelper events are subscribed only
 * while the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerPanelControl : MonoBehaviour 
{
	/// <summary>
	/// NONE is the default of currentPanel, so the first setActivePanel call always applies.
	/// </summary>
	private enum MultiPanel
	{
		NONE,
		STARTPANEL,
		PROCCESSPANEL,
		SELECTIONPANEL
	}


	public Image indicatorImg;
	public Text proccessText1;
	public Text proccessText2;
	/// <summary>
	/// Fill amount of the ring, kept between 0 and 1.
	/// </summary>
	private float indicatorVal = 0;
	private bool indicatorInc = true;

	public GameObject multiStartPanel;
	public GameObject multiProccessPanel;
	public GameObject multiSelectionPanel;
	public GameObject multiInterceptorPanel;


	private MultiPanel currentPanel;
	void OnEnable()
	{
		setActivePanel (MultiPanel.STARTPANEL);
		// Each handler added here is removed in OnDisable, so the helper's static events don't
		// keep calling this component after it is disabled.
		MultiPlayerHelper.OnMultiPlayerStarted += onMultiPlayerStarted;
		MultiPlayerHelper.OnSelectionMessageReceived += onSelectionMessageReceived;

		MultiPlayerHelper.OnInvitationInboxCompletedEvent += onInvitationInboxCompletedEvent;
		MultiPlayerHelper.OnInvitationReceived += onInvitationReceived;
	}

	void OnDisable()
	{
		MultiPlayerHelper.OnMultiPlayerStarted -= onMultiPlayerStarted;
		MultiPlayerHelper.OnSelectionMessageReceived -= onSelectionMessageReceived;

		MultiPlayerHelper.OnInvitationInboxCompletedEvent -= onInvitationInboxCompletedEvent;
		MultiPlayerHelper.OnInvitationReceived -= onInvitationReceived;

	}

	void onMultiPlayerStarted(string param)
	{
	}

	void onSelectionMessageReceived(string param)
	{

	}

	void onInvitationInboxCompletedEvent(string param)
	{

	}

	void onInvitationReceived(string param)
	{
		// An incoming invitation opens the invitation inbox.
		GPGMultiplayer.showInvitationInbox ();
	}

	public void startQuickMatch()
	{

		MultiPlayerHelper.startQuickMatch ();
	}

	public void inviteYourFriends()
	{
		MultiPlayerHelper.showPlayerSelector ();
	}

	public void showInvitationInbox()
	{
		MultiPlayerHelper.showInvitationInbox ();
	}



	/// <summary>
	/// Acts only on a change of panel and first hides all four panels, including the interceptor
	/// panel. Because Update calls this every frame, the interceptor panel opened by selection
	/// stays up while currentPanel remains SELECTIONPANEL.
	/// </summary>
	void setActivePanel(MultiPanel panel)
	{
		if (currentPanel != panel) 
		{
			multiStartPanel.SetActive(false);
			multiProccessPanel.SetActive(false);
			multiSelectionPanel.SetActive(false);
			multiInterceptorPanel.SetActive(false);

			switch(panel)
			{
				case MultiPanel.STARTPANEL:
					multiStartPanel.SetActive(true);
					currentPanel = MultiPanel.STARTPANEL;
					break;

				case MultiPanel.PROCCESSPANEL:
					multiProccessPanel.SetActive(true);
					currentPanel = MultiPanel.PROCCESSPANEL;
					break;
				
				case MultiPanel.SELECTIONPANEL:
					multiSelectionPanel.SetActive(true);
					currentPanel = MultiPanel.SELECTIONPANEL;
					break;
			}
		}
	}

	// Update is called once per frame
	void Update () 
	{	
		if (multiProccessPanel.activeSelf) 
		{
			AnimateIndicator();
		}



		// The panel follows the connection state; states not listed leave the panels as they are.
		switch (MultiPlayerHelper.MP_CONN_CURRENT_STATE) 
		{
			case MultiPlayerHelper.MP_CONN_STATES.CONN_NONE:
				setActivePanel(MultiPanel.STARTPANEL);
				break;
			case MultiPlayerHelper.MP_CONN_STATES.CONN_STARTED:
				setActivePanel(MultiPanel.PROCCESSPANEL);
				proccessText1.text = "Waitting For Other Player...";
				proccessText2.text = string.Empty;
				break;
			case MultiPlayerHelper.MP_CONN_STATES.CONN_FINALISING:
				// Only the room creator chooses the game type. The other player waits, and the
				// host's name appears once opponentParticipant is known.
				if(MultiPlayerHelper.isRoomCreator)
				{
					setActivePanel(MultiPanel.SELECTIONPANEL);
				}
				else
				{
					setActivePanel(MultiPanel.PROCCESSPANEL);

					if(MultiPlayerHelper.opponentParticipant != null)
					{
						proccessText1.text = "HOST: " + MultiPlayerHelper.opponentParticipant.displayName;
						proccessText2.text = "Waitting for host to select Game Type...";
					}
					else
					{
						proccessText1.text = "Initialising...";
						proccessText2.text = string.Empty;
					}
				}
				break;
		}
	}

	public void leaveMatch()
	{
		MultiPlayerHelper.cancelMultiplayer ();
	}

	public void selection(int gameTypeIndex)
	{
		// 0 is race, 1 time trial, 2 interceptor; any other value keeps the previous game type.
		switch (gameTypeIndex) {
		case 0:
			GameData.CURRENT_GAME_TYPE = GameType.RACE;
			break;
		case 1:
			GameData.CURRENT_GAME_TYPE = GameType.TIMETRIAL;
			break;
		case 2:
			GameData.CURRENT_GAME_TYPE = GameType.INTERCEPTOR;
			break;
		}

		if (GameData.CURRENT_GAME_TYPE != GameType.INTERCEPTOR) 
		{
			startMultiplayer ();
		} else {
			multiSelectionPanel.SetActive(false);
			multiInterceptorPanel.SetActive(true);
		}
	}

	public void interceptorSelection(int val)
	{
		// 0 plays as police; any other value plays as the chased player.
		if (val == 0) 
		{
			MultiPlayerHelper.currentInterceptorAs = CarType.POLICE;		
		}
		else
		{
			MultiPlayerHelper.currentInterceptorAs = CarType.PLAYER;		

		}

		startMultiplayer ();
	}

	public void startMultiplayer()
	{
		// The integer Random.Range excludes its maximum, so the index falls in 0 to EVENT_COUNT-1.
		GameData.SPAWN_INDEX = UnityEngine.Random.Range (0, LocationData.EVENT_COUNT);
		MultiPlayerHelper.sendRealTimeMessageSELECTIONS (GameData.CURRENT_CAR_INDEX);

		// Non-interceptor modes set only the first reward. Interceptor sets three rewards and
		// target times: ascending 90/120/180 for police, descending 180/120/90 for the chased
		// player.
		if (GameData.CURRENT_GAME_TYPE != GameType.INTERCEPTOR) 
		{
			GameData.CURRENT_REWARD_1 = 5000;
		}
		else
		{
			GameData.CURRENT_REWARD_1 = 5000;
			GameData.CURRENT_REWARD_2 = 2500;
			GameData.CURRENT_REWARD_3 = 1250;

			if (MultiPlayerHelper.currentInterceptorAs == CarType.POLICE) 
			{
				GameData.TARGET_TIME_1 = 90f;
				GameData.TARGET_TIME_2 = 120f;
				GameData.TARGET_TIME_3 = 180f;
			} 
			else 
			{
				GameData.TARGET_TIME_1 = 180f;
				GameData.TARGET_TIME_2 = 120f;
				GameData.TARGET_TIME_3 = 90;
			}
		}

		GameData.CURRENT_GAME_STATE = GameState.PREPARETOPLAY;
		GameLoadingSceneControl.TARGET_SCENE = GameScenes.GAME;
		Application.LoadLevel ("GameLoadingScene");
	}

	public void cancelInterceptorSelection()
	{
		// Resets the type to RACE and returns to the game-type selection panel.
		GameData.CURRENT_GAME_TYPE = GameType.RACE;
		multiInterceptorPanel.SetActive (false);
		multiSelectionPanel.SetActive (true);
	}

	/// <summary>
	/// Ramps the fill from 0 to 1 over one second and back, flipping the fill direction at each end
	/// so the ring appears to chase itself; after 0.5 s the fill is 0.5.
	/// </summary>
	void AnimateIndicator()
	{
		if (indicatorInc) 
		{
			indicatorVal += Time.deltaTime;
			if(indicatorVal >= 1f)
			{
				indicatorInc = false;
				indicatorVal = 1f;
				indicatorImg.fillClockwise = !indicatorImg.fillClockwise;
			}
		}
		else
		{
			indicatorVal -= Time.deltaTime;
			if(indicatorVal <= 0f)
			{
				indicatorInc = true;
				indicatorVal = 0f;
				indicatorImg.fillClockwise = !indicatorImg.fillClockwise;
			}
		}

		indicatorImg.fillAmount = indicatorVal;
	}
}
