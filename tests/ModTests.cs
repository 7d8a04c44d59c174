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
    /// Issue 9's jobs: a mod folder read by Mod.LoadMod, the ModManager that loads the platform's
    /// mod folders when the player's settings allow mods, and the proxies that answer a mod's
    /// bomb info, game info, game commands and gamepad.
    /// </summary>
    public class ModTests
    {
        private readonly MemoryAppender log = new MemoryAppender();

        public ModTests()
        {
            NewInstall();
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
            string folder = WriteMod(Path.Combine(DataFolder, "workshop", "item"), id);

            Mod mod = Mod.LoadMod(folder);

            Assert.Equal(id, mod.ModName);
            string settingsFile = SavedFile(Path.Combine("Modsettings", id + "-settings.txt"));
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
            Environment.SetEnvironmentVariable("STEAM_WORKSHOP_PATH", workshop);

            PlayerSettingsManager.Instance.Initialize();
            AbstractServices.Instance.Initialize();
            new GameObject("ModManager").AddComponent<ModManager>();

            Assert.False(ModManager.Instance.ModsEnabled);
            Assert.False(Directory.Exists(SavedFile("Modsettings")));
            Assert.False(IsLoaded(id));

            Restart();
            PlayerSettingsManager.Instance.Initialize();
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

        /// <summary>
        /// A mod's object: its kit part with the game's proxy beside it, as Mod.cs pairs them.
        /// </summary>
        private static TKit ModPart<TKit, TProxy>() where TKit : Component where TProxy : Component
        {
            GameObject modObject = new GameObject(typeof(TKit).Name);
            TKit kit = modObject.AddComponent<TKit>();
            modObject.AddComponent<TProxy>();
            return kit;
        }

        /// <summary>
        /// A bomb as the generator leaves it: a timer, solvable, needy and empty components, a mod
        /// module, and a port widget and a serial number on its edge.
        /// </summary>
        private static Bomb BuildBomb(float time)
        {
            Bomb bomb = new GameObject("Bomb").AddComponent<Bomb>();
            bomb.WidgetManager = new WidgetManager();
            AddComponent<TimerComponent>(bomb, ComponentTypeEnum.Timer, false);
            AddComponent<BombComponent>(bomb, ComponentTypeEnum.Wires, true).IsSolved = true;
            AddComponent<BombComponent>(bomb, ComponentTypeEnum.Keypad, true);
            AddComponent<BombComponent>(bomb, ComponentTypeEnum.NeedyKnob, false);
            AddComponent<BombComponent>(bomb, ComponentTypeEnum.Empty, false);
            GameObject modModule = new GameObject("TwoBits");
            modModule.AddComponent<KMBombModule>().ModuleDisplayName = "Two Bits";
            Place(bomb, modModule.AddComponent<ModBombComponent>()).OnLoadFromBundle();

            GameObject ports = new GameObject("PortWidget");
            ports.SetActive(false);
            ports.AddComponent<PortWidget>().PortGroups = new List<GameObject> { new GameObject("NoPorts") };
            ports.SetActive(true);
            foreach (Widget widget in new Widget[] { ports.GetComponent<PortWidget>(), new GameObject("Serial").AddComponent<SerialNumber>() })
            {
                widget.InitWidget(bomb.WidgetManager);
                bomb.WidgetManager.AddWidget(widget);
            }
            bomb.SetTotalTime(time);
            return bomb;
        }

        private static T AddComponent<T>(Bomb bomb, ComponentTypeEnum type, bool solvable) where T : BombComponent
        {
            T component = new GameObject(type.ToString()).AddComponent<T>();
            component.ComponentType = type;
            component.IsSolvable = solvable;
            return Place(bomb, component);
        }

        [Fact]
        public void ModBombInfoAnswersFromTheBombInPlay()
        {
            KMBombInfo info = ModPart<KMBombInfo, ModBombInfo>();
            Assert.False(info.IsBombPresentHandler());
            Assert.Equal(0f, info.TimeHandler());
            Assert.Empty(info.ModuleNamesHandler());

            Bomb bomb = BuildBomb(125f);
            SceneAccess.Install(bomb);
            bomb.GetTimer().StartTimer();
            Run(1.5f);
            bomb.OnStrike(null);

            Assert.True(info.IsBombPresentHandler());
            Assert.Equal(123.5f, info.TimeHandler(), 2);
            Assert.Equal("02:03", info.FormattedTimeHandler());
            Assert.Equal(1, info.StrikesHandler());
            Assert.Equal(new[] { "Wires", "Keypad", "Needy Knob", "Two Bits" }, info.ModuleNamesHandler());
            Assert.Equal(new[] { "Wires", "Keypad", "Two Bits" }, info.SolvableModuleNamesHandler());
            Assert.Equal(new[] { "Wires" }, info.SolvedModuleNamesHandler());
            // The serial number has no answer to a ports query and is left out.
            Assert.Equal(new[] { "{\"presentPorts\":[]}" }, info.WidgetQueryResponsesHandler(KMBombInfo.QUERYKEY_GET_PORTS, null));
        }

        [Fact]
        public void ABombsDefusalAndDetonationReachTheModsBombInfoUntilItIsGone()
        {
            KMBombInfo info = ModPart<KMBombInfo, ModBombInfo>();
            var heard = new List<string>();
            info.OnBombSolved = () => heard.Add("solved");
            info.OnBombExploded = () => heard.Add("exploded");

            Bomb defused = BuildBomb(60f);
            foreach (BombComponent component in defused.BombComponents)
            {
                component.IsSolved = component.IsSolvable;
            }
            defused.OnPass(defused.BombComponents[1]);
            BuildBomb(60f).Detonate(GameResultEnum.ExplodedDueToStrikes);
            UnityEngine.Object.DestroyImmediate(info.gameObject);
            BuildBomb(60f).Detonate(GameResultEnum.ExplodedDueToTime);

            Assert.Equal(new[] { "solved", "exploded" }, heard);
        }

        [Fact]
        public void AModsStrikeCountsOnTheBombAndIsRecordedAsTheMods()
        {
            KMGameCommands commands = ModPart<KMGameCommands, ModGameCommands>();
            Bomb bomb = BuildBomb(300f);
            SceneAccess.Install(bomb);
            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.GeneratorSetting.NumStrikes = 3;
            RecordManager.Instance.Initialize();
            RecordManager.Instance.StartNewRound(mission, bomb);
            bomb.GetTimer().TimeRemaining = 290f;

            commands.OnCauseStrike("Wrong bit");

            Assert.Equal(1, bomb.NumStrikes);
            StrikeSource strike = RecordManager.Instance.GetCurrentRecord().Strikes[0];
            Assert.Equal(ComponentTypeEnum.Mod, strike.ComponentType);
            Assert.Equal("Wrong bit", strike.GetComponentName());
            Assert.Equal(10f, strike.Time);
        }

        [Fact]
        public void AModStartsAMissionWithASeed()
        {
            StartInSetupRoom();

            ModPart<KMGameCommands, ModGameCommands>().OnStartMission("firsttime", "42");
            Run(15f);

            Assert.Equal("gameplayScene", GameHost.SceneName);
            Assert.Equal("firsttime", SceneManager.Instance.GameplayState.Mission.ID);
            Assert.Equal(42, SceneManager.Instance.GameplayState.Bomb.Seed);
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
                button.transform.parent = module.transform;
                button.AddComponent<KMSelectable>();
                button.AddComponent<ModSelectable>();
                module.AddComponent<KMSelectable>().Children = new[] { button.GetComponent<KMSelectable>() };
                module.AddComponent<ModSelectable>();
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
            PlayerSettingsManager.Instance.SavePlayerSettings();
            FinishFirstLaunch("firsttime");

            // The game loads the mod at boot; the stand-in's bundle holds no assets, so its module
            // is put in as the bundle would give it.
            GameHost.Start();
            Run(1f);
            var mods = (List<Mod>)typeof(ModManager).GetField("loadedMods", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ModManager.Instance);
            mods.Single().ModObjects.Add(ModModule());
            Press("a", 3f);

            // A freeplay round of mod modules only, on a bomb whose first module is one.
            GameplayState.BombSeedToUse = 1;
            Type("left", "a", "down", "down", "down", "down", "right", "a", "left", "a");
            Run(15f);
            Press("a");
            Assert.Equal("[gameplayScene] selected: TwoBits(Clone)", GameHost.Describe());
            Press("a");
            Assert.Equal("[gameplayScene] selected: Button", GameHost.Describe());
        }

        [Fact]
        public void ModGamepadReadsThePlayersPad()
        {
            KMGamepad gamepad = ModPart<KMGamepad, ModGamepad>();
            var pad = new InputDevice("Gamepad");
            InputManager.AttachDevice(pad);
            pad.SetControlValue(InputControlType.Action1, 1f);
            pad.SetControlValue(InputControlType.LeftStickLeft, 0.5f);
            EngineLoop.Step(0.02f);
            // The title screen makes the pad that pressed a button the player's device.
            KTInputManager.CurrentDevice = InputManager.ActiveDevice;

            Assert.True(gamepad.OnGetButtonDown(KMGamepad.ButtonEnum.ButtonA, 0));
            Assert.False(gamepad.OnGetButtonDown(KMGamepad.ButtonEnum.ButtonB, 0));
            Assert.Equal(-0.5f, gamepad.OnGetAxisValue(KMGamepad.AxisEnum.LeftStickHorizontal, 0));
            // No second-screen pad answers: controller 1 is the empty device, 2 does not exist.
            Assert.False(gamepad.OnGetButtonDown(KMGamepad.ButtonEnum.ButtonA, 1));
            Assert.Equal(0f, gamepad.OnGetAxisValue(KMGamepad.AxisEnum.LeftStickHorizontal, 2));

            pad.SetControlValue(InputControlType.Action1, 0f);
            EngineLoop.Step(0.02f);
            Assert.True(gamepad.OnGetButtonUp(KMGamepad.ButtonEnum.ButtonA, 0));
            Assert.False(gamepad.OnGetButtonDown(KMGamepad.ButtonEnum.ButtonA, 0));
        }
    }
}
