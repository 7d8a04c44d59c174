namespace Assets.Scripts.Stats
{
	/// <summary>
	/// Marks an ID in StatsIDs.StatInfo as a stat that is kept and shared with the platform service.
	/// </summary>
	public class StatInfo
	{
	}
}
