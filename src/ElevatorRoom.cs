/*
 * Elevator version of a gameplay room. It kills the ceiling light at setup, offers cut-the-lights
 * and emergency-light pacing actions, plays a start sound when a round begins, and applies the mod
 * quality level.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class ElevatorRoom : GameplayRoom {
	public Assets.Scripts.Props.EmergencyLight EmergencyLight;

	public override void SetInitialState()
	{
		base.SetInitialState();

		CeilingLight.KillLights();
	}

	protected override void PopulatePacingActions()
	{
		PacingActions.Clear();

		// Cut the lights is offered only when a ceiling light is assigned. The emergency light
		// action is always added and calls EmergencyLight directly, so that field must be
		// assigned.
		if (CeilingLight != null) {
			PacingActions.Add(new Assets.Scripts.Pacing.PacingAction("Cut the lights", Assets.Scripts.Pacing.PaceEvent.Idle_DoingWell) { Action = CutTheLights });
		}

		PacingActions.Add(new Assets.Scripts.Pacing.PacingAction("Turn on Emergency Lights", Assets.Scripts.Pacing.PaceEvent.OneMinuteLeft) { Action = TurnOnEmergencyLight });
	}

	public override void OnRoundEnd()
	{
		TurnOffEmergencyLight();
	}

	[ContextMenu("Test Pacing: Emergency Light")]
	protected void TurnOnEmergencyLight()
	{
		EmergencyLight.Activate();
	}

	protected void TurnOffEmergencyLight()
	{
		EmergencyLight.Deactivate();
	}

	[ContextMenu("Test Pacing: Cut The Lights")]
	protected void CutTheLights()
	{
		StartCoroutine(CeilingLight.CutTheLightsRoutine());
	}

	protected override void UpdateQualityLevel()
	{
		// Uses the mod quality index instead of the platform's original quality level that Room
		// applies.
		QualitySettings.SetQualityLevel(ModManager.MOD_QUALITY_INDEX);
	}

	public override void StartRound()
	{
		base.StartRound();

		MasterAudio.PlaySound3DAtTransformAndForget("elevatorstart", transform, 1);
	}
}
