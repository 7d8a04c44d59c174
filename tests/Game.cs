using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game afresh for a test, as a new run of the program would: an empty engine, the
    /// game's singletons unset, and a persistent data folder of the test's own.
    /// </summary>
    public static class Game
    {
        public static string DataFolder { get; private set; }

        public static void NewInstall()
        {
            DataFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataFolder);
            Restart();
        }

        /// <summary>
        /// A new start on the same install: files stay, everything in memory goes.
        /// </summary>
        public static void Restart()
        {
            EngineLoop.Reset();
            // The control type in use outlives the input manager, but not the program.
            typeof(KTInputManager).GetField("currentControlType", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Assets.Scripts.Input.ControlType.Gaze);
            foreach (Type type in typeof(Assets.Scripts.Settings.PlayerSettings).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly && field.FieldType.IsAssignableFrom(type) && field.Name.ToLowerInvariant() == "instance")
                    {
                        // A singleton made eagerly is made anew; a lazy one on its next use.
                        bool eager = field.GetValue(null) != null && !typeof(UnityEngine.Object).IsAssignableFrom(type) && !type.IsAbstract;
                        field.SetValue(null, eager ? Activator.CreateInstance(type, true) : null);
                    }
                }
            }
        }

        public static string SavedFile(string name)
        {
            return Path.Combine(DataFolder, name);
        }
    }
}
