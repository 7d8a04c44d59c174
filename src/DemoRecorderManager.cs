/*
 * Drives a demo session in the Recording or Playback state. Awake hands the project's mission and
 * seed to gameplay and starts platform setup. Start spawns the scene manager, strips leftover
 * recorders and enters InitialState. Every fixed step keeps searching by name for target objects
 * not yet found, attaching recorders or playback controllers to them, and then advances
 * CurrentTick. Playback controllers read that shared tick to pick their pose.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.DemoRecorder;
using Assets.Scripts.Platform;
using Assets.Scripts.VR;
using log4net;
using UnityEngine;

public class DemoRecorderManager : MonoBehaviour
{
	public GameObject SceneManagerPrefab;
	public GameObject SecondScreenManagerPrefab;
	public GameObject LoadingOverlayPrefab;

	public enum DemoStateEnum
	{
		None,
		Recording,
		Playback,
	}

	public DemoProject DemoProject;
	public DemoStateEnum InitialState;

	/// <summary>
	/// Both maps are keyed by target name. They stop a target from getting a second component on a
	/// later search.
	/// </summary>
	protected Dictionary<string, GameObject> recorderGOs;
	protected bool allRecordersFound = false;

	protected Dictionary<string, GameObject> playbackControllerGOs;
	protected bool allPlaybackControllersFound = false;

	protected static readonly ILog logger = LogManager.GetLogger(typeof(DemoRecorderManager));

	/// <summary>
	/// A shared clock read by every DemoPlaybackController and used as InitialTick by the
	/// recorders.
	/// </summary>
	public int CurrentTick { get; protected set; }
	protected int numTicks;

	protected int updateCount = 0;

	public SmoothingSettings SmoothingSettings;

	void Awake()
	{
		if( DemoProject != null )
		{
			StartCoroutine(Initialize());
			// These are set in Awake, before Start spawns the scene manager.
			GameplayState.MissionToLoad = DemoProject.Mission.ID;
			GameplayState.BombSeedToUse = DemoProject.Seed;
		}
		else
		{
			Debug.LogError("No DemoProject set! Use the DemoEditorWindow to create one.");
		}
	}

	protected IEnumerator Initialize()
	{
		AbstractPlatformUtil.Instance.Initialize();
		DemoManager.Instance.Initialize();

		// Yields one frame at a time until the demo manager reports it is ready, before the second
		// screen and loading overlay are spawned.
		while (!DemoManager.Instance.Initialized)
		{
			yield return 0;
		}

		Instantiate(SecondScreenManagerPrefab, Vector3.zero, Quaternion.identity);
		Instantiate(LoadingOverlayPrefab, Vector3.zero, Quaternion.identity);
	}

	void Start () 
	{
		Instantiate(SceneManagerPrefab, Vector3.zero, Quaternion.identity);
		AbstractVRDevice.Instance.RecenterGameCamera();

		// Removes any DemoRecorder left in the scene, so only the ones attached in Recording state
		// add ticks.
		RemoveAllRecorders();
		EnterState(InitialState);
	}

	protected void RemoveAllRecorders()
	{
		logger.Info("Removing all existing DemoRecorder objects from scene...");

		DemoRecorder[] demoscripts = FindObjectsOfType<DemoRecorder>();
		foreach (DemoRecorder script in demoscripts)
		{
			DestroyImmediate(script);
		}
	}

	/// <summary>
	/// Pushes the settings to every existing controller; controllers created later copy them in
	/// FindObjectAndAddPlaybackController.
	/// </summary>
	public void SetSmoothing( SmoothingSettings settings )
	{
		SmoothingSettings = settings;
		DemoPlaybackController[] pcs = FindObjectsOfType<DemoPlaybackController>();
		foreach (DemoPlaybackController pc in pcs)
		{
			pc.SmoothingSettings = SmoothingSettings;
		}
	}

	public void FixedUpdate()
	{
		// Searches before the tick advances, so a recorder found this step starts at the same tick
		// a controller will later read for it.
		UpdateTrackedObjects();

		// In playback the counter stops at numTicks - 1, holding the last frame. While recording
		// the counter advances every fixed step.
		if (InitialState == DemoStateEnum.Recording || CurrentTick < numTicks - 1)
		{
			CurrentTick++;
		}

		if (AbstractPlatformUtil.Instance.IsVRMode()
		    && SecondScreenManager.Instance.CurrentMode != SecondScreenManager.SecondScreenModeEnum.MirroredVR)
		{
			Assets.Scripts.Settings.PlayerSettingsManager.Instance.PlayerSettings.SecondScreenMode =
				SecondScreenManager.SecondScreenModeEnum.MirroredVR;
			SecondScreenManager.Instance.SwitchMode(SecondScreenManager.SecondScreenModeEnum.MirroredVR);
		}
	}

	public void Update()
	{
		updateCount++;
	}

	public void EnterState(DemoStateEnum state)
	{
		logger.InfoFormat("Entering state {0}", state);
		switch (state)
		{
			case DemoStateEnum.Recording:
				// Stops recording over a project that already holds data.
				if (DemoProject != null && DemoProject.Data != null && DemoProject.Data.Length > 0)
				{
					throw new System.Exception( "Project contains recorded data! Clear this before attempting to record new data. This is for your own good to prevent accidental overwriting of data." );
				}

				recorderGOs = new Dictionary<string, GameObject>();
				allRecordersFound = false;
				UpdateTrackedObjects();
				break;

			case DemoStateEnum.Playback:
				playbackControllerGOs = new Dictionary<string, GameObject>();
				allPlaybackControllersFound = false;
				UpdateTrackedObjects();

				// With no data, numTicks is 0, so the playback check CurrentTick < -1 fails and
				// the tick stays at 0.
				numTicks = DemoProject.GetNumTicks();
				
				OVRPlugin.ignoreVrFocus = true;

				break;
		}
	}

	private void UpdateTrackedObjects()
	{
		// Switches on InitialState, not the state passed to EnterState. Start passes InitialState,
		// which creates the dictionaries this relies on.
		switch (InitialState)
		{
			case DemoStateEnum.Recording:
				if (!allRecordersFound)
				{
					// The flag is reset below if any target is still missing, so the search
					// repeats on the next fixed step until every object exists.
					allRecordersFound = true;
					foreach (DemoProject.Target target in DemoProject.Targets)
					{
						string targetName = target.ObjectName;
						if (!recorderGOs.ContainsKey(targetName))
						{
							DemoRecorder demoRec = FindObjectAndAddRecorder(targetName);
							if (demoRec != null)
							{
								recorderGOs.Add(targetName, demoRec.gameObject);

								demoRec.Data.DataType = target.DataType;
								demoRec.StartRecording(CurrentTick);
							}
							else
							{
								allRecordersFound = false;
							}
						}
					}
				}
				break;

			case DemoStateEnum.Playback:
				if (!allPlaybackControllersFound)
				{
					allPlaybackControllersFound = true;
					foreach (DemoProject.Target target in DemoProject.Targets)
					{
						// For HMD data outside VR, the pose is replayed on the object named
						// "FixedCam" instead of the recorded object name.
						string targetName = GetTargetName( target );
						if (!playbackControllerGOs.ContainsKey(targetName))
						{
							DemoPlaybackController pc = FindObjectAndAddPlaybackController(targetName);
							if (pc != null)
							{
								playbackControllerGOs.Add(targetName, pc.gameObject);

								bool foundData = false;
								// Takes the first data track whose DataType matches. With two
								// tracks of the same type, later ones are never used.
								foreach( Assets.Scripts.DemoRecorder.DemoRecorderData recorderData in DemoProject.Data )
								{
									if (recorderData.DataType == target.DataType)
									{
										pc.Data = recorderData;
										pc.StartPlayback(this);
										foundData = true;
										break;
									}
								}

								if (!foundData)
								{
									logger.ErrorFormat("Found object with name {0} but could not find RecorderData with matching DataType ({1})!", targetName, target.DataType);
								}
							}
							else
							{
								allPlaybackControllersFound = false;
							}
						}
					}
				}
				break;
		}
	}

	protected DemoRecorder FindObjectAndAddRecorder(string target)
	{
		GameObject go = GameObject.Find(target);
		if (go != null)
		{
			DemoRecorder script = go.GetComponent<DemoRecorder>();
			if (script == null)
			{
				script = go.AddComponent<DemoRecorder>();
			}

			return script;
		}

		return null;
	}

	protected DemoPlaybackController FindObjectAndAddPlaybackController(string target)
	{
		GameObject go = GameObject.Find(target);
		if (go != null)
		{
			DemoPlaybackController pbController = go.GetComponent<DemoPlaybackController>();
			if (pbController == null)
			{
				pbController = go.AddComponent<DemoPlaybackController>();
				// Only new controllers get the settings here; an existing one keeps what it has,
				// or gets them from SetSmoothing.
				pbController.SmoothingSettings = SmoothingSettings;
			}

			return pbController;
		}

		return null;
	}

	protected string GetTargetName( DemoProject.Target target )
	{
		switch (target.DataType)
		{
			case Assets.Scripts.DemoRecorder.DemoRecorderData.DataTypeEnum.HMD:
				if( !AbstractPlatformUtil.Instance.IsVRMode() )
				{
					return "FixedCam";
				}
				else
				{
					return target.ObjectName;
				}

			default:
				return target.ObjectName;
		}
	}

}
