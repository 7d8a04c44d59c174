using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

/// <summary>
/// An entry in the settings menu.
/// </summary>
public class MenuEntryPlusMinus : MenuEntry
{
	/// <summary>
	/// Reference to the minus entry.
	/// </summary>
	public MenuEntry MinusEntry;

	/// <summary>
	/// Reference to the label for the value.
	/// </summary>
	public TextMeshPro LabelValue;

	/// <summary>
	/// Reference to the text for the value.
	/// </summary>
	public TextMeshPro TextValue;

	/// <summary>
	/// Reference to the plus entry.
	/// </summary>
	public MenuEntry PlusEntry;

	/// <summary>
	/// Gets the number of selectables that this entry has.
	/// </summary>
	/// <returns>The selectable count.</returns>
	public override int GetSelectableCount()
	{
		// The minus and plus buttons fill two columns of the row. Any page containing this entry
		// therefore gets ChildRowLength 2.
		return 2;
	}

	/// <summary>
	/// Gets the selectables of this menu entry.
	/// </summary>
	/// <returns>The selectables.</returns>
	public override List<Selectable> GetSelectables()
	{
		List<Selectable> select = new List<Selectable>();
		// The minus button comes first, so it occupies the left column.
		select.Add(MinusEntry);
		select.Add(PlusEntry);
		return select;
	}

	/// <summary>
	/// Gets the height of the entry.
	/// </summary>
	/// <returns>The height.</returns>
	public override float GetHeight()
	{
		// This entry is taller than a plain entry (0.025), to fit the label and value.
		return 0.045f;
	}
}
