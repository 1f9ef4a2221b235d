using UnityEngine;
using Xunit;

public class MissionControlTests
{
	[Fact]
	public void ProgressCompletesATaskAndShowsItsObjectiveText()
	{
		new Play();
		MissionControl.GameTaskList[0].type = GameTaskTypes.DISTANCE_INGAME;
		MissionControl.CheckGameTask(GameTaskTypes.DISTANCE_INGAME, 4000);
		Assert.False(MissionControl.GameTaskList[0].isFinished);
		MissionControl.CheckGameTask(GameTaskTypes.DISTANCE_INGAME, 5000);
		Assert.True(MissionControl.GameTaskList[0].isFinished);
		Engine.Frame();
		GameIstatistics.EventInfoData shown = GameIstatistics.eventDescQueue.Dequeue();
		Assert.Equal(1, shown.type);
		Assert.StartsWith("OBJECTIVE COMPLETE\n", shown.desc);
		Assert.Equal(1, MissionControl.finishedGameTaskCount());
	}

	[Fact]
	public void TasksOfAHigherLevelCompleteAtTheTargetTheyShow()
	{
		new Play();
		MissionControl.GameTask task = MissionControl.GameTaskList[0];
		foreach (GameTaskTypes type in new[] { GameTaskTypes.DISTANCE, GameTaskTypes.DISTANCE_INGAME, GameTaskTypes.DISTANCE_WITHOUTHIT_INGAME,
			GameTaskTypes.HIT_TO_RIVAL, GameTaskTypes.COLLECT_CASH_INGANE, GameTaskTypes.COLLECT_CASH, GameTaskTypes.JUMP })
		{
			task.type = type;
			MissionControl.IncGameTaskLevel(type);
			int target = MissionControl.getTargetValueFromType(type);
			task.val = 0;
			MissionControl.CheckGameTask(type, target - 1);
			Assert.False(task.isFinished, type + " below " + target);
			task.val = 0;
			MissionControl.CheckGameTask(type, target);
			Assert.True(task.isFinished, type + " at " + target);
			task.isFinished = false;
		}
		// a session's hits are sent whole at each check
		task.type = GameTaskTypes.HIT_TO_RIVAL;
		task.val = 0;
		MissionControl.CheckGameTask(GameTaskTypes.HIT_TO_RIVAL, 1);
		MissionControl.CheckGameTask(GameTaskTypes.HIT_TO_RIVAL, 1);
		Assert.Equal(1, task.val);
	}

	[Fact]
	public void LevelUpRaisesFinishedTasksAndDealsNewOnes()
	{
		new Play();
		foreach (MissionControl.GameTask task in MissionControl.GameTaskList)
		{
			task.isFinished = true;
		}
		Assert.True(MissionControl.isAllTaskFinished());
		MissionControl.incLevelOfAllTask();
		MissionControl.updateTasks();
		Assert.Equal(1, MissionControl.RACE_1ST_FINISH_LEVEL);
		Assert.Equal(1, PlayerPrefs.GetInt("INTERCEPTION_LEVEL", 0));
		Assert.Equal(new[] { GameTaskTypes.DISTANCE, GameTaskTypes.DISTANCE_INGAME, GameTaskTypes.DISTANCE_WITHOUTHIT_INGAME },
			MissionControl.GameTaskList.ConvertAll(t => t.type).ToArray());
		Assert.False(MissionControl.isAllTaskFinished());
	}
}
