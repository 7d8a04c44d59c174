using DarkTonic.MasterAudio;
using UnityEngine;
using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Logging;
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Settings;

public class TestSceneBootstrap : MonoBehaviour
{
    public MasterAudio MasterAudioPrefab;
    public GlobalPrefabs GlobalPrefabsPrefab;

    // Use this for initialization
    void Awake()
    {
        // A fixed step of 0.011111111 s gives 90 physics steps per second.
        Time.fixedDeltaTime = 0.011111111f;

        StartCoroutine(Initialize());
    }

    // Use this for initialization
    protected IEnumerator Initialize()
    {
        LogMan.SetupInitialLogging();

        // Instanciate global prefabs.
        Instantiate(GlobalPrefabsPrefab);

        // Wait for the settings to initialize.
        PlayerSettingsManager.Instance.Initialize();
        // Yielding 0 waits exactly one frame between polls. If Initialized never becomes true,
        // this loop runs forever.
        while (!PlayerSettingsManager.Instance.Initialized)
        {
            yield return 0;
        }

        // Wait for the demomanager with a handshakey thing.
        DemoManager.Instance.Initialize();
        // The demo manager is initialized only after settings report ready. This keeps the two
        // startup steps in a fixed order.
        while (!DemoManager.Instance.Initialized)
        {
            yield return 0;
        }

        // Instanciate the audio manager
        MasterAudio masterAudio = Instantiate(MasterAudioPrefab) as MasterAudio;
    }

	// Use this for initialization
    void Start()
    {
        BombBinder bin = FindObjectOfType<BombBinder>();
        // Scenes without a binder skip progression and mission setup entirely.
        if (bin != null)
        {
            // Progression is initialized before missions, and both are ready before the table of
            // contents is built from them.
            ProgressionManager.Instance.Initialize();
            MissionManager.Instance.Initialize();

            bin.MissionTableOfContentsPageManager.Init();

            // Re-show the initial page, otherwise motion controls won't work
            bin.ShowInitialPage();
        }

        // Setup VR controls, which are now possible.
        // First, the camera rigs
        var rigs = FindObjectsOfType<AbstractCameraRig>();
        // Camera rigs are initialized before selectables, so motion controls find a rig in place.
        foreach (var rig in rigs)
        {
            rig.Initialize();
        }

        // Now the selectables, which just need to know about motion controls.
        var selectables = FindObjectsOfType<Selectable>();
        foreach (var s in selectables)
        {
            s.ActivateMotionControls();
        }

        // Finally, to put us in motion control mode by default.
        KTInputManager.Instance.SetControlType(Assets.Scripts.Input.ControlType.Motion, true);
    }
}
