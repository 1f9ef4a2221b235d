using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The six events from the start: routes, race, time trial, interceptor, rivals and the end of a game.
// Events on a fresh install: 0 race (P->C), 1 time trial (S->A), 2 interceptor (on road EB).
public class EventTests
{
	// From the event list into the game and past the mission panel's PLAY (the help panel already seen).
	static Play Game(int spawnIndex)
	{
		Play play = new Play();
		PlayerPrefs.SetInt("IsHelpShowed", 1);
		return play.Run("click MainCamera MenuManager.selectLocation " + spawnIndex,
			"click selectEventInfoMonitorPanel EventInformationOperations.refreshInfo",
			"click MainCamera MenuManager.startGame", "seconds 2", "click MainCamera CameraControl.setToReadyToGame");
	}

	static RouteManager Route { get { return GameObject.Find("routeManager").GetComponent<RouteManager>(); } }

	static BaseCarControl Car(string tag) { return GameObject.FindGameObjectWithTag(tag).GetComponent<BaseCarControl>(); }

	// Shortens a drive: the car on a route marker `back` markers before the finish, driving along the route.
	static void NearFinish(BaseCarControl car, int back)
	{
		List<RoadMarker> route = Route.currentRouteList;
		Vector3 at = route[route.Count - 1 - back].getPosition(), next = route[route.Count - back].getPosition();
		car.transform.position = new Vector3(at.x, 0.4f, at.z);
		car.transform.rotation = Quaternion.LookRotation(new Vector3(next.x - at.x, 0, next.z - at.z));
		car.rigidbody.velocity = car.transform.forward * 15;
	}

	[Fact]
	public void RouteIsTheShortestPathWithCheckpointsAndFinishAndReroutesAtANodeOffIt()
	{
		Play play = Game(0).Run("seconds 5");
		Assert.Equal(GameState.PLAY, GameData.CURRENT_GAME_STATE);
		List<RoadMarker> route = Route.currentRouteList;
		// P -> E -> F -> C over the cross road (~900) rather than round the loop by B (1050)
		Assert.Contains(route, m => m.transform.parent.name == "road_EF");
		Assert.DoesNotContain(route, m => m.transform.parent.name == "road_BC");
		Assert.InRange(route.Count, 85, 95);
		Assert.Equal(route.Count / 20, GameObject.FindGameObjectsWithTag("checkPoint").Length);
		GameObject finish = GameObject.FindGameObjectWithTag("finishPoint");
		Assert.Equal(route[route.Count - 1].getPosition(), finish.transform.position);
		Assert.Equal(finish.transform.position, RouteManager.finishLinePosition);
		Assert.Equal(route.Count, Route.GetComponent<LineRenderer>().positionCount);

		// the player drives through node B, off the route: the guide line now runs B -> R -> C (~400)
		BaseCarControl player = Car("Player");
		player.transform.position = new Vector3(790, 0.4f, 0);
		player.rigidbody.velocity = player.transform.forward * 10;
		play.Run("frames 10");
		Assert.InRange(Route.GetComponent<LineRenderer>().positionCount, 38, 45);
		// and its checkpoints with it
		GameObject[] checkpoints = GameObject.FindGameObjectsWithTag("checkPoint");
		Assert.NotEmpty(checkpoints);
		Assert.All(checkpoints, c => Assert.DoesNotContain(route, m => m.getPosition() == c.transform.position));
		Assert.Equal(finish.transform.position, RouteManager.finishLinePosition);
	}

	[Fact]
	public void RaceHasThreeRivalsDrivingTheRouteAndOneThroughTheFinishFirstLeavesThePlayerSecond()
	{
		Play play = Game(0).Run("seconds 5");
		GameObject[] rivals = GameObject.FindGameObjectsWithTag("rival");
		Assert.Equal(3, rivals.Length);
		int before = 0, after = 0;
		foreach (GameObject rival in rivals)
		{
			before += rival.GetComponent<RivalControl>().currentTargetIndex;
		}
		play.Run("seconds 3");
		foreach (GameObject rival in rivals)
		{
			RivalControl control = rival.GetComponent<RivalControl>();
			Assert.Equal(Route.currentRouteList[control.currentTargetIndex].getPosition(), control.currentTarget);
			after += control.currentTargetIndex;
		}
		Assert.True(after >= before + 3);
		Assert.Equal(4, GameIstatistics.racePosition);

		BaseCarControl first = rivals[0].GetComponent<BaseCarControl>();
		NearFinish(first, 2);
		play.Run("seconds 2");
		Assert.True(GameIstatistics.racersFinished[first.raceIndex]);
		NearFinish(Car("Player"), 2);
		play.Run("seconds 2");
		Assert.True(play.Shows("text resultText: 2nd"));
		Assert.True(play.Shows("text priceText: 500"));
		Assert.Equal(GameType.RACE, LocationData.spawnPoints[0].type);
	}

	[Fact]
	public void TimeTrialHasItsRouteAndTargetTimesAndPaysByTime()
	{
		Play play = Game(1).Run("seconds 5");
		Assert.Equal(GameType.TIMETRIAL, GameData.CURRENT_GAME_TYPE);
		Assert.Equal(87.5f, GameData.TARGET_TIME_1);
		Assert.Equal(107.5f, GameData.TARGET_TIME_3);
		Assert.Empty(GameObject.FindGameObjectsWithTag("rival"));
		Assert.NotNull(GameObject.FindGameObjectWithTag("finishPoint"));
		Assert.Equal(GameState.PLAY, GameData.CURRENT_GAME_STATE);

		NearFinish(Car("Player"), 2);
		play.Run("seconds 2");
		Assert.True(play.Shows("text resultText: 00:00:02"));
		Assert.True(play.Shows("text priceText: 1000"));
		Assert.Equal(GameType.INTERCEPTOR, LocationData.spawnPoints[1].type);

		// the other time trial (5 km: 125, 135, 145 s), past its last target time
		play = Game(4).Run("seconds 5");
		GameIstatistics.raceTime = 150;
		NearFinish(Car("Player"), 2);
		play.Run("seconds 2");
		Assert.True(play.Shows("text resultText: TIMEOUT"));
		Assert.Equal(GameType.TIMETRIAL, LocationData.spawnPoints[4].type);
	}

