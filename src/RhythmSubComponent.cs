using UnityEngine;

/// <summary>
/// One part of the rhythm module (a button, wire, fuse, switch or knob). Interacted tells whether
/// the player has acted on it since it was last shown.
/// </summary>
public class RhythmSubComponent : InteractiveObject
{
	public enum SubComponentType
	{
		None,
		StartButton,
		WarmUpButton1,
		WarmUpButton2,
		Wire,
		Fuse,
		Switch,
		Knob
	}

	public SubComponentType Type;

	[HideInInspector]
	public SubComponentMachine Machine;

	[HideInInspector]
	public bool Interacted;

	public override void Interact()
	{
		base.Interact();
		Interacted = true;
		Machine.SubComponentInteracted(this);
	}
}
