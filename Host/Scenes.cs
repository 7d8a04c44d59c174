/*
 * Registers four scenes with EngineLoop under the names the code loads them by, each paired with a
 * builder method. Every registered callback first records the scene's name in SceneName and then
 * runs the builder. The loading scene builds the title screen and the Bootstrap, and hands
 * Bootstrap the prefabs it starts the game with. The main and gameplay scenes each build a
 * SceneManager and give it the room state prefabs it switches between. The gameplay-loading scene
 * holds only a camera and the loading manager.
 */
using Assets.Scripts.Init;
using TMPro;
using UnityEngine;
using static Host.GameHost;

namespace Host
{
    /// <summary>
    /// The builders of the scenes the code loads by name: each makes the scene's own objects; the
    /// persistent ones (input, audio, overlays) come from the boot in loadingScene.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            Scene("loadingScene", LoadingScene);
            Scene("mainScene", MainScene);
            Scene("gameplayLoadingScene", GameplayLoadingScene);
            Scene("gameplayScene", GameplayScene);
        }

        /// <summary>
        /// Wraps every builder the same way, so no scene can be built without SceneName being set
        /// first.
        /// </summary>
        private static void Scene(string name, System.Action build)
        {
            EngineLoop.RegisterScene(name, () =>
            {
                // Set before build() runs, so anything the builder reads of SceneName already
                // names the scene being built.
                SceneName = name;
                build();
            });
        }

        private static void LoadingScene()
        {
            TitleScreen title = Add<TitleScreen>(null, "TitleScreen");
            title.ManualVersionText = Add<TextMeshPro>(title.gameObject, "ManualVersion");
            title.ContinuePromptText = Add<TextMeshPro>(title.gameObject, "ContinuePrompt");

            Bootstrap boot = Add<Bootstrap>(null, "Bootstrap");
            boot.TitleScreen = title;
            boot.GlobalPrefabsPrefab = Prefab("GlobalPrefabs", () => Add<GlobalPrefabs>(null, "GlobalPrefabs"));
            boot.SecondScreenManagerPrefab = MenuPrefabs.SecondScreenManager();
            boot.LoadingOverlayPrefab = Prefab("LoadingOverlay", () => Add<LoadingOverlay>(null, "LoadingOverlay").gameObject);
            boot.ModManagerPrefab = Prefab("ModManager", () => Add<ModManager>(null, "ModManager"));
            boot.InputManagerPrefab = InputPrefabs.InputManager();
            boot.MasterAudioPrefab = AudioPrefabs.MasterAudio();
            boot.MusicManagerPrefab = AudioPrefabs.MusicManager();
        }

        private static void MainScene()
        {
            SceneManager sceneManager = Add<SceneManager>(null, "SceneManager");
            sceneManager.UnlockStatePrefab = RoomPrefabs.UnlockState();
            sceneManager.SetupStatePrefab = RoomPrefabs.SetupState();
        }

        private static void GameplayLoadingScene()
        {
            // The MainCamera tag is what Unity's Camera.main looks up, so this camera is found
            // that way while gameplay loads.
            Add<Camera>(null, "LoadingCamera").gameObject.tag = "MainCamera";
            Add<GameplayLoadingManager>(null, "GameplayLoadingManager");
        }

        private static void GameplayScene()
        {
            // The holder of the round's prefabs keeps itself over scene loads; it wakes before the
            // scene manager, whose load may build the states at once.
            global::Prefabs prefabs = global::Prefabs.Instance == null ? Object.Instantiate(ModulePrefabs.GamePrefabs()) : global::Prefabs.Instance;
            SceneManager sceneManager = Add<SceneManager>(null, "SceneManager");
            sceneManager.Prefabs = prefabs;
            sceneManager.GameplayStatePrefab = RoomPrefabs.GameplayState();
            sceneManager.PostGameStatePrefab = RoomPrefabs.PostGameState();
        }
    }
}
