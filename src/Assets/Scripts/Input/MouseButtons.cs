/*
 * Left, right and middle take 0, 1 and 2, the order of Unity's mouse button indices.
 */
namespace Assets.Scripts.Input
{
	public enum MouseButtons
	{
		Left,
		Right,
		Middle
	}
}
