namespace Assets.Scripts.Stats
{
	/// <summary>
	/// OneTime achievements unlock once; for StatProgress ones each recorded unlock adds progress.
	/// </summary>
	public enum AchievementType
	{
		OneTime,
		StatProgress
	}
}
