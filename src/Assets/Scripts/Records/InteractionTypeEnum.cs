namespace Assets.Scripts.Records
{
	/// <summary>
	/// The kind of player action that caused a strike.
	/// </summary>
	public enum InteractionTypeEnum
	{
		PushButton,
		CutWire,
		Needy,
		Rhythm,
		Other,
		BigButton
	}
}
