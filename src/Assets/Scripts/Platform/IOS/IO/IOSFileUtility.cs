using Assets.Scripts.Platform.Common.IO;
using log4net;

namespace Assets.Scripts.Platform.IOS.IO
{
    /// <summary>
    /// The IOS implementation for the File Utility. Use the base class to perform
    /// file operations.
    /// </summary>
    public class IOSFileUtility : AbstractFileUtility
    {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(IOSFileUtility));

        public override void Initialize()
        {
            // no-op
        }

        /// <summary>
        /// Synchronous: the shared helper reads and deserializes the file and calls onComplete
        /// before this returns.
        /// </summary>
        public override void LoadFile<T>(string path, bool usePersistentDataPath = true, LoadComplete<T> onComplete = null)
        {
            FileUtilityHelper.LoadFile(path, usePersistentDataPath, onComplete);
        }

        /// <summary>
        /// Also synchronous; onComplete receives false when the helper catches a write exception.
        /// </summary>
        public override void Save<T>(string path, T obj, bool usePersistentDataPath = true, SaveComplete onComplete = null)
        {
            FileUtilityHelper.Save(path, obj, usePersistentDataPath, onComplete);
        }
    }
}
