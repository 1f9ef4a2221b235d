/*
 * Drives the in-race HUD. Each frame it smooths and shows speed, distance, the rev gauge, nitro
 * and camera field of view from the player car's static state, plus either the time-trial timer or
 * the race position depending on game type. Enabling and disabling the panel toggle the touch
 * input panel and call an Android activity method with a flag. It also shows queued event and
 * mission banners one at a time and a one-time help panel that freezes time. Escape and app
 * suspension both go to a pause that differs between single and multiplayer.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGamePanelOperations : MonoBehaviour
{
    public Image gauageImage;
    public Image nitroImage;
    public Text speedText;
    public Text distanceText;
    public Text cashText;
    public Text gearText;
    public Text metricText;
    public GameObject timePanel;
    public GameObject raceInfoPanel;
    public GameObject inputPanel;
    public Text targetTimeText;
    public Text currentTimeText;
    public Text raceInfoText;
    public Text eventText;
    public Text missionText;
    public GameObject eventDesc;
    public GameObject missionDesc;
    public GameObject helpPanel;
    public GameObject abortMultiPanel;
    public GameObject mirror;

    public Sprite pauseForSingleImg;
    public Sprite pauseForMultiImg;
    public Image pauseButtonImg;

    public Camera inGameCamera;

    private float speed;
    private BaseCarControl carControl;

    private float rpmCoef;


    public static bool eventTextReadyToShow;

    bool isHelpShowed;

    void OnEnable()
    {
        inputPanel.SetActive(true);
        missionText.text = string.Empty;
        eventText.text = string.Empty;

        if (GameData.CURRENT_GAME_MODE == GameMode.SINGLE)
        {
            pauseButtonImg.sprite = pauseForSingleImg;
        }
        else
        {
            pauseButtonImg.sprite = pauseForMultiImg;
        }


        if (GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR)
        {
            mirror.SetActive(true);
        }
        else
        {
            mirror.SetActive(false);
        }

        // The string "0" is passed on enable and "1" on disable, so the call pairs up with the one
        // in OnDisable over the panel's lifetime.
        GameData.CallAndroidMethodCurrentActivity("showBannerAd", "0");
    }

    void OnDisable()
    {
        if (inputPanel)
        {
            inputPanel.SetActive(false);
        }

        GameData.CallAndroidMethodCurrentActivity("showBannerAd", "1");
    }

    void Start()
    {
        isHelpShowed = PlayerPrefs.GetInt("IsHelpShowed", 0) == 0 ? false : true;

        timePanel.SetActive(false);
        raceInfoPanel.SetActive(false);
        if (GameData.CURRENT_GAME_TYPE == GameType.TIMETRIAL || GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR)
        {
            targetTimeText.text = GameData.GetTimeString(GameData.TARGET_TIME_1);
            timePanel.SetActive(true);
        }
        else if(GameData.CURRENT_GAME_TYPE == GameType.RACE)
        {
            raceInfoPanel.SetActive(true);
        }
    }

    void Update()
    {
        // Shown once ever: the PlayerPrefs flag is written before pausing, and only after a run
        // passes 1 second of race time. Setting timeScale and fixedDeltaTime to 0 freezes time and
        // physics until closeHelpPanel restores them.
        if(!isHelpShowed && GameIstatistics.raceTime > 1)
        {
            isHelpShowed = true;
            PlayerPrefs.SetInt("IsHelpShowed", 1);
            PlayerPrefs.Save();
            helpPanel.SetActive(true);
            Time.timeScale = 0;
            Time.fixedDeltaTime = 0;
        }

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            pauseGame();
        }

        checkForEventText();
        //Speed Manager
        if (!carControl)
        {
            if (GameObject.FindGameObjectWithTag("Player") != null)
            {
                carControl = GameObject.FindGameObjectWithTag("Player").GetComponent<BaseCarControl>();

                rpmCoef = carControl.maxRpmForSound / 9000;
            }
        }
        else
        {
            // Exponential smoothing that keeps 10% of the shown value: a shown value of 100 and a
            // current speed of 120 give 0.1*100 + 0.9*120 = 118.
            speed = speed*0.1f + GameIstatistics.currentSpeed*0.9f;
            speedText.text = GameData.GetSpeedString(speed);

            distanceText.text = GameData.GetDistanceString(GameIstatistics.distance);

            // The gauge fill is engineRpm scaled by rpmCoef (maxRpmForSound over 9000). The field
            // of view below widens by 8 degrees per unit of engineRpm; for example, engineRpm 0.5
            // gives 63 before the aspect factor.
            gauageImage.fillAmount = PlayerCarController.engineRpm * rpmCoef;
            nitroImage.fillAmount = PlayerCarController.nitroFuelVal*0.5f;

            inGameCamera.fieldOfView = (59f + PlayerCarController.engineRpm*8) * GameData.aspectCorrection;

            // Slowly changing text is refreshed every 10th frame, so its strings are rebuilt less
            // often; the gear is shown one-based.
            if (Time.frameCount % 10 == 0)
            {
                cashText.text = GameIstatistics.getEarnedCash() + "";
                switch (GameData.CURRENT_METRIC_TYPE)
                {
                    case MetricType.METER: metricText.text = "km/h"; break;
                    case MetricType.MILE: metricText.text = "mph"; break;
                }
                gearText.text = (PlayerCarController.currentGear + 1) + "";
            }
        }

        if (GameData.CURRENT_GAME_TYPE == GameType.TIMETRIAL || GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR)
        {

            currentTimeText.text = GameData.GetTimeWithMilisString(GameIstatistics.raceTime);

            // Turns red once fewer than 5 seconds remain to TARGET_TIME_1, and stays red after
            // that target is passed because the difference goes negative.
            if((GameData.TARGET_TIME_1 - GameIstatistics.raceTime)<5)
            {
                currentTimeText.color = Color.red;
            }
            else
            {
                currentTimeText.color = Color.white;
            }


        }
        else if(GameData.CURRENT_GAME_TYPE == GameType.RACE)
        {

            // The field size shown is 4 in single player and 2 in multiplayer; any position behind
            // first is shown in red.
            raceInfoText.text = "POS " + GameIstatistics.racePosition + (GameData.CURRENT_GAME_MODE == GameMode.SINGLE ? "/4" : "/2");

            if(GameIstatistics.racePosition>1)
            {
                raceInfoText.color = Color.red;
            }
            else
            {
                raceInfoText.color = Color.white;
            }
        }

    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            pauseGame();
        }
    }
    public void changeCameraPosition()
    {
        // Cycles 0 to 4, then wraps to 0, giving five camera positions.
        GameData.CURRENT_CAMERA_POSITON += 1;

        if (GameData.CURRENT_CAMERA_POSITON > 4)
        {
            GameData.CURRENT_CAMERA_POSITON = 0;
        }
    }

    public void pauseGame()
    {
        // Single player pauses through the global game state; multiplayer shows the abort dialog
        // instead of changing the state.
        if (GameData.CURRENT_GAME_MODE == GameMode.SINGLE)
        {
            GameData.CURRENT_GAME_STATE = GameState.PAUSE;
        }
        else
        {
            abortMultiPanel.SetActive(true);
        }
    }

    void checkForEventText()
    {
        // Shows at most one queued entry per trigger: the flag is cleared on dequeue and stays
        // false until other code sets it again, so the remaining entries wait in the queue
        // meanwhile.
        if (eventTextReadyToShow)
        {
            if (GameIstatistics.eventDescQueue.Count > 0)
            {
                eventTextReadyToShow = false;

                GameIstatistics.EventInfoData infoData = GameIstatistics.eventDescQueue.Dequeue();
                if (infoData.type == EventType.EVENT)
                {
                    eventText.text = infoData.desc;
                    eventDesc.GetComponent<Animator>().SetBool("isEnabled", true);
                }
                else
                {
                    missionText.text = infoData.desc;
                    missionDesc.GetComponent<Animator>().SetBool("isEnabled", true);
                }
            }
        }
    }
    public void closeHelpPanel()
    {
        Time.timeScale = 1;
        // Restores normal speed with a 0.025 s physics step, which is 0.025 times the timeScale of
        // 1.
        Time.fixedDeltaTime = 0.025f * Time.timeScale;
        helpPanel.SetActive(false);
    }
}
