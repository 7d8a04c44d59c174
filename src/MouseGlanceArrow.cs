/*
 * Scales an edge arrow to twice the edge band fraction wide and one band tall.
 */
using UnityEngine;

public class MouseGlanceArrow : SizedAndAnchoredHUDObject
{
	protected override void Scale(int screenWidth, int screenHeight)
	{
		transform.localScale = new Vector3(MouseControls.SCREEN_BOUNDARY_PERCENT * 2, MouseControls.SCREEN_BOUNDARY_PERCENT,
			MouseControls.SCREEN_BOUNDARY_PERCENT);
	}

}
