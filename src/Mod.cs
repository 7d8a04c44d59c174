/*
 * Loads one mod folder into the game: its identity, PDF manuals, DLLs, settings and asset bundles.
 * The constructor reads only metadata and manuals, and LoadMod then calls LoadBundles to do the
 * heavy loading. Each bundle's GameObjects get game-side components paired with their KM
 * components through modTypeMap, the stored settings text and shader fixes, and then go into
 * ModObjects. Missions, tables of contents and audio clips from the bundles are registered with
 * ModManager and MasterAudio, all tagged with ModName.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Mods.Mission;
using DarkTonic.MasterAudio;
using log4net;
using Newtonsoft.Json;
using UnityEngine;
#pragma warning disable 618

public class Mod
{
    protected ILog logger;
    public List<string> ModuleManualPaths;
    public List<string> NeedyModuleManualPaths;
    public List<string> AppendixManualPaths;

    /// <summary>
    /// Order matters: LoadModInfo must run first because it sets ModName and logger, which every
    /// later step uses.
    /// </summary>
    public Mod(string dir)
    {
        ModuleManualPaths = new List<string>();
        NeedyModuleManualPaths = new List<string>();
        AppendixManualPaths = new List<string>();
        ModObjects = new List<GameObject>();
        modTypeMap = new Dictionary<Type, Type>();
        modDirectory = dir;
        LoadModInfo();
        CheckModManuals();
        AddModTypes();
    }

    /// <summary>
    /// Collects .pdf files from the Manual/Modules, Manual/NeedyModules and Manual/Appendix
    /// subfolders. The extension test ignores case, so "Rules.PDF" counts too. A missing folder
    /// just leaves its list empty.
    /// </summary>
    protected void CheckModManuals()
    {
        if (Directory.Exists(modDirectory + "/Manual"))
        {
            if (Directory.Exists(modDirectory + "/Manual/Modules"))
            {
                var files = Directory.GetFiles(modDirectory + "/Manual/Modules");
                foreach (var file in files)
                    if (file.ToLower().EndsWith(".pdf"))
                        ModuleManualPaths.Add(file);
            }
            if (Directory.Exists(modDirectory + "/Manual/NeedyModules"))
            {
                var files = Directory.GetFiles(modDirectory + "/Manual/NeedyModules");
                foreach (var file in files)
                    if (file.ToLower().EndsWith(".pdf"))
                        NeedyModuleManualPaths.Add(file);
            }
            if (Directory.Exists(modDirectory + "/Manual/Appendix"))
            {
                var files = Directory.GetFiles(modDirectory + "/Manual/Appendix");
                foreach (var file in files)
                    if (file.ToLower().EndsWith(".pdf"))
                        AppendixManualPaths.Add(file);
            }
        }
    }

    /// <summary>
    /// Without modInfo.json the folder name becomes ModName, so a folder "Foo" loads as mod "Foo"
    /// with no unityVersion. In that case ReplaceShaders will always fall back to the default
    /// shader for unknown shaders.
    /// </summary>
    protected void LoadModInfo()
    {
        var modInfoPath = modDirectory + "/modInfo.json";

        if (File.Exists(modInfoPath))
        {
            var ModInfo = File.ReadAllText(modInfoPath);

            // A missing "id" key throws here, which aborts construction, since no step in the
            // constructor catches it.
            var info = JsonConvert.DeserializeObject<Dictionary<string, object>>(ModInfo);
            ModName = info["id"] as string;

            modUnityVersion = info.ContainsKey("unityVersion") ? info["unityVersion"] as string : null;
            logger = LogManager.GetLogger("Mod-" + ModName);
        }
        else
        {
            ModName = new DirectoryInfo(modDirectory).Name;
            logger = LogManager.GetLogger("Mod-(UNKNOWN)");
            logger.Debug("Couldn't find modInfo.json file at path: " + modInfoPath);
        }
    }

    /// <summary>
    /// Keys are exact runtime types, and LoadBundle looks them up with component.GetType(), so a
    /// subclass of a KM type gets no paired component.
    /// </summary>
    protected void AddModTypes()
    {
        modTypeMap.Add(typeof(KMBomb), typeof(ModBomb));
        modTypeMap.Add(typeof(KMBombModule), typeof(ModBombComponent));
        modTypeMap.Add(typeof(KMNeedyModule), typeof(ModNeedyComponent));
        modTypeMap.Add(typeof(KMBombInfo), typeof(ModBombInfo));
        modTypeMap.Add(typeof(KMGameCommands), typeof(ModGameCommands));
        modTypeMap.Add(typeof(KMGameplayRoom), typeof(ModGameplayRoom));
        modTypeMap.Add(typeof(KMSetupRoom), typeof(ModSetupRoom));
        modTypeMap.Add(typeof(KMHighlightable), typeof(ModHighlightable));
        modTypeMap.Add(typeof(KMSelectable), typeof(ModSelectable));
        modTypeMap.Add(typeof(KMAudio), typeof(ModAudio));
        modTypeMap.Add(typeof(KMService), typeof(ModService));
        modTypeMap.Add(typeof(KMWidget), typeof(ModWidget));
        modTypeMap.Add(typeof(KMGameInfo), typeof(ModGameInfo));
        modTypeMap.Add(typeof(KMGamepad), typeof(ModGamepad));
    }

    /// <summary>
    /// Builds the mod and loads its code and bundles in one call. Errors inside LoadBundles are
    /// logged rather than thrown.
    /// </summary>
    public static Mod LoadMod(string path)
    {
        var m = new Mod(path);

        m.LoadBundles();

        return m;
    }

    /// <summary>
    /// Any exception stops the remaining steps and logs only its message. Settings are read before
    /// LoadAssetBundles because LoadBundle copies modSettings into each KMModSettings.
    /// </summary>
    public void LoadBundles()
    {
        logger.DebugFormat("Loading mod at path: \"{0}\"", modDirectory);
        try
        {
            LoadModSettings();
            LoadModAssemblies();
            LoadAssetBundles();
            logger.DebugFormat("Mod load of \"{0}\" complete.", modDirectory);
        }
        catch (Exception e)
        {
            logger.ErrorFormat("Load of mod \"{0}\" failed: {1}", ModName, e.Message);
        }
    }

    /// <summary>
    /// Every DLL except the one named after ModName is loaded first, and that main DLL comes last.
    /// For mod "foo", "bar.dll" loads in the loop and "foo.dll" loads afterwards. The name
    /// comparison is case-sensitive.
    /// </summary>
    protected void LoadModAssemblies()
    {
        logger.Debug("Loading assemblies...");
        var assemblies = Directory.GetFiles(modDirectory, "*.dll");

        foreach (var assembly in assemblies)
        {
            var name = Path.GetFileNameWithoutExtension(assembly);
            if (!name.Equals(ModName))
            {
                logger.DebugFormat("Loading \"{0}\"...", assembly);
                var asmRaw = File.ReadAllBytes(assembly);
                Assembly.Load(asmRaw);
            }
        }

        var mainAssembly = Path.Combine(modDirectory, ModName + ".dll");
        if (File.Exists(mainAssembly))
        {
            logger.DebugFormat("Loading mod assembly \"{0}\"", mainAssembly);
            var asmRaw = File.ReadAllBytes(mainAssembly);
            Assembly.Load(asmRaw);
        }
        else
        {
            logger.DebugFormat("No mod assembly ({0}) found for \"{1}\"", mainAssembly, ModName);
        }
    }

    /// <summary>
    /// Each bundle has its own try, so one bad bundle doesn't stop the others. Unload(false)
    /// releases the bundle but keeps the assets already loaded from it.
    /// </summary>
    protected void LoadAssetBundles()
    {
        // Technically, any AssetBundle can be used for this.
        // For clarity, we'll only accept bundles with .bundle extension.
        var bundles = Directory.GetFiles(modDirectory, "*.bundle");

        foreach (var bundlePath in bundles)
        {
            logger.DebugFormat("Loading bundle \"{0}\"", bundlePath);
            var bundle = AssetBundle.LoadFromFile(bundlePath);

            try
            {
                LoadBundle(Path.GetFileNameWithoutExtension(bundlePath), bundle);
            }
            catch (Exception e)
            {
                logger.ErrorFormat("Load of mod \"{0}\" failed: {1}", ModName, e.Message);
            }

            logger.DebugFormat("Unloading bundle \"{0}\"", bundlePath);
            bundle.Unload(false);
        }
    }

    /// <summary>
    /// The default modSettings.json is copied to the persistent folder only if no copy exists yet,
    /// so later edits to the copy survive. For mod "foo" the copy is persistentDataPath +
    /// "/Modsettings/foo-settings.txt". If the mod ships no modSettings.json, the method returns
    /// early and modSettings stays unset.
    /// </summary>
    protected void LoadModSettings()
    {
        var modSettingsPath = modDirectory + "/modSettings.json";
        var settingsFolder = Application.persistentDataPath + "/Modsettings/";
        var settingsPath = settingsFolder + ModName + "-settings.txt";

        if (!Directory.Exists(settingsFolder))
            Directory.CreateDirectory(settingsFolder);

        if (!File.Exists(modSettingsPath))
            return;

        if (!File.Exists(settingsPath))
        {
            File.Copy(modSettingsPath, settingsPath);
        }

        if (File.Exists(settingsPath))
        {
            modSettings = File.ReadAllText(settingsPath);
        }
        else
        {
            modSettings = string.Empty;
            logger.Debug("Couldn't find modSettings.json file at path: " + settingsPath);
        }
    }

    /// <summary>
    /// Shaders are matched by name against the game's own shaders. Editing sharedMaterials changes
    /// the material for every renderer that uses it.
    /// </summary>
    protected void ReplaceShaders(GameObject obj)
    {
        logger.Debug("Replacing shaders...");
        var renderers = obj.GetComponentsInChildren<Renderer>(true);
        foreach (var renderer in renderers)
        {
            foreach (var material in renderer.sharedMaterials)
            {
                if (material != null && material.shader != null)
                {
                    // If the game has a shader with this name, it replaces the bundle's copy.
                    if (Shader.Find(material.shader.name))
                    {
                        material.shader = Shader.Find(material.shader.name);
                    }
                    else if (modUnityVersion == null || !modUnityVersion.StartsWith(Application.unityVersion.Substring(0, 3)))
                    {
                        material.shader = Shader.Find("KT/Mobile/Diffuse");
                    }
                }
            }
        }

        // Exclude all modded mesh filters from consideration for texture packing.
        var meshFilters = obj.GetComponentsInChildren<MeshFilter>(true);
        foreach (var filter in meshFilters)
        {
            var exclude = filter.gameObject.AddComponent<ExcludeFromTexturePack>();
            exclude.ExcludeFromRuntime = true;
        }
    }

    /*
     * This method will scan the asset bundle, load all GameObjects
     * and add necessary components so that the game can hook into them.
     * It also registers the bundle's missions, tables of contents and audio clips.
     */
    protected void LoadBundle(string mainAssemblyName, AssetBundle bundle)
    {
        logger.Debug("Loading GameObjects...");
        var gameObjects = bundle.LoadAllAssets<GameObject>();
        foreach (var gameObject in gameObjects)
        {
            logger.DebugFormat("Loading GameObject: {0}", gameObject.name);
            // ModSource goes only on the root object and records which mod it came from.
            var source = gameObject.AddComponent<ModSource>();
            source.ModName = ModName;

            // The true argument includes inactive children, so disabled parts are set up as well.
            var components = gameObject.GetComponentsInChildren<MonoBehaviour>(true);
            foreach (var component in components)
            {
                // Unity returns null entries for scripts it could not resolve, so these are
                // skipped.
                if (component == null)
                    continue;

                Type modType;
                var foundComponent = modTypeMap.TryGetValue(component.GetType(), out modType);

                if (foundComponent)
                {
                    // The paired component goes on the object holding the KM component, which may
                    // be a child, not the root.
                    component.gameObject.AddComponent(modType);
                    if (modType == typeof(ModAudio))
                    {
                        component.gameObject.GetComponent<ModAudio>().ModName = ModName;
                    }
                    else if (modType == typeof(ModBombComponent))
                    {
                        component.gameObject.GetComponent<ModBombComponent>().OnLoadFromBundle();
                    }
		            else if (modType == typeof(ModNeedyComponent))
		            {
		                component.gameObject.GetComponent<ModNeedyComponent>().OnLoadFromBundle();
		            }
                }

                // This is an exact type check, so a subclass of KMSoundOverride is not handled.
                if (component.GetType() == typeof(KMSoundOverride))
                {
                    HandleSoundOverride((KMSoundOverride)component);
                }
            }

            var modSettingsComponents = gameObject.GetComponentsInChildren<KMModSettings>(true);
            foreach (var m in modSettingsComponents)
            {
                // Every KMModSettings gets the same text, which is unset if LoadModSettings found
                // no settings file.
                m.Settings = modSettings;
            }

            ReplaceShaders(gameObject);

            // Only root objects go into ModObjects, each after its components and shaders are
            // prepared.
            ModObjects.Add(gameObject);
        }

        logger.DebugFormat("Loading KMMissions...");
        foreach (var kmMission in bundle.LoadAllAssets<KMMission>())
        {
            logger.DebugFormat("Loading KMMission: {0}", kmMission.ID);

            var mission = ScriptableObject.CreateInstance<ModMission>();
            mission.ConfigureFrom(kmMission, ModName);

            ModManager.Instance.ModMissions.Add(mission);
        }

        logger.DebugFormat("Loading KMMissionTableOfContents...");
        foreach (KMMissionTableOfContents kmMissionTableOfContents in bundle.LoadAllAssets<KMMissionTableOfContents>())
        {
            logger.DebugFormat("Loading KMMissionTableOfContents: {0}", kmMissionTableOfContents.Title);

            var tableOfContentsMetaData = new ModTableOfContentsMetaData();
            tableOfContentsMetaData.ConfigureFrom(kmMissionTableOfContents, ModName);

            ModManager.Instance.ModMissionToCs.Add(tableOfContentsMetaData);
        }

        logger.Debug("Loading AudioClips...");
        // Each clip gets its own single-clip group named after the mod and the clip. Mod "foo"
        // with a clip "beep" gives the group "foo_beep".
        foreach (var audioClip in bundle.LoadAllAssets<AudioClip>())
        {
            string groupName = ModName + "_" + audioClip.name;
            logger.DebugFormat("Loading AudioClip: {0}", groupName);

            var clips = new List<AudioClip>();
            clips.Add(audioClip);
            AddAudioClipsToGroup(clips, groupName);
        }
    }

    /// <summary>
    /// Builds one MasterAudio group with a child variation object per clip. Every clip has weight
    /// 10, so each is equally likely to be chosen.
    /// </summary>
    protected void AddAudioClipsToGroup(List<AudioClip> audioClips, string groupName)
    {
        var soundGroup = new GameObject(groupName);
        var group = soundGroup.AddComponent<DynamicSoundGroup>();
        group.groupVariations = new List<DynamicGroupVariation>();

        foreach (var clip in audioClips)
        {
            var variation = new GameObject(groupName);
            var audioSource = variation.AddComponent<AudioSource>();
            audioSource.clip = clip;
            // Turning off playOnAwake keeps a clip from playing when its variation object is
            // created.
            audioSource.playOnAwake = false;

            var dynamicGroupVariation = variation.AddComponent<DynamicGroupVariation>();
            dynamicGroupVariation.weight = 10;

            variation.transform.parent = soundGroup.transform;
            group.groupVariations.Add(dynamicGroupVariation);
        }

        group.voiceLimitCount = 32;
        MasterAudio.CreateNewSoundGroup(group, groupName, true);
    }

    /// <summary>
    /// Replaces a built-in sound group with the override clip plus any non-null extra variants,
    /// under the same group name. If no group by that name exists, nothing changes.
    /// </summary>
    protected void HandleSoundOverride(KMSoundOverride soundOverride)
    {
        var effectName = string.Empty;
        var foundName = ModSoundMap.GroupNameMap.TryGetValue(soundOverride.OverrideEffect, out effectName);
        if (MasterAudio.GetGroupInfo(effectName) != null)
        {
            var sound = MasterAudio.GrabGroup(effectName, true);
            // The old group is removed first so the rebuilt group can take its name.
            MasterAudio.RemoveSoundGroup(sound.transform);
            var variants = new List<AudioClip>();
            variants.Add(soundOverride.AudioClip);
            if (soundOverride.AdditionalVariants != null)
            {
                foreach (var additionalClip in soundOverride.AdditionalVariants)
                {
                    if (additionalClip != null)
                    {
                        variants.Add(additionalClip);
                    }
                }
            }
            AddAudioClipsToGroup(variants, effectName);
        }
    }

    public string ModName { get; protected set; }
    public List<GameObject> ModObjects { get; protected set; }

    /// <summary>
    /// Filled once by AddModTypes. A second call would throw on the duplicate keys.
    /// </summary>
    protected Dictionary<Type, Type> modTypeMap;
    protected string modSettings;
    protected string modDirectory;
    protected string modUnityVersion;
}
