/*
 * Builds the setup menu's entries: Options always, Demo Options only when
 * MainMenu.SHOW_DEMO_OPTIONS is set, Reset Orientation only in VR mode, and either Restart Demo or
 * Quit Game depending on the demo settings. The Options and Demo entries are then linked to the
 * Selectables of their pages on Parent. The other handlers log, do their action and play the
 * pressed sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.Platform;
using DarkTonic.MasterAudio;

namespace Assets.Scripts.DossierMenu
{
    public class SetupMenuPage : MenuPage
    {
        protected MenuEntry optionsMenuEntry;
        protected MenuEntry demoMenuEntry;

        public override void CreateEntries()
        {
            entryList = new List<MenuEntry>();

            // Kept in a field because its Children are assigned at the end of this method.
            optionsMenuEntry = AddEntry("Options", "Options", ShowOptionsMenu);

            if (MainMenu.SHOW_DEMO_OPTIONS)
            {
                demoMenuEntry = AddEntry("DemoOptions", "Demo Options", ShowDemoMenu);
            }

            if (AbstractPlatformUtil.Instance.IsVRMode())
            {
                AddEntry("ResetOrientation", "Reset Orientation", ResetOrientation);
            }

            if (DemoManager.Instance.Settings.ShowRestartDemoLabels)
            {
                AddEntry("RestartDemo", "Restart Demo", CommonMenuUtil.RestartDemo);
            }
            else
            {
                AddEntry("QuitGame", "Quit Game", CommonMenuUtil.ReturnToLauncher);
            }

            // set button children
            optionsMenuEntry.Children = new Selectable[] { Parent.OptionsMenuPage.GetComponent<Selectable>() };

            // demoMenuEntry is only assigned under this same flag, so repeating the check keeps
            // the unassigned field from being used.
            if (MainMenu.SHOW_DEMO_OPTIONS)
            {
                demoMenuEntry.Children = new Selectable[] { Parent.DemoMenuPage.GetComponent<Selectable>() };
            }
        }

        public bool ResetOrientation()
        {
            logger.InfoFormat("{0}", "ResetOrientation");
            AbstractPlatformUtil.Instance.PlayerController.FadeAndRecenterCamera();
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            return false;
        }

        public bool ShowManualFolder()
        {
            logger.InfoFormat("{0}", "ShowManualFolder");
            // Turns the persistent data path's forward slashes into backslashes, appends \Manual,
            // and asks Windows Explorer to open that folder as its root.
            string directory = Application.persistentDataPath.Replace("/", @"\") + "\\" + "Manual";
            System.Diagnostics.Process.Start("explorer.exe", "/root," + directory);
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            return false;
        }

        public bool ShowModSettingsFolder()
        {
            logger.InfoFormat("{0}", "ShowModSettingsFolder");
            // Same steps as ShowManualFolder, for the Modsettings subfolder.
            string directory = Application.persistentDataPath.Replace("/", @"\") + "\\" + "Modsettings";
            System.Diagnostics.Process.Start("explorer.exe", "/root," + directory);
            MasterAudio.PlaySound3DAtTransformAndForget("dossieroptionpressed", transform);
            return false;
        }
    }
}
