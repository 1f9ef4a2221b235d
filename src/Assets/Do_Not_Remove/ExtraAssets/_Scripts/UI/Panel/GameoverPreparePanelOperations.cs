/*
 * Fills in the game-over panel when it is enabled, scoring the finished run from shared static
 * game state and writing the result, reward and star colour into the UI. OnEnable is the single
 * entry point. It reports the loss to a multiplayer peer and shows the free-ride or event
 * sub-panel. It then dispatches to one of three scoring routines by game type, checks mission
 * completion for a level-up and schedules the game-over sound. Scoring reads GameIstatistics and
 * GameData and writes GameIstatistics.successCash back to that shared state. A gold-tier finish in
 * single player also rotates the current spawn point's type, raises its difficulty and persists
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameoverPreparePanelOperations : MonoBehaviour
{
    public GameObject eventPanel;
    public GameObject freeRidePanel;
    public Image starImage;
    public Text resultText;
    public Text priceText;
    public Text freeRideTitleText;
    public Text winnerText;

    /// <summary>
    /// Reset to false on every enable and set to true only by updateSpawnPoint, so after OnEnable
    /// it is true only if this result advanced a spawn point.
    /// </summary>
    public static bool isSpawnUpdated = false;


    AudioSource audioSource;

    AudioClip gameOverClip;

    void Awake()
    {
        gameOverClip = Resources.Load<AudioClip>("Sounds/gameover");
        audioSource = gameObject.AddComponent<AudioSource>();
        // Unity priorities run from 0 (most important) to 256, so 255 lets nearly any other source
        // take a voice first when voices run short.
        audioSource.priority = 255;
        audioSource.playOnAwake = false;
        audioSource.loop = false;
    }

    void OnEnable()
    {
        // Cleared before scoring so a flag left over from an earlier game-over does not carry into
        // this one; only a gold-tier single-player result sets it again.
        isSpawnUpdated = false;

        eventPanel.SetActive(false);
        freeRidePanel.SetActive(false);

        // The LOST message is sent only while the peer is recorded as PLAYING; setting the state
        // to LOST right after means a later enable will not send it again unless something sets
        // PLAYING back.
        if(MultiPlayerHelper.MP_OTHER_CURRENT_STATE == (int)MultiPlayerState.PLAYING)
        {
            MultiPlayerHelper.sendRealTimeMessageSTATE(GameMultiState.LOST);
        }

        MultiPlayerHelper.MP_OTHER_CURRENT_STATE = GameMultiState.LOST;

        if(GameData.CURRENT_GAME_TYPE == GameType.FREE_RIDE)
        {
            freeRidePanel.SetActive(true);
        }
        else
        {
            eventPanel.SetActive(true);
        }

        // FREE_RIDE only shows its own panel; no result, reward or star is computed for it.
        switch (GameData.CURRENT_GAME_TYPE)
        {
            case GameType.TIMETRIAL:
                prepareTimeTrialAndInterceptor();
                break;
            case GameType.RACE:
                prepareRace();
                break;
            case GameType.INTERCEPTOR:
                // Single-player interceptor uses the time-trial rules, while multiplayer
                // interceptor scores by which side the player drove.
                if (GameData.CURRENT_GAME_MODE == GameMode.SINGLE)
                {
                    prepareTimeTrialAndInterceptor();
                }
                else
                {
                    prepareInterceptorMulti();
                }
                break;
            case GameType.FREE_RIDE:
                break;
        }

        // When every task is finished, the player level and task levels are raised and the tasks
        // refreshed, in that order. isLevelUp is then left true for later screens to read.
        GameIstatistics.checkCollectCash();
        if (MissionControl.isAllTaskFinished())
        {
            GameData.incLevel();
            MissionControl.incLevelOfAllTask();
            MissionControl.updateTasks();
            GameIstatistics.isLevelUp = true;
        }

        // Invoke runs on scaled time, so the 0.05 s delay only elapses while Time.timeScale is
        // above zero.
        Invoke("playGameOverSound", 0.05f);
    }
    public void playGameOverSound()
    {
        // Volume is read at play time, so a changed sound setting applies to the next game-over
        // without re-creating the source.
        if (GameData.isSoundEnabled)
        {
            audioSource.volume = GameData.soundVolume;
            audioSource.PlayOneShot(gameOverClip);
        }
    }
    /// <summary>
    /// Decides the outcome in priority order: a wrecked car (health 0 or less) beats an escaped
    /// rival, which beats the time tiers. The tiers are tested against TARGET_TIME_1, then _2, then
    /// _3 with strict less-than, and the first test the time passes wins. For example, with targets
    /// 60, 75 and 90 s, a time of 70 s fails the first test and gets REWARD_2 with the second-tier
    /// star colour. Needs a Player-tagged object carrying BaseCarControl in the scene when the
    /// panel is enabled.
    /// </summary>
    void prepareTimeTrialAndInterceptor()
    {
        starImage.gameObject.SetActive(false);

        BaseCarControl player = GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>();

        if(player.health <= 0)
        {
            resultText.color = Color.red;
            resultText.text = "WRECKED";
            priceText.text = "0";
        }
        else
        {
            // The rival check only applies to INTERCEPTOR; in a time trial the flag is ignored
            // even if set.
            if (GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR && GameIstatistics.rivalEscaped)
            {
                resultText.color = Color.red;
                resultText.text = "RIVAL ESCAPED";
                priceText.text = "0";
            }
            else
            {
                resultText.color = Color.white;
                if (GameIstatistics.raceTime < GameData.TARGET_TIME_1)
                {
                    GameIstatistics.successCash = GameData.CURRENT_REWARD_1;
                    starImage.gameObject.SetActive(true);
                    starImage.color = new Color(1, 0.8f, 0);

                    // Only the top tier advances the spawn point and counts toward missions and
                    // the hard-difficulty achievement; lower tiers only set cash and star.
                    updateSpawnPoint();

                    if (GameData.CURRENT_GAME_TYPE == GameType.TIMETRIAL)
                    {
                        MissionControl.CheckGameTask(GameTaskTypes.TIMETRIAL, 1);
                        
                        if(GameData.isSocialEnabled && GameData.CURRENT_GAME_DIFICULTY == GameDifficulty.HARD)
                        {
                            PlayGameServices.unlockAchievement("YOUR_TIMETRIAL_HARD_ACHIEVEMENT_ID", true);
                        }
                    }
                    else
                    {
                        MissionControl.CheckGameTask(GameTaskTypes.INTERCEPTION, 1);

                        if (GameData.isSocialEnabled && GameData.CURRENT_GAME_DIFICULTY == GameDifficulty.HARD)
                        {
                            PlayGameServices.unlockAchievement("YOUR_INTERCEPTION_HARD_ACHIEVEMENT_ID", true);
                        }
                    }
                }
                else if (GameIstatistics.raceTime < GameData.TARGET_TIME_2)
                {
                    GameIstatistics.successCash = GameData.CURRENT_REWARD_2;
                    starImage.gameObject.SetActive(true);
                    starImage.color = new Color(0.74f, 0.43f, 0.43f);
                }
                else if (GameIstatistics.raceTime < GameData.TARGET_TIME_3)
                {
                    GameIstatistics.successCash = GameData.CURRENT_REWARD_3;
                    starImage.gameObject.SetActive(true);
                    starImage.color = new Color(0.749f, 0.749f, 0.749f);
                }
                else
                {
                    resultText.color = Color.red;
                    resultText.text = "TIMEOUT";
                    priceText.text = "0";
                    // Returning here skips the time and reward lines below, so a timeout shows
                    // TIMEOUT and 0 rather than the elapsed time.
                    return;
                }

                resultText.text = GameData.GetTimeString(GameIstatistics.raceTime);
                priceText.text = GameIstatistics.successCash.ToString();
            }
        }
    }

    /// <summary>
    /// Scores multiplayer interception by the role in MultiPlayerHelper.currentInterceptorAs. As
    /// POLICE it follows the single-player rules: a wreck or an escaped rival ends early, and the
    /// lowest-numbered target the time is under decides the tier. Any other role uses greater-than
    /// tests checked from TARGET_TIME_1 down, and a time above none of them is BUSTED. Only the
    /// first tier shows YOU WIN; winnerText is cleared first so the other outcomes leave it blank.
    /// </summary>
    void prepareInterceptorMulti()
    {
        starImage.gameObject.SetActive(false);
        winnerText.text = string.Empty;

        BaseCarControl player = GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>();

        resultText.color = Color.white;

        if (MultiPlayerHelper.currentInterceptorAs == CarType.POLICE)
        {
            if (player.health <= 0)
            {
                resultText.color = Color.red;
                resultText.text = "WRECKED";
                priceText.text = "0";
                return;
            }
            else
            {
                if (MultiPlayerHelper.currentInterceptorAs == CarType.POLICE && GameIstatistics.rivalEscaped)
                {
                    resultText.color = Color.red;
                    resultText.text = "RIVAL ESCAPED";
                    priceText.text = "0";
                    return;
                }

                if (GameIstatistics.raceTime < GameData.TARGET_TIME_1)
                {
                    GameIstatistics.successCash = GameData.CURRENT_REWARD_1;
                    starImage.gameObject.SetActive(true);
                    starImage.color = new Color(1, 0.8f, 0);
                    winnerText.color = Color.yellow;
                    winnerText.text = "YOU WIN";
                }
                else if (GameIstatistics.raceTime < GameData.TARGET_TIME_2)
                {
                    GameIstatistics.successCash = GameData.CURRENT_REWARD_2;
                    starImage.gameObject.SetActive(true);
                    starImage.color = new Color(0.74f, 0.43f, 0.43f);
                }
                else if (GameIstatistics.raceTime < GameData.TARGET_TIME_3)
                {
                    GameIstatistics.successCash = GameData.CURRENT_REWARD_3;
                    starImage.gameObject.SetActive(true);
                    starImage.color = new Color(0.749f, 0.749f, 0.749f);
                }
                else
                {
                    resultText.color = Color.red;
                    resultText.text = "TIMEOUT";
                    priceText.text = "0";
                    return;
                }
            }
        }
        else
        {
            // For example, if TARGET_TIME_1 is 60 s, a time of 65 s takes this branch and reward
            // 1; a time at or below all three targets falls through to BUSTED.
            if (GameIstatistics.raceTime > GameData.TARGET_TIME_1)
            {
                GameIstatistics.successCash = GameData.CURRENT_REWARD_1;
                starImage.gameObject.SetActive(true);
                starImage.color = new Color(1, 0.8f, 0);
                winnerText.color = Color.yellow;
                winnerText.text = "YOU WIN";
            }
            else if (GameIstatistics.raceTime > GameData.TARGET_TIME_2)
            {
                GameIstatistics.successCash = GameData.CURRENT_REWARD_2;
                starImage.gameObject.SetActive(true);
                starImage.color = new Color(0.74f, 0.43f, 0.43f);
            }
            else if (GameIstatistics.raceTime > GameData.TARGET_TIME_3)
            {
                GameIstatistics.successCash = GameData.CURRENT_REWARD_3;
                starImage.gameObject.SetActive(true);
                starImage.color = new Color(0.749f, 0.749f, 0.749f);
            }
            else
            {
                resultText.color = Color.red;
                resultText.text = "BUSTED";
                priceText.text = "0";
                return;
            }
        }

        resultText.text = GameData.GetTimeString(GameIstatistics.raceTime);
        priceText.text = GameIstatistics.successCash.ToString();
    }

    /// <summary>
    /// Rewards by GameIstatistics.racePosition rather than time: positions 1 to 3 map to REWARD_1
    /// to REWARD_3 and the matching star colour. Only 1st place advances the spawn point, counts
    /// the first-finish mission and can unlock the hard achievement. A position outside 1 to 3
    /// matches no reward case, so the star stays hidden and the price shows successCash as it
    /// already was. In multiplayer, winnerText reads YOU WIN only for position 1 and YOU LOSE
    /// otherwise.
    /// </summary>
    void prepareRace()
    {
        starImage.gameObject.SetActive(false);
        winnerText.text = string.Empty;

        BaseCarControl player = GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>();

        if (player.health <= 0)
        {
            resultText.color = Color.red;
            resultText.text = "WRECKED";
            priceText.text = "0";
        }
        else
        {
            resultText.color = Color.white;
            switch (GameIstatistics.racePosition)
            {
                case 1:
                    GameIstatistics.successCash = GameData.CURRENT_REWARD_1;
                    starImage.gameObject.SetActive(true);
                    starImage.color = new Color(1, 0.8f, 0);

                    updateSpawnPoint();
                    MissionControl.CheckGameTask(GameTaskTypes.RACE_1ST_FINISH, 1);

                    if (GameData.CURRENT_GAME_DIFICULTY == GameDifficulty.HARD && GameData.isSocialEnabled)
                    {
                        PlayGameServices.unlockAchievement("YOUR_RACE_HARD_ACHIEVEMENT_ID", true);
                    }

                    break;
                case 2:
                    GameIstatistics.successCash = GameData.CURRENT_REWARD_2;
                    starImage.gameObject.SetActive(true);
                    starImage.color = new Color(0.74f, 0.43f, 0.43f);
                    break;
                case 3:
                    GameIstatistics.successCash = GameData.CURRENT_REWARD_3;
                    starImage.gameObject.SetActive(true);
                    starImage.color = new Color(0.749f, 0.749f, 0.749f);
                    break;
            }

            if (GameData.CURRENT_GAME_MODE == GameMode.MULTI)
            {
                if (GameIstatistics.racePosition == 1)
                {
                    winnerText.color = Color.yellow;
                    winnerText.text = "YOU WIN";
                }
                else
                {
                    winnerText.color = Color.red;
                    winnerText.text = "YOU LOSE";
                }
            }

            // Only positions 1 to 4 have labels; any other value leaves resultText as it was.
            switch (GameIstatistics.racePosition)
            {
                case 1: resultText.text = "1st"; break;
                case 2: resultText.text = "2nd"; break;
                case 3: resultText.text = "3rd"; break;
                case 4: resultText.text = "4th"; break;
            }
            priceText.text = GameIstatistics.successCash.ToString();
        }
    }

    /// <summary>
    /// Single player only: saves the current spawn index under UPDATED_SPAWN_INDEX, then rotates
    /// that spawn point's event type from RACE to TIMETRIAL to INTERCEPTOR and back to RACE. It
    /// also raises the difficulty of the type just beaten. For example, a RACE point at EASY
    /// becomes a TIMETRIAL point with raceDifficulty MEDIUM. The change is persisted with sp.save()
    /// and flagged through isSpawnUpdated.
    /// </summary>
    void updateSpawnPoint()
    {
        if (GameData.CURRENT_GAME_MODE == GameMode.SINGLE)
        {
            LocationData.SpawnPoint sp = LocationData.spawnPoints[GameData.SPAWN_INDEX];

            PlayerPrefs.SetInt("UPDATED_SPAWN_INDEX", GameData.SPAWN_INDEX);
            // Save writes the preference to storage now instead of waiting for a normal
            // application quit.
            PlayerPrefs.Save();

            switch (sp.type)
            {
                case GameType.RACE:
                    sp.raceDifficulty = incDiff(sp.raceDifficulty);
                    sp.type = GameType.TIMETRIAL;
                    break;
                case GameType.TIMETRIAL:
                    sp.timeTrialDifficulty = incDiff(sp.timeTrialDifficulty);
                    sp.type = GameType.INTERCEPTOR;
                    break;
                case GameType.INTERCEPTOR:
                    sp.interceptorDifficulty = incDiff(sp.interceptorDifficulty);
                    sp.type = GameType.RACE;
                    break;
            }
            sp.save();
            GameoverPreparePanelOperations.isSpawnUpdated = true;
        }
    }

    /// <summary>
    /// Steps EASY to MEDIUM to HARD; HARD and any other value map to HARD, so repeated wins settle
    /// at HARD.
    /// </summary>
    GameDifficulty incDiff(GameDifficulty diff)
    {
        switch (diff)
        {
            case GameDifficulty.EASY: return GameDifficulty.MEDIUM;
            case GameDifficulty.MEDIUM: return GameDifficulty.HARD;
            default: return GameDifficulty.HARD;
        }
    }
}
