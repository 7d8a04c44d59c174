using DarkTonic.MasterAudio;
using Events;
using UnityEngine;

namespace Assets.Scripts.Props
{
	/// <summary>
	/// The room's alarm clock, a distraction that rings until turned off. Demo settings can silence
	/// it; listeners still hear of the change.
	/// </summary>
	public class AlarmClock : MonoBehaviour
	{
		public GameObject RingingIndicator;

		protected PlaySoundResult alarmSound;

		protected bool isOn;

		public void TurnOn()
		{
			if (isOn)
			{
				return;
			}
			isOn = true;

			if (RingingIndicator != null)
			{
				RingingIndicator.SetActive(true);
			}
			if (DemoManager.Instance.Settings == null || !DemoManager.Instance.Settings.DisableAlarmClockSound)
			{
				alarmSound = MasterAudio.PlaySound3DAtTransform("alarmclock", transform);
			}
			if (EnvironmentEvents.OnAlarmClockChange != null)
			{
				EnvironmentEvents.OnAlarmClockChange(true);
			}
		}

		public void TurnOff()
		{
			if (!isOn)
			{
				return;
			}
			isOn = false;

			if (RingingIndicator != null)
			{
				RingingIndicator.SetActive(false);
			}
			if (alarmSound != null && alarmSound.ActingVariation != null)
			{
				alarmSound.ActingVariation.Stop();
			}
			alarmSound = null;
			if (EnvironmentEvents.OnAlarmClockChange != null)
			{
				EnvironmentEvents.OnAlarmClockChange(false);
			}
		}
	}
}
