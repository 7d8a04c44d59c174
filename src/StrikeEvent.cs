/// <summary>
/// Returns whether the strike was the final one.
/// </summary>
public delegate bool StrikeEvent(BombComponent source);
