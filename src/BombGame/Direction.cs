namespace BombGame
{
    /// <summary>
    /// Up comes before None: both map to 0 degrees, and searches over the values keep the first match.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right,
        None
    }
}
