using System;
using System.Globalization;
using UnityEngine;

// The two-player session over Google Play real-time multiplayer (GPGMultiplayer): matching, the room creator's
// selections, the start of a game when both sides are ready, position and time sync, the end of a game, leaving.
// Messages are text, "KIND:field:field...":
//   SELECTIONS:car[:gameType:spawnIndex:interceptorAs]  the room creator adds his choices; the other answers with his car
//   POSITION:time:pos(3):rot(4):velocity(3):angularVelocity(3):speed:brake:drift:health
//   TIME_REQUEST:0  a request;  TIME_REQUEST:1:time  its answer, with the answerer's clock
//   STATE:n  the sender's MultiPlayerState (0 his game ended, 1 playing, 2 ready to start)
// To see the game scene get ready it needs one component in the scene kept across scenes (e.g. on "StaticGameControl");
// without one, it makes a kept GameObject "MultiPlayerHelper" when a match begins.
public class MultiPlayerHelper : MonoBehaviour
{
	public enum MP_CONN_STATES { CONN_NONE, CONN_STARTED, CONN_FINALISING }

	public static MP_CONN_STATES MP_CONN_CURRENT_STATE = MP_CONN_STATES.CONN_NONE;
	public static bool isRoomCreator = false;
	public static GPGMultiplayerParticipant opponentParticipant = null;
	public static bool isGameInMultiPlayer = false;
	public static CarType currentInterceptorAs = CarType.PLAYER;

	public static MultiPlayerState MP_YOUR_CURRENT_STATE = MultiPlayerState.MAINMENU;
	public static int MP_OTHER_CURRENT_STATE = GameMultiState.LOST;

	public static event Action<string> OnMultiPlayerStarted = null;
	public static event Action<string> OnSelectionMessageReceived = null;
	public static event Action<string> OnInvitationInboxCompletedEvent = null;
	public static event Action<string> OnInvitationReceived = null;
	public static event Action<string> OnPositionMessageReceived = null;
	public static event Action<string> OnTimeRequestReceived = null;

	// the other car, from his last POSITION message
	public static Vector3 otherPosition = Vector3.zero;
	public static Quaternion otherRotation = Quaternion.identity;
	public static Vector3 otherVelocity = Vector3.zero;
	public static Vector3 otherAngularVelocity = Vector3.zero;
	public static double otherTime = 0;
	public static double otherDelay = 0;

	public static float myDamageCount = 0;

	// clocks count from resetTime (Network.time when the room connected)
	public static double resetTime = 0;
	// Network.time when my last TIME_REQUEST went out
	public static double recordedTime = 0;
	// the other's clock in his answer to my TIME_REQUEST
	public static double requestedTime = 0;

	static MultiPlayerHelper runner = null;
	GameState lastGameState;

	static MultiPlayerHelper()
	{
		// once each, however often the type is initialised
		GPGMultiplayer.OnRoomConnected -= onRoomConnected;
		GPGMultiplayer.OnRoomConnected += onRoomConnected;
		GPGMultiplayer.OnParticipantLeft -= onParticipantLeft;
		GPGMultiplayer.OnParticipantLeft += onParticipantLeft;
		GPGMultiplayer.OnRealTimeMessageReceived -= onRealTimeMessageReceived;
		GPGMultiplayer.OnRealTimeMessageReceived += onRealTimeMessageReceived;
		GPGMultiplayer.OnInvitationReceived -= onInvitationReceived;
		GPGMultiplayer.OnInvitationReceived += onInvitationReceived;
		GPGMultiplayer.OnInvitationInboxCompleted -= onInvitationInboxCompleted;
		GPGMultiplayer.OnInvitationInboxCompleted += onInvitationInboxCompleted;
	}

	public static void startQuickMatch()
	{
		leaveCurrentMatch();
		MP_CONN_CURRENT_STATE = MP_CONN_STATES.CONN_STARTED;
		GPGMultiplayer.startQuickMatch(1, 1);
	}

