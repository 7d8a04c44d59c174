using DarkTonic.MasterAudio;
using UnityEngine;

namespace Assets.Scripts.Props
{
	/// <summary>
	/// The red light of the last minute: its lamp objects come on and the room it stands in switches
	/// to its emergency lighting config.
	/// </summary>
	public class EmergencyLight : MonoBehaviour
	{
		public GameObject[] LampObjects;

		protected bool isActive;

		public void Activate()
		{
			isActive = true;
			SetLamps(true);
			SetRoomConfig(FacilityRoom.LIGHTS_EMERGENCY_NAME);
			MasterAudio.PlaySound3DAtTransformAndForget("emergencyalarm", transform);
		}

		/// <summary>
		/// Restores the normal lighting only if the light was on, so a room whose lights are off
		/// stays dark.
		/// </summary>
		public void Deactivate()
		{
			SetLamps(false);
			if (isActive)
			{
				isActive = false;
				SetRoomConfig(FacilityRoom.LIGHTS_NORMAL_NAME);
			}
		}

		protected void SetLamps(bool on)
		{
			if (LampObjects != null)
			{
				foreach (GameObject lamp in LampObjects)
				{
					lamp.SetActive(on);
				}
			}
		}

		protected void SetRoomConfig(string configName)
		{
			LightmapRoom lightmapRoom = GetComponentInParent<LightmapRoom>();
			if (lightmapRoom != null)
			{
				lightmapRoom.SetConfig(configName);
			}
		}
	}
}
