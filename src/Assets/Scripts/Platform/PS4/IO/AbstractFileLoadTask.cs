namespace Assets.Scripts.Platform.PS4.IO
{
    /// <summary>
    /// Base of an async task list entry that loads a file and handles the loaded bytes
    /// when completed.
    /// </summary>
    public abstract class AbstractFileLoadTask
    {
        public string Path;

        /// <summary>
        /// bytes should only be read when success is true.
        /// </summary>
        public abstract void ExecuteOnComplete(byte[] bytes, bool success);
    }
}
