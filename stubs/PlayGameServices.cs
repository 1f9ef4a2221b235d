// Stand-in for the Google Play Games plug-in's PlayGameServices: sign-in, leaderboards and achievements.
// It reports each call; sign-in always succeeds (no licence check), so what sits behind it can run.
using System;
using UnityEngine;

public static class PlayGameServices
{
	public const string PLAYER_NAME = "Player";

	// answer of authenticate(): the signed-in player's name
	public static event Action<string> authenticationSucceededEvent;

	public static void authenticate()
	{
		StandInLog.Report("PlayGameServices.authenticate()");
		if (authenticationSucceededEvent != null)
		{
			authenticationSucceededEvent(PLAYER_NAME);
		}
	}

	public static void showLeaderboards()
	{
		StandInLog.Report("PlayGameServices.showLeaderboards()");
	}

	public static void showLeaderboard(string leaderboardId)
	{
		StandInLog.Report("PlayGameServices.showLeaderboard(" + leaderboardId + ")");
	}

	public static void showAchievements()
	{
		StandInLog.Report("PlayGameServices.showAchievements()");
	}

	public static void submitScore(string leaderboardId, long score)
	{
		StandInLog.Report("PlayGameServices.submitScore(" + leaderboardId + "," + score + ")");
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		StandInLog.Report("PlayGameServices.unlockAchievement(" + achievementId + ")");
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		StandInLog.Report("PlayGameServices.incrementAchievement(" + achievementId + "," + numSteps + ")");
	}
}
