/*
 * Fills the bomb binder's detail page for one mission: title, description, time limit, module and
 * strike counts, and best remaining time with a defused stamp. It decides whether the mission can
 * start, which depends on whether its mod modules are present and whether it fits the largest bomb
 * available. Starting stores the mission in GameplayState and the binder position in SetupState,
 * then enters gameplay. The page also lets other components prepend an extra selectable, such as
 * the leaderboard button, to its own Selectable. It removes that selectable again through the same
 * interface.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Progression;
using Assets.Scripts.Records;
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionDetailPage : DetailPage, Assets.Scripts.BombBinder.IAdditionalPageSelectable
{
    public TMPro.TextMeshPro TextTime;
    public TMPro.TextMeshPro TextModuleCount;
    public TMPro.TextMeshPro TextStrikes;
    public TMPro.TextMeshPro TextBestTime;

    public GameObject DefusedStamp;

    /// <summary>
    /// Set by SetMission and checked by StartMission. It is never set on the reset paths, so it
    /// keeps its previous value there.
    /// </summary>
    protected bool canStartMission;

    public override void SetMission(Mission mission, Selectable parent, int curToCIndex, int curTOCPage)
    {
        // The table-of-contents index and page are stored so StartMission can save where the
        // binder was opened.
        currentMission = mission;
        currentTOCIndex = curToCIndex;
        currentTOCPage = curTOCPage;

        if(currentMission != null)
        {
            if(!currentMission.IsTutorial)
            {
                TextTitle.Text = currentMission.DisplayName;

                TextDescription.text = currentMission.Description;

                int numModules = currentMission.GeneratorSetting.GetComponentCount();

                //Do we support the mission?
                int maxModules = Math.Max(11, ModManager.Instance.GetMaximumModules());

                List<string> missingModuleNames = MissionManager.Instance.GetMissingModuleNames(mission);
                // Missing mods are checked first, so their list replaces the description even when
                // the module count is also too high.
                if (missingModuleNames.Count > 0)
                {
                    canStartMission = false;
                    logger.WarnFormat("Mission {0} cannot be started. Missing mod modules: {1}", mission.ID, string.Join(", ", missingModuleNames.ToArray()));
                    TextDescription.text = "Missing mods:\n" + string.Join("\n", missingModuleNames.ToArray());
                }
                else if(numModules > maxModules)
                {
                    canStartMission = false;
                    logger.WarnFormat("Mission {0} cannot be started. Missing mod modules: {1}", mission.ID, string.Join(", ", missingModuleNames.ToArray()));
                    TextDescription.text = 
                        "A bomb that can support more modules is required.\n\nCurrent bombs only support up to " + maxModules + " modules.";
                }
                else
                {
                    canStartMission = true;
                }

                System.TimeSpan timeSpan = System.TimeSpan.FromSeconds(currentMission.GeneratorSetting.TimeLimit);
                // The time limit is read as seconds. For example, 125 shows as "2:05".
                TextTime.text = string.Format("{0}:{1:00}", (int)timeSpan.TotalMinutes, timeSpan.Seconds);

                TextModuleCount.text = string.Format("{0} {1}", numModules, ((numModules != 1) ? "Modules" : "Module"));


                int numStrikes = currentMission.GeneratorSetting.NumStrikes;
                TextStrikes.text = string.Format("{0} {1}", numStrikes, ((numStrikes != 1) ? "Strikes" : "Strike"));


                Assets.Scripts.Records.GameRecord bestRecord = Assets.Scripts.Records.RecordManager.Instance.GetBestRecordForMission(currentMission.ID);

                // A best record means the mission was defused before, so the best time shows with
                // the stamp. The demo settings can hide just the stamp.
                if (bestRecord != null)
                {
                    System.TimeSpan bestTimeSpan = System.TimeSpan.FromSeconds(bestRecord.TimeRemaining);

                    TextBestTime.gameObject.SetActive(true);
                    TextBestTime.text = string.Format("{0}:{1:00}\nremaining", (int)bestTimeSpan.TotalMinutes, bestTimeSpan.Seconds);

                    if (Assets.Scripts.DemoManager.Instance.Settings.HideProgressionStamps == false)
                    {
                        DefusedStamp.SetActive(true);
                    }
                    else
                    {
                        DefusedStamp.SetActive(false);
                    }
                }
                else
                {
                    TextBestTime.gameObject.SetActive(false);
                    DefusedStamp.SetActive(false);
                }
            }
            else
            {
                logger.Warn("Tried to show a tutorial with the mission detail page. Use the tutorial page instead.");
                ResetText();
            }
        }
        else
        {
            ResetText();
        }

        // Runs on every path, including the reset paths, so the page's navigation is always set
        // up.
        SetupSelectable(parent);
    }

    protected override void ResetText()
    {
        base.ResetText();
        // Placeholder shown when there is no mission, or when a tutorial was passed in.
        TextTitle.Text = "<MISSION NOT FOUND>";
        TextTime.text = string.Empty;
        TextModuleCount.text = string.Empty;
        TextStrikes.text = string.Empty;
        TextBestTime.text = string.Empty;
        DefusedStamp.SetActive(false);
    }

    protected override bool StartMission()
    {
        // The press sound and the input punch play before the checks, so every press gets
        // feedback.
        MasterAudio.PlaySound3DAtTransformAndForget("menubuttonpressed", this.transform);
        Vector3 buttonPosition = StartButton.transform.position;
        KTInputManager.Instance.AddInteractionPunch(buttonPosition, 1.0f, 0.75f, 0.3f);

        // A missing mission or an unstartable mission plays the strike sound instead. A tutorial
        // only logs a warning and does nothing more.
        if (this.currentMission != null && canStartMission)
        {
            if(currentMission.IsTutorial)
            {
                logger.Warn("Tried to launch a tutorial from the mission detail page. Use the tutorial page instead.");
            }

            if (this.currentMission != null && !currentMission.IsTutorial)
            {
                ProgressionManager.Instance.RecordStartedAGame();

                GameplayState.MissionToLoad = currentMission.ID;
                GameplayState.FreeplaySettings = null;

                // The binder position is kept so the binder can reopen at the same table of
                // contents and page.
                SetupState.LastBombBinderTOCIndex = currentTOCIndex;
                SetupState.LastBombBinderTOCPage = currentTOCPage;

                SceneManager.Instance.EnterGameplayState(false);
            }
        }
        else
        {
            MasterAudio.PlaySound3DAtTransformAndForget("strike", this.transform);
        }
        return false;
    }


    #region IAdditionalPageSelectable

    /// <summary>
    /// Inserts the selectable at index 0 and shifts the existing children up by one.
    /// DefaultSelectableIndex is incremented so it still points at the same child. ChildRowLength
    /// grows by one before Init rebuilds navigation. Cancelling on the new selectable runs the same
    /// OnExit as the page.
    /// </summary>
    public void AddSelectable(Selectable selectable, Selectable.OnInteractHandler onInteract)
    {
        Selectable thisSelectable = this.GetComponent<Selectable>();
        Selectable[] children = new Selectable[thisSelectable.Children.Length + 1];
        children[0] = selectable;
        selectable.Parent = thisSelectable;

        for (int i = 1; i < children.Length; i++)
        {
            children[i] = thisSelectable.Children[i-1];
        }

        thisSelectable.Children = children;
        thisSelectable.DefaultSelectableIndex++;

        thisSelectable.ChildRowLength++;
        thisSelectable.Init();

        selectable.SelectableArea.ActivateSelectableArea();
        selectable.OnInteract += onInteract;
        selectable.OnCancel += OnExit;
    }

    /// <summary>
    /// Only a selectable at index 0 is removed. Removal unhooks both handlers, shifts the children
    /// down by one and reverses the index and row-length changes. Any other selectable leaves the
    /// page unchanged.
    /// </summary>
    public void RemoveSelectable(Selectable selectable, Selectable.OnInteractHandler onInteract)
    {
        Selectable thisSelectable = this.GetComponent<Selectable>();
        if (thisSelectable.Children[0] == selectable)
        {
            selectable.OnInteract -= onInteract;
            selectable.OnCancel -= OnExit;

            Selectable[] children = new Selectable[thisSelectable.Children.Length - 1];

            for (int i = 0; i < children.Length; i++)
            {
                children[i] = thisSelectable.Children[i+1];
            }

            thisSelectable.Children = children;
            thisSelectable.DefaultSelectableIndex--;

            thisSelectable.ChildRowLength--;
            thisSelectable.Init();
        }
    }
    #endregion
}
