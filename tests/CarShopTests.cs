using UnityEngine;
using Xunit;

// The rules the car shop rests on: upgrade prices, levels and their cap kept per car; the events kept in PlayerPrefs.
public class CarShopTests
{
	static BaseCarControl Car(int carId)
	{
		BaseCarControl car = Engine.NewPrefab("car").AddComponent<BaseCarControl>();
		car.carId = carId;
		car.topSpeed = 0.5f;
		car.strength = 0.5f;
		return car;
	}

	[Fact]
	public void UpgradeLevelsRaisePriceAndStatsStopAtMaxAndAreKeptPerCar()
	{
		new Play();
		BaseCarControl car = Car(3);
		CarFeaturesControl features = new CarFeaturesControl(car);
		Assert.Equal(1000, features.getEnginePrice());
		features.inchUpgradeItem(CarFeaturesControl.ENGINE);
		Assert.Equal(2000, features.getEnginePrice());
		Assert.True(features.getTopSpeedCoef() > 0.5f);
		for (int i = 0; i < 7; i++)
		{
			features.inchUpgradeItem(CarFeaturesControl.SHIELD);
		}
		Assert.Equal(features.maxItemVal, features.shield);
		Assert.True(features.getStrengthCoef() > 0.5f);
		Assert.True(features.getTopSpeedCoef() < 0.5f + 0.03f);
		Assert.Equal(5, new CarFeaturesControl(Car(3)).shield);
		Assert.Equal(0, new CarFeaturesControl(Car(4)).engine);
		car.upgrageMultiplier = 3;
		Assert.Equal(1800, features.getNitroPrice());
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
