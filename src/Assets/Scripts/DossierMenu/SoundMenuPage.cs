/*
 * Lets the player step music and sound-effect volume up or down by VOLUME_STEP_SIZE, with each
 * kept within 0 to 100. Each press writes the new value into the shared player settings and
 * applies it through SceneManager.UpdateSoundSettings. It also refreshes the percentage labels,
 * plays the pressed sound and marks the settings as changed; saving is put off until the page
 * exits. The four arrow entries come from the scene and are wired up in CreateEntries. Back is
 * made in code, moved onto a placeholder transform and placed last in the selection hierarchy.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Settings;
using DarkTonic.MasterAudio;

namespace Assets.Scripts.DossierMenu
{
    public class SoundMenuPage : MenuPage
    {
        public static readonly int VOLUME_STEP_SIZE = 10;
        public MenuEntry MusicEntryLeft;
        public TMPro.TextMeshPro MusicValue;
        public MenuEntry MusicEntryRight;

        public MenuEntry SfxEntryLeft;
        public TMPro.TextMeshPro SfxValue;
        public MenuEntry SfxEntryRight;

        public Transform BackEntryTransform;

        /// <summary>
        /// Created in CreateEntries and read by PositionEntries and SetupSelectionHierarchy, so
        /// both rely on CreateEntries having run first.
        /// </summary>
        protected MenuEntry BackEntry;

        /// <summary>
        /// Set by every volume change and cleared in OnExit, so settings are written at most once
        /// per visit and only when something changed.
        /// </summary>
        protected bool settingsChanged = false;

        public override void Initialize()
        {
            base.Initialize();

            menuTitle = "Sound";

            // Shows the stored volumes as soon as the page is set up, before any press.
            UpdateVolumeText();
        }

        public override void CreateEntries()
        {
            entryList = new List<MenuEntry>();
            MusicEntryLeft.OnInteract += DecreaseMusicVolume;
            entryList.Add(MusicEntryLeft);
            MusicEntryRight.OnInteract += IncreaseMusicVolume;
            entryList.Add(MusicEntryRight);

            SfxEntryLeft.OnInteract += DecreaseSFXVolume;
            entryList.Add(SfxEntryLeft);
            SfxEntryRight.OnInteract += IncreaseSFXVolume;
            entryList.Add(SfxEntryRight);

            BackEntry = AddEntry("Back", "Back", BackDelegate);
        }

        protected override void PositionEntries()
        {
            // The placeholder is destroyed once its local pose has been copied, so this step
            // relies on running only once per page.
            BackEntry.transform.localPosition = BackEntryTransform.localPosition;
            BackEntry.transform.localRotation = BackEntryTransform.localRotation;
            UnityEngine.Object.Destroy(BackEntryTransform.gameObject);
        }

        protected override void SetupSelectionHierarchy()
        {
            // Back button is a separate component from the horizontal row of entries
            int visibleEntryCount = entryList.Where(x => !x.IsHidden).Count();
            // One slot more than the visible entries. Slots are filled from 0 in entryList order,
            // hidden entries are skipped, and the last slot is then set to Back.
            selectable.Children = new Selectable[visibleEntryCount + 1];

            // assign entries based on row length
            selectable.ChildRowLength = 2;

            int index = 0;
            foreach (MenuEntry entry in entryList)
            {
                if (!entry.IsHidden)
                {
                    selectable.Children[index++] = entry.GetComponent<Selectable>();
                }
            }

            // separately assign back button
            selectable.Children[selectable.Children.Length - 1] = BackEntry.GetComponent<Selectable>();

            // Assign parent to all children
            foreach (Selectable selectable1 in selectable.Children)
            {
                // Parents are assigned before Init, which runs only once the full child array is
                // in place.
                selectable1.Parent = selectable;
            }
            selectable.Init();

            if (KTInputManager.Instance.IsMotionControlMode())
            {
                // Assume if accessing this menu we need to default select something if we're using motion controls
                selectable.OnDrillTo();
            }
        }

        protected bool DecreaseMusicVolume()
        {
            logger.InfoFormat("{0}", "DecreaseMusicVolume");

            // Example: at 5 this gives -5, which is clamped to 0.
            PlayerSettingsManager.Instance.PlayerSettings.MusicVolume =
                Mathf.Clamp(PlayerSettingsManager.Instance.PlayerSettings.MusicVolume - VOLUME_STEP_SIZE, 0, 100);
            // Applies the new volume at once so the change is heard while still in the menu;
            // saving waits for OnExit.
            SceneManager.Instance.UpdateSoundSettings(true);
            settingsChanged = true;
            UpdateVolumeText();
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            KTInputManager.Instance.AddInteractionPunch(MusicEntryLeft.transform.position, 1f, 0.75f, 0.3f);
            return false;
        }

        protected bool IncreaseMusicVolume()
        {
            logger.InfoFormat("{0}", "IncreaseMusicVolume");

            // Example: at 95 this gives 105, which is clamped to 100, and further presses keep it
            // at 100.
            PlayerSettingsManager.Instance.PlayerSettings.MusicVolume =
                Mathf.Clamp(PlayerSettingsManager.Instance.PlayerSettings.MusicVolume + VOLUME_STEP_SIZE, 0, 100);
            SceneManager.Instance.UpdateSoundSettings(true);
            settingsChanged = true;
            UpdateVolumeText();
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            KTInputManager.Instance.AddInteractionPunch(MusicEntryRight.transform.position, 1f, 0.75f, 0.3f);
            return false;
        }

        protected bool DecreaseSFXVolume()
        {
            logger.InfoFormat("{0}", "DecreaseSFXVolume");

            // The same clamped step as the music handlers, applied to SFXVolume.
            PlayerSettingsManager.Instance.PlayerSettings.SFXVolume =
                Mathf.Clamp(PlayerSettingsManager.Instance.PlayerSettings.SFXVolume - VOLUME_STEP_SIZE, 0, 100);
            SceneManager.Instance.UpdateSoundSettings(true);
            settingsChanged = true;
            UpdateVolumeText();
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            KTInputManager.Instance.AddInteractionPunch(SfxEntryLeft.transform.position, 1f, 0.75f, 0.3f);
            return false;
        }

        protected bool IncreaseSFXVolume()
        {
            logger.InfoFormat("{0}", "IncreaseSFXVolume");

            PlayerSettingsManager.Instance.PlayerSettings.SFXVolume =
                Mathf.Clamp(PlayerSettingsManager.Instance.PlayerSettings.SFXVolume + VOLUME_STEP_SIZE, 0, 100);
            SceneManager.Instance.UpdateSoundSettings(true);
            settingsChanged = true;
            UpdateVolumeText();
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            KTInputManager.Instance.AddInteractionPunch(SfxEntryRight.transform.position, 1f, 0.75f, 0.3f);
            return false;
        }

        protected void UpdateVolumeText()
        {
            // Shows the raw stored value with a percent sign, so 70 becomes "70%".
            MusicValue.text = String.Format("{0}%", PlayerSettingsManager.Instance.PlayerSettings.MusicVolume);
            SfxValue.text = String.Format("{0}%", PlayerSettingsManager.Instance.PlayerSettings.SFXVolume);
        }

        protected override bool OnExit()
        {
            if (settingsChanged)
            {
                // The flag is cleared before saving so a later exit with no changes writes
                // nothing.
                settingsChanged = false;
                PlayerSettingsManager.Instance.SavePlayerSettings();
            }

            return base.OnExit();
        }
    }
}
