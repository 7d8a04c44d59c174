namespace Assets.Scripts.Input
{
	/// <summary>
	/// Which face of a held object looks at the player.
	/// </summary>
	public enum FaceEnum
	{
		Front,
		Rear
	}
}