	public static void showPlayerSelector()
	{
		leaveCurrentMatch();
		MP_CONN_CURRENT_STATE = MP_CONN_STATES.CONN_STARTED;
		GPGMultiplayer.showPlayerSelector(1, 1);
	}

	public static void showInvitationInbox()
	{
		GPGMultiplayer.showInvitationInbox();
	}

	// leaves the room and forgets the match
	public static void cancelMultiplayer()
	{
		GPGMultiplayer.leaveRoom();
		MP_CONN_CURRENT_STATE = MP_CONN_STATES.CONN_NONE;
		isGameInMultiPlayer = false;
		isRoomCreator = false;
		opponentParticipant = null;
		MP_OTHER_CURRENT_STATE = GameMultiState.LOST;
	}

	static void leaveCurrentMatch()
	{
		if (isGameInMultiPlayer || MP_CONN_CURRENT_STATE != MP_CONN_STATES.CONN_NONE)
		{
			cancelMultiplayer();
		}
	}

	//---------------- sending ----------------

	public static void sendRealTimeMessageSELECTIONS(int carIndex)
	{
		string message = "SELECTIONS:" + carIndex;
		if (isRoomCreator)
		{
			message += ":" + (int)GameData.CURRENT_GAME_TYPE + ":" + GameData.SPAWN_INDEX + ":" + (int)currentInterceptorAs;
		}
		send(message, true);
	}

	public static void sendRealTimeMessagePOSITION(Vector3 position, Quaternion rotation, Vector3 velocity, Vector3 angularVelocity, float speed, bool isBrake, bool isDrifting, float health)
	{
		string message = "POSITION:" + text(Network.time - resetTime)
			+ ":" + text(position.x) + ":" + text(position.y) + ":" + text(position.z)
			+ ":" + text(rotation.x) + ":" + text(rotation.y) + ":" + text(rotation.z) + ":" + text(rotation.w)
			+ ":" + text(velocity.x) + ":" + text(velocity.y) + ":" + text(velocity.z)
			+ ":" + text(angularVelocity.x) + ":" + text(angularVelocity.y) + ":" + text(angularVelocity.z)
			+ ":" + text(speed) + ":" + (isBrake ? 1 : 0) + ":" + (isDrifting ? 1 : 0) + ":" + text(health);
		send(message, false);
	}

	public static void sendRealTimeMessageTIME_REQUEST()
	{
		if (isGameInMultiPlayer)
		{
			ensureRunner();
		}
		recordedTime = Network.time;
		send("TIME_REQUEST:0", true);
	}

	public static void sendRealTimeMessageSTATE(int state)
	{
		send("STATE:" + state, true);
	}

	static void send(string message, bool reliable)
	{
		if (opponentParticipant == null)
		{
			return;
		}
		if (reliable)
		{
			GPGMultiplayer.sendReliableRealtimeMessage(opponentParticipant.participantId, message);
		}
		else
		{
			GPGMultiplayer.sendUnreliableRealtimeMessage(opponentParticipant.participantId, message);
		}
	}

	//---------------- the room ----------------

	static void onRoomConnected(bool isConnected)
	{
		opponentParticipant = null;
		string myId = GPGMultiplayer.getCurrentPlayerParticipantId();
		if (isConnected)
		{
			foreach (GPGMultiplayerParticipant participant in GPGMultiplayer.getParticipants())
			{
				if (participant.participantId != myId)
				{
					opponentParticipant = participant;
				}
			}
		}
		if (opponentParticipant == null)
		{
			MP_CONN_CURRENT_STATE = MP_CONN_STATES.CONN_NONE;
			isGameInMultiPlayer = false;
			return;
		}

		// the participant with the lowest id hosts: he chooses the game
		isRoomCreator = string.CompareOrdinal(myId, opponentParticipant.participantId) < 0;
		isGameInMultiPlayer = true;
		resetTime = Network.time;
		MP_YOUR_CURRENT_STATE = MultiPlayerState.MAINMENU;
		MP_OTHER_CURRENT_STATE = GameMultiState.LOST;
		MP_CONN_CURRENT_STATE = MP_CONN_STATES.CONN_FINALISING;
		ensureRunner();

		if (OnMultiPlayerStarted != null)
		{
			OnMultiPlayerStarted(opponentParticipant.displayName);
		}
	}

