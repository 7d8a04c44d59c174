using Assets.Scripts.Platform.Common.IO;
using log4net;

namespace Assets.Scripts.Platform.OSX.IO
{
    /// <summary>
    /// The OSX implementation for the File Utility. Use the base class to perform
    /// file operations.
    /// </summary>
    public class OSXFileUtility : AbstractFileUtility
    {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(OSXFileUtility));

        public override void Initialize()
        {
            // no-op
        }

        /// <summary>
        /// Delegates to the shared helper, which finishes the load and calls onComplete before
        /// returning.
        /// </summary>
        public override void LoadFile<T>(string path, bool usePersistentDataPath = true, LoadComplete<T> onComplete = null)
        {
            FileUtilityHelper.LoadFile(path, usePersistentDataPath, onComplete);
        }

        /// <summary>
        /// onComplete is told false when writing throws; the exception itself is only logged.
        /// </summary>
        public override void Save<T>(string path, T obj, bool usePersistentDataPath = true, SaveComplete onComplete = null)
        {
            FileUtilityHelper.Save(path, obj, usePersistentDataPath, onComplete);
        }
    }
}
