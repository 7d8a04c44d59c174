namespace Assets.Scripts.Records
{
	/// <summary>
	/// A round's record starts as Incomplete and keeps it unless SetResult is called.
	/// </summary>
	public enum GameResultEnum
	{
		Incomplete = 0,
		Defused,
		ExplodedDueToStrikes,
		ExplodedDueToTime
	}
}
