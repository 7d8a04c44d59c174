// Stand-in for UnityEngine.Resources: Load returns what the host registered under the path
// (EngineLoop.RegisterResource, built once inside a Prefabs scope), else a data asset shipped in a
// Resources folder next to the running program or to Assembly-CSharp: <path>.xml read with
// XmlSerializer into the asked type (a ScriptableObject is named after the file unless the XML names
// it), or <path>.txt/.bytes/.json as a TextAsset. Missing: null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        // Every object of the type, inactive and prefab assets included.
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return EngineLoop.FindObjects(type, true).ToArray();
        }

        internal static void Clear()
        {
            loaded.Clear();
        }

        private static Object Load(string path, Type type)
        {
            Func<Object> build;
            Object asset;
            if (EngineLoop.resources.TryGetValue(path, out build))
            {
                if (!loaded.TryGetValue(path, out asset))
                {
                    using (EngineLoop.Prefabs())
                        asset = build();
                    loaded[path] = asset;
                }
                return type.IsInstanceOfType(asset) ? asset : null;
            }
            string key = path + "|" + type.FullName;
            if (!loaded.TryGetValue(key, out asset))
            {
                asset = Read(path, type);
                loaded[key] = asset;
            }
            return asset;
        }

        private static Object Read(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            foreach (string folder in Folders())
            {
                string file = Path.Combine(folder, path);
                if (File.Exists(file + ".xml") && !type.IsAbstract && type != typeof(Object))
                {
                    Object asset;
                    using (FileStream stream = File.OpenRead(file + ".xml"))
                        asset = (Object)new XmlSerializer(type).Deserialize(stream);
                    if (string.IsNullOrEmpty(asset.m_Name))
                        asset.m_Name = name;
                    return asset;
                }
                foreach (string extension in new[] { ".txt", ".bytes", ".json" })
                {
                    if (File.Exists(file + extension) && type.IsAssignableFrom(typeof(TextAsset)))
                        return new TextAsset(File.ReadAllText(file + extension)) { m_Name = name };
                }
            }
            return null;
        }

        private static IEnumerable<string> Folders()
        {
            yield return Path.Combine(AppContext.BaseDirectory, "Resources");
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.GetName().Name == "Assembly-CSharp" && !string.IsNullOrEmpty(assembly.Location))
                    yield return Path.Combine(Path.GetDirectoryName(assembly.Location), "Resources");
            }
        }
    }
}
