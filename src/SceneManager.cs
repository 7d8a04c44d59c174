/*
 * Runs the main scene as a singleton state machine over unlock, setup, gameplay and post-game
 * states. Awake marks the state as Transitioning and starts Load. Load initialises the
 * progression, mission, record and stats managers in that order, waiting on those that report
 * Initialized, then builds the state objects from prefabs and applies settings. StartScene then
 * picks the first state. Every transition is wrapped in fades on ScreenFaderUtil.StateChangeFader,
 * whose completion callbacks do the actual state swap, reload a scene or quit. CurrentState
 * announces each change through GameEvents.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Platform;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using Assets.Scripts.Stats;
using Assets.Scripts.Settings;
using Assets.Scripts.Utility;
using DarkTonic.MasterAudio;
using log4net;
using System;
using Assets.Scripts.Services;
using Assets.Scripts.Leaderboards;
using Assets.Scripts.Tournaments;
using Events;
using InControl;
using BombGame;

/// <summary>
/// SceneManager manages the game states and the transitions between them.
/// </summary>
public class SceneManager : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger(typeof(SceneManager));

    //*****************************
    // Prefabs
    //*****************************

    public Prefabs Prefabs;
    public GameObject UnlockStatePrefab;
    public GameObject SetupStatePrefab;
    public GameObject GameplayStatePrefab;
    public GameObject PostGameStatePrefab;
    public GameObject InputManagerPrefab;
    /// <summary>
    /// Scene reloaded by ResetGame, which is also how ReturnToSetupState gets back to setup.
    /// </summary>
    public string MainSceneName = "mainScene";
    /// <summary>
    /// Fade length shared by QuitGame, Exit and ReturnToSetupState.
    /// </summary>
    public float RapidFadeInTime = 0.5f;

    //*****************************
    // Private Variables
    //*****************************

    protected State currentState;
    /// <summary>
    /// Set at the end of StartScene; until then Update does not tick the services.
    /// </summary>
    protected bool sceneStarted;
    protected bool isResettingOrientation;

    //*****************************
    // State
    //*****************************

    public enum State
    {
        /// <summary>
        /// The state where a mission is running.
        /// </summary>
        Gameplay,
        /// <summary>
        /// The state where you're picking a mission.
        /// </summary>
        Setup,
        /// <summary>
        /// The state where you've finished a mission. Yay! Or not...
        /// </summary>
        PostGame,
        /// <summary>
        /// The state where we are partway through changing state.
        /// </summary>
        Transitioning,
        /// <summary>
        /// Might change things that you can unlock for getting reach parts of the game in the future. Currently states.
        /// </summary>
        Unlock,
        /// <summary>
        /// When the player has indicated they wish to quit.
        /// </summary>
        Quitting
    }

    public SceneManager.State CurrentState
    {
        get { return currentState; }

        protected set
        {
            // The event fires before the field is stored, so a handler that reads CurrentState
            // still sees the previous state.
            if (GameEvents.OnGameStateChange != null)
                GameEvents.OnGameStateChange(value);

            currentState = value;
        }
    }

    /// <summary>
    /// Records the state Exit was called from, just before it switches to Transitioning.
    /// </summary>
    private SceneManager.State stateBeforeQuitting;

    public static SceneManager Instance { get; protected set; }

    public PlayerController PlayerController { get; protected set; }

    public SetupState SetupState { get; protected set; }
    public GameplayState GameplayState { get; protected set; }
    public PostGameState PostGameState { get; protected set; }
    public UnlockState UnlockState { get; protected set; }

    public AnalyticsManager AnalyticsManager { get; protected set; }

    /// <summary>
    /// Checks the states in a fixed priority (gameplay, setup, unlock, post-game) and returns the
    /// first whose room is active in the hierarchy, or null if none is.
    /// </summary>
    public Room CurrentRoom
    {
        get
        {
            Room room = null;
            if (GameplayState != null && GameplayState.Room != null && GameplayState.Room.gameObject.activeInHierarchy)
            {
                room = GameplayState.Room;
            }
            else if (SetupState != null && SetupState.Room != null && SetupState.Room.gameObject.activeInHierarchy)
            {
                room = SetupState.Room.GetComponent<Room>();
            }
            else if (UnlockState != null && UnlockState.Room != null && UnlockState.Room.activeInHierarchy)
            {
                room = UnlockState.Room.GetComponent<Room>();
            }
            else if (PostGameState != null && PostGameState.Room != null && PostGameState.Room.gameObject.activeInHierarchy)
            {
                room = PostGameState.Room.GetComponent<Room>();
            }
            return room;
        }
    }

    /// <summary>
    /// Null whenever CurrentRoom is null.
    /// </summary>
    public ShadowInfo ShadowInfo
    {
        get
        {
            ShadowInfo shadowInfo = null;
            Room room = CurrentRoom;
            if (room != null)
            {
                shadowInfo = room.ShadowInfo;
            }
            return shadowInfo;
        }
    }

    void Awake()
    {
        // Set before anything loads, so Exit ignores requests while Load is still running.
        CurrentState = State.Transitioning;
        SceneManager.Instance = this;

        PlayerController = AbstractPlatformUtil.Instance.PlayerController;

        AnalyticsManager = new AnalyticsManager();

        StartCoroutine(Load());
    }

	protected void OnDestroy()
	{
        // Stops analytics before the singleton reference is dropped.
        AnalyticsManager.Stop();
		SceneManager.Instance = null;
	}

    IEnumerator Load()
    {
        // Tracks whether any wait below yielded. Load must spend at least one frame before
        // StartScene.
        bool hasWaitedAFrame = false;

        // Wait for the progression manager to initialize.
        ProgressionManager.Instance.Initialize();
        while (!ProgressionManager.Instance.Initialized)
        {
            hasWaitedAFrame = true;
            // Yielding 0 resumes on the next frame, so this polls the flag once per frame.
            yield return 0;
        }

        // Not waited on, unlike the managers around it.
        MissionManager.Instance.Initialize();

        // Before we proceed, wait for the records manager to initialize.
        RecordManager.Instance.Initialize();
        while (!RecordManager.Instance.Initialized)
        {
            hasWaitedAFrame = true;
            yield return 0;
        }

        // Before we proceed, wait for the stats manager to initialize.
        StatsManager.Instance.Initialize();
        while (!StatsManager.Instance.Initialized)
        {
            hasWaitedAFrame = true;
            yield return 0;
        }

        // Now that we've loaded stuff, lets spawn the game states.
        CreateGameStates();

        // Finish loading the services now that all data is loaded.
        AbstractServices.Instance.OnDataLoaded();

        // Attempt to bulk-submit scores if the service system supports it.
        if (AbstractServices.Instance.SupportsBulkLeaderboardSubmission())
        {
            // Create a leaderboard bulk submission
            LeaderboardBulkSubmissionWorker bulkLeaderboardSubmitWorker = new LeaderboardBulkSubmissionWorker();
            // Runs only on service backends that report bulk leaderboard support.
            bulkLeaderboardSubmitWorker.SubmitAllUnreportedScores();
        }

        // Update prefs
        UpdateSoundSettings(false);
        // Sound is applied with updateVolume false at startup. Graphics applies anti-aliasing and,
        // in VR, starts the mirroring coroutine.
        UpdateGraphicsSettings();

        // If we never waited for anything, we need to wait a frame to allow for all the stuff to initialize.
        if (!hasWaitedAFrame)
            yield return 0;

        // Starts the game!
        StartScene();
    }

    void CreateGameStates()
    {
        logger.Info("Creating game states...");

        // Each prefab is optional. A missing one leaves its property null, which CurrentRoom and
        // StartScene check for.
        if (UnlockStatePrefab)
        {
            // Each state is parented under this manager with unit scale, so it lives and dies with
            // the manager's object.
            UnlockState = (Instantiate(UnlockStatePrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<UnlockState>();
            UnlockState.transform.parent = transform;
            UnlockState.transform.localScale = Vector3.one;
        }

        if (SetupStatePrefab)
        {
            SetupState = (Instantiate(SetupStatePrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<SetupState>();
            SetupState.transform.parent = transform;
            SetupState.transform.localScale = Vector3.one;
        }

        if (GameplayStatePrefab)
        {
            GameplayState = (Instantiate(GameplayStatePrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<GameplayState>();
            GameplayState.transform.parent = transform;
            GameplayState.transform.localScale = Vector3.one;
        }

        if (PostGameStatePrefab)
        {
            PostGameState = (Instantiate(PostGameStatePrefab, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<PostGameState>();
            PostGameState.transform.parent = transform;
            PostGameState.transform.localScale = Vector3.one;
        }
    }

    void StartScene()
    {
        // Decides which hardware level is applied below. Both unlock branches and the setup branch
        // count as setup.
        bool isSetup = true;

        // And then fade in and get everything going!
        if (UnlockState && (!ProgressionManager.Instance.HasUnlockedCurrentBombClass() ||
            !ProgressionManager.Instance.HasWatchedGameOverview() ||
            (!ProgressionManager.Instance.HasCompletedControlsTutorial() && !KTInputManager.Instance.IsMotionControlMode())))
        {
            // We've never unlocked the current bomb class...
            EnterUnlockState(global::UnlockState.DisplayType.FirstLaunch);
        }

        else if (UnlockState && DemoManager.Instance.Settings.AlwaysShowControlsTutorial && !KTInputManager.Instance.IsMotionControlMode())
        {
            // Always show the controls tutorial.
            EnterUnlockState(global::UnlockState.DisplayType.Controls);
        }

        else if (SetupState)   // Normal launch
        {
            // Normal launch, taken when the unlock conditions above do not hold and a setup state
            // exists.
            EnterSetupState();
        }

        else
        {
            // Just skip to gameplay state.
            isSetup = false;
            // Reached only when no setup state exists and neither unlock branch applies, so a
            // gameplay state is required here.
            FadeIn(GameplayState.FadeInTime);
            CurrentState = State.Gameplay;
            GameplayState.EnterState();
        }

        if (isSetup)
        {
            AbstractPlatformUtil.Instance.SetHardwareLevelsSetup();
        }
        else
        {
            AbstractPlatformUtil.Instance.SetHardwareLevelsGameplay();
        }

        // Enables the per-frame service updates in Update.
        sceneStarted = true;
    }

    public void EnterUnlockState(UnlockState.DisplayType type)
    {
        CurrentState = State.Unlock;
        // The state is entered first and the screen fades in over it; EnterTransitionComplete runs
        // only once the fade-in finishes.
        UnlockState.EnterState(type);
        FadeIn(UnlockState.FadeInTime, () =>
        {
            UnlockState.EnterTransitionComplete();
        });
    }

    public void EnterUnlockStateFromSetup(UnlockState.DisplayType type)
    {
        // Setup is prepared before the fade-out, and only exited once the screen is black.
        SetupState.PrepareForExitState();
        FadeOut(SetupState.FadeOutTime, () =>
        {
            // We'll change the state here so that ExitState doesn't Freeze our only current state.
            CurrentState = State.Unlock;
            SetupState.ExitState();

            UnlockState.EnterState(type);
            FadeIn(UnlockState.FadeInTime, () =>
            {
                UnlockState.EnterTransitionComplete();
            });
        });
    }

    public void EnterSetupState()
    {
        // The state is switched before the unlock state exits.
        CurrentState = State.Setup;

        if (UnlockState)
        {
            UnlockState.ExitState();
        }

        // Saves progression, records and stats each time setup is entered, including after the
        // unlock screens.
        SaveData();
        FadeIn(SetupState.FadeInTime);
        SetupState.EnterState();
    }

    public void EnterGameplayState(bool isRetry)
    {
        CurrentState = State.Transitioning;

        // A retry has no setup state to leave, so it uses a fixed 2-second fade instead of setup's
        // fade-out time.
        float fadeTime = 2.0f;
        if (!isRetry)
        {
            SetupState.PrepareForExitState();
            fadeTime = SetupState.FadeOutTime;
        }

        // The overlay stays on through the scene load; FadeIn is what disables it again.
        LoadingOverlay.Instance.Enable();
        FadeOut(fadeTime, () =>
        {
            if (isRetry)
            {
                // Only retries save here. The first entry into gameplay relies on the save done
                // when setup was entered.
                SaveData();
            }

            if (!isRetry)
            {
                SetupState.ExitState();
            }

            AbstractPlatformUtil.Instance.SetHardwareLevelsLoading();

			// Retries and VR load the gameplay scene directly; other cases go through the loading
			// scene.
			if(isRetry || AbstractPlatformUtil.Instance.IsVRMode())
            {
				Application.LoadLevel("gameplayScene");
            }
			else
            {
	            Application.LoadLevel("gameplayLoadingScene");
            }
        });
    }

    /// <summary>
    /// Sequence: wait fadeOutDelay, fade out over fadeOutTime, wait fadeInDelay, then run
    /// fadeInDelegate. For BombDefused (6, 3, 1, 2) that is a 6 s wait, a 3 s fade-out, a 1 s
    /// pause, then a 2 s fade-in to post-game.
    /// </summary>
    public void EnterPostGameState(float fadeOutDelay, float fadeOutTime, float fadeInDelay, float fadeInTime, bool success, Action onFadeOutComplete = null)
    {
		CurrentState = State.Transitioning;

        // The caller's callback runs first. Then the state flips to PostGame and gameplay exits
        // before post-game is entered and faded in.
        Action fadeInDelegate = () =>
        {
            // Call the completion
            if (onFadeOutComplete != null)
                onFadeOutComplete();

            CurrentState = State.PostGame;
            GameplayState.ExitState();
            PostGameState.EnterState(success);
            FadeIn(fadeInTime);
        };

        // In a tournament with post-game skipping, the post-game screen is replaced. The round is
        // finalised, the next turn starts, and the game goes straight back to setup.
        if (TournamentManager.Instance.IsRunningTournament() && DemoManager.Instance.Settings.SkipTournamentPostGame)
        {
            fadeInDelegate = () =>
            {
                if (onFadeOutComplete != null)
                    onFadeOutComplete();

                // Now finalize the round - this is what will change bests and such.
                RecordManager.Instance.FinalizeRound();

                // Start the next turn!
                TournamentManager.Instance.CurrentTournament.StartNextTurn();

                // Now dive into the setup state
                ReturnToSetupState();
            };
        }


        // Wait for a few seconds to let the music play.
        if (fadeOutDelay <= 0.0f)
        {
            // A zero fade-out delay skips the delay coroutine and fades out immediately.
            FadeOut(fadeOutTime, () =>
            {
                StartCoroutine(Util.PerformDelegateAfterDelayRoutine(fadeInDelay, fadeInDelegate));
            });
        }

        else
        {
            StartCoroutine(Util.PerformDelegateAfterDelayRoutine(fadeOutDelay, delegate() {
                FadeOut(fadeOutTime, () =>
                {
                    StartCoroutine(Util.PerformDelegateAfterDelayRoutine(fadeInDelay, fadeInDelegate));
                });
            }));
        }
    }

	/// <summary>
	/// Writes progression, records and stats save data, in that order.
	/// </summary>
	public void SaveData()
	{
		// Save data!
		ProgressionManager.Instance.WriteProgressionSaveData();
		RecordManager.Instance.WriteRecordsSaveData();
		StatsManager.Instance.WriteStatsSaveData();
	}

	public void QuitGame()
	{
		// Marks the state Transitioning so Exit ignores calls made during the quit fade.
		CurrentState = State.Transitioning;

		float fadeTime = RapidFadeInTime;
		FadeOut(fadeTime, () =>
		{
			Application.Quit();
		});
	}

	void Update()
	{
		if (sceneStarted)
		{
			AbstractServices.Instance.OnUpdate();
		}
	}

    /// <summary>
    /// Clears the loading overlay and fades the screen from black to clear. Music starts rising 0.1
    /// s later, from FadeInMusicRoutine.
    /// </summary>
    public void FadeIn(float fadeTime, VoidDelegate onComplete = null)
    {
        logger.Info("Fading in...");

        // Sneaky trick - let's fade in the music after we're already partway-faded-in.
        StartCoroutine(FadeInMusicRoutine(fadeTime));

		LoadingOverlay.Instance.Disable();

        // hold is false, so the fader stops drawing once the overlay reaches transparent.
        ScreenFaderUtil.StateChangeFader.FadeIn(Color.black, fadeTime, false, onComplete);
    }

    protected IEnumerator FadeInMusicRoutine(float fadeTime)
    {
        yield return new WaitForSeconds(0.1f);

        MusicManager.Instance.FadeToVolume(1.0f, fadeTime);
    }

    public void FadeOut(float fadeTime, VoidDelegate onComplete = null)
    {
        logger.Info("Fading out...");

        // Music is given 0.1 s less than the screen, so for a 3 s fade the music reaches silence
        // at 2.9 s.
        MusicManager.Instance.FadeToVolume(0.0f, fadeTime-0.1f);

        // hold is true, so the black overlay keeps drawing after the fade, including across a
        // scene load.
        ScreenFaderUtil.StateChangeFader.FadeToBlack(fadeTime, true, onComplete);
    }

	public void ReturnToSetupState()
	{
		LoadingOverlay.Instance.Enable();

		// Music is faded explicitly only when leaving Gameplay. The restart path below fades the
		// screen but not the music.
		if (CurrentState == State.Gameplay)
            MusicManager.Instance.FadeToVolume(0.0f, RapidFadeInTime);

		// No delay either before or after the fade. The reset then reloads the main scene.
		FadeOutAndRestart(RapidFadeInTime, 0.0f, 0.0f);
	}

    // Called when the player completes a bomb
    public void BombDefused(Action onCompletedWithoutExplosion)
    {
        // Acts only during Gameplay, so a defuse after the state has moved on does nothing.
        if (CurrentState == State.Gameplay)
            EnterPostGameState(6.0f, 3.0f, 1.0f, 2.0f, true, onCompletedWithoutExplosion);
    }

    // Called when the clock runs out on a bomb
    public void BombExploded()
    {
        // Cancels coroutines already running on this manager, such as a pending post-game sequence
        // from a defuse, before starting its own. With zero fade-out time the screen goes black at
        // once, then after 4 s post-game fades in over 2 s.
        StopAllCoroutines();
        EnterPostGameState(0.0f, 0.0f, 4.0f, 2.0f, false);
    }

    //*****************************
    // Resetting
    //*****************************

    public void FadeOutAndRestart(float fadeDuration, float delay, float restartDelay)
    {
        // Marks the state Transitioning so Exit is ignored until the restart.
        CurrentState = State.Transitioning;

        StartCoroutine(DelayedFadeOutRoutine(fadeDuration, delay, restartDelay, () =>
        {
            ResetGame();
        }));
    }

    /// <summary>
    /// Waits delay if positive, fades to black and holds, waits completionDelay, then invokes
    /// onComplete. The callback is called without a null check.
    /// </summary>
    protected IEnumerator DelayedFadeOutRoutine(float fadeDuration, float delay, float completionDelay, VoidDelegate onComplete)
    {
        if (delay > 0.0f)
        {
            logger.InfoFormat("Waiting {0} seconds before fade out...", delay);
            yield return new WaitForSeconds(delay);
        }

        logger.Info("Fading out...");

        ScreenFaderUtil.StateChangeFader.FadeToBlack(fadeDuration, true, delegate() {
            logger.InfoFormat("Waiting {0} seconds before completing fade...", completionDelay);
            StartCoroutine(Util.PerformDelegateAfterDelayRoutine(completionDelay, () =>
            {
                onComplete();
            }));
        });
    }

    public void ResetGame()
    {
        logger.Info("Resetting game!");

        // Stops analytics, the audio mixer and the hardware levels before the main scene is
        // reloaded.
        AnalyticsManager.Stop();

        // Stop mixing
        MasterAudio.StopMixer();

        AbstractPlatformUtil.Instance.SetHardwareLevelsLoading();

        Application.LoadLevel(MainSceneName);
    }

    public void Exit()
    {
        // Ignored while any transition is running, so repeated calls during the fade do nothing.
        if (CurrentState != State.Transitioning)
        {
            logger.Info("Fading out and exiting.");

            stateBeforeQuitting = CurrentState;
            CurrentState = State.Transitioning;

            // Music fades 0.1 s faster than the screen, as in FadeOut.
            MusicManager.Instance.FadeToVolume(0.0f, RapidFadeInTime-0.1f);

            ScreenFaderUtil.StateChangeFader.FadeToBlack(RapidFadeInTime, true, delegate () {
                // Restores the platform's original quality level before quitting.
                QualitySettings.SetQualityLevel(AbstractPlatformUtil.Instance.OriginalQualityLevel);
                CurrentState = State.Quitting;
                AbstractPlatformUtil.Instance.QuitApplication();
            });
        }
    }

    public void UpdateSoundSettings(bool updateVolume)
    {
        // The stored volumes are divided by 100, so a setting of 75 becomes 0.75.
        float musicVolume = PlayerSettingsManager.Instance.PlayerSettings.MusicVolume / 100.0f;
        float sfxVolume = PlayerSettingsManager.Instance.PlayerSettings.SFXVolume / 100.0f;

        MusicManager.Instance.SetVolume(musicVolume, updateVolume);
        // The SFX setting is applied as MasterAudio's master volume.
        MasterAudio.MasterVolumeLevel = sfxVolume;
    }

    public void UpdateGraphicsSettings()
    {
        AbstractPlatformUtil.Instance.SetAntiAliasing(PlayerSettingsManager.Instance.PlayerSettings.AntiAliasing);
        if (AbstractPlatformUtil.Instance.IsVRMode())
        {
            StartCoroutine(Util.FixMirroringBug());
        }
    }

    public void StartMission(string missionId, int seed)
    {
        GameplayState.MissionToLoad = missionId;
        // Freeplay settings are cleared, and the id and seed go to the gameplay state before it
        // loads.
        GameplayState.FreeplaySettings = null;
        GameplayState.BombSeedToUse = seed;

        // Passes false, so this follows the first-entry path that prepares and exits setup.
        SceneManager.Instance.EnterGameplayState(false);
    }

    public void ResetRoom()
    {
        CurrentRoom.ResetRoom();
    }
}
