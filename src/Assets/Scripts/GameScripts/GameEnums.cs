public enum GameState { MAINMENU, SETTINGS, SELECTCAR, UPGRADECAR, SELECTLOCATION, SELECTGAMETYPE, SELECTDIFFICULTY, PREPARETOPLAY, READYTOPLAY, PLAY, PAUSE, GAMOVERPREPARE, GAMEOVER }
public enum GameType { RACE, TIMETRIAL, INTERCEPTOR, FREE_RIDE }
public enum GameMode { SINGLE, MULTI }
public enum GameDifficulty { EASY, MEDIUM, HARD }
public enum MetricType { METER, MILE }
public enum SteeringType { TILT, TOUCH }
public enum GFXQuality { LOW = 0, NORMAL = 1, HIGH = 2 }
public enum GameScenes { DISPATCHER = 0, INTRO = 1, MAINMENU = 2, GAMELOADING = 3, GAME = 4 }
public enum CarType { PLAYER, RIVAL, POLICE }

public enum GameTaskTypes
{
    NULL = 0, RACE_1ST_FINISH, TIMETRIAL, INTERCEPTION, DISTANCE, DISTANCE_INGAME, DISTANCE_WITHOUTHIT_INGAME, HIT_TO_RIVAL,
    COLLECT_CASH_INGANE, COLLECT_CASH, DRIFTDISTANCE, DRIFTDISTANCE_INGAME, ESCAPE_COP, JUMP, JUMP_INGAME
}

// type of GameIstatistics.EventInfoData: 0 a game event, 1 an objective
public static class EventType
{
    public const int EVENT = 0;
}

// the other player's state as MultiPlayerHelper.MP_OTHER_CURRENT_STATE carries it: 1 while playing, 0 when his game ended
public static class GameMultiState
{
    public const int LOST = 0;
}

// the STATE message carries it as an int (MAINMENU 0 = GameMultiState.LOST, PLAYING 1); READY: in the game scene, waiting for the start
public enum MultiPlayerState { MAINMENU, PLAYING, READY }

public interface ICarControl
{
    void Start_Controller(BaseCarControl baseCarControl);
    void Update_Controller();
    void FixedUpdate_Controller();
    void Destroy_Controller();
}

public interface IAIControl
{
    void AIUpdate();
    bool isDestroyed();
}
