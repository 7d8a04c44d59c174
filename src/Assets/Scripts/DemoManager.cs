/*
 * Loads, applies and saves demo configuration through one lazily created shared instance.
 * Initialize starts an asynchronous load that tries the user path first, then the executable's
 * directory, and then falls back to fresh defaults. Only the two fallback branches write the
 * result back to the user path. Once loading finishes, ConfigureDemoSettings expands the chosen
 * mode into concrete flags, Initialized turns true and the settings are logged. Callers should
 * check Initialized rather than assume Settings is ready right after Initialize returns, because
 * readiness depends on when the file utility invokes its callbacks.
 */
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;

using log4net;

using System;

namespace Assets.Scripts
{
    /// <summary>
    /// Game state singleton that contains features that demo users can configure.
    /// </summary>
    public class DemoManager
    {
        protected static ILog logger = LogManager.GetLogger(typeof(DemoManager));

        protected static DemoManager instance;

        public static DemoSettings.DemoModeEnum DEFAULT_DEMO_MODE = DemoSettings.DemoModeEnum.FromFile;
        public static DemoSettings.CustomTableOfContents DEFAULT_CUSTOM_TOC = DemoSettings.CustomTableOfContents.Conference;

        public static readonly string DEMO_SETTINGS_PATH = "demoSettings.xml";

        protected bool initialized;

        public DemoSettings Settings;

        /// <summary>
        /// The instance is created on first access. The constructor is protected, so outside
        /// subclasses this getter is the way to obtain the instance.
        /// </summary>
        public static DemoManager Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new DemoManager();
                }

                return instance;
            }
        }

        public bool Initialized { get { return initialized; } }

        protected DemoManager() { }

        public void Initialize()
        {
            if(!initialized)
            {
                LoadSettings(() =>
                {
                    ConfigureDemoSettings();
                    // initialized is set inside the completion callback, so it stays false until
                    // the whole load chain, including any save, has reported back.
                    initialized = true;
                    logger.InfoFormat("Demo settings: {0}", Settings.ToString());
                });
            }
        }

        protected void LoadSettings(Action onComplete)
        {
            // Try to load demo settings from the user path first.
            AbstractFileUtility.Instance.LoadFile<DemoSettings>(DEMO_SETTINGS_PATH, true, (userPathSettings, loadedSettingsFromUserPath) =>
            {
                // Settings loaded from the user path are not saved again, and onComplete runs
                // right away.
                if(loadedSettingsFromUserPath)
                {
                    Settings = userPathSettings;
                    if(onComplete != null)
                    {
                        onComplete();
                    }
                }
                else
                {
                    logger.InfoFormat("Failed to load demo settings from user path, looking for {0} next to executable.", DEMO_SETTINGS_PATH);

                    // Look in the executable's directory for demo settings if we didn't find one at the user path.
                    AbstractFileUtility.Instance.LoadFile<DemoSettings>(DEMO_SETTINGS_PATH, false, (executablePathSettings, loadedSettingsFromExecutablePath) =>
                    {
                        if(loadedSettingsFromExecutablePath)
                        {
                            Settings = executablePathSettings;
                        }
                        else
                        {
                            logger.Info("Failed to load demo settings from executable path. Creating default demo settings.");

                            // If we don't find demo settings anywhere, create a new demo settings file with everything off by default.
                            Settings = new DemoSettings();
                            Settings.Mode = DEFAULT_DEMO_MODE;
                        }

                        // Save the final demo settings to the user path for the next game launch.
                        SaveDemoSettings((bool success) =>
                        {
                            if(onComplete != null)
                            {
                                onComplete();
                            }
                        });
                    });
                }
            });
        }

        protected void ConfigureDemoSettings()
        {
            // Off discards every loaded value by replacing Settings with a new instance.
            // Conference overwrites a fixed set of flags and the table of contents. Any other
            // mode, such as FromFile, keeps the values read from disk unchanged.
            switch(Settings.Mode)
            {
                case DemoSettings.DemoModeEnum.Off:
                    Settings = new DemoSettings();
                    break;

                case DemoSettings.DemoModeEnum.Conference:
                    Settings.SkipVerificationFlow = true;
                    Settings.ForgetLastGameSettings = true;
                    Settings.HideManualWebsiteReference = true;
                    Settings.DisableAlarmClockSound = true;
                    Settings.AlwaysShowControlsTutorial = true;
                    Settings.ShowFirstTimeMissionOnInitialBombBinderPickup = false;
                    Settings.HideProgressionStamps = true;
                    Settings.HideTimerInMirrorOverlay = false;
                    Settings.ShowRestartDemoLabels = true;
                    Settings.HideFreeplayDevice = true;
                    Settings.CustomToC = DEFAULT_CUSTOM_TOC;
                    Settings.ConferenceToCSectionName = "BOMBS";
                    break;
            }
        }

        /// <summary>
        /// Writes the current Settings to the user path; onComplete, if given, is passed on to the
        /// file utility.
        /// </summary>
        public void SaveDemoSettings(SaveComplete onComplete = null)
        {
            logger.Info("Saving demo settings.");
            AbstractFileUtility.Instance.Save(DEMO_SETTINGS_PATH, Settings, true, onComplete);
        }
    }
}
