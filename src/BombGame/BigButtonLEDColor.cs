namespace BombGame
{
    /// <summary>
    /// Every member is a colour the strip beside the big button can light in while it is held.
    /// </summary>
    public enum BigButtonLEDColor
    {
        Red,
        Blue,
        Yellow,
        White
    }
}
