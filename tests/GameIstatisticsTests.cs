using Xunit;

public class GameIstatisticsTests
{
	[Fact]
	public void EarnedCashCountsThePlayAndResetClearsIt()
	{
		new Play();
		GameIstatistics.distance = 1000;
		GameIstatistics.driftDistance = 200;
		GameIstatistics.highSpeedDistance = 400;
		GameIstatistics.nearMissCount = 2;
		GameIstatistics.escapeCopCount = 1;
		GameIstatistics.jumpCount = 1;
		GameIstatistics.successCash = 100;
		Assert.Equal(184, GameIstatistics.getEarnedCash());
		GameIstatistics.reset();
		Assert.Equal(0, GameIstatistics.getEarnedCash());
		Assert.Equal(0f, GameIstatistics.distance);
		Assert.Empty(GameIstatistics.eventDescQueue);
	}
}
