/*
 * File utility that passes LoadFile and Save straight to FileUtilityHelper with the same path,
 * persistent-path flag and callback. Initialize does nothing. The base class factory does not
 * create this type, so it is used only where it is constructed directly.
 */
using Assets.Scripts.Platform;
using Assets.Scripts.Platform.Common.IO;
using log4net;

namespace Assets.Scripts.Platform.PC.IO {
    public class AndroidFileUtility : AbstractFileUtility {
        protected static readonly ILog logger = LogManager.GetLogger(typeof(AndroidFileUtility));

        public override void Initialize() {
        }

        public override void LoadFile<T>(string path, bool usePersistentDataPath = true, LoadComplete<T> onComplete = null) {
            FileUtilityHelper.LoadFile(path, usePersistentDataPath, onComplete);
        }
        
        public override void Save<T>(string path, T obj, bool usePersistentDataPath = true, SaveComplete onComplete = null) {
            FileUtilityHelper.Save(path, obj, usePersistentDataPath, onComplete);
        }
    }
}
