/*
 * Scales an edge bar to span the screen minus both edge bands (0.924 of it), plus ExtraWidth when
 * horizontal, at one band thick.
 */
using UnityEngine;

public class MouseGlanceBar : SizedAndAnchoredHUDObject
{
	public bool Horizontal;

	protected override void Scale(int screenWidth, int screenHeight)
	{
		Vector3 outVector = new Vector3(MouseControls.SCREEN_BOUNDARY_PERCENT,
			MouseControls.SCREEN_BOUNDARY_PERCENT,
			MouseControls.SCREEN_BOUNDARY_PERCENT);
		outVector.x = 1 - MouseControls.SCREEN_BOUNDARY_PERCENT*2;
		if (Horizontal)
		{
			outVector.x += ExtraWidth(screenWidth, screenHeight);
		}

		transform.localScale = outVector;
	}
}