	static void onParticipantLeft(string participantId)
	{
		if (opponentParticipant != null && opponentParticipant.participantId == participantId)
		{
			opponentParticipant = null;
			isGameInMultiPlayer = false;
			MP_CONN_CURRENT_STATE = MP_CONN_STATES.CONN_NONE;
		}
	}

	static void onInvitationReceived(string inviterName)
	{
		if (OnInvitationReceived != null)
		{
			OnInvitationReceived(inviterName);
		}
	}

	static void onInvitationInboxCompleted(bool isAccepted)
	{
		if (isAccepted)
		{
			MP_CONN_CURRENT_STATE = MP_CONN_STATES.CONN_STARTED;
		}
		if (OnInvitationInboxCompletedEvent != null)
		{
			OnInvitationInboxCompletedEvent(isAccepted ? "1" : "0");
		}
	}

	//---------------- receiving ----------------

	static void onRealTimeMessageReceived(string senderId, string message)
	{
		string[] fields = message.Split(':');
		try
		{
			switch (fields[0])
			{
				case "SELECTIONS":
					onSelections(fields, message);
					break;
				case "POSITION":
					onPosition(fields, message);
					break;
				case "TIME_REQUEST":
					onTimeRequest(fields, message);
					break;
				case "STATE":
					onState(int.Parse(fields[1], CultureInfo.InvariantCulture));
					break;
			}
		}
		catch (FormatException)
		{
		}
		catch (IndexOutOfRangeException)
		{
		}
	}

	// the room creator's choices take the other player to the game
	static void onSelections(string[] fields, string message)
	{
		bool isCreatorsChoice = fields.Length >= 5 && !isRoomCreator;
		GameType gameType = GameType.RACE;
		int spawnIndex = 0;
		CarType creatorAs = CarType.PLAYER;
		if (isCreatorsChoice)
		{
			gameType = (GameType)int.Parse(fields[2], CultureInfo.InvariantCulture);
			spawnIndex = int.Parse(fields[3], CultureInfo.InvariantCulture);
			creatorAs = (CarType)int.Parse(fields[4], CultureInfo.InvariantCulture);
		}

		if (OnSelectionMessageReceived != null)
		{
			OnSelectionMessageReceived(message);
		}

		if (!isCreatorsChoice || GameData.GetCurrentScene() != GameScenes.MAINMENU)
		{
			return;
		}

		GameData.CURRENT_GAME_MODE = GameMode.MULTI;
		GameData.CURRENT_GAME_TYPE = gameType;
		GameData.SPAWN_INDEX = spawnIndex;
		currentInterceptorAs = creatorAs == CarType.POLICE ? CarType.PLAYER : CarType.POLICE;

		// rewards and target times as the room creator's MultiplayerPanelControl.startMultiplayer sets them
		GameData.CURRENT_REWARD_1 = 5000;
		if (gameType == GameType.INTERCEPTOR)
		{
			GameData.CURRENT_REWARD_2 = 2500;
			GameData.CURRENT_REWARD_3 = 1250;
			if (currentInterceptorAs == CarType.POLICE)
			{
				GameData.TARGET_TIME_1 = 90f;
				GameData.TARGET_TIME_2 = 120f;
				GameData.TARGET_TIME_3 = 180f;
			}
			else
			{
				GameData.TARGET_TIME_1 = 180f;
				GameData.TARGET_TIME_2 = 120f;
				GameData.TARGET_TIME_3 = 90f;
			}
		}

		sendRealTimeMessageSELECTIONS(GameData.CURRENT_CAR_INDEX);

		GameData.CURRENT_GAME_STATE = GameState.PREPARETOPLAY;
		GameLoadingSceneControl.TARGET_SCENE = GameScenes.GAME;
		Application.LoadLevel("GameLoadingScene");
	}

