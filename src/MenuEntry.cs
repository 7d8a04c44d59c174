using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DarkTonic.MasterAudio;

/// <summary>
/// An entry in the settings menu.
/// </summary>
public class MenuEntry : Selectable
{
	/// <summary>
	/// Reference to the entry text.
	/// </summary>
	public TextMeshPro EntryText;

	/// <summary>
	/// Whether the menu entry is hidden.
	/// </summary>
	public bool IsHidden;

	/// <summary>
	/// Called when the entry is pushed left.
	/// </summary>
	[ContextMenu("Push Left")]
	protected override void HandleLeftPush()
	{
		// The click sound plays only when a left handler is attached.
		if(this.OnLeft != null)
		{
			this.OnLeft();
			GetComponent<AudioSource>().Play();
		}
	}

	/// <summary>
	/// Called when the entry is pushed right.
	/// </summary>
	[ContextMenu("Push Right")]
	protected override void HandleRightPush()
	{
		if(this.OnRight != null)
		{
			this.OnRight();
			GetComponent<AudioSource>().Play();
		}
	}
	
	/// <summary>
	/// Sets the text of the entry.
	/// </summary>
	/// <param name="text">Text.</param>
	public void SetText(string text)
	{
		EntryText.text = text;
	}

	/// <summary>
	/// Handles motion controlled movement.
	/// </summary>
	/// <param name="direction">Direction.</param>
	/// <returns><c>true</c> if selectable handled operation, <c>false</c> otherwise.</returns>
	public override bool HandleDirection(BombGame.Direction direction)
	{
		// The base result is discarded. This always returns false, whatever the direction and
		// whether or not it was handled.
		base.HandleDirection(direction);
		if(direction == BombGame.Direction.Left)
		{
			HandleLeftPush();
		}

		if(direction == BombGame.Direction.Right)
		{
			HandleRightPush();
		}

		return false;
	}

	/// <summary>
	/// Gets the number of selectables that this entry has.
	/// </summary>
	/// <returns>The selectable count.</returns>
	public virtual int GetSelectableCount()
	{
		// Single entries take one slot in the page's selection row. The page pads the rest of the
		// row with nulls.
		return 1;
	}

	/// <summary>
	/// Gets the selectables of this menu entry.
	/// </summary>
	/// <returns>The selectables.</returns>
	public virtual List<Selectable> GetSelectables()
	{
		List<Selectable> select = new List<Selectable>();
		select.Add(gameObject.GetComponent<Selectable>());
		return select;
	}

	/// <summary>
	/// Gets the height of the entry.
	/// </summary>
	/// <returns>The height.</returns>
	public virtual float GetHeight()
	{
		// This is a world-space height, used to stack entries down from EntryAnchor.
		return 0.025f;
	}
}
