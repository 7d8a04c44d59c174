namespace Assets.Scripts.Stats
{
	/// <summary>
	/// The saved value of one stat, or the unlock count of one achievement.
	/// </summary>
	public class StatData
	{
		public int IntValue;
	}
}
