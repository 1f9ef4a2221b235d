using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Two-player games, run from the start; the other player is the start's `peer` command.
public class MultiPlayerTests
{
	const string Panel = "click multiplayerPanel MultiplayerPanelControl.";
	const string Sent = "call GPGMultiplayer.sendReliableRealtimeMessage(";
	static readonly string[] ToPanel = { "click MainCamera MenuManager.setGameMode 1", "click MainCamera MenuManager.showSelectCarMenu mainMenuPanel",
		"click MainCamera MenuManager.showSelectLocationMenu selectCarMenuPanel", "seconds 2" };

	static bool Active(string name)
	{
		GameObject go = Scenes.FindInScene(name);
		return go != null && go.activeInHierarchy;
	}

	static string TextOf(string name)
	{
		return Scenes.FindInScene(name).GetComponent<Text>().text;
	}

	static BaseCarControl Other()
	{
		return Object.FindObjectsOfType<BaseCarControl>().Single(c => c.isOtherPlayer);
	}

	// the room creator's game of the given choice (selection arg), both ready and counted down, help closed
	static Play Host(params string[] choice)
	{
		Play p = new Play().Run(ToPanel).Run(Panel + "startQuickMatch", "peer JOIN Bob", "seconds 1").Run(choice);
		return p.Run("peer STATE:2", "seconds 6", "click inGamePanel InGamePanelOperations.closeHelpPanel");
	}

	// the guest of Bob's interceptor (Bob as police) on event 4, both ready
	static Play Guest()
	{
		return new Play().Run(ToPanel).Run("peer INVITE Bob", "seconds 1", "peer SELECTIONS:3:2:4:2", "seconds 1", "peer STATE:2", "frames 2");
	}

	[Fact]
	public void QuickMatchWaitsForTheOtherThenTheCreatorsRacePlacesBothCarsAndItsCountdownWaitsForTheOther()
	{
		Play p = new Play().Run(ToPanel);
		Assert.True(Active("multiStartPanel"));
		p.Run(Panel + "startQuickMatch");
		Assert.True(p.Shows("call GPGMultiplayer.startQuickMatch(1,1)"));
		Assert.True(Active("multiProccessPanel") && TextOf("proccessText1") == "Waitting For Other Player...");
		p.Run("peer JOIN Bob", "frames 1");
		Assert.True(MultiPlayerHelper.isRoomCreator && Active("multiSelectionPanel"));
		p.Run("seconds 1", Panel + "selection 0");
		Assert.True(p.Shows(Sent + "SELECTIONS:" + GameData.CURRENT_CAR_INDEX + ":0:" + GameData.SPAWN_INDEX + ":0)"));
		Assert.True(p.Shows("scene GAME") && GameData.CURRENT_GAME_MODE == GameMode.MULTI);
		p.Run("seconds 2");
		Transform me = GameObject.FindGameObjectWithTag("Player").transform;
		Assert.True(Vector3.Distance(Other().transform.position, me.position + me.right * 5) < 1);
		Assert.True(p.Shows(Sent + "STATE:2)"));
		p.Run("seconds 5");
		Assert.Equal(GameState.READYTOPLAY, GameData.CURRENT_GAME_STATE);
		p.Run("peer STATE:2", "seconds 3");
		Assert.Equal(GameState.READYTOPLAY, GameData.CURRENT_GAME_STATE);
		p.Run("seconds 1.5");
		Assert.Equal(GameState.PLAY, GameData.CURRENT_GAME_STATE);
	}

	[Fact]
	public void InvitedFriendJoinsAndLeaveMatchLeavesTheRoom()
	{
		Play p = new Play().Run(ToPanel).Run(Panel + "inviteYourFriends");
		Assert.True(p.Shows("call GPGMultiplayer.showPlayerSelector(1,1)") && Active("multiProccessPanel"));
		p.Run("peer JOIN Bob", "frames 1");
		Assert.True(Active("multiSelectionPanel"));
		p.Run(Panel + "leaveMatch");
		Assert.True(p.Shows("call GPGMultiplayer.leaveRoom()") && Active("multiStartPanel"));
		Assert.False(MultiPlayerHelper.isGameInMultiPlayer);
	}

	[Fact]
	public void AnArrivingInvitationOpensTheInboxAndTheGuestWaitsForTheHost()
	{
		Play p = new Play().Run(ToPanel).Run(Panel + "showInvitationInbox");
		Assert.True(p.Shows("call GPGMultiplayer.showInvitationInbox()") && Active("multiStartPanel"));
		p.Run("peer INVITE Bob", "frames 1");
		Assert.False(MultiPlayerHelper.isRoomCreator);
		Assert.True(Active("multiProccessPanel") && TextOf("proccessText1") == "HOST: Bob");
		Assert.Equal("Waitting for host to select Game Type...", TextOf("proccessText2"));
	}

	[Fact]
	public void TheCreatorChoosesInterceptorAndHisSideOrCancels()
	{
		Play p = new Play().Run(ToPanel).Run(Panel + "startQuickMatch", "peer JOIN Bob", Panel + "selection 2");
		Assert.True(Active("multiInterceptorPanel") && !Active("multiSelectionPanel"));
		p.Run(Panel + "cancelInterceptorSelection");
		Assert.True(Active("multiSelectionPanel") && GameData.CURRENT_GAME_TYPE == GameType.RACE);
		p.Run(Panel + "selection 2", Panel + "interceptorSelection 0");
		Assert.Equal(CarType.POLICE, MultiPlayerHelper.currentInterceptorAs);
		Assert.True(p.Shows(Sent + "SELECTIONS:" + GameData.CURRENT_CAR_INDEX + ":2:" + GameData.SPAWN_INDEX + ":2)"));
		Assert.Equal(90f, GameData.TARGET_TIME_1);
	}

