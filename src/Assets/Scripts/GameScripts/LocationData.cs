using UnityEngine;

// The events of the location map: spawn points 0..5 are events whose type turns RACE -> TIMETRIAL -> INTERCEPTOR -> RACE
// as the player wins them (GameoverPreparePanelOperations.updateSpawnPoint), each type with its own difficulty;
// spawn point 6 is free ride. Kept in PlayerPrefs.
public static class LocationData
{
	public const int EVENT_COUNT = 6;

	// route length of each event in meters (EventInformationOperations: distance text and time trial target times)
	static readonly float[] distances = { 3000f, 3500f, 4000f, 4500f, 5000f, 5500f, 0f };

	// type of each spawn point on a fresh install
	static readonly GameType[] startTypes =
	{
		GameType.RACE, GameType.TIMETRIAL, GameType.INTERCEPTOR,
		GameType.RACE, GameType.TIMETRIAL, GameType.INTERCEPTOR,
		GameType.FREE_RIDE
	};

	public class SpawnPoint
	{
		public int index;
		public GameType type;
		public GameDifficulty raceDifficulty;
		public GameDifficulty timeTrialDifficulty;
		public GameDifficulty interceptorDifficulty;
		public float distance;

		public SpawnPoint(int index)
		{
			this.index = index;
			distance = distances[index];
			type = (GameType)PlayerPrefs.GetInt("SpawnPoint" + index + "_type", (int)startTypes[index]);
			raceDifficulty = (GameDifficulty)PlayerPrefs.GetInt("SpawnPoint" + index + "_raceDifficulty", (int)GameDifficulty.EASY);
			timeTrialDifficulty = (GameDifficulty)PlayerPrefs.GetInt("SpawnPoint" + index + "_timeTrialDifficulty", (int)GameDifficulty.EASY);
			interceptorDifficulty = (GameDifficulty)PlayerPrefs.GetInt("SpawnPoint" + index + "_interceptorDifficulty", (int)GameDifficulty.EASY);
		}

		public void save()
		{
			PlayerPrefs.SetInt("SpawnPoint" + index + "_type", (int)type);
			PlayerPrefs.SetInt("SpawnPoint" + index + "_raceDifficulty", (int)raceDifficulty);
			PlayerPrefs.SetInt("SpawnPoint" + index + "_timeTrialDifficulty", (int)timeTrialDifficulty);
			PlayerPrefs.SetInt("SpawnPoint" + index + "_interceptorDifficulty", (int)interceptorDifficulty);
			PlayerPrefs.Save();
		}

		// the difficulty of the event's current type (free ride is easy)
		public GameDifficulty getDifficulty()
		{
			switch (type)
			{
				case GameType.RACE:
					return raceDifficulty;
				case GameType.TIMETRIAL:
					return timeTrialDifficulty;
				case GameType.INTERCEPTOR:
					return interceptorDifficulty;
				default:
					return GameDifficulty.EASY;
			}
		}
	}

	public static SpawnPoint[] spawnPoints;

	static LocationData()
	{
		load();
	}

	// (re)reads every spawn point from PlayerPrefs
	public static void load()
	{
		spawnPoints = new SpawnPoint[EVENT_COUNT + 1];
		for (int i = 0; i < spawnPoints.Length; i++)
		{
			spawnPoints[i] = new SpawnPoint(i);
		}
	}
}
