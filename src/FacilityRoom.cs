/*
 * Gameplay room with an alarm clock and emergency lights. After the base spawn it places the alarm
 * clock at a VR or non-VR point, parents it to the room and wires it into the room's selection
 * tree. Start collects the scene's EmergencyLight components before pacing actions are built.
 * Pacing can cut the lights, turn on the emergency lights or start the alarm clock, and round end
 * switches both back off.
 */
using System.Collections.Generic;

using UnityEngine;

using Assets.Scripts.Pacing;
using Assets.Scripts.Platform;
using Assets.Scripts.Props;

public class FacilityRoom : GameplayRoom {
	public static readonly string LIGHTS_NORMAL_NAME = "Normal";
	public static readonly string LIGHTS_OFF_NAME = "LightsOff";
	public static readonly string LIGHTS_EMERGENCY_NAME = "EmergencyRed";
	public static readonly string LIGHTS_BUZZ_NAME = "LightsOnBuzz";

	public GameObject AlarmClockPrefab;
	public Transform AlarmClockSpawnNonVR;
	public HoldableSpawnPoint AlarmClockSpawn;

	protected List<EmergencyLight> emergencyLights;
	protected AlarmClock alarmClock;

	public override void SpawnObjects()
	{
		base.SpawnObjects();

		// In VR the clock appears at the holdable spawn point, otherwise at the separate non-VR
		// transform. In both cases its HoldableTarget is taken from AlarmClockSpawn.
		Transform alarmClockTransform = AbstractPlatformUtil.Instance.IsVRMode() ? AlarmClockSpawn.transform : AlarmClockSpawnNonVR;
		GameObject alarmClockObject = Instantiate(AlarmClockPrefab, alarmClockTransform.transform.position, alarmClockTransform.transform.rotation) as GameObject;
		alarmClockObject.transform.parent = transform;
		alarmClock = alarmClockObject.GetComponentInChildren<AlarmClock>();

		alarmClock.GetComponent<Selectable>().Parent = GetComponent<Selectable>();
		alarmClock.GetComponent<FloatingHoldable>().HoldableTarget = AlarmClockSpawn.HoldableTarget;
		// Overwrites the first child slot of the room's Selectable, so that Selectable must
		// already have at least one Children entry.
		GetComponent<Selectable>().Children[0] = alarmClock.GetComponent<Selectable>();
	}

	protected override void Start()
	{
		// Filled before base.Start runs PopulatePacingActions. The list is a one-time snapshot, so
		// emergency lights created later are never switched.
		emergencyLights = new List<EmergencyLight>(FindObjectsOfType<EmergencyLight>());

		base.Start();
	}

	public override void SetInitialState()
	{
		base.SetInitialState();

		CeilingLight.KillLights();
	}

	protected override void PopulatePacingActions()
	{
		PacingActions.Clear();

		PacingAction emergencyLightsAction = new PacingAction("Turn on Emergency Lights", PaceEvent.OneMinuteLeft) { Action = TurnOnEmergencyLights };
		PacingAction alarmClockAction = new PacingAction("Turn on Alarm Clock", PaceEvent.Idle_DoingWell) { Action = TurnOnAlarmClock };
		PacingAction cutTheLightsAction = null;

		if (CeilingLight != null) {
			cutTheLightsAction = new PacingAction("Cut the lights", PaceEvent.Idle_DoingWell) { Action = CutTheLights };
		}

		// When present, cut the lights goes first in the list, followed by the emergency lights
		// and alarm clock actions.
		if (cutTheLightsAction != null) {
			PacingActions.Add(cutTheLightsAction);
		}
		PacingActions.Add(emergencyLightsAction);
		PacingActions.Add(alarmClockAction);
	}

	public override void OnRoundEnd()
	{
		TurnOffEmergencyLights();

		// alarmClock is set only in SpawnObjects, which GameplayRoom.Awake calls, so round end
		// relies on that spawn having happened.
		alarmClock.TurnOff();
	}

	[ContextMenu("Test Pacing: Emergency Lights")]
	protected void TurnOnEmergencyLights()
	{
		foreach (EmergencyLight emergencyLight in emergencyLights) {
			emergencyLight.Activate();
		}
	}

	protected void TurnOffEmergencyLights()
	{
		foreach (EmergencyLight emergencyLight in emergencyLights) {
			emergencyLight.Deactivate();
		}
	}

	protected void TurnOnAlarmClock()
	{
		alarmClock.TurnOn();
	}

	[ContextMenu("Test Pacing: Cut The Lights")]
	protected void CutTheLights()
	{
		StartCoroutine(CeilingLight.CutTheLightsRoutine());
	}
}
