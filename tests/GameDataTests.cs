using UnityEngine;
using Xunit;

// GameData's strings of distance, speed and time by the metric; LocationData's events kept in PlayerPrefs.
public class GameDataTests
{
	[Fact]
	public void DistanceSpeedAndTimeStringsFollowTheMetric()
	{
		new Play();
		GameData.CURRENT_METRIC_TYPE = MetricType.METER;
		Assert.Equal("2.50 KM", GameData.GetDistanceString(2500));
		Assert.Equal("300", GameData.GetSpeedString(100));
		GameData.CURRENT_METRIC_TYPE = MetricType.MILE;
		Assert.Equal("1.55 MI", GameData.GetDistanceString(2500));
		Assert.Equal("186", GameData.GetSpeedString(100));
		Assert.Equal("01:02:03", GameData.GetTimeString(3723.4f));
		Assert.Equal("00:01:05:250", GameData.GetTimeWithMilisString(65.25f));
	}

	[Fact]
	public void EventsStartAsRaceTimeTrialInterceptorAndComeBackAsSaved()
	{
		new Play();
		Assert.Equal(new[] { GameType.RACE, GameType.TIMETRIAL, GameType.INTERCEPTOR, GameType.RACE, GameType.TIMETRIAL, GameType.INTERCEPTOR, GameType.FREE_RIDE },
			System.Array.ConvertAll(LocationData.spawnPoints, sp => sp.type));
		LocationData.SpawnPoint sp4 = LocationData.spawnPoints[4];
		sp4.type = GameType.INTERCEPTOR;
		sp4.interceptorDifficulty = GameDifficulty.HARD;
		sp4.save();
		LocationData.load();
		Assert.Equal(GameType.INTERCEPTOR, LocationData.spawnPoints[4].type);
		Assert.Equal(GameDifficulty.HARD, LocationData.spawnPoints[4].getDifficulty());
		Assert.Equal(GameDifficulty.EASY, LocationData.spawnPoints[4].timeTrialDifficulty);
		Assert.Equal(GameDifficulty.EASY, LocationData.spawnPoints[6].getDifficulty());
	}
}
