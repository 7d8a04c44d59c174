/*
 * Fills a tournament detail page with the mission's title, description, time limit, module count
 * and strikes, and decides whether the mission can start. SetMission blocks starting when mod
 * modules are missing or when the module count is above what the available bombs support.
 * StartMission either loads the mission with the current round's seed or, if starting is blocked,
 * plays a strike sound. A null mission shows a completed-tournament title.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Missions;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

public class TournamentDetailPage : MonoBehaviour
{
	public MissionIdentifierText TextTitle;

	public TextMeshPro TextDescription;

	public TextMeshPro TextTime;

	public TextMeshPro TextModuleCount;

	public TextMeshPro TextStrikes;

	public Selectable StartButton;

	/// <summary>
	/// Left unchanged when SetMission receives null or a tutorial; StartMission also requires a
	/// non-null mission.
	/// </summary>
	protected bool canStartMission;

	protected Mission currentMission;

	protected static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TournamentDetailPage));

	public virtual void Start()
	{
		StartButton.OnInteract += StartMission;
	}

	public void SetMission(Mission mission)
	{
		currentMission = mission;
		if (currentMission != null)
		{
			if (!currentMission.IsTutorial)
			{
				TextTitle.Text = currentMission.DisplayName;
				TextDescription.text = currentMission.Description;
				int componentCount = currentMission.GeneratorSetting.GetComponentCount();
				// Bomb capacity is the larger of 11 and the biggest modded bomb, so it is never
				// below 11.
				int val = Math.Max(11, ModManager.Instance.GetMaximumModules());
				List<string> missingModuleNames = MissionManager.Instance.GetMissingModuleNames(mission);
				// Missing modules take precedence over the capacity check, and their names replace
				// the description.
				if (missingModuleNames.Count > 0)
				{
					canStartMission = false;
					logger.WarnFormat("Mission {0} cannot be started. Missing mod modules: {1}", mission.ID, string.Join(", ", missingModuleNames.ToArray()));
					TextDescription.text = "Missing mods:\n" + string.Join("\n", missingModuleNames.ToArray());
				}
				else if (componentCount > val)
				{
					canStartMission = false;
					logger.WarnFormat("Mission {0} cannot be started. Missing mod modules: {1}", mission.ID, string.Join(", ", missingModuleNames.ToArray()));
					TextDescription.text = "A bomb that can support more modules is required.\n\nCurrent bombs only support up to " + val + " modules.";
				}
				else
				{
					canStartMission = true;
				}
				TimeSpan timeSpan = TimeSpan.FromSeconds(currentMission.GeneratorSetting.TimeLimit);
				// Minutes are the truncated total, so limits over an hour still read as minutes;
				// 330 seconds shows 5:30 and 3900 shows 65:00.
				TextTime.text = $"{(int)timeSpan.TotalMinutes}:{timeSpan.Seconds:00}";
				// The singular label is used only for a count of exactly one.
				TextModuleCount.text = $"{componentCount} {((componentCount != 1) ? "Modules" : "Module")}";
				int numStrikes = currentMission.GeneratorSetting.NumStrikes;
				TextStrikes.text = $"{numStrikes} {((numStrikes != 1) ? "Strikes" : "Strike")}";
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
	}

	protected void ResetText()
	{
		TextTitle.Text = "Tournament complete";
		TextDescription.text = string.Empty;
		TextTime.text = string.Empty;
		TextModuleCount.text = string.Empty;
		TextStrikes.text = string.Empty;
	}

	protected bool StartMission()
	{
		MasterAudio.PlaySound3DAtTransformAndForget("menubuttonpressed", base.transform);
		KTInputManager.Instance.AddInteractionPunch(StartButton.transform.position);
		if (currentMission != null && canStartMission)
		{
			if (currentMission.IsTutorial)
			{
				logger.Warn("Tried to launch a tutorial from the mission detail page. Use the tutorial page instead.");
			}
			if (currentMission != null && !currentMission.IsTutorial)
			{
				GameplayState.MissionToLoad = currentMission.ID;
				// The bomb seed comes from the current tournament round instead of being generated
				// here.
				GameplayState.BombSeedToUse = Assets.Scripts.Tournaments.TournamentManager.Instance.CurrentTournament.Rounds[Assets.Scripts.Tournaments.TournamentManager.Instance.CurrentTournament.CurrentRoundIndex].GetSeed();
				// Cleared so the gameplay state loads the mission and not free play settings.
				GameplayState.FreeplaySettings = null;
				SceneManager.Instance.EnterGameplayState(false);
			}
		}
		else
		{
			MasterAudio.PlaySound3DAtTransformAndForget("strike", base.transform);
		}
		return false;
	}
}
