namespace BombGame
{
    /// <summary>
    /// The member name in upper case is the big button's label; values are contiguous from 0.
    /// </summary>
    public enum ButtonInstruction
    {
        Abort,
        Detonate,
        Hold,
        Press
    }
}
