namespace Assets.Scripts.Platform.PS4.IO
{
    /// <summary>
    /// Part of an async task list that is used for saving a file and an OnComplete delegate
    /// when completed.
    /// </summary>
    public class FileSaveTask
    {
        /// <summary>
        /// Serialized payload to write to Path; OnComplete receives whether the write succeeded.
        /// </summary>
        public byte[] Bytes;
        public string Path;
        public SaveComplete OnComplete;
    }
}
