using Assets.Scripts.Props;
using Events;

/// <summary>
/// Ceiling light of a mod's gameplay room. A mod room has no lighting configs to switch, so the light
/// tells the listeners (mods among them, through KMGameInfo) itself when it goes on or off.
/// </summary>
public class ModCeilingLight : CeilingLight
{
	public override void TurnOn(bool isPacingEvent)
	{
		base.TurnOn(isPacingEvent);
		if (EnvironmentEvents.OnLightsOn != null)
		{
			EnvironmentEvents.OnLightsOn(false);
		}
	}

	public override void TurnOff(bool playSwitchSound)
	{
		base.TurnOff(playSwitchSound);
		if (EnvironmentEvents.OnLightsOff != null)
		{
			EnvironmentEvents.OnLightsOff(false);
		}
	}

	/// <summary>
	/// The lights are killed as a round starts, so this is the initial state.
	/// </summary>
	public override void KillLights()
	{
		base.KillLights();
		if (EnvironmentEvents.OnLightsOff != null)
		{
			EnvironmentEvents.OnLightsOff(true);
		}
	}
}
