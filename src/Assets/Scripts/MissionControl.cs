/*
 * Tracks three active player objectives ("game tasks") and persists them in PlayerPrefs. Awake
 * loads the per-type levels and the three task slots, filling any empty slot with a new type.
 * Gameplay code reports progress through CheckGameTask, which marks a task finished and leaves a
 * message for Update to push into GameIstatistics.eventDescQueue. Targets grow with each type's
 * level through getTargetValueFromType. Because updateTasks clears every slot, incLevelOfAllTask
 * must run before it, since level lookups find a type only while it still occupies a slot.
 * Progress changes stay in memory until SaveAll or IncGameTaskLevel writes PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionControl : MonoBehaviour
{
    /// <summary>
    /// The three active task slots, shared by every instance because the field is static. Every
    /// loop that reads it by index assumes exactly three entries, which Awake creates.
    /// </summary>
    public static List<GameTask> GameTaskList = new List<GameTask>();

    /// <summary>
    /// Base targets for a task at level 0. getTargetValueFromType adds a per-type step for each
    /// level, except for the three types whose target is the base value alone.
    /// </summary>
    public const int RACE_1ST_FINISH_TARGET = 1;
    public const int TIMETRIAL_TARGET = 1;
    public const int INTERCEPTION_TARGET = 1;
    public const int DISTANCE_TARGET = 20000;
    public const int DISTANCE_INGAME_TARGET = 5000;
    public const int DISTANCE_WITHOUTHIT_INGAME_TARGET = 1000;
    public const int HIT_TO_RIVAL_TARGET = 1;
    public const int COLLECT_CASH_INGANE_TARGET = 100;
    public const int COLLECT_CASH_TARGET = 2500;
    public const int DRIFTDISTANCE_TARGET = 5000;
    public const int DRIFTDISTANCE_INGAME_TARGET = 1000;
    public const int ESCAPE_COP_TARGET = 1;
    public const int JUMP_TARGET = 10;
    public const int JUMP_INGAME_TARGET = 2;

    /// <summary>
    /// How many times each task type has been levelled up. Each is loaded in Awake and saved by
    /// IncGameTaskLevel under a PlayerPrefs key spelled the same as the field.
    /// </summary>
    public static int RACE_1ST_FINISH_LEVEL = 0;
    public static int TIMETRIAL_LEVEL = 0;
    public static int INTERCEPTION_LEVEL = 0;
    public static int DISTANCE_LEVEL = 0;
    public static int DISTANCE_INGAME_LEVEL = 0;
    public static int DISTANCE_WITHOUTHIT_INGAME_LEVEL = 0;
    public static int HIT_TO_RIVAL_LEVEL = 0;
    public static int COLLECT_CASH_INGANE_LEVEL = 0;
    public static int COLLECT_CASH_LEVEL = 0;
    public static int DRIFTDISTANCE_LEVEL = 0;
    public static int DRIFTDISTANCE_INGAME_LEVEL = 0;
    public static int ESCAPE_COP_LEVEL = 0;
    public static int JUMP_LEVEL = 0;
    public static int JUMP_INGAME_LEVEL = 0;

    /// <summary>
    /// Hand-off from the static CheckGameTask to the instance Update. Only one message is held, so
    /// if two tasks complete before the next frame, only the text of the last one is announced.
    /// </summary>
    static bool isNewGameTaskComplete = false;
    static string newGameTaskText = string.Empty;

    public GameObject missionBoard;

    /// <summary>
    /// One objective slot. Its state lives in PlayerPrefs under keys built from the slot index,
    /// such as "GameTask0_val", "GameTask0_type" and "GameTask0_finished".
    /// </summary>
    public class GameTask
    {
        
        public int index;
        public int val;
        public bool isFinished;
        public GameTaskTypes type;

        /// <summary>
        /// Restores a slot from PlayerPrefs. A key that was never written reads as 0, so a fresh
        /// install gives val 0, not finished, and the type whose integer value is 0.
        /// </summary>
        public GameTask(int index)
        {
            this.index = index;
            this.val = PlayerPrefs.GetInt("GameTask" + index + "_val", 0);
            this.type = (GameTaskTypes)PlayerPrefs.GetInt("GameTask" + index + "_type", 0);
            // Stored as an int because PlayerPrefs has no bool type; any non-zero value reads back
            // as finished.
            this.isFinished = (PlayerPrefs.GetInt("GameTask" + index + "_finished", 0) == 0) ? false : true;
        }

        /// <summary>
        /// Writes the three keys but does not flush them to disk; SaveAll calls PlayerPrefs.Save
        /// after saving every slot.
        /// </summary>
        public void save()
        {
            PlayerPrefs.SetInt("GameTask" + index + "_val", val);
            PlayerPrefs.SetInt("GameTask" + index + "_type", (int)type);
            PlayerPrefs.SetInt("GameTask" + index + "_finished", (isFinished) ? 1 : 0);
        }

    }

    /// <summary>
    /// Loads tasks only while the static list is empty, so a second MissionControl created later
    /// (for example by reloading the scene) keeps the tasks already in memory.
    /// </summary>
    void Awake()
    {
        // Keeps this object alive across scene loads, so its Update keeps delivering completion
        // messages outside the scene it started in.
        DontDestroyOnLoad(this);
        
        if (GameTaskList.Count == 0) //Load Game Task From Disk
        {
            RACE_1ST_FINISH_LEVEL = PlayerPrefs.GetInt("RACE_1ST_FINISH_LEVEL", 0);
            TIMETRIAL_LEVEL = PlayerPrefs.GetInt("TIMETRIAL_LEVEL", 0);
            INTERCEPTION_LEVEL = PlayerPrefs.GetInt("INTERCEPTION_LEVEL", 0);
            DISTANCE_LEVEL = PlayerPrefs.GetInt("DISTANCE_LEVEL", 0);
            DISTANCE_INGAME_LEVEL = PlayerPrefs.GetInt("DISTANCE_INGAME_LEVEL", 0);
            DISTANCE_WITHOUTHIT_INGAME_LEVEL = PlayerPrefs.GetInt("DISTANCE_WITHOUTHIT_INGAME_LEVEL", 0);
            HIT_TO_RIVAL_LEVEL = PlayerPrefs.GetInt("HIT_TO_RIVAL_LEVEL", 0);
            COLLECT_CASH_INGANE_LEVEL = PlayerPrefs.GetInt("COLLECT_CASH_INGANE_LEVEL", 0);
            COLLECT_CASH_LEVEL = PlayerPrefs.GetInt("COLLECT_CASH_LEVEL", 0);
            DRIFTDISTANCE_LEVEL = PlayerPrefs.GetInt("DRIFTDISTANCE_LEVEL", 0);
            DRIFTDISTANCE_INGAME_LEVEL = PlayerPrefs.GetInt("DRIFTDISTANCE_INGAME_LEVEL", 0);
            ESCAPE_COP_LEVEL = PlayerPrefs.GetInt("ESCAPE_COP_LEVEL", 0);
            JUMP_LEVEL = PlayerPrefs.GetInt("JUMP_LEVEL", 0);
            JUMP_INGAME_LEVEL = PlayerPrefs.GetInt("JUMP_INGAME_LEVEL", 0);

            // All three slots must exist before any is regenerated, because generateGameTask scans
            // all three to avoid picking a type that is already present.
            for (int i = 0; i < 3; i++)
            {
                GameTaskList.Add(new GameTask(i));
            }

            for (int i = 0; i < 3; i++)
            {
                // A slot whose stored type reads back as NULL has never been assigned, so it is
                // given a new type here.
                if (GameTaskList[i].type == GameTaskTypes.NULL)
                {
                    generateGameTask(i);
                }

            }

        }

        // Writes back any freshly generated slots. On later Awake calls it rewrites the in-memory
        // tasks, which also persists any unsaved progress.
        SaveAll();
    }


    /// <summary>
    /// Runs on the main loop, so completions reported from static code reach the event queue at
    /// most one frame later.
    /// </summary>
    void Update()
    {
        if (isNewGameTaskComplete)
        {
            isNewGameTaskComplete = false;
            // Clears the flag before enqueueing, so each completion is announced once.
            GameIstatistics.eventDescQueue.Enqueue(new GameIstatistics.EventInfoData(1, "OBJECTIVE COMPLETE\n" + newGameTaskText));
        }
    }

    /// <summary>
    /// Gives a slot the next task type in a fixed rotation over the values 1 to 14, skipping any
    /// type already held by one of the three slots, including the slot being replaced. The new task
    /// starts at val 0 and unfinished. Since three slots can hold at most three of the fourteen
    /// values, the loop ends after at most four steps.
    /// </summary>
    public static void generateGameTask(int GameTaskIndex)
    {
        bool rewrite = true;
        // The rotation position is persisted, so new tasks continue from the last type handed out
        // instead of restarting at 1.
        int lastType = PlayerPrefs.GetInt("GameTaskLastType", 0);

        while (rewrite)
        {
            rewrite = false;
            lastType++;
            // Wraps the rotation. For example, a stored 14 becomes 1 on the next step.
            if (lastType > 14)
            {
                lastType = 1;
            }

            // If slots hold types 1 and 2 and the counter was 14, the loop tries 1 and then 2,
            // both taken, and settles on 3, which is then stored as the new counter.
            for (int i = 0; i < 3; i++)
            {
                if (GameTaskList[i].type == (GameTaskTypes)lastType)
                {
                    rewrite = true;
                    break;
                }
            }

            if (!rewrite)
            {
                GameTaskList[GameTaskIndex].type = (GameTaskTypes)lastType;
                GameTaskList[GameTaskIndex].val = 0;
                GameTaskList[GameTaskIndex].isFinished = false;
            }

        }

        // Saved but not flushed; the PlayerPrefs.Save inside SaveAll or IncGameTaskLevel writes it
        // to disk.
        PlayerPrefs.SetInt("GameTaskLastType", lastType);

    }

    /// <summary>
    /// Returns the first slot holding the type, or -1 when no active slot has it. CheckGameTask,
    /// GetGameTaskLevel and IncGameTaskLevel all use this as a gate.
    /// </summary>
    public static int getIndexOfGameTaskFromType(GameTaskTypes type)
    {
        for (int i = 0; i < 3; i++)
        {
            if (GameTaskList[i].type == type)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Reports progress for one type. Calls for a type not in any slot, and calls for a task
    /// already finished, are ignored. DISTANCE, COLLECT_CASH, DRIFTDISTANCE and JUMP add val to the
    /// stored total. Every other type replaces the stored value with val, so callers pass the
    /// current session figure. Nothing is saved here; persistence needs SaveAll.
    /// </summary>
    public static void CheckGameTask(GameTaskTypes type, int val)
    {
        int indexInList = getIndexOfGameTaskFromType(type);

        if (indexInList > -1)
        {

            switch (type)
            {
                case GameTaskTypes.RACE_1ST_FINISH:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            // Overwrites the value; reaching the fixed target of 1 is enough to
                            // finish, regardless of level.
                            GameTaskList[indexInList].val = val;
                            if (GameTaskList[indexInList].val >= RACE_1ST_FINISH_TARGET)
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                // The text is built before any level change, so it names the
                                // target that was just reached.
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);

                            }
                        }



                    }
                    break;

                case GameTaskTypes.TIMETRIAL:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val = val;
                            if (GameTaskList[indexInList].val >= TIMETRIAL_TARGET)
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }




                    }
                    break;

                case GameTaskTypes.INTERCEPTION:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val = val;
                            if (GameTaskList[indexInList].val >= INTERCEPTION_TARGET)
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }



                    }
                    break;

                // Accumulating type. For example, at DISTANCE_LEVEL 1 the target is 20000 + 2000 =
                // 22000, and a stored 21000 plus a reported 1500 gives 22500, which finishes the
                // task.
                case GameTaskTypes.DISTANCE:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                            {
                                GameTaskList[indexInList].val += val;
                                if (GameTaskList[indexInList].val >= getTargetValueFromType(GameTaskTypes.DISTANCE))
                                {
                                    GameTaskList[indexInList].isFinished = true;
                                    isNewGameTaskComplete = true;
                                    newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                                }
                            }
                       



                    }
                    break;

                // Session type: the value reported replaces the previous one, so only a single
                // report at or above the target finishes the task.
                case GameTaskTypes.DISTANCE_INGAME:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val = val;
                            if (GameTaskList[indexInList].val >= getTargetValueFromType(GameTaskTypes.DISTANCE_INGAME))
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }

                    }
                    break;

                case GameTaskTypes.DISTANCE_WITHOUTHIT_INGAME:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val = val;
                            if (GameTaskList[indexInList].val >= getTargetValueFromType(GameTaskTypes.DISTANCE_WITHOUTHIT_INGAME))
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }


                    }
                    break;

                case GameTaskTypes.HIT_TO_RIVAL:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val = val;
                            if (GameTaskList[indexInList].val >= getTargetValueFromType(GameTaskTypes.HIT_TO_RIVAL))
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }



                    }
                    break;

                case GameTaskTypes.COLLECT_CASH_INGANE:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val =val;
                            if (GameTaskList[indexInList].val >= getTargetValueFromType(GameTaskTypes.COLLECT_CASH_INGANE))
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }




                    }
                    break;

                // Accumulating cash total. At level 2 the target is 2500 + 2 * 1000 = 4500.
                case GameTaskTypes.COLLECT_CASH:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val += val;
                            if (GameTaskList[indexInList].val >= getTargetValueFromType(GameTaskTypes.COLLECT_CASH))
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }




                    }
                    break;

                case GameTaskTypes.DRIFTDISTANCE:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val += val;
                            // Computes the same threshold as
                            // getTargetValueFromType(DRIFTDISTANCE): for example, 5000 + 2 * 500 =
                            // 6000 at level 2.
                            if (GameTaskList[indexInList].val >= DRIFTDISTANCE_TARGET + DRIFTDISTANCE_LEVEL * 500)
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }


                    }
                    break;

                case GameTaskTypes.DRIFTDISTANCE_INGAME:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val = val;
                            // Matches getTargetValueFromType(DRIFTDISTANCE_INGAME). The per-level
                            // step is COLLECT_CASH_INGANE_TARGET, which is 100, so level 3 needs
                            // 1000 + 300 = 1300.
                            if (GameTaskList[indexInList].val >= DRIFTDISTANCE_INGAME_TARGET + COLLECT_CASH_INGANE_TARGET * DRIFTDISTANCE_INGAME_LEVEL)
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }

                    }
                    break;

                case GameTaskTypes.ESCAPE_COP:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val = val;
                            // Same formula as getTargetValueFromType(ESCAPE_COP): level 0 needs 1,
                            // and level 2 needs 5.
                            if (GameTaskList[indexInList].val >= ESCAPE_COP_TARGET + ESCAPE_COP_LEVEL*2)
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }



                    }
                    break;

                // Accumulating jump count. At level 1 the target is 10 + 5 = 15.
                case GameTaskTypes.JUMP:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val += val;
                            if (GameTaskList[indexInList].val >= getTargetValueFromType(GameTaskTypes.JUMP))
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }

                    }
                    break;

                case GameTaskTypes.JUMP_INGAME:
                    {
                        if (!GameTaskList[indexInList].isFinished)
                        {
                            GameTaskList[indexInList].val = val;
                            // Same formula as getTargetValueFromType(JUMP_INGAME): level 1 needs 4
                            // jumps in one report.
                            if (GameTaskList[indexInList].val >= JUMP_INGAME_TARGET + JUMP_INGAME_LEVEL*2)
                            {
                                GameTaskList[indexInList].isFinished = true;
                                isNewGameTaskComplete = true;
                                newGameTaskText = MissionControl.GetGameTaskText(GameTaskList[indexInList].type, GameTaskList[indexInList].val);
                            }
                        }


                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the stored level for a type only while that type occupies a slot. Otherwise it
    /// returns 0, even if a higher level is saved.
    /// </summary>
    public static int GetGameTaskLevel(GameTaskTypes type)
    {
        int indexInList = getIndexOfGameTaskFromType(type);

        if (indexInList > -1)
        {

            switch (type)
            {
                case GameTaskTypes.RACE_1ST_FINISH:
                    {
                        return RACE_1ST_FINISH_LEVEL;

                    }

                case GameTaskTypes.TIMETRIAL:
                    {
                        return TIMETRIAL_LEVEL;

                    }

                case GameTaskTypes.INTERCEPTION:
                    {
                        return INTERCEPTION_LEVEL; 
                    }

                case GameTaskTypes.DISTANCE:
                    {
                        return DISTANCE_LEVEL;
                    }

                case GameTaskTypes.DISTANCE_INGAME:
                    {
                        return DISTANCE_INGAME_LEVEL;
                    }

                case GameTaskTypes.DISTANCE_WITHOUTHIT_INGAME:
                    {
                        return DISTANCE_WITHOUTHIT_INGAME_LEVEL;
                    }

                case GameTaskTypes.HIT_TO_RIVAL:
                    {
                        return HIT_TO_RIVAL_LEVEL;
                    }

                case GameTaskTypes.COLLECT_CASH_INGANE:
                    {
                        return COLLECT_CASH_INGANE_LEVEL;
                    }

                case GameTaskTypes.COLLECT_CASH:
                    {
                        return COLLECT_CASH_LEVEL;
                    }

                case GameTaskTypes.DRIFTDISTANCE:
                    {
                        return DRIFTDISTANCE_LEVEL;
                    }

                case GameTaskTypes.DRIFTDISTANCE_INGAME:
                    {
                        return DRIFTDISTANCE_INGAME_LEVEL;
                    }

                case GameTaskTypes.ESCAPE_COP:
                    {
                        return ESCAPE_COP_LEVEL;
                    }

                case GameTaskTypes.JUMP:
                    {
                        return JUMP_LEVEL;
                    }

                case GameTaskTypes.JUMP_INGAME:
                    {
                        return JUMP_INGAME_LEVEL;
                    }
            }
        }

        // Reached when the type is in no slot, or is a value the switch does not list.
        return 0;
    }

    /// <summary>
    /// Raises and persists the level of a type, but only if the type is in a slot. After
    /// updateTasks has replaced the slots, a previous type is no longer found and its level is left
    /// unchanged.
    /// </summary>
    public static void IncGameTaskLevel(GameTaskTypes type)
    {
        int indexInList = getIndexOfGameTaskFromType(type);

        if (indexInList > -1)
        {

            switch (type)
            {
                case GameTaskTypes.RACE_1ST_FINISH:
                    {
                        // Each case increments the in-memory level and writes it under the
                        // matching key, so the next Awake restores it.
                        RACE_1ST_FINISH_LEVEL++;
                        PlayerPrefs.SetInt("RACE_1ST_FINISH_LEVEL", RACE_1ST_FINISH_LEVEL);

                    }
                    break;

                case GameTaskTypes.TIMETRIAL:
                    {
                        TIMETRIAL_LEVEL++;
                        PlayerPrefs.SetInt("TIMETRIAL_LEVEL", TIMETRIAL_LEVEL);

                    }
                    break;

                case GameTaskTypes.INTERCEPTION:
                    {
                        INTERCEPTION_LEVEL++;
                        PlayerPrefs.SetInt("INTERCEPTION_LEVEL", INTERCEPTION_LEVEL);
                    }
                    break;

                case GameTaskTypes.DISTANCE:
                    {
                        DISTANCE_LEVEL++;
                        PlayerPrefs.SetInt("DISTANCE_LEVEL", DISTANCE_LEVEL);
                    }
                    break;

                case GameTaskTypes.DISTANCE_INGAME:
                    {
                        DISTANCE_INGAME_LEVEL++;
                        PlayerPrefs.SetInt("DISTANCE_INGAME_LEVEL", DISTANCE_INGAME_LEVEL);
                    }
                    break;

                case GameTaskTypes.DISTANCE_WITHOUTHIT_INGAME:
                    {
                        DISTANCE_WITHOUTHIT_INGAME_LEVEL++;
                        PlayerPrefs.SetInt("DISTANCE_WITHOUTHIT_INGAME_LEVEL", DISTANCE_WITHOUTHIT_INGAME_LEVEL);
                    }
                    break;

                case GameTaskTypes.HIT_TO_RIVAL:
                    {
                        HIT_TO_RIVAL_LEVEL++;
                        PlayerPrefs.SetInt("HIT_TO_RIVAL_LEVEL", HIT_TO_RIVAL_LEVEL);
                    }
                    break;

                case GameTaskTypes.COLLECT_CASH_INGANE:
                    {
                        COLLECT_CASH_INGANE_LEVEL++;
                        PlayerPrefs.SetInt("COLLECT_CASH_INGANE_LEVEL", COLLECT_CASH_INGANE_LEVEL);
                    }
                    break;

                case GameTaskTypes.COLLECT_CASH:
                    {
                        COLLECT_CASH_LEVEL++;
                        PlayerPrefs.SetInt("COLLECT_CASH_LEVEL", COLLECT_CASH_LEVEL);
                    }
                    break;

                case GameTaskTypes.DRIFTDISTANCE:
                    {
                        DRIFTDISTANCE_LEVEL++;
                        PlayerPrefs.SetInt("DRIFTDISTANCE_LEVEL", DRIFTDISTANCE_LEVEL);
                    }
                    break;

                case GameTaskTypes.DRIFTDISTANCE_INGAME:
                    {
                        DRIFTDISTANCE_INGAME_LEVEL++;
                        PlayerPrefs.SetInt("DRIFTDISTANCE_INGAME_LEVEL", DRIFTDISTANCE_INGAME_LEVEL);
                    }
                    break;

                case GameTaskTypes.ESCAPE_COP:
                    {
                        ESCAPE_COP_LEVEL++;
                        PlayerPrefs.SetInt("ESCAPE_COP_LEVEL", ESCAPE_COP_LEVEL);
                    }
                    break;

                case GameTaskTypes.JUMP:
                    {
                        JUMP_LEVEL++;
                        PlayerPrefs.SetInt("JUMP_LEVEL", JUMP_LEVEL);
                    }
                    break;

                case GameTaskTypes.JUMP_INGAME:
                    {
                        JUMP_INGAME_LEVEL++;
                        PlayerPrefs.SetInt("JUMP_INGAME_LEVEL", JUMP_INGAME_LEVEL);
                    }
                    break;
            }
        }

        // Flushes to disk on every call, including calls where the type was not found and nothing
        // changed.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Writes every slot and flushes. Indexing assumes the three slots created in Awake already
    /// exist.
    /// </summary>
    public static void SaveAll()
    {
        for (int i = 0; i < 3; i++)
        {
            GameTaskList[i].save();
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Computes a type's target as base + level * step. RACE_1ST_FINISH, TIMETRIAL and INTERCEPTION
    /// have no step. Types the switch does not list return 0.
    /// </summary>
    public static int getTargetValueFromType(GameTaskTypes type)
    {
        int retVal = 0;
        switch (type)
        {
            case GameTaskTypes.RACE_1ST_FINISH:
                {
                    retVal = MissionControl.RACE_1ST_FINISH_TARGET;
                }
                break;

            case GameTaskTypes.TIMETRIAL:
                {
                    retVal = MissionControl.TIMETRIAL_TARGET;
                }
                break;

            case GameTaskTypes.INTERCEPTION:
                {
                    retVal = MissionControl.INTERCEPTION_TARGET;
                }
                break;

            case GameTaskTypes.DISTANCE:
                {
                    // Level 0 gives 20000, and level 3 gives 20000 + 6000 = 26000.
                    retVal = MissionControl.DISTANCE_TARGET + DISTANCE_LEVEL * 2000;  
                }
                break;

            case GameTaskTypes.DISTANCE_INGAME:
                {
                    retVal = MissionControl.DISTANCE_INGAME_TARGET + DISTANCE_INGAME_LEVEL * 500;
                }
                break;

            case GameTaskTypes.DISTANCE_WITHOUTHIT_INGAME:
                {
                    // The step reuses COLLECT_CASH_INGANE_TARGET, which is 100, so level 2 gives
                    // 1000 + 200 = 1200.
                    retVal = MissionControl.DISTANCE_WITHOUTHIT_INGAME_TARGET + DISTANCE_WITHOUTHIT_INGAME_LEVEL * COLLECT_CASH_INGANE_TARGET;
                }
                break;

            case GameTaskTypes.HIT_TO_RIVAL:
                {
                    retVal = MissionControl.HIT_TO_RIVAL_TARGET + HIT_TO_RIVAL_LEVEL * 2;
                }
                break;

            case GameTaskTypes.COLLECT_CASH_INGANE:
                {
                    // The base doubles as the step, so the target is 100 * (level + 1): 300 at
                    // level 2.
                    retVal = MissionControl.COLLECT_CASH_INGANE_TARGET + COLLECT_CASH_INGANE_LEVEL * MissionControl.COLLECT_CASH_INGANE_TARGET;
                }
                break;

            case GameTaskTypes.COLLECT_CASH:
                {
                    retVal = MissionControl.COLLECT_CASH_TARGET + MissionControl.COLLECT_CASH_LEVEL * 1000;
                }
                break;

            case GameTaskTypes.DRIFTDISTANCE:
                {
                    retVal = MissionControl.DRIFTDISTANCE_TARGET + MissionControl.DRIFTDISTANCE_LEVEL * 500;
                }
                break;

            case GameTaskTypes.DRIFTDISTANCE_INGAME:
                {
                    // Step of 100 per level: 1000 at level 0 and 1200 at level 2.
                    retVal = MissionControl.DRIFTDISTANCE_INGAME_TARGET + MissionControl.DRIFTDISTANCE_INGAME_LEVEL * MissionControl.COLLECT_CASH_INGANE_TARGET;
                }
                break;

            case GameTaskTypes.ESCAPE_COP:
                {
                    retVal = MissionControl.ESCAPE_COP_TARGET + MissionControl.ESCAPE_COP_LEVEL * 2;
                }
                break;

            case GameTaskTypes.JUMP:
                {
                    retVal = MissionControl.JUMP_TARGET + MissionControl.JUMP_LEVEL * 5;
                }
                break;

            case GameTaskTypes.JUMP_INGAME:
                {
                    retVal = MissionControl.JUMP_INGAME_TARGET + MissionControl.JUMP_INGAME_LEVEL * 2;
                }
                break;
        }

        // Stays 0 for any type not matched above.
        return retVal;
    }

    /// <summary>
    /// Counts over the list's actual length; it returns 0 before Awake has filled the list.
    /// </summary>
    public static int finishedGameTaskCount()
    {
        int retVal = 0;

        for (int i = 0; i < GameTaskList.Count; i++)
        {
            if (GameTaskList[i].isFinished)
            {
                retVal++;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Builds the display line for a type using the target for its current level. Only the
    /// accumulating types show the current val. Distances go through GameData.GetDistanceString,
    /// while counts are shown as plain integers. Unlisted types give an empty string.
    /// </summary>
    public static string GetGameTaskText(GameTaskTypes type, int val)
    {
        // Computed up front so each case only formats it.
        int targetVal = getTargetValueFromType(type);
        string retstr = string.Empty;

        switch (type)
        {
            case GameTaskTypes.RACE_1ST_FINISH:
                {
                    retstr = "FINISH " + targetVal + " RACE 1ST";
                }
                break;

            case GameTaskTypes.TIMETRIAL:
                {
                    retstr = "MAKE BEST TIME IN " + targetVal + " TIME TRIAL"; 
                }
                break;

            case GameTaskTypes.INTERCEPTION:
                {
                    retstr = "MAKE BEST TIME IN " + targetVal + " INTERCEPTOR"; 
                }
                break;

            case GameTaskTypes.DISTANCE_INGAME:
                {
                    retstr = "REACH " + GameData.GetDistanceString(targetVal) + " IN A SINGLE SESSION"; 
                }
                break;

            case GameTaskTypes.DISTANCE:
                {
                    // For DISTANCE at level 0 with val 12000, this shows the 20000 target followed
                    // by the current 12000, both passed through GameData.GetDistanceString.
                    retstr = "REACH " + GameData.GetDistanceString(targetVal) + " IN TOTAL (Current " + GameData.GetDistanceString(val) + ")"; 
                }
                break;

            case GameTaskTypes.DISTANCE_WITHOUTHIT_INGAME:
                {
                    retstr = "REACH " + GameData.GetDistanceString(targetVal) + " IN ONE GAME WITHOUT HIT ANY VEHICLE"; 
                }
                break;

            case GameTaskTypes.HIT_TO_RIVAL:
                {
                    retstr = "HIT TO " + targetVal + " RIVAL IN A SINGLE SESSION";
                }
                break;

            case GameTaskTypes.COLLECT_CASH_INGANE:
                {
                    retstr = "COLLECT " + targetVal + " CASH IN A SINGLE SESSION"; 
                }
                break;

            case GameTaskTypes.COLLECT_CASH:
                {
                    retstr = "COLLECT " + targetVal + " CASH IN TOTAL (Current " + val + ")"; 
                }
                break;

            case GameTaskTypes.DRIFTDISTANCE:
                {
                    retstr = "DRIFT " + GameData.GetDistanceString(targetVal) + " IN TOTAL (Current " + GameData.GetDistanceString(val) + ")"; 
                }
                break;

            case GameTaskTypes.DRIFTDISTANCE_INGAME:
                {
                    retstr = "DRIFT " + GameData.GetDistanceString(targetVal) + " IN A SINGLE SESSION";  
                }
                break;

            case GameTaskTypes.ESCAPE_COP:
                {
                    retstr = "ESCAPE FROM " + targetVal + " COP(S) IN A SINGLE SESSION"; 
                }
                break;

            case GameTaskTypes.JUMP:
                {
                    retstr = "JUMP " + targetVal + " TIMES IN TOTAL (Current " + val + ")"; 
                }
                break;

            case GameTaskTypes.JUMP_INGAME:
                {
                    retstr = "JUMP " + targetVal + " TIMES  IN A SINGLE SESSION";
                }
                break;
        }

        return retstr;
    }

    /// <summary>
    /// Returns true when every slot is finished, and also when the list is empty.
    /// </summary>
    public static bool isAllTaskFinished()
    {
        bool retVal = true;
        foreach (var task in GameTaskList)
        {
            if (!task.isFinished)
            {
                retVal = false;
            }
        }


        return retVal;
    }

    /// <summary>
    /// Levels up only finished tasks. It must run while their types are still in the slots, because
    /// IncGameTaskLevel looks the type up by slot.
    /// </summary>
    public static void incLevelOfAllTask()
    {
        foreach (var task in GameTaskList)
        {
            if (task.isFinished)
            {
                IncGameTaskLevel(task.type);
            }
        }
    }

    /// <summary>
    /// Replaces every slot in order. Because each pick avoids the types held by all three slots, a
    /// slot cannot keep its own type, and it cannot take the type of a slot not yet replaced. All
    /// progress resets to unfinished with val 0, and the result is saved.
    /// </summary>
    public static void updateTasks()
    {
        for (int i = 0; i < GameTaskList.Count; i++)
        {
            generateGameTask(i);
        }
        SaveAll();
    }
}
