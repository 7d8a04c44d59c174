/*
 * Drives an elevator's ceiling lights: switching on or off shows or hides every listed light
 * object, moves the scene-wide ambient colour between a dim and a brighter grey, and plays a
 * chime. Buzzing is ignored.
 */
using System.Collections.Generic;

using UnityEngine;

using Assets.Scripts.Props;

using DarkTonic.MasterAudio;

public class ElevatorCeilingLight : CeilingLight {
	public List<Light> Lights;

	private float minAmbient = 0.05f;
	private float maxAmbient = 0.3f;

	private void Awake()
	{
		// Runs SetLights(false), so the elevator begins dark with the low ambient level.
		KillLights();
	}

	public override void TurnOn(bool isPacingEvent)
	{
		SetLights(true);
		MasterAudio.PlaySound3DAtTransformAndForget("elevatording", transform, 1);
	}

	public override void TurnOff(bool playSwitchSound)
	{
		SetLights(false);
		MasterAudio.PlaySound3DAtTransformAndForget("elevatording", transform, 1);
	}

	public override void BuzzLights(bool fullSound)
	{
		// do nothing.
	}

	public override void KillLights()
	{
		SetLights(false);
	}

	protected void SetLights(bool state)
	{
		foreach (Light light in Lights) {
			light.gameObject.SetActive(state);
		}

		if (state) {
			// RenderSettings.ambientLight is global, so whichever call ran last sets ambient light
			// for the whole scene.
			RenderSettings.ambientLight = new Color(maxAmbient, maxAmbient, maxAmbient);
		} else {
			RenderSettings.ambientLight = new Color(minAmbient, minAmbient, minAmbient);
		}
	}
}
