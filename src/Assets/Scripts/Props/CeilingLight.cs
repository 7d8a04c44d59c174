using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace Assets.Scripts.Props
{
	/// <summary>
	/// A room's main light. It switches the room's lighting configs (FacilityRoom names them) on the
	/// LightmapRoom above it, which tells listeners the lights went on or off.
	/// </summary>
	public class CeilingLight : MonoBehaviour
	{
		public float BuzzDuration = 1.5f;
		public float LightsOutDuration = 8f;

		public virtual void TurnOn(bool isPacingEvent)
		{
			SetConfig(FacilityRoom.LIGHTS_NORMAL_NAME);
			// Lights coming back after a cut buzz back on; the round's first switch-on clicks.
			MasterAudio.PlaySound3DAtTransformAndForget(isPacingEvent ? "light_buzz" : "lightswitch", transform);
		}

		public virtual void TurnOff(bool playSwitchSound)
		{
			SetConfig(FacilityRoom.LIGHTS_OFF_NAME);
			if (playSwitchSound)
			{
				MasterAudio.PlaySound3DAtTransformAndForget("lightswitch", transform);
			}
		}

		public virtual void BuzzLights(bool fullSound)
		{
			SetConfig(FacilityRoom.LIGHTS_BUZZ_NAME);
			MasterAudio.PlaySound3DAtTransformAndForget(fullSound ? "light_buzz" : "light_buzz_short", transform);
		}

		/// <summary>
		/// Off without a sound, as at the start of a round.
		/// </summary>
		public virtual void KillLights()
		{
			SetConfig(FacilityRoom.LIGHTS_OFF_NAME);
		}

		/// <summary>
		/// The pacing event: the lights buzz, go out for LightsOutDuration, buzz again and come back.
		/// </summary>
		public IEnumerator CutTheLightsRoutine()
		{
			BuzzLights(true);
			yield return new WaitForSeconds(BuzzDuration);
			TurnOff(true);
			yield return new WaitForSeconds(LightsOutDuration);
			BuzzLights(false);
			yield return new WaitForSeconds(BuzzDuration);
			TurnOn(true);
		}

		protected void SetConfig(string configName)
		{
			LightmapRoom lightmapRoom = GetComponentInParent<LightmapRoom>();
			if (lightmapRoom != null)
			{
				lightmapRoom.SetConfig(configName);
			}
		}
	}
}
