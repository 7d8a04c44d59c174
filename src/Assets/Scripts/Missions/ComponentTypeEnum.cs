namespace Assets.Scripts.Missions
{
	/// <summary>
	/// The names are saved in XML and used as prefab keys through ToString, so they must not change.
	/// Empty is 0, the value of an unset slot.
	/// </summary>
	public enum ComponentTypeEnum
	{
		Empty = 0,
		Timer,
		BigButton,
		Wires,
		WireSequence,
		Simon,
		Keypad,
		Maze,
		Memory,
		Morse,
		Password,
		Venn,
		WhosOnFirst,
		NeedyCapacitor,
		NeedyKnob,
		NeedyVentGas,
		QuickDraw,
		Mod,
		NeedyMod
	}
}