	[Fact]
	public void MenuCancelMultiplayerStopsTheSearch()
	{
		Play p = new Play().Run(ToPanel).Run(Panel + "startQuickMatch", "click MainCamera MenuManager.cancelMultiplayer", "peer JOIN Bob");
		Assert.True(p.Shows("call GPGMultiplayer.leaveRoom()") && Active("multiStartPanel"));
		Assert.Equal(MultiPlayerHelper.MP_CONN_STATES.CONN_NONE, MultiPlayerHelper.MP_CONN_CURRENT_STATE);
	}

	[Fact]
	public void TheGuestTakesTheHostsSelectionsAnswersWithHisCarAndIsBusted()
	{
		Play p = Guest();
		Assert.Equal(GameType.INTERCEPTOR, GameData.CURRENT_GAME_TYPE);
		Assert.Equal(4, GameData.SPAWN_INDEX);
		Assert.Equal(CarType.PLAYER, MultiPlayerHelper.currentInterceptorAs);
		Assert.True(p.Shows(Sent + "SELECTIONS:" + GameData.CURRENT_CAR_INDEX + ")") && p.Shows("scene GAME"));
		Assert.Equal(GameState.PLAY, GameData.CURRENT_GAME_STATE);
		// the runner starts ahead of the spawn node, the police behind it
		Transform spawn = Scenes.FindInScene("MainCamera").GetComponent<CameraControl>().spawnNodes[4];
		Assert.True(GameObject.FindGameObjectWithTag("Player").transform.InverseTransformPoint(spawn.position).z < -40);
		p.Run("peer STATE:0");
		Assert.Equal("BUSTED", TextOf("resultText"));
	}

	[Fact]
	public void TheOtherCarFollowsPositionsThroughTimeSync()
	{
		Play p = Host(Panel + "selection 0").Run("peer TIME_REQUEST:0");
		Assert.Contains(p.Out, l => l.StartsWith(Sent + "TIME_REQUEST:1:"));
		Transform other = Other().transform;
		Vector3 target = new Vector3(100, 0.5f, 32);
		float before = Vector3.Distance(other.position, target);
		p.Run("peer TIME_REQUEST:1:50", "peer POSITION:50:100:0.5:30:0:0:0:1:0:0:5:0:0:0:18:0:0:1", "frames 20");
		Assert.True(Vector3.Distance(other.position, target) < before * 0.25f);
		Assert.Equal(50, MultiPlayerHelper.requestedTime);
	}

	[Fact]
	public void WhenTheOtherEndsFirstYouLoseThenGameOverOffersReMatchAndLeaveMatch()
	{
		Play p = Host(Panel + "selection 0");
		Vector3 finish = RouteManager.finishLinePosition;
		p.Run("peer TIME_REQUEST:1:9", "peer POSITION:9:" + finish.x + ":0.5:" + finish.z + ":0:0:0:1:0:0:0:0:0:0:0:0:0:1",
			"frames 15", "peer STATE:0");
		Assert.Equal(GameState.GAMOVERPREPARE, GameData.CURRENT_GAME_STATE);
		Assert.Equal("YOU LOSE", TextOf("winnerText"));
		Assert.False(p.Shows(Sent + "STATE:0)"));
		p.Run("seconds 5");
		Assert.Equal("RE-MATCH", TextOf("restartBtnText"));
		Assert.Equal("LEAVE MATCH", TextOf("mainMenuBtnText"));
		p.Out.Clear();
		p.Run("click gameoverPanel GamOverPanelControl.restartGame", "frames 2");
		Assert.True(p.Shows(Sent + "STATE:2)") && GameData.CURRENT_GAME_STATE == GameState.READYTOPLAY);
		p.Run("peer STATE:2", "seconds 4.5", "peer STATE:0", "seconds 5", "click gameoverPanel GamOverPanelControl.gotoMainMenu");
		Assert.True(p.Shows("call GPGMultiplayer.leaveRoom()") && p.Shows("scene MAINMENU"));
	}

	[Fact]
	public void TheRunningCreatorWinsOnTheInterceptionTimeOutAndTellsTheOther()
	{
		Play p = Host(Panel + "selection 2", Panel + "interceptorSelection 1");
		GameIstatistics.raceTime = 180;
		p.Run("frames 2");
		Assert.True(GameIstatistics.rivalEscaped && p.Shows(Sent + "STATE:0)"));
		Assert.Equal("YOU WIN", TextOf("winnerText"));
	}

	[Fact]
	public void PauseAsksToAbortTheMatch()
	{
		Play p = Host(Panel + "selection 1").Run("click inGamePanel InGamePanelOperations.pauseGame");
		Assert.True(Active("abortMultiPanel"));
		p.Run("click abortMultiPanel AbortMatchControl.continueMatch");
		Assert.True(!Active("abortMultiPanel") && GameData.CURRENT_GAME_STATE == GameState.PLAY);
		p.Run("click inGamePanel InGamePanelOperations.pauseGame", "click abortMultiPanel AbortMatchControl.abortMatch");
		Assert.True(p.Shows("call GPGMultiplayer.leaveRoom()") && p.Shows("scene MAINMENU"));
	}

	[Fact]
	public void WhenTheOtherLeavesTheMatchIsAborted()
	{
		Play p = Host(Panel + "selection 0").Run("peer LEAVE");
		Assert.True(Active("multiAbortedPanel"));
		p.Run("seconds 2.5");
		Assert.True(p.Shows("call GPGMultiplayer.leaveRoom()") && p.Shows("scene MAINMENU"));
		Assert.Equal(GameState.SELECTCAR, GameData.CURRENT_GAME_STATE);
	}
}
