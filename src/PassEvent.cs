/// <summary>
/// Returns whether the pass was the final one.
/// </summary>
public delegate bool PassEvent(BombComponent source);
