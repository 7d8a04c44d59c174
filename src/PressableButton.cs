using TMPro;
using UnityEngine;

/// <summary>
/// A button that is held down: its parent hears when the press starts and when it ends.
/// </summary>
public class PressableButton : InteractiveObject
{
	public interface IParent
	{
		void OnHold();

		void OnRelease();
	}

	public TextMeshPro Text;

	public Renderer ButtonRenderer;

	/// <summary>
	/// One per BombGame.ButtonColor, in the enum's order.
	/// </summary>
	public Material[] ColorMaterials;

	[HideInInspector]
	public IParent parentComponent;

	public void SetColor(BombGame.ButtonColor color)
	{
		ButtonRenderer.sharedMaterial = ColorMaterials[(int)color];
	}

	public void SetText(string text)
	{
		Text.text = text;
	}

	public override void Interact()
	{
		base.Interact();
		if (parentComponent != null)
		{
			parentComponent.OnHold();
		}
	}

	public override void InteractEnded()
	{
		// Only a press that started here is released.
		if (isInteracting && parentComponent != null)
		{
			parentComponent.OnRelease();
		}
		base.InteractEnded();
	}
}
