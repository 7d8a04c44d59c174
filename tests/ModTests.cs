using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using Events;
using log4net;
using log4net.Appender;
using log4net.Config;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Issue 9's loading jobs: a mod folder read by Mod.LoadMod, and the ModManager that loads the
    /// platform's mod folders when the player's settings allow mods.
    /// </summary>
    public class ModTests : IDisposable
    {
        private readonly MemoryAppender log = new MemoryAppender();

        public ModTests()
        {
            Game.NewInstall();
            var repository = LogManager.GetRepository(typeof(Mod).Assembly);
            repository.ResetConfiguration();
            BasicConfigurator.Configure(repository, log);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", null);
            LogManager.GetRepository(typeof(Mod).Assembly).ResetConfiguration();
        }

        /// <summary>
        /// A mod folder as a mod maker ships it; the assemblies are named after the id, so each test
        /// loads its own.
        /// </summary>
        private static string WriteMod(string folder, string id, bool withInfo = true)
        {
            Directory.CreateDirectory(folder);
            if (withInfo)
            {
                File.WriteAllText(Path.Combine(folder, "modInfo.json"), "{\"id\": \"" + id + "\"}");
            }
            File.WriteAllText(Path.Combine(folder, "modSettings.json"), "{\"Volume\": 3}");
            WriteAssembly(Path.Combine(folder, id + ".dll"), id);
            WriteAssembly(Path.Combine(folder, "Helper.dll"), id + "Helper");
            File.WriteAllBytes(Path.Combine(folder, id + ".bundle"), new byte[] { 1, 2, 3 });
            foreach (string part in new[] { "Modules", "NeedyModules", "Appendix" })
            {
                Directory.CreateDirectory(Path.Combine(folder, "Manual", part));
                File.WriteAllText(Path.Combine(folder, "Manual", part, part + ".PDF"), "%PDF");
            }
            File.WriteAllText(Path.Combine(folder, "Manual", "Modules", "notes.txt"), "not a manual");
            return folder;
        }

        private static void WriteAssembly(string path, string name)
        {
            var builder = new PersistedAssemblyBuilder(new AssemblyName(name), typeof(object).Assembly);
            builder.DefineDynamicModule(name).DefineType(name + ".Module", TypeAttributes.Public).CreateType();
            builder.Save(path);
        }

        private static bool IsLoaded(string assemblyName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == assemblyName);
        }

        private bool Logged(string text)
        {
            return log.GetEvents().Any(e => e.RenderedMessage.Contains(text));
        }

        [Fact]
        public void AModFolderLoadsItsNameSettingsAssembliesBundleAndManuals()
        {
            string id = "mod" + Guid.NewGuid().ToString("N");
            string folder = WriteMod(Path.Combine(Game.DataFolder, "workshop", "item"), id);

            Mod mod = Mod.LoadMod(folder);

            Assert.Equal(id, mod.ModName);
            string settingsFile = Game.SavedFile(Path.Combine("Modsettings", id + "-settings.txt"));
            Assert.Equal("{\"Volume\": 3}", File.ReadAllText(settingsFile));
            Assert.Equal("{\"Volume\": 3}", typeof(Mod).GetField("modSettings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mod));
            Assert.True(IsLoaded(id));
            Assert.True(IsLoaded(id + "Helper"));
            Assert.True(Logged("Loading bundle \"" + Path.Combine(folder, id + ".bundle")));
            Assert.True(Logged("Unloading bundle"));
            Assert.True(Logged("Mod load of \"" + folder + "\" complete."));
            Assert.Equal(new[] { Path.Combine(folder, "Manual", "Modules", "Modules.PDF") }, mod.ModuleManualPaths);
            Assert.Single(mod.NeedyModuleManualPaths);
            Assert.Single(mod.AppendixManualPaths);

            // The player's copy of the settings wins over the mod's defaults on the next load.
            File.WriteAllText(settingsFile, "{\"Volume\": 7}");
            Assert.Equal("{\"Volume\": 7}", typeof(Mod).GetField("modSettings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Mod.LoadMod(folder)));
        }

        [Fact]
        public void AFolderWithoutModInfoIsNamedAfterTheFolder()
        {
            string id = "mod" + Guid.NewGuid().ToString("N");
            string folder = WriteMod(Path.Combine(Game.DataFolder, "workshop", id), id, withInfo: false);

            Mod mod = Mod.LoadMod(folder);

            Assert.Equal(id, mod.ModName);
            Assert.True(File.Exists(Game.SavedFile(Path.Combine("Modsettings", id + "-settings.txt"))));
            Assert.True(IsLoaded(id));
        }

        [Fact]
        public void ModsLoadFromThePlatformsFoldersOnlyWhenTheSettingsAllowThem()
        {
            string id = "mod" + Guid.NewGuid().ToString("N");
            string workshop = Path.Combine(Game.DataFolder, "workshop");
            WriteMod(Path.Combine(workshop, "1"), id);
            Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", workshop);

            PlayerSettingsManager.Instance.Initialize();
            AbstractServices.Instance.Initialize();
            new GameObject("ModManager").AddComponent<ModManager>();

            Assert.False(ModManager.Instance.ModsEnabled);
            Assert.False(Directory.Exists(Game.SavedFile("Modsettings")));
            Assert.False(IsLoaded(id));

            Game.Restart();
            PlayerSettingsManager.Instance.Initialize();
            PlayerSettingsManager.Instance.PlayerSettings.UseModsAlways = true;
            AbstractServices.Instance.Initialize();
            new GameObject("ModManager").AddComponent<ModManager>();

            Assert.True(ModManager.Instance.ModsEnabled);
            Assert.True(File.Exists(Game.SavedFile(Path.Combine("Modsettings", id + "-settings.txt"))));
            Assert.True(IsLoaded(id));
        }

        [Fact]
        public void AModRoomsCeilingLightAndTheGameStateReachTheModsGameInfo()
        {
            var modObject = new GameObject("ModInfo");
            var info = modObject.AddComponent<KMGameInfo>();
            modObject.AddComponent<ModGameInfo>();
            var lights = new List<bool>();
            var states = new List<KMGameInfo.State>();
            info.OnLightsChange = on => lights.Add(on);
            info.OnStateChange = state => states.Add(state);
            var light = new GameObject("Room").AddComponent<ModCeilingLight>();

            light.KillLights();
            light.TurnOn(false);
            light.TurnOff(true);
            GameEvents.OnGameStateChange(SceneManager.State.Gameplay);
            UnityEngine.Object.DestroyImmediate(modObject);

            Assert.Equal(new[] { false, true, false }, lights);
            Assert.Equal(new[] { KMGameInfo.State.Gameplay }, states);
        }
    }
}
