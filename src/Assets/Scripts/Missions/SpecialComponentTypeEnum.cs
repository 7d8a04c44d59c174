namespace Assets.Scripts.Missions
{
	/// <summary>
	/// A pool entry standing for a whole group of modules; None means the pool lists its types itself.
	/// </summary>
	public enum SpecialComponentTypeEnum
	{
		None = 0,
		ALL_SOLVABLE,
		ALL_NEEDY
	}
}
