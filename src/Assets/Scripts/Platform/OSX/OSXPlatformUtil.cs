using System;
using System.IO;
using Assets.Scripts.Input;
using Assets.Scripts.Platform.Common.IO;
using Assets.Scripts.Progression;
using Assets.Scripts.Settings;
using log4net;
using UnityEngine;

namespace Assets.Scripts.Platform.OSX
{
    /// <summary>
    /// The OSX implementation of the PlatformUtil, contains specific functionality for
    /// the OSX operating system.
    /// </summary>
    public class OSXPlatformUtil : AbstractPlatformUtil
    {
        protected readonly ILog logger = LogManager.GetLogger(typeof (OSXPlatformUtil));

        public override void Initialize()
        {
            // Applies the player's saved vsync count at startup.
            QualitySettings.vSyncCount = PlayerSettingsManager.Instance.PlayerSettings.VSync;
            base.Initialize();
            // Runs on every start, but returns immediately once the old folder no longer exists.
            FixOldBundlePath();
        }

        public override bool IsVRMode()
        {
            // Always false, so VR-only paths such as the camera fade and recenter in
            // PlayerController do nothing on this platform.
            return false;
        }

        protected override PlayerController CreatePlayerController()
        {
            GameObject playerControllerGameObject = Instantiate(Resources.Load("All/Prefabs/KTPlayerController"), Vector3.zero, Quaternion.identity) as GameObject;
            PlayerController playerController = playerControllerGameObject.GetComponent<PlayerController>();

            logger.Info("Instantiating FixedCameraRig.");
            GameObject fixedCameraRigGameObject = Instantiate(Resources.Load("All/Prefabs/FixedCameraRig"), Vector3.zero, Quaternion.identity) as GameObject;
            FixedCameraRig fixedCameraRig = fixedCameraRigGameObject.GetComponent<FixedCameraRig>();
            playerController.SetCameraRig(fixedCameraRig);
            // 1/60 s, i.e. 60 physics steps per second.
            Time.fixedDeltaTime = 0.016666668f;

            return playerController;
        }

        public override void QuitApplication()
        {
            Application.Quit();
        }

        public override void SetAntiAliasing(int amount)
        {
            // Unity expects 0, 2, 4 or 8 samples here.
            QualitySettings.antiAliasing = amount;
        }

        public override string GetResourcesPath()
        {
            // OSX loads its overrides from the same resources folder as PC.
            return "PC";
        }

        public override bool IsControlTypeSupported(ControlType controlType)
        {
            // Only gamepad and mouse are accepted; gaze, motion and Daydream report false.
            switch (controlType)
            {
                case ControlType.Gamepad:
                case ControlType.Mouse:
                    return true;
            }

            return false;
        }

        public override bool IsInspectRotationSupported()
        {
            return false;
        }

        public override bool IsKeyboardInteractiveManualSupported()
        {
            return true;
        }

        /// <summary>
        /// A temporary fix for migrating PC players over to Keep Talking. All new save data
        /// will be stored in the proper location, while files existing in old locations will
        /// be migrated to the new correct location. This will not do any sort of progress
        /// overriding (all save files will be merged), but we do our best to figure out what
        /// is farther (example: if there are duplicate progression files in the new and old
        /// location, we assume the new location is the most correct one, but if there is
        /// more missions opened on the old one, the old one will be used instead). Other save
        /// data is harder to figure out, so we chose to always default to the new location.
        /// In any case, once their files are copied, the old save directories are removed,
        /// regardless of the elected file we chose to preserver.
        /// </summary>
        protected void FixOldBundlePath()
        {
            // Derives the older folder by replacing parts of the current persistent path; at most
            // one of the two replacements is expected to match.
            string baseDirectoryOld = Application.persistentDataPath.Replace("LorleRio/Keep Talking and Nobody Explodes", "com.keeptalkinggame.");
            baseDirectoryOld = baseDirectoryOld.Replace("com.lorlerio.keeptalkingandnobodyexplodes", "com.keeptalkinggame.");

            // A path with neither old name is the current folder itself: nothing to migrate, and
            // it must not be deleted below.
            if (baseDirectoryOld == Application.persistentDataPath || !Directory.Exists(baseDirectoryOld))
            {
                return;
            }

            // Back up old files and new files
            bool oldFilesCopied = CopyFiles(baseDirectoryOld, Path.Combine(Application.persistentDataPath, "Backup/oldFiles/"));
            // Only top-level files are copied, so the Backup folder created inside the new
            // location is not copied into itself.
            CopyFiles(Application.persistentDataPath, Path.Combine(Application.persistentDataPath, "Backup/newFiles/"));

            string progressionPathOld = Path.Combine(baseDirectoryOld, "progression.xml");
            ProgressionData progressionDataOld;
            // Both paths are already absolute, so passing true leaves them unchanged in
            // Path.Combine.
            bool progressionLoadedOld = FileUtilityHelper.LoadFile(progressionPathOld, out progressionDataOld, true);

            string progressionPath = Path.Combine(Application.persistentDataPath, "progression.xml");
            ProgressionData progressionData;
            bool progressionLoaded = FileUtilityHelper.LoadFile(progressionPath, out progressionData, true);

            bool copyMissingFiles = progressionLoadedOld && !progressionLoaded;
            // The old files win when only the old progression loads, or when both load and the old
            // one has more mission entries. For example, 5 old against 3 new copies the old files
            // over.
            copyMissingFiles = copyMissingFiles || (progressionLoadedOld && progressionLoaded) && progressionDataOld.MissionProgression.Count > progressionData.MissionProgression.Count;

            // Pull missing files over to new location
            if (copyMissingFiles)
            {
                // Overwrites same-named files in the new location with every top-level old file,
                // not only progression.xml.
                oldFilesCopied = CopyFiles(baseDirectoryOld, Application.persistentDataPath) && oldFilesCopied;
            }

            // An old file that failed to copy keeps the old directory, and the migration repeats
            // on the next start.
            if (!oldFilesCopied)
            {
                return;
            }

            // Delete old directory
            try
            {
                // If deletion fails, the folder stays, and the whole migration, backups included,
                // repeats on the next start.
                Directory.Delete(baseDirectoryOld, true);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Failed to remove old save directory \"{0}\": {1}", baseDirectoryOld, e.Message);
            }
        }

        /// <summary>
        /// Non-recursive, and existing destination files are overwritten. The first exception stops
        /// the remaining copies, is logged, and makes this return false.
        /// </summary>
        protected bool CopyFiles(string oldPath, string newPath)
        {
            try
            {
                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }

                string[] files = Directory.GetFiles(oldPath);
                foreach (string fileName in files)
                {
                    string newDest = Path.Combine(newPath, Path.GetFileName(fileName));
                    File.Copy(fileName, newDest, true);
                }
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Failed to copy directory \"{0}\": {1}", oldPath, e.Message);
                return false;
            }
            return true;
        }
    }
}
