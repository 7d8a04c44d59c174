/*
 * Checks mod support end to end. WriteMod lays out a mod folder on disk with freshly built
 * assemblies, and Mod.LoadMod or the ModManager reads it back. The ModManager finds that folder
 * through STEAM_WORKSHOP_PATH once the player settings allow mods. ModPart pairs each kit
 * component with the game's proxy on one GameObject, so a test can call the kit's handlers and see
 * the game's answers. A MemoryAppender wired up in the constructor lets Logged check what the
 * loader wrote to the log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using Assets.Scripts.Services;
using Assets.Scripts.Settings;
using Events;
using Host;
using InControl;
using log4net;
using log4net.Appender;
using log4net.Config;
using UnityEngine;
using Xunit;
using static Tests.Game;

namespace Tests
{
    /// <summary>
    /// The mod jobs: a mod folder read by Mod.LoadMod, the ModManager that loads the platform's
    /// mod folders when the player's settings allow mods, and the proxies that answer a mod's
    /// bomb info, game info, game commands and gamepad.
    /// </summary>
    public class ModTests
    {
        /// <summary>
        /// Collects every event from the log repository that Mod's assembly logs to. xUnit builds a
        /// new class instance per test, so each test searches only its own events.
        /// </summary>
        private readonly MemoryAppender log = new MemoryAppender();

        public ModTests()
        {
            NewInstall();
            // Attaches the appender to the repository owned by Mod's assembly, so the loader's
            // messages about bundles and completed loads reach Logged.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Mod).Assembly), log);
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
                // Without modInfo.json the loader falls back to the folder name, which
                // AFolderWithoutModInfoIsNamedAfterTheFolder relies on.
                File.WriteAllText(Path.Combine(folder, "modInfo.json"), "{\"id\": \"" + id + "\"}");
            }
            // The mod's default settings; the first load copies them into the player's Modsettings
            // folder.
            File.WriteAllText(Path.Combine(folder, "modSettings.json"), "{\"Volume\": 3}");
            // The main assembly takes the id as its name, and every test uses a new id, so
            // IsLoaded(id) can only be true after this test's own load.
            WriteAssembly(Path.Combine(folder, id + ".dll"), id);
            // The file name differs from the assembly name inside it, so the check on id +
            // "Helper" shows that every .dll in the folder is loaded, whatever it is called.
            WriteAssembly(Path.Combine(folder, "Helper.dll"), id + "Helper");
            // These bytes are no real bundle; the tests only look for the loader's "Loading
            // bundle" and "Unloading bundle" log lines.
            File.WriteAllBytes(Path.Combine(folder, id + ".bundle"), new byte[] { 1, 2, 3 });
            foreach (string part in new[] { "Modules", "NeedyModules", "Appendix" })
            {
                Directory.CreateDirectory(Path.Combine(folder, "Manual", part));
                // The extension is upper case, and the assertions expect these files to be found
                // anyway.
                File.WriteAllText(Path.Combine(folder, "Manual", part, part + ".PDF"), "%PDF");
            }
            // A non-PDF file in the Modules folder; ModuleManualPaths is expected to list only
            // Modules.PDF and leave this one out.
            File.WriteAllText(Path.Combine(folder, "Manual", "Modules", "notes.txt"), "not a manual");
            return folder;
        }

        private static void WriteAssembly(string path, string name)
        {
            // Uses typeof(object).Assembly as the core library, so the saved assembly references
            // only that. Each assembly holds a single empty public type named name + ".Module".
            var builder = new PersistedAssemblyBuilder(new AssemblyName(name), typeof(object).Assembly);
            builder.DefineDynamicModule(name).DefineType(name + ".Module", TypeAttributes.Public).CreateType();
            builder.Save(path);
        }

        private static bool IsLoaded(string assemblyName)
        {
            // Matches on the assembly's simple name, the name given in WriteAssembly, not the file
            // name.
            return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == assemblyName);
        }

        private bool Logged(string text)
        {
            // A substring match on the rendered message, so callers can pass just the start of a
            // line whose end holds a path.
            return log.GetEvents().Any(e => e.RenderedMessage.Contains(text));
        }

        [Fact]
        public void AModFolderLoadsItsNameSettingsAssembliesBundleAndManuals()
        {
            // The "N" format gives 32 hex digits with no hyphens, so the id can serve as both an
            // assembly name and a file name.
            string id = "mod" + Guid.NewGuid().ToString("N");
            // The folder is named "item", not the id, so a ModName equal to id must come from
            // modInfo.json.
            string folder = WriteMod(Path.Combine(DataFolder, "workshop", "item"), id);

            Mod mod = Mod.LoadMod(folder);

            Assert.Equal(id, mod.ModName);
            string settingsFile = SavedFile(Path.Combine("Modsettings", id + "-settings.txt"));
            Assert.Equal("{\"Volume\": 3}", File.ReadAllText(settingsFile));
            // modSettings is private, so reflection reads the settings text the mod will see.
            Assert.Equal("{\"Volume\": 3}", typeof(Mod).GetField("modSettings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mod));
            Assert.True(IsLoaded(id));
            Assert.True(IsLoaded(id + "Helper"));
            Assert.True(Logged("Loading bundle \"" + Path.Combine(folder, id + ".bundle")));
            Assert.True(Logged("Unloading bundle"));
            Assert.True(Logged("Mod load of \"" + folder + "\" complete."));
            // Only the PDF is listed; notes.txt in the same folder is skipped.
            Assert.Equal(new[] { Path.Combine(folder, "Manual", "Modules", "Modules.PDF") }, mod.ModuleManualPaths);
            Assert.Single(mod.NeedyModuleManualPaths);
            Assert.Single(mod.AppendixManualPaths);

            // The player's copy of the settings wins over the mod's defaults on the next load.
            File.WriteAllText(settingsFile, "{\"Volume\": 7}");
            // The second load reads the player's edited copy (7), not the mod folder's default
            // (3).
            Assert.Equal("{\"Volume\": 7}", typeof(Mod).GetField("modSettings", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Mod.LoadMod(folder)));
        }

        [Fact]
        public void AFolderWithoutModInfoIsNamedAfterTheFolder()
        {
            string id = "mod" + Guid.NewGuid().ToString("N");
            // Here the folder itself is named after the id, so the expected ModName can only come
            // from the folder name.
            string folder = WriteMod(Path.Combine(DataFolder, "workshop", id), id, withInfo: false);

            Mod mod = Mod.LoadMod(folder);

            Assert.Equal(id, mod.ModName);
            Assert.True(File.Exists(SavedFile(Path.Combine("Modsettings", id + "-settings.txt"))));
            Assert.True(IsLoaded(id));
        }

        [Fact]
        public void ModsLoadFromThePlatformsFoldersOnlyWhenTheSettingsAllowThem()
        {
            string id = "mod" + Guid.NewGuid().ToString("N");
            string workshop = Path.Combine(DataFolder, "workshop");
            WriteMod(Path.Combine(workshop, "1"), id);
            // Points the platform's workshop lookup at the folder holding the mod written above.
            Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", workshop);

            // Settings and services are initialized before the ModManager is added. The assertions
            // right after AddComponent expect its decision, and any load, to be complete by then.
            PlayerSettingsManager.Instance.Initialize();
            AbstractServices.Instance.Initialize();
            new GameObject("ModManager").AddComponent<ModManager>();

            Assert.False(ModManager.Instance.ModsEnabled);
            // With mods off nothing is loaded, so no Modsettings folder is created either.
            Assert.False(Directory.Exists(SavedFile("Modsettings")));
            Assert.False(IsLoaded(id));

            Restart();
            PlayerSettingsManager.Instance.Initialize();
            // The flag is set before the new ModManager is created, since the manager's decision
            // is checked right after AddComponent.
            PlayerSettingsManager.Instance.PlayerSettings.UseModsAlways = true;
            AbstractServices.Instance.Initialize();
            new GameObject("ModManager").AddComponent<ModManager>();

            Assert.True(ModManager.Instance.ModsEnabled);
            Assert.True(File.Exists(SavedFile(Path.Combine("Modsettings", id + "-settings.txt"))));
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
            // Each light change is recorded in order: KillLights gives false, TurnOn gives true,
            // TurnOff gives false, which yields the expected false, true, false.
            info.OnLightsChange = on => lights.Add(on);
            info.OnStateChange = state => states.Add(state);
            var light = new GameObject("Room").AddComponent<ModCeilingLight>();

            light.KillLights();
            light.TurnOn(false);
            light.TurnOff(true);
            // Raises the game-wide state event; the ModGameInfo proxy passes it on to
            // OnStateChange as Gameplay.
            GameEvents.OnGameStateChange(SceneManager.State.Gameplay);
            UnityEngine.Object.DestroyImmediate(modObject);

            Assert.Equal(new[] { false, true, false }, lights);
            Assert.Equal(new[] { KMGameInfo.State.Gameplay }, states);
        }

        /// <summary>
        /// A mod's object: its kit part with the game's proxy beside it, as Mod.cs pairs them.
        /// </summary>
        private static TKit ModPart<TKit, TProxy>() where TKit : Component where TProxy : Component
        {
            GameObject modObject = new GameObject(typeof(TKit).Name);
            TKit kit = modObject.AddComponent<TKit>();
            // The proxy is added after the kit part. The tests then call the kit's handlers
            // without setting any, so the answers come from the proxy.
            modObject.AddComponent<TProxy>();
            return kit;
        }

        /// <summary>
        /// A mission a mod starts from the setup room with a seed, played until its timer shows the
        /// given time.
        /// </summary>
        private static Bomb Play(string missionId, string seed, float timeShown)
        {
            ModPart<KMGameCommands, ModGameCommands>().OnStartMission(missionId, seed);
            // Returns null outside the gameplay scene or before the gameplay state has a bomb, so
            // the wait below never reads a missing timer.
            Func<Bomb> bomb = () => GameHost.SceneName == "gameplayScene" ? SceneManager.Instance.GameplayState.Bomb : null;
            // Waits up to 40 seconds of game time, stopping as soon as the timer shows timeShown
            // or less.
            Run(40f, () => bomb() != null && bomb().GetTimer().TimeRemaining <= timeShown);
            Assert.Equal(SceneManager.State.Gameplay, SceneManager.Instance.CurrentState);
            return bomb();
        }

        [Fact]
        public void AModStartsAMissionWithASeedThenReadsAndStrikesItsBomb()
        {
            StartInSetupRoom();
            KMBombInfo info = ModPart<KMBombInfo, ModBombInfo>();
            // Before any round there is no bomb: the handlers answer false, 0 and an empty list.
            Assert.False(info.IsBombPresentHandler());
            Assert.Equal(0f, info.TimeHandler());
            Assert.Empty(info.ModuleNamesHandler());

            Bomb bomb = Play("onestepup", "42", 229.5f);
            Assert.Equal("onestepup", SceneManager.Instance.GameplayState.Mission.ID);
            Assert.Equal(42, bomb.Seed);
            // A fresh bomb info is made once the round is running.
            info = ModPart<KMBombInfo, ModBombInfo>();
            ModPart<KMGameCommands, ModGameCommands>().OnCauseStrike("Wrong bit");

            StrikeSource strike = RecordManager.Instance.GetCurrentRecord().Strikes[0];
            Assert.Equal(ComponentTypeEnum.Mod, strike.ComponentType);
            Assert.Equal("Wrong bit", strike.GetComponentName());
            // The strike's recorded time and the remaining time add up to 240: 10.5 + 229.5.
            Assert.Equal(10.5f, strike.Time, 1);
            Assert.True(info.IsBombPresentHandler());
            Assert.Equal(1, info.StrikesHandler());
            Assert.Equal(229.5f, info.TimeHandler(), 1);
            // 229.5 seconds shows as 03:49, that is 3 × 60 + 49 = 229, with the half second
            // dropped.
            Assert.Equal("03:49", info.FormattedTimeHandler());
            Assert.Equal(new[] { "Simon Says", "Wires", "The Button", "Morse Code", "Simon Says", "Needy Knob" }, info.ModuleNamesHandler());
            // Same list as above without Needy Knob; the duplicate Simon Says stays, since each
            // module is listed.
            Assert.Equal(new[] { "Simon Says", "Wires", "The Button", "Morse Code", "Simon Says" }, info.SolvableModuleNamesHandler());
            Assert.Empty(info.SolvedModuleNamesHandler());
            // The ports the generator logs for this seed; the serial number has no answer and is left out.
            Assert.Equal(new[] { "{\"presentPorts\":[\"PS2\",\"RJ45\",\"StereoRCA\"]}", "{\"presentPorts\":[\"StereoRCA\"]}", "{\"presentPorts\":[\"Parallel\",\"Serial\"]}", "{\"presentPorts\":[\"Parallel\"]}", "{\"presentPorts\":[]}" },
                info.WidgetQueryResponsesHandler(KMBombInfo.QUERYKEY_GET_PORTS, null));
        }

        /// <summary>
        /// A mod's bomb info that tells what it hears.
        /// </summary>
        private static KMBombInfo Listen(List<string> heard, string name)
        {
            KMBombInfo info = ModPart<KMBombInfo, ModBombInfo>();
            // Each handler adds a line tagged with the listener's name, so the test can tell which
            // round's object heard the event.
            info.OnBombSolved = () => heard.Add(name + " solved");
            info.OnBombExploded = () => heard.Add(name + " exploded");
            return info;
        }

        [Fact]
        public void ABombsDetonationAndDefusalReachTheModsBombInfoWhileItIsInTheScene()
        {
            StartInSetupRoom();
            var heard = new List<string>();
            Play("firsttime", "1", 299f);
            Listen(heard, "first");
            KMGameCommands commands = ModPart<KMGameCommands, ModGameCommands>();
            commands.OnCauseStrike("one");
            commands.OnCauseStrike("two");
            // The third strike detonates the bomb, and only the first listener exists yet to hear
            // it.
            commands.OnCauseStrike("three");
            Assert.Equal(new[] { "first exploded" }, heard);

            // Retry reloads the scene, and the first round's mod objects go with it.
            Run(10f);
            // Pressing the confirm button within 10 seconds takes the retry, which reloads the
            // scene.
            Press("a", 10f);
            Assert.Equal(SceneManager.State.Gameplay, SceneManager.Instance.CurrentState);
            KMBombInfo info = Listen(heard, "second");
            PassEveryModule(SceneManager.Instance.GameplayState.Bomb);

            // The first listener went with the old scene, so the defusal adds only "second
            // solved".
            Assert.Equal(new[] { "first exploded", "second solved" }, heard);
            Assert.Equal(new[] { "Wires", "The Button", "Keypad" }, info.SolvedModuleNamesHandler());
        }

        /// <summary>
        /// A mod's module as Mod.LoadBundle leaves it: the kit parts with the game's proxies beside
        /// them, a button inside; the mod has set no handler on either.
        /// </summary>
        private static GameObject ModModule()
        {
            using (EngineLoop.Prefabs())
            {
                GameObject module = new GameObject("TwoBits");
                KMBombModule kit = module.AddComponent<KMBombModule>();
                kit.ModuleType = "TwoBits";
                kit.ModuleDisplayName = "Two Bits";
                GameObject button = new GameObject("Button");
                // The button is a child of the module, and the module's KMSelectable lists it in
                // Children. That is what lets selecting the module move on to the button.
                button.transform.parent = module.transform;
                button.AddComponent<KMSelectable>();
                button.AddComponent<ModSelectable>();
                module.AddComponent<KMSelectable>().Children = new[] { button.GetComponent<KMSelectable>() };
                module.AddComponent<ModSelectable>();
                // ModBombComponent is added last and told it came from a bundle, after the kit
                // parts and selectables it sits beside are in place.
                module.AddComponent<ModBombComponent>().OnLoadFromBundle();
                return module;
            }
        }

        [Fact]
        public void AModModuleOnTheBombCanBeEntered()
        {
            string workshop = Path.Combine(DataFolder, "workshop");
            WriteMod(Path.Combine(workshop, "1"), "mod" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", workshop);
            PlayerSettingsManager.Instance.Initialize();
            PlayerSettingsManager.Instance.PlayerSettings.UseModsAlways = true;
            // Saved so the mods-on setting is in the stored settings before the game boots.
            PlayerSettingsManager.Instance.SavePlayerSettings();
            FinishFirstLaunch("firsttime");

            // The game loads the mod at boot; the stand-in's bundle holds no assets, so its module
            // is put in as the bundle would give it.
            GameHost.Start();
            Run(1f);
            // loadedMods is private; Single() also asserts that exactly one mod was loaded from
            // the workshop folder.
            var mods = (List<Mod>)typeof(ModManager).GetField("loadedMods", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ModManager.Instance);
            // Adding the module to the mod's objects makes it available to the round as if the
            // bundle had supplied it.
            mods.Single().ModObjects.Add(ModModule());
            Press("a", 3f);

            // A freeplay round of mod modules only, on a bomb whose first module is one.
            GameplayState.BombSeedToUse = 1;
            Type("left", "a", "down", "down", "down", "down", "right", "a", "left", "a");
            Run(15f);
            Press("a");
            // The first press selects the module's spawned copy; the second enters it and selects
            // its child button.
            Assert.Equal("[gameplayScene] selected: TwoBits(Clone)", GameHost.Describe());
            Press("a");
            Assert.Equal("[gameplayScene] selected: Button", GameHost.Describe());
        }

        [Fact]
        public void ModGamepadReadsThePlayersPad()
        {
            // The title screen makes the pad that pressed a button the player's device.
            StartToMainScene();
            KMGamepad gamepad = ModPart<KMGamepad, ModGamepad>();
            GameHost.Press("a");
            // Pushes the right stick fully left, which ModGamepad is expected to report as -1.
            GameHost.Press("rsleft");
            // One short engine step lets the presses reach the input system before the pad is
            // read.
            EngineLoop.Step(0.02f);

            // Controller index 0 is the device that pressed a button on the title screen.
            Assert.True(gamepad.OnGetButtonDown(KMGamepad.ButtonEnum.ButtonA, 0));
            Assert.False(gamepad.OnGetButtonDown(KMGamepad.ButtonEnum.ButtonB, 0));
            Assert.Equal(-1f, gamepad.OnGetAxisValue(KMGamepad.AxisEnum.RightStickHorizontal, 0));
            // No second-screen pad answers: controller 1 is the empty device, 2 does not exist.
            Assert.False(gamepad.OnGetButtonDown(KMGamepad.ButtonEnum.ButtonA, 1));
            Assert.Equal(0f, gamepad.OnGetAxisValue(KMGamepad.AxisEnum.RightStickHorizontal, 2));
        }
    }
}
