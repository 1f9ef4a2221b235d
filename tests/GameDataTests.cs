using UnityEngine;
using Xunit;

public class GameDataTests
{
	[Fact]
	public void SavedSettingsAndCreditComeBackOnLoad()
	{
		new Play();
		GameData.CURRENT_METRIC_TYPE = MetricType.MILE;
		GameData.CURRENT_GFX_QUALITY = GFXQuality.LOW;
		GameData.musicVolume = 0.25f;
		GameData.BUNDLE_UNLOCK = true;
		GameData.addCredit(1500);
		GameData.useCredit(400);
		GameData.buyedCredit = 100;
		GameData.save();

		GameData.CURRENT_METRIC_TYPE = MetricType.METER;
		GameData.CURRENT_GFX_QUALITY = GFXQuality.HIGH;
		GameData.musicVolume = 1;
		GameData.BUNDLE_UNLOCK = false;
		GameData.earnedCredit = 0;
		GameData.buyedCredit = 0;
		GameData.load();

		Assert.Equal(MetricType.MILE, GameData.CURRENT_METRIC_TYPE);
		Assert.Equal(GFXQuality.LOW, GameData.CURRENT_GFX_QUALITY);
		Assert.Equal(0.25f, GameData.musicVolume);
		Assert.True(GameData.BUNDLE_UNLOCK);
		Assert.Equal(1200, GameData.getCredit());
	}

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
}
