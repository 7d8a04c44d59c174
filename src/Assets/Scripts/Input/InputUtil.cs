/*
 * Turns a pair of axis values into one direction, checking vertical before horizontal so vertical
 * wins on diagonals; a value must pass ±0.5 strictly. For example (0.6, 0.9) gives Up, and (0.5,
 * -0.4) gives None.
 */
using UnityEngine;

namespace Assets.Scripts.Input
{
	public class InputUtil
	{
		protected static float DIRECTION_SELECTION_THRESHOLD = 0.5f; // Minimum threshold needed for joystick/dpad to be considered a directional selection

		public static BombGame.Direction GetDirection(float selectionVertical, float selectionHorizontal)
		{
			if (selectionVertical > 0.0f + DIRECTION_SELECTION_THRESHOLD)
			{
				return BombGame.Direction.Up;
			}
			if (selectionVertical < 0.0f - DIRECTION_SELECTION_THRESHOLD)
			{
				return BombGame.Direction.Down;
			}
			if (selectionHorizontal > 0.0f + DIRECTION_SELECTION_THRESHOLD)
			{
				return BombGame.Direction.Right;
			}
			if (selectionHorizontal < 0.0f - DIRECTION_SELECTION_THRESHOLD)
			{
				return BombGame.Direction.Left;
			}
			return BombGame.Direction.None;
		}
    }
}
