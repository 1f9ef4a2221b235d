/*
 * Plays the player car's audio. Start_Controller loads clips from Resources and adds AudioSources
 * for brake, nitro and crash sounds, plus a looping siren in interceptor games. Update_Controller
 * then sets their volumes each frame from the sound toggle, game state, drift flag, nitro flag and
 * the static crashType request. It also feeds carEngineSound an rpm derived from
 * PlayerCarController.engineRpm. Start_Controller must run first, because the update reads the
 * baseCarControl and the sources it stores.
 */
using UnityEngine;

public class PlayerCarSoundController : MonoBehaviour, ICarControl
{
    private BaseCarControl baseCarControl;
    public CarSoundFx carEngineSound;

    /// <summary>
    /// engineRpm is multiplied by maxRpm and then clamped to [minRpm, maxRpm]. For example, 0.5
    /// gives 3000, and 0.1 gives 600, which is raised to 1000.
    /// </summary>
    public float maxRpm = 6000.0f;
    public float minRpm = 1000.0f;

    private AudioClip brakeClip;
    private AudioClip nitroClip;
    private AudioClip crashClip;
    private AudioClip smallCrashClip;
    private AudioClip sirenClip;

    private AudioSource brakeAudioSource;
    private AudioSource nitroAudioSource;
    private AudioSource crashAudioSource;
    private AudioSource sirenAudioSource;

    private float oldRpm;

    /// <summary>
    /// Static, so it is shared by every instance. 0 plays the full crash clip and 1 plays the small
    /// crash at 0.6 scale. -1 means nothing is pending. Update_Controller plays the request once
    /// and then resets it to -1.
    /// </summary>
    public static int crashType = -1;

    private float tunnelVal;
    /// <summary>
    /// Smoothed brake-loop volume, kept between frames so Lerp can ease toward its target.
    /// </summary>
    private float brakeVal;
    /// <summary>
    /// Current nitro volume, kept separately so the fade-out can lerp down from it.
    /// </summary>
    private float nitroVolumeVal;

    public void Start_Controller(BaseCarControl baseCarControl)
    {
        this.baseCarControl = baseCarControl;

        carEngineSound.start();

        brakeClip = Resources.Load<AudioClip>("Sounds/brakeLoop");
        nitroClip = Resources.Load<AudioClip>("Sounds/nitro");
        crashClip = Resources.Load<AudioClip>("Sounds/crash");
        smallCrashClip = Resources.Load<AudioClip>("Sounds/smallCrash");

        brakeAudioSource = gameObject.AddComponent<AudioSource>();
        brakeAudioSource.clip = brakeClip;
        // The brake loop plays continuously from the start at zero volume. Only the volume changes
        // in Update_Controller make it audible.
        brakeAudioSource.volume = 0;
        brakeAudioSource.playOnAwake = true;
        brakeAudioSource.loop = true;
        brakeAudioSource.dopplerLevel = 0;
        brakeAudioSource.minDistance = 50;
        brakeAudioSource.maxDistance = 100;

        nitroAudioSource = gameObject.AddComponent<AudioSource>();
        nitroAudioSource.clip = nitroClip;
        nitroAudioSource.volume = 0;
        nitroAudioSource.playOnAwake = false;
        nitroAudioSource.loop = false;
        nitroAudioSource.minDistance = 20;
        nitroAudioSource.maxDistance = 100;

        // No clip is assigned because PlayOneShot passes the clip on each call.
        crashAudioSource = gameObject.AddComponent<AudioSource>();          
        crashAudioSource.volume = 0;
        crashAudioSource.playOnAwake = false;
        crashAudioSource.loop = false;
        crashAudioSource.minDistance = 20;
        crashAudioSource.maxDistance = 100;

        brakeAudioSource.Play();

        // The siren exists only in the game scene of an interceptor game. Otherwise
        // sirenAudioSource stays null, which is why later code checks it before use.
        if (GameData.GetCurrentScene() == GameScenes.GAME && GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR)
        {
            sirenClip = Resources.Load<AudioClip>("Sounds/policeSiren");
            sirenAudioSource = gameObject.AddComponent<AudioSource>();
            sirenAudioSource.clip = sirenClip;
            sirenAudioSource.volume = 0;
            sirenAudioSource.playOnAwake = true;
            sirenAudioSource.loop = true;
            sirenAudioSource.minDistance = 20;
            sirenAudioSource.maxDistance = 100;
            sirenAudioSource.dopplerLevel = 0;
            sirenAudioSource.Play();
        }
    }

