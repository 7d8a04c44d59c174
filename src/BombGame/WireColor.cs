namespace BombGame
{
    /// <summary>
    /// Wires pick a colour by casting 0 to 4, so these five values must stay contiguous from 0.
    /// </summary>
    public enum WireColor
    {
        black = 0,
        blue = 1,
        red = 2,
        white = 3,
        yellow = 4
    }
}
