/*
 * Runs one bomb round in the gameplay scene. Awake builds an inactive room from an override prefab
 * or a random pooled one, plus a PaceMaker and a BombGenerator that uses the room's bomb casing
 * override. EnterState then picks the mission from the static MissionToLoad, generates the bomb,
 * wires the room's selectable tree and starts the timed intro in StartRound. OnWin and OnDetonate
 * both end through OnRoundEnd, which freezes the real-time clock. Other scenes pass data in
 * through the static fields, as FreeplayDevice does with FreeplaySettings and MissionToLoad.
 */
using System;
using System.Collections;
using Assets.Scripts.Missions;
using Assets.Scripts.Pacing;
using Assets.Scripts.Records;
using Assets.Scripts.Rules;
using Assets.Scripts.UI;
using DarkTonic.MasterAudio;

using UnityEngine;
using Component = UnityEngine.Component;
using Random = UnityEngine.Random;
using Assets.Scripts.Settings;
using Assets.Scripts.Props;
using log4net;
using Assets.Scripts.Progression;
using System.Collections.Generic;
using Assets.Scripts;

public class GameplayState : MonoBehaviour {

	protected static ILog Logger = LogManager.GetLogger("State");

    // Freeplay hack
    public static FreeplaySettings FreeplaySettings;

    public static string MissionToLoad;

    /// <summary>
    /// -1 means a random seed is picked; any other value is used as the bomb seed.
    /// </summary>
    public static int BombSeedToUse = -1;

    public float FadeInTime = 2.0f;
    public float FadeOutTime = 2.0f;
    public static System.Action OnLightsOnEvent;
    public Mission Mission;

    public ObjectPool GameplayRoomPool;

	/// <summary>
	/// When set, this replaces the random pool choice and also supplies the bomb casing override
	/// handed to BombGenerator.
	/// </summary>
	public static GameObject GameplayRoomPrefabOverride = null;

	protected GameObject roomGO;
    public Bomb Bomb { get; protected set; }
    public GameplayRoom Room { get; protected set; }
    /// <summary>
    /// Real-time round bounds, null until the round starts or ends; read by GetElapsedRealTime.
    /// </summary>
    protected float? realTimeRoundStart = null;
    protected float? realTimeRoundEnd = null;
    protected GameObject lightBulb;
    protected PaceMaker paceMaker;
    protected BombGenerator bombGenerator;