	static void onPosition(string[] fields, string message)
	{
		otherTime = number(fields[1]);
		otherPosition = new Vector3((float)number(fields[2]), (float)number(fields[3]), (float)number(fields[4]));
		otherRotation = new Quaternion((float)number(fields[5]), (float)number(fields[6]), (float)number(fields[7]), (float)number(fields[8]));
		otherVelocity = new Vector3((float)number(fields[9]), (float)number(fields[10]), (float)number(fields[11]));
		otherAngularVelocity = new Vector3((float)number(fields[12]), (float)number(fields[13]), (float)number(fields[14]));

		if (OnPositionMessageReceived != null)
		{
			OnPositionMessageReceived(message);
		}
	}

	static void onTimeRequest(string[] fields, string message)
	{
		if (fields.Length < 3 || fields[1] == "0")
		{
			send("TIME_REQUEST:1:" + text(Network.time - resetTime), true);
			return;
		}
		requestedTime = number(fields[2]);

		if (OnTimeRequestReceived != null)
		{
			OnTimeRequestReceived(message);
		}
	}

	static void onState(int state)
	{
		MP_OTHER_CURRENT_STATE = state;
		if (state == (int)MultiPlayerState.READY && MP_YOUR_CURRENT_STATE == MultiPlayerState.READY)
		{
			startGame();
		}
	}

	//---------------- the start of a game ----------------

	static void ensureRunner()
	{
		if (runner == null)
		{
			GameObject runnerObject = new GameObject("MultiPlayerHelper");
			DontDestroyOnLoad(runnerObject);
			runner = runnerObject.AddComponent<MultiPlayerHelper>();
		}
	}

	// one of it watches the game: a component on a scene object, or the one ensureRunner makes
	void Awake()
	{
		if (runner == null)
		{
			runner = this;
		}
	}

	// the game scene of a MULTI game got ready (CameraControl.setToReadyToGame): tell the other side, start if he is ready too
	void Update()
	{
		if (runner != this)
		{
			return;
		}
		GameState gameState = GameData.CURRENT_GAME_STATE;
		if (gameState == GameState.READYTOPLAY && lastGameState != GameState.READYTOPLAY
			&& isGameInMultiPlayer && GameData.CURRENT_GAME_MODE == GameMode.MULTI && GameData.GetCurrentScene() == GameScenes.GAME)
		{
			MP_YOUR_CURRENT_STATE = MultiPlayerState.READY;
			sendRealTimeMessageSTATE((int)MultiPlayerState.READY);
			if (MP_OTHER_CURRENT_STATE == (int)MultiPlayerState.READY)
			{
				startGame();
			}
		}
		lastGameState = gameState;
	}

	// both sides are ready: the countdown (CameraControl.showRaceArea) starts the game
	static void startGame()
	{
		MP_YOUR_CURRENT_STATE = MultiPlayerState.PLAYING;
		MP_OTHER_CURRENT_STATE = (int)MultiPlayerState.PLAYING;

		GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		CameraControl cameraControl = mainCamera != null ? mainCamera.GetComponent<CameraControl>() : null;
		if (cameraControl != null)
		{
			cameraControl.showRaceArea();
		}
	}

	static string text(double value)
	{
		return value.ToString("R", CultureInfo.InvariantCulture);
	}

	static string text(float value)
	{
		return value.ToString(CultureInfo.InvariantCulture);
	}

	static double number(string value)
	{
		return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
	}
}