	[Fact]
	public void InterceptorStartsWhenTheRivalComingFromBehindReachesThePoliceCar()
	{
		Play play = Game(2);
		BaseCarControl player = Car("Player");
		BaseCarControl rival = Car("rival");
		Assert.True(player.transform.FindChild("policeLamp").gameObject.activeSelf);
		Assert.Contains("cop_car", player.transform.FindChild("body_LOD_1").renderer.materials[0].mainTexture.name);
		Assert.True(player.transform.FindChild("backCamPrefab(Clone)").GetComponent<Camera>().enabled);
		Assert.Equal(CarType.RIVAL, rival.carType);
		Assert.InRange(player.transform.InverseTransformPoint(rival.transform.position).z, -46, -44);
		Assert.Equal(GameState.READYTOPLAY, GameData.CURRENT_GAME_STATE);
		play.Run("seconds 8");
		Assert.Equal(GameState.PLAY, GameData.CURRENT_GAME_STATE);
	}

	[Fact]
	public void InterceptorRivalRoamsAndEscapesBeyond800OrIsEliminatedByHits()
	{
		Play play = Game(2).Run("seconds 8");
		RivalControl rival = Car("rival").GetComponent<RivalControl>();
		Vector3 target = rival.currentTarget;
		// the player's car out of its way: the rival goes on along the markers of its road
		Car("Player").transform.position += new Vector3(0, 0, 30);
		play.Run("seconds 3");
		Assert.NotEqual(target, rival.currentTarget);
		rival.transform.position = new Vector3(350, 0.4f, 900);
		play.Run("seconds 3");
		Assert.True(GameIstatistics.rivalEscaped);
		Assert.True(play.Shows("text resultText: RIVAL ESCAPED"));

		play = Game(2).Run("seconds 8");
		BaseCarControl player = Car("Player");
		BaseCarControl rivalCar = Car("rival");
		rivalCar.health = 0.01f;
		rivalCar.transform.position = player.transform.position + player.transform.forward * 8;
		rivalCar.transform.rotation = player.transform.rotation;
		rivalCar.rigidbody.velocity = Vector3.zero;
		player.rigidbody.velocity = player.transform.forward * 15;
		play.Run("seconds 2");
		Assert.Equal(1, GameIstatistics.eliminateCount);
		Assert.True(GameIstatistics.rivalHitCount >= 1);
		Assert.True(play.Shows("text priceText: 1000"));
		Assert.True(MissionControl.GameTaskList[MissionControl.getIndexOfGameTaskFromType(GameTaskTypes.INTERCEPTION)].isFinished);
	}

	[Fact]
	public void InterceptorRivalGetsPastThePlayerStoppedInItsWay()
	{
		Play play = Game(2).Run("seconds 8");
		Transform player = Car("Player").transform, rival = Car("rival").transform;
		Assert.True(player.InverseTransformPoint(rival.position).z > 20);
		// braked to a standstill right behind him: it backs up and goes round
		rival.position = player.position - player.forward * 7;
		rival.rotation = player.rotation;
		rival.rigidbody.velocity = Vector3.zero;
		play.Run("seconds 12");
		Assert.True(player.InverseTransformPoint(rival.position).z > 20);
	}

	[Fact]
	public void InterceptorTimesOutAndARaceWonWithAllObjectivesDoneLevelsUpAndContinueShowsTheNewEvent()
	{
		Play play = Game(5).Run("seconds 8");
		GameIstatistics.raceTime = GameData.TARGET_TIME_3;
		play.Run("seconds 2");
		Assert.True(play.Shows("text resultText: TIMEOUT"));
		play.Run("seconds 4");
		Assert.True(play.Shows("text restartBtnText: RESTART"));

		// the race won with the other objectives of level 1 done: level up, CONTINUE to the event list
		play = Game(0).Run("seconds 5");
		MissionControl.CheckGameTask(GameTaskTypes.TIMETRIAL, 1);
		MissionControl.CheckGameTask(GameTaskTypes.INTERCEPTION, 1);
		int level = GameData.currentLevel;
		NearFinish(Car("Player"), 2);
		play.Run("seconds 2");
		Assert.Equal(1, GameIstatistics.racePosition);
		Assert.True(GameIstatistics.racersFinished[0]);
		Assert.True(play.Shows("text resultText: 1st"));
		Assert.True(play.Shows("text priceText: 1000"));
		Assert.Equal(GameType.TIMETRIAL, LocationData.spawnPoints[0].type);
		Assert.Equal(GameDifficulty.MEDIUM, LocationData.spawnPoints[0].raceDifficulty);
		play.Run("seconds 4");
		Assert.Equal(level + 1, GameData.currentLevel);
		Assert.True(GameIstatistics.isLevelUp);
		Assert.True(play.Shows("text restartBtnText: CONTINUE"));
		play.Run("click gameoverPanel GamOverPanelControl.restartGame", "seconds 4");
		Assert.Equal(GameState.SELECTLOCATION, GameData.CURRENT_GAME_STATE);
		Assert.True(play.Shows("text eventTitle0: TIME TRIAL"));
		Assert.Equal(-1, PlayerPrefs.GetInt("UPDATED_SPAWN_INDEX", 0));
	}
}
