/*
 * Lazily created singleton for platform file loading and saving. The first read of Instance builds
 * the object through CreatePlatformFileUtility, and later reads return the same one. Subclasses
 * implement Initialize, generic LoadFile and Save, whose completion callbacks are optional.
 */
using Assets.Scripts.Platform.PC.IO;

namespace Assets.Scripts.Platform {
    public abstract class AbstractFileUtility {
        public static AbstractFileUtility Instance {
            get {
                if (instance == null) {
                    instance = CreatePlatformFileUtility();
                }
                return instance;
            }
        }

        protected static AbstractFileUtility instance;

        protected AbstractFileUtility() {
        }

        public abstract void Initialize();
        
        public abstract void LoadFile<T>(string path, bool usePersistentDataPath = true, LoadComplete<T> onComplete = null);
        
        public abstract void Save<T>(string path, T obj, bool usePersistentDataPath = true, SaveComplete onComplete = null);

        /// <summary>
        /// This factory always returns a PCFileUtility, so Instance never yields another subclass
        /// such as AndroidFileUtility.
        /// </summary>
        protected static AbstractFileUtility CreatePlatformFileUtility() {
            return new PCFileUtility();
        }
    }
}
