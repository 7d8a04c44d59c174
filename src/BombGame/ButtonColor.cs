namespace BombGame
{
    /// <summary>
    /// The big button's cap colour, picked at random over the contiguous values from 0.
    /// </summary>
    public enum ButtonColor
    {
        Red,
        Blue,
        Yellow,
        White
    }
}
