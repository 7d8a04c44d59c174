/// <summary>
/// A module or part with buttons: KeypadButton reports its presses here.
/// </summary>
public interface IButtonParent
{
	/// <summary>
	/// True keeps the button down and lights it as correct.
	/// </summary>
	bool ButtonDown(int index);

	bool ButtonUp(int index);

	/// <summary>
	/// While locked the buttons ignore presses.
	/// </summary>
	bool IsLocked();
}
