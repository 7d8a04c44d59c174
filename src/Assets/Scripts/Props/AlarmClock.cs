using DarkTonic.MasterAudio;
using Events;
using UnityEngine;

namespace Assets.Scripts.Props
{
	/// <summary>
	/// The room's alarm clock, a distraction that rings until the player turns it off by
	/// interacting with it, or the round ends. Demo settings can silence it; listeners still hear
	/// of the change.
	/// </summary>
	public class AlarmClock : MonoBehaviour
	{
		public GameObject RingingIndicator;

		protected PlaySoundResult alarmSound;

		protected bool isOn;

		protected void Awake()
		{
			GetComponent<Selectable>().OnInteract += Snooze;
		}

		protected bool Snooze()
		{
			if (isOn)
			{
				TurnOff();
				MasterAudio.PlaySound3DAtTransformAndForget("alarm_clock_snooze", transform);
			}
			return true;
		}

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
				alarmSound = MasterAudio.PlaySound3DAtTransform("alarm_clock_beep", transform);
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
