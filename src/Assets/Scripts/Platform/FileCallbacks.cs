namespace Assets.Scripts.Platform
{
    /// <summary>
    /// Called once when a save finishes, with whether it worked.
    /// </summary>
    public delegate void SaveComplete(bool success);

    /// <summary>
    /// Called once when a load finishes: the object and true, or default(T) and false.
    /// </summary>
    public delegate void LoadComplete<T>(T result, bool success);
}
