// Stand-in for UnityEngine.AssetBundle: LoadFromFile opens the bundle file (null if it does not
// exist), but the engine's bundle format can't be read here, so LoadAllAssets returns no assets and
// Unload has nothing to free.
using System.IO;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            using (File.OpenRead(path))
                return new AssetBundle { m_Name = Path.GetFileNameWithoutExtension(path) };
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            return new T[0];
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