    void Awake()
    {
		GameObject gameplayRoomPrefab =  GameplayRoomPrefabOverride == null ? GameplayRoomPool.GetRandomObject() : GameplayRoomPrefabOverride;
		roomGO = Instantiate(gameplayRoomPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		roomGO.transform.parent = this.transform;
		roomGO.transform.localScale = Vector3.one;

        lightBulb = GameObject.Find("LightBulb");
        RuleManager.Instance.Initialize(RuleManager.DEFAULT_SEED);
        // The room stays inactive until EnterState, so nothing of it shows before the round.
        roomGO.SetActive(false);

        paceMaker = new GameObject("PaceMaker").AddComponent<PaceMaker>();
        paceMaker.transform.parent = this.transform;
        realTimeRoundStart = null;
        realTimeRoundEnd = null;

		MusicManager.Instance.LoadRandomGameplayMusic();

		bombGenerator = Instantiate<BombGenerator>(Prefabs.Instance.BombGenerator);
		bombGenerator.transform.parent = transform;
		bombGenerator.BombPrefabOverride = roomGO.GetComponent<GameplayRoom>().BombPrefabOverride;
    }

	public void EnterState()
    {
        Logger.Info("Enter GameplayState");

		roomGO.SetActive(true);
		Room = roomGO.GetComponent<GameplayRoom>();

		System.Random generator = new System.Random();
		// If MissionToLoad is empty, Mission keeps its serialized value.
		if (!string.IsNullOrEmpty(GameplayState.MissionToLoad))
		{
			if (GameplayState.MissionToLoad.Equals(FreeplayMissionGenerator.FREEPLAY_MISSION_ID))
			{
				this.Mission = FreeplayMissionGenerator.Generate(GameplayState.FreeplaySettings);
			}
			else
			{
				Mission = MissionManager.Instance.GetMission(GameplayState.MissionToLoad);
			}
		}

        int bombGeneratorSeed = generator.Next();
        // Any seed other than -1 overrides the random one, which makes the generated bomb
        // repeatable.
        bool forceBombSeed = BombSeedToUse != -1;
	    if (forceBombSeed)
	    {
	        bombGeneratorSeed = BombSeedToUse;
            Logger.InfoFormat("Using custom bomb seed: {0}", BombSeedToUse);
        }

        this.Bomb = bombGenerator.CreateBomb(Mission.GeneratorSetting, Room.BombSpawnPosition, bombGeneratorSeed, BombTypeEnum.Default);
        SceneManager.Instance.AnalyticsManager.PublishBombState();
		
        //Setup Root Selectable
        Selectable roomSelectable = roomGO.GetComponent<Selectable>();
        int bombChildIndex = 1;
        // Child slot 1 is reserved for the bomb and made the default, so root selection lands on
        // the bomb; the main menu takes the first free slot after that.
        roomSelectable.Children[bombChildIndex] = Bomb.GetComponent<Selectable>();
        roomSelectable.DefaultSelectableIndex = bombChildIndex;

        int mainIndex = roomSelectable.GetNextEmptyChildIndex();
        roomSelectable.Children[mainIndex] = Room.MainMenu.Selectable;

        SceneManager.Instance.PlayerController.SetPosition(Room.PlayerSpawnPosition.position);

        Room.CombineStaticBatches();
        Room.SetInitialState();
        // The timer display stays dark until StartRound turns it on.
        Bomb.GetTimer().text.gameObject.SetActive(false);
        Bomb.GetTimer().LightGlow.enabled = false;

        Component bombComponent = Bomb.GetComponent<Selectable>();
        Selectable bombSelectable = bombComponent as Selectable;
        bombSelectable.Parent = roomSelectable;
        
        KTInputManager.Instance.RootSelectable = roomSelectable;
        KTInputManager.Instance.SelectRootDefault();
        KTInputManager.Instance.SelectableManager.GetCurrentSelectable().SetHighlight(false);

        MusicManager.Instance.PlayGameplayMusic();
        MusicManager.Instance.FadeToVolume(1.0f, FadeInTime);


        RecordManager.Instance.StartNewRound(Mission, this.Bomb, FreeplaySettings);
        
        StartCoroutine(StartRound());
    }

    public void ExitState()
    {
        StopAllCoroutines();
		roomGO.SetActive(false);
		if(Bomb != null)
			Bomb.gameObject.SetActive(false);

        KTInputManager.Instance.LetGo();
        KTInputManager.Instance.ClearSelection();
    }
    /// <summary>
    /// Intro timeline from the call: the room starts at 0 s, the timer display appears at 2 s,
    /// widgets, modules, lights and OnLightsOnEvent follow at 6 s, and the countdown and pacing
    /// start at 8 s.
    /// </summary>
    protected IEnumerator StartRound()
    {
        MirroredDisplayOverlay mirroredOverlay = SceneManager.Instance.PlayerController.CameraRig.GetMirroredDisplayOverlay();
        if (mirroredOverlay != null)
        {
            mirroredOverlay.ShowSpecatorWarning();
        }      

        realTimeRoundStart = Time.realtimeSinceStartup;

        Room.StartRound();
        yield return new WaitForSeconds(2f);

        Bomb.GetTimer().text.gameObject.SetActive(true);
        Bomb.GetTimer().LightGlow.enabled = true;
        yield return new WaitForSeconds(4f);

        Bomb.WidgetManager.ActivateAllWidgets();
        Bomb.ActivateComponents();

        Room.ActivateCeilingLights();

        if (OnLightsOnEvent != null)
        {
            OnLightsOnEvent();
        }

        // Selection is reset to the bomb only when nothing or a root child is selected, so a
        // player already holding something keeps it; motion control mode skips this.
        if (KTInputManager.Instance.GetCurrentSelectable() == null ||
            KTInputManager.Instance.GetCurrentSelectable().Parent == KTInputManager.Instance.RootSelectable)
        {
            if (!KTInputManager.Instance.IsMotionControlMode())
            {
                KTInputManager.Instance.SelectRootDefault();
            }
        }

        if (KTInputManager.Instance.IsMotionControlMode())
        {
            KTInputManager.Instance.SelectableManager.EnableMotionControls();
        }

        yield return new WaitForSeconds(2f);

        Bomb.GetTimer().StartTimer();
        paceMaker.StartRound(Mission);
    }

    public float GetTimeRemaining()
    {
        return Bomb.GetTimer().TimeRemaining;
    }

    public float AdjustTime(float realTime)
    {
        // Converts real seconds to timer seconds; e.g. at rate 2, 3 s of real time counts as 6 s.
        return Bomb.GetTimer().GetRate() * realTime;
    }

    public float GetTotalRoundTime()
    {
       return Mission.GeneratorSetting.TimeLimit;
    }

    public float GetElapsedRealTime()
    {
        // Returns 0 before the round starts, a growing value during it, and a fixed value once
        // OnRoundEnd has set the end.
        if (realTimeRoundStart.HasValue)
        {
            if (realTimeRoundEnd.HasValue)
            {
                return realTimeRoundEnd.Value - realTimeRoundStart.Value;
            }
            else
            {
                return Time.realtimeSinceStartup - realTimeRoundStart.Value;
            }
        }
        return 0f;
    }

    public void OnWin()
    {
        MasterAudio.PlaySoundAndForget("GameOver_Fanfare");
        // OnRoundEnd runs before SetResult, so the real time recorded is frozen at the end of the
        // round.
        OnRoundEnd();

        RecordManager.Instance.SetResult(GameResultEnum.Defused, Bomb.GetTimer().TimeElapsed, SceneManager.Instance.GameplayState.GetElapsedRealTime());
        MasterAudio.MuteBus("Distraction");
        
        SceneManager.Instance.BombDefused(
            () =>{
                    roomGO.GetComponent<Room>().OnRoundEnd();
                    ProgressionManager.Instance.RecordBeatMission(Mission.ID);
                }
            );
    }

    public void OnDetonate()
    {
        // Stopping coroutines halts an unfinished StartRound, so the timer and pacing never start
        // after a detonation.
        StopAllCoroutines();
        OnRoundEnd();

        roomGO.GetComponent<Room>().OnRoundEnd();
        MasterAudio.MuteBus("Distraction");
        MasterAudio.MuteBus("Normal");

        SceneManager.Instance.BombExploded();
    }

    protected void OnRoundEnd()
    {
        Logger.Info("OnRoundEnd()");

        realTimeRoundEnd = Time.realtimeSinceStartup;
        MusicManager.Instance.StopMusic();
        paceMaker.EndRound();
    }

	public PaceMaker GetPaceMaker()
	{
		return paceMaker;
	}
}
