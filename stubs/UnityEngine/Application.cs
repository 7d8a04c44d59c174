// Stand-in for UnityEngine.Application: scene loading through the builders the host registers
// (EngineLoop.RegisterScene), quitting (EngineLoop.QuitRequested), the operating system it runs on
// as a player platform, and the persistent data folder, which comes from the environment variable
// PERSISTENT_DATA_PATH (default: "PersistentData" in the current directory) so that runs and tests
// can use a folder of their own.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsMacOS())
                    return RuntimePlatform.OSXPlayer;
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static string unityVersion
        {
            get { return "5.6.0f3"; }
        }

        // The scene is swapped at the end of the frame.
        public static void LoadLevel(string name)
        {
            if (EngineLoop.CanLoad(name))
                EngineLoop.pendingScene = name;
        }

        // The load reaches progress 0.9 at the end of the frame; the scene is swapped at the end of
        // the first frame in which allowSceneActivation is true, and the operation is then done.
        public static AsyncOperation LoadLevelAsync(string name)
        {
            if (!EngineLoop.CanLoad(name))
                return null;
            AsyncOperation operation = new AsyncOperation { sceneName = name };
            EngineLoop.sceneOperations.Add(operation);
            return operation;
        }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }
}
