using Assets.Scripts.Platform.Common.IO;
using log4net;

namespace Assets.Scripts.Platform.PC.IO
{
    /// <summary>
    /// The PC implementation for the File Utility. Use the base class to perform
    /// file operations.
    /// </summary>
    public class PCFileUtility : AbstractFileUtility
    {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(PCFileUtility));

        public override void Initialize()
        {
            // no-op
        }

        public override void LoadFile<T>(string path, bool usePersistentDataPath = true, LoadComplete<T> onComplete = null)
        {
            FileUtilityHelper.LoadFile(path, usePersistentDataPath, onComplete);
        }

        public override void Save<T>(string path, T obj, bool usePersistentDataPath = true, SaveComplete onComplete = null)
        {
            FileUtilityHelper.Save(path, obj, usePersistentDataPath, onComplete);
        }
    }
}
