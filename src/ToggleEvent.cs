/// <summary>
/// Handler signature that receives the new on or off state.
/// </summary>
public delegate void ToggleEvent(bool newState);
