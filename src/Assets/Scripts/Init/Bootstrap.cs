using System.Collections;
using System.Linq;
using Assets.Scripts.Input;
using Assets.Scripts.Logging;
using Assets.Scripts.Platform;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using Assets.Scripts.Tournaments;
using DarkTonic.MasterAudio;
using log4net;
using UnityEngine;

namespace Assets.Scripts.Init
{
    /// <summary>
    /// Sits in the loading scene and starts the game. Each step waits for the one before it: the
    /// settings before the platform (which reads vsync from them), the platform's player controller
    /// before the input manager, the input manager before the title screen takes input.
    /// </summary>
    public class Bootstrap : MonoBehaviour
    {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(Bootstrap));

        public GlobalPrefabs GlobalPrefabsPrefab;
        public GameObject SecondScreenManagerPrefab;
        public GameObject LoadingOverlayPrefab;
        public ModManager ModManagerPrefab;
        public KTInputManager InputManagerPrefab;
        public MasterAudio MasterAudioPrefab;
        public MusicManager MusicManagerPrefab;
        public TitleScreen TitleScreen;

        void Awake()
        {
            StartCoroutine(Initialize());
        }

        protected IEnumerator Initialize()
        {
            LogMan.SetupInitialLogging();

            // A fixed step of 0.011111111 s gives 90 physics steps per second; the platform may
            // change it when it makes the player controller.
            Time.fixedDeltaTime = 0.011111111f;

            BuildInfoManager.Instance.Initialize();

            Instantiate(GlobalPrefabsPrefab);

            PlayerSettingsManager.Instance.Initialize();
            while (!PlayerSettingsManager.Instance.Initialized)
            {
                yield return 0;
            }

            DemoManager.Instance.Initialize();
            while (!DemoManager.Instance.Initialized)
            {
                yield return 0;
            }

            Instantiate(SecondScreenManagerPrefab, Vector3.zero, Quaternion.identity);
            Instantiate(LoadingOverlayPrefab, Vector3.zero, Quaternion.identity);

            TournamentManager.Instance.Initialize();
            while (!TournamentManager.Instance.Initialized)
            {
                yield return 0;
            }

            AbstractPlatformUtil.Instance.Initialize();
            AbstractPlatformUtil.Instance.LateInitialize();
            AbstractFileUtility.Instance.Initialize();
            AbstractServices.Instance.Initialize();

            // ModManager loads the mods when it wakes, if the player settings allow them.
            Instantiate(ModManagerPrefab);

            // The type in use is kept over restarts of the input manager; the platform's default
            // stands in when that one is not supported here or the player disabled it.
            KTInputManager inputManager = Instantiate(InputManagerPrefab);
            inputManager.SetPlayerController(AbstractPlatformUtil.Instance.PlayerController);
            ControlType controlType = inputManager.CurrentControlType;
            ControlType[] disabledTypes = PlayerSettingsManager.Instance.PlayerSettings.DisabledControlTypes;
            if (!AbstractPlatformUtil.Instance.IsControlTypeSupported(controlType) || (disabledTypes != null && disabledTypes.Contains(controlType)))
            {
                controlType = AbstractPlatformUtil.Instance.DefaultControlType();
            }
            inputManager.SetControlType(controlType, true);

            DontDestroyOnLoad(Instantiate(MasterAudioPrefab).gameObject);
            Instantiate(MusicManagerPrefab);

            logger.Info("Game initialized, showing the title screen.");
            TitleScreen.Initialize();
            MusicManager.Instance.SetVolume(PlayerSettingsManager.Instance.PlayerSettings.MusicVolume / 100.0f, true);
            MusicManager.Instance.MusicController.PlayTitleMusic();
        }
    }
}