    public void Update_Controller()
    {
        if (baseCarControl.carType == CarType.PLAYER)
        {
            // With sound off, a pending crash request is discarded rather than kept for when sound
            // returns.
            if (!GameData.isSoundEnabled)
            {
                carEngineSound.stop();
                brakeAudioSource.volume = 0;
                nitroAudioSource.volume = 0;
                crashType = -1;

                if (sirenAudioSource)
                {
                    sirenAudioSource.volume = 0;
                }
            }
            else if (GameData.isSoundEnabled)
            {
                carEngineSound.start();

                if (GameData.CURRENT_GAME_TYPE == GameType.INTERCEPTOR && sirenAudioSource)
                {
                    if (GameData.CURRENT_GAME_STATE == GameState.PLAY || GameData.CURRENT_GAME_STATE == GameState.GAMOVERPREPARE)
                    {
                        sirenAudioSource.volume = GameData.soundVolume * 0.5f;
                    }
                    else
                    {
                        sirenAudioSource.volume = 0;
                    }
                }

                if (GameData.CURRENT_GAME_STATE == GameState.PLAY || GameData.CURRENT_GAME_STATE == GameState.GAMOVERPREPARE)
                {
                    if (CarDriftEffectControl.isDrifting)
                    {
                        // The factor 8 * deltaTime is about 0.13 at 60 fps, so each frame closes
                        // roughly 13% of the gap to the target volume.
                        brakeVal = Mathf.Lerp(brakeVal, GameData.soundVolume, 8 * Time.deltaTime);
                    }
                    else
                    {
                        brakeVal = Mathf.Lerp(brakeVal, 0, 8 * Time.deltaTime);
                    }
                }
                else
                {
                    // Outside play, the brake volume snaps to zero instead of fading.
                    brakeVal = 0;
                }
                brakeAudioSource.volume = brakeVal;
                if (crashType > -1)
                {
                    switch (crashType)
                    {
                        case 0: crashAudioSource.volume = GameData.soundVolume;
                            crashAudioSource.PlayOneShot(crashClip); break;
                        case 1: crashAudioSource.volume = GameData.soundVolume;
                            // The 0.6 scale multiplies the source volume, so the small crash plays
                            // at 60% of soundVolume.
                            crashAudioSource.PlayOneShot(smallCrashClip, 0.6f); break;
                    }

                    crashType = -1;
                }

                if (baseCarControl.playerCarController.isNitro) // nitro
                {
                    // A new burst starts only after the previous fade has finished and playback
                    // has stopped. Holding nitro therefore does not restart the clip every frame.
                    if (nitroVolumeVal <= 0.01f && !nitroAudioSource.isPlaying)
                    {
                        nitroVolumeVal = GameData.soundVolume;

                        nitroAudioSource.volume = nitroVolumeVal;
                        nitroAudioSource.Play();
                    }
                }
                else // off nitro
                {
                    if (nitroAudioSource.isPlaying)
                    {
                        // At 60 fps the factor 3 * deltaTime is 0.05, so the volume drops about 5%
                        // per frame until it falls below 0.001 and the source stops.
                        nitroVolumeVal = Mathf.Lerp(nitroVolumeVal, 0, 3 * Time.deltaTime);
                        nitroAudioSource.volume = nitroVolumeVal;

                        if (nitroVolumeVal <= 0.001f)
                        {
                            nitroAudioSource.Stop();
                        }
                    }
                    else
                    {
                        nitroVolumeVal = 0;
                    }
                }

                if (GameData.CURRENT_GAME_STATE == GameState.PAUSE)
                {
                    // Mute silences nitro during pause without stopping it or touching
                    // nitroVolumeVal.
                    nitroAudioSource.mute = true;
                }
                else
                {
                    nitroAudioSource.mute = false;
                }
            }

            float diffRpm = PlayerCarController.engineRpm - oldRpm;
            oldRpm = PlayerCarController.engineRpm;

            // This block runs whether sound is enabled or not. In the disabled case the engine was
            // already stopped above.
            float rpm = Mathf.Clamp(PlayerCarController.engineRpm * maxRpm, minRpm, maxRpm);

            if (GameData.CURRENT_GAME_STATE != GameState.PLAY)
            {
                // Outside PLAY the rpm is forced to 0, below minRpm, so the engine pitch drops
                // even during GAMOVERPREPARE.
                rpm = 0;
            }

            carEngineSound.rpm = rpm;
            if (GameData.CURRENT_GAME_STATE == GameState.PLAY || GameData.CURRENT_GAME_STATE == GameState.GAMOVERPREPARE || GameData.GetCurrentScene() == GameScenes.MAINMENU)
            {
                // The engine is audible during play, during game-over preparation, and anywhere in
                // the main menu scene.
                carEngineSound.volume = GameData.DEFAULT_CAR_SOUND_VOLUME * GameData.soundVolume;
            }
            else
            {
                carEngineSound.volume = 0;
            }
        }
    }

    public void FixedUpdate_Controller()
    {
    }

    public void Destroy_Controller()
    {
    }
}
