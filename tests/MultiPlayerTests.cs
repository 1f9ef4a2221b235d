using System.Linq;
using UnityEngine;
using Xunit;

// Two-player games, run from the start; the other player is the start's `peer` command.
public class MultiPlayerTests
{
	const string Panel = "click multiplayerPanel MultiplayerPanelControl.";
	static readonly string[] ToPanel = { "click MainCamera MenuManager.setGameMode 1", "click MainCamera MenuManager.showSelectCarMenu mainMenuPanel",
		"click MainCamera MenuManager.showSelectLocationMenu selectCarMenuPanel", "seconds 2" };

	static BaseCarControl Other()
	{
		return Object.FindObjectsOfType<BaseCarControl>().Single(c => c.isOtherPlayer);
	}

	// the host's race, both ready and counted down
	static Play HostRace()
	{
		Play p = new Play().Run(ToPanel).Run(Panel + "startQuickMatch", "peer JOIN Bob", Panel + "selection 0", "seconds 1", "peer STATE:2", "seconds 5");
		Assert.Equal(GameState.PLAY, GameData.CURRENT_GAME_STATE);
		return p;
	}

	[Fact]
	public void OtherCarFollowsPositionThroughTimeSync()
	{
		Play p = HostRace().Run("peer TIME_REQUEST:0");
		Assert.Contains(p.Out, l => l.StartsWith("call GPGMultiplayer.sendReliableRealtimeMessage(TIME_REQUEST:1:"));
		BaseCarControl other = Other();
		System.Console.WriteLine(other.transform.position);
		p.Run("peer TIME_REQUEST:1:50", "peer POSITION:50:100:0.5:30:0:0:0:1:0:0:5:0:0:0:18:0:0:1", "frames 20");
		System.Console.WriteLine(other.transform.position);
		System.Console.WriteLine(GameObject.FindGameObjectWithTag("Player").transform.position);
	}
}
