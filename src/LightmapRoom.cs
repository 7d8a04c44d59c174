/*
 * Switches a room between baked lighting configurations at runtime and prepares the scene for
 * baking them. RefreshLightMaps, run from Awake, rebuilds each configuration's LightmapData array
 * from its textures in natural name order. Awake then applies the default configuration and its
 * per-renderer lightmap data. SetConfig installs a configuration's lightmaps and probes, enables
 * only its lights, toggles the listed objects and raises a lights-on or lights-off event. An
 * override name layers a temporary configuration above a base one, and ClearOverrideConfig
 * restores the base. In baking mode renderers are swapped to an invisible material, and
 * RestoreRendererStates undoes that swap.
 */
using Events;
using Assets.Scripts.Lightmapping;
using Assets.Scripts.Utility;
using log4net;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class LightmapRoom : MonoBehaviour
{

    [Tooltip("Baking shader should be the Unity Standard shader because it supports coloured bounces, etc.")]
    public Shader BakingShader;

    [Tooltip("Should be a material that uses the KT/Lightmapping/Invisible shader. This will enable turning on/off objects while ensuring they always have a spot in the lightmap texture.")]
    public Material BakingInvisibleMaterial;   // Invisible material that will replace all used materials during lightmap baking

    [Tooltip("Objects like light glows and other renderers that may incorrectly block indirect lighting (even when cast shadows is off) should be listed here.")]
    public GameObject[] BakingDisabledObjects;

    public int DefaultLightingConfig;
    public int AndroidMaxResolution = 2048;
    public LightConfiguration[] LightingConfigs;
    public LightmapTextureResolution[] LightmapTexResolutions;
    public LightmapColourNotes[] Notes;

    protected static ILog logger = LogManager.GetLogger( typeof(LightmapRoom) );
    /// <summary>
    /// Filled by RememberAndChangeRendererStates during a bake, then used and cleared by the public
    /// RestoreRendererStates.
    /// </summary>
    protected List<OriginalRendererState> bakingOriginalRenderStates = new List<OriginalRendererState>();

    public LightConfiguration CurrentLightingConfig { get; protected set; }

    /// <summary>
    /// Reports true until a configuration has been set.
    /// </summary>
    public bool LightsOn
    {
        get
        {
            bool lightsOn = true;
            if(CurrentLightingConfig != null)
            {
                lightsOn = CurrentLightingConfig.RoomLightsOn;
            }
            return lightsOn;
        }
    }

    /// <summary>
    /// baseConfigName is the configuration to return to when the override ends. overrideConfigName
    /// is non-empty while an override is active, and during that time it diverts ordinary
    /// name-based SetConfig calls.
    /// </summary>
    protected string baseConfigName;
    protected string overrideConfigName;

    protected virtual void Awake()
    {
        // Must run before SetConfig, which installs the config.LightMaps arrays built here.
        RefreshLightMaps();

        // If DefaultLightingConfig is out of range, the room starts with no configuration applied.
        if(LightingConfigs != null && LightingConfigs.Length > DefaultLightingConfig)
        {
            // Use true for initalState so that we don't trigger light switch sounds when loading a room (light switch should be off if lights are off).
            SetConfig( LightingConfigs[DefaultLightingConfig], true );
            // Per-renderer lightmap indices and offsets are applied only here; later SetConfig
            // calls swap the textures but keep these assignments.
            ApplyRendererInfo( LightingConfigs[DefaultLightingConfig].RendererInfoData );
        }
    }

    /// <summary>
    /// Resets light mapping config and environment state from Awake to defaults.
    /// </summary>
    [ContextMenu( "Refresh LightMaps" )]
    public void RefreshLightMaps()
    {
        if(UseLightMapping())
        {
            foreach(LightConfiguration config in LightingConfigs)
            {
                // Reset bakedIndex in case lights were edited in a way that causes the indices to shift when changing between configurations.
                foreach(Light light in config.Lights)
                {
                    light.bakedIndex = 0;
                }

                // Nulls are removed before sorting because the name lookup in the OrderBy below
                // would throw on a null texture.
                if(config.LightMapTextures.Contains(null))
                {
                    Debug.LogErrorFormat("Config {0} has null lightmap textures. Removing null textures...", config.Name );
                    config.LightMapTextures = config.LightMapTextures.Where(t => t!= null).ToArray();
                }

                // Natural order puts a texture named "Lightmap-2" before one named "Lightmap-10",
                // which plain string order would not. This keeps each texture's array position in
                // line with the lightmap index that renderers use.
                config.LightMapTextures = config.LightMapTextures.OrderBy(t2d => t2d.name, new NaturalSortComparer<string>(inAscendingOrder: true)).ToArray();
                config.LightMaps = new LightmapData[config.LightMapTextures.Length];

                for(int li = 0; li < config.LightMapTextures.Length; li++)
                {
                    config.LightMaps[li] = new LightmapData();
                    // Only the colour map is filled and no directional data is created, which fits
                    // the NonDirectional mode that SetConfig selects.
                    config.LightMaps[li].lightmapFar = config.LightMapTextures[li];
                }
            }
        }
    }

    /// <summary>
    /// Only the first configuration's textures are checked, so that configuration decides for all
    /// of them, and it must have a non-null texture array.
    /// </summary>
    protected bool UseLightMapping()
    {
        return LightingConfigs != null && LightingConfigs.Length > 0 && LightingConfigs[0].LightMapTextures.Length > 0;
    }

    public virtual void SetConfig( int id )
    {
        // An id at or beyond the array length is ignored without a warning.
        if(LightingConfigs.Length > id)
        {
            SetConfig( LightingConfigs[id], false );
        }
    }

    /// <summary>
    /// While an override is active, a non-override call only records the name. Example: with the
    /// override "Flicker" active, SetConfig("Day") changes nothing now, and ClearOverrideConfig
    /// later applies "Day".
    /// </summary>
    public virtual void SetConfig( string configName, bool isOverride = false )
    {
        if(string.IsNullOrEmpty( overrideConfigName ) || isOverride ) // only set if there's no override
        {
            bool configFound = false;
            // The first configuration with a matching name is applied, so any later duplicates are
            // never reached.
            for(int i = 0; i < LightingConfigs.Length; i++)
            {
                if(LightingConfigs[i].Name == configName)
                {
                    SetConfig( LightingConfigs[i], false );
                    configFound = true;
                    break;
                }
            }

            if(!configFound)
            {
                logger.WarnFormat( "Trying to set light config to \"{0}\", but no config of that name was found!", configName );
            }
        }
        else
        {
            baseConfigName = configName; //save it for when the override ends
        }
    }

    /// <summary>
    /// Set a config that can be changed within so many seconds after loading to make the room work properly.
    /// Examples include: puzzle boxes resetting room lights and fitness missions making lights flicker every minute.
    /// </summary>
    public void SetOverrideConfig( string name )
    {
        // The base is captured only when no override is active, so stacked overrides keep the
        // first base. Example: with "Day" current, override "Dark" and then override "Flicker";
        // clearing returns to "Day".
        if(string.IsNullOrEmpty( overrideConfigName ))
        {
            baseConfigName = CurrentLightingConfig == null ? null : CurrentLightingConfig.Name;
        }

        overrideConfigName = name;
        SetConfig( overrideConfigName, true );
    }

    public void ClearOverrideConfig()
    {
        overrideConfigName = null;
        // overrideConfigName is cleared first so that this non-override call is not diverted into
        // baseConfigName.
        SetConfig( baseConfigName, false );
    }

    /// <summary>
    /// Applies the configuration directly and skips the override check done by the name-based
    /// overload. initialState is only passed on to the lights-on and lights-off events.
    /// </summary>
    public virtual void SetConfig( LightConfiguration config, bool initialState = false )
    {
        CurrentLightingConfig = config;

        if(UseLightMapping())
        {
            // This problem is only logged; the empty array is still installed below.
            if(config.LightMaps.Length == 0 || config.LightMaps[0] == null)
            {
                logger.ErrorFormat("Trying to set lightmap with an empty texture array! Configuration: {0}", config.Name);
            }

            LightmapSettings.lightmaps = config.LightMaps;
            LightmapSettings.lightProbes = config.LightProbes;
            LightmapSettings.lightmapsMode = LightmapsMode.NonDirectional;
        }

        // Runtime mode: no renderer is swapped, and the configuration's realtime-inactive objects
        // end up hidden.
        ConfigureLightsAndObjects( config, false );

        // A subscribed event is raised even when the current configuration is applied again.
        if(config.RoomLightsOn)
        {
            if(EnvironmentEvents.OnLightsOn != null)
            {
                EnvironmentEvents.OnLightsOn(initialState);
            }
        }
        else
        {
            if(EnvironmentEvents.OnLightsOff != null)
            {
                EnvironmentEvents.OnLightsOff(initialState);
            }
        }
    }

    private static void ApplyRendererInfo( RendererInfo[] infos )
    {
        // Every entry needs a non-null renderer, and its index refers into the lightmap array that
        // SetConfig installs.
        for(int i = 0; i < infos.Length; i++)
        {
            RendererInfo info = infos[i];
            info.renderer.lightmapIndex = info.lightmapIndex;
            info.renderer.lightmapScaleOffset = info.lightmapOffsetScale;
        }
    }

    /// <summary>
    /// Works in a fixed order. First every configuration's lights are turned off and all their
    /// listed objects are activated, and then only the active configuration's lights are turned
    /// back on. Last, a bake hides the lightmap-inactive objects from the bake, while runtime
    /// deactivates the realtime-inactive objects. The blanket reset undoes whatever the previous
    /// configuration changed.
    /// </summary>
    public virtual void ConfigureLightsAndObjects( LightConfiguration activeConfig, bool isBaking )
    {
        // Ambient lighting is always a flat colour, and baking and runtime each take their own
        // colour and intensity from the configuration.
        RenderSettings.ambientMode = AmbientMode.Flat;
        if(isBaking)
        {
            RenderSettings.ambientLight = activeConfig.BakingAmbient;
            RenderSettings.ambientIntensity = activeConfig.BakingAmbientIntensity;
        }
        else
        {
            RenderSettings.ambientLight = activeConfig.Ambient;
            RenderSettings.ambientIntensity = activeConfig.AmbientIntensity;
        }

        foreach(LightConfiguration config in LightingConfigs)
        {
            foreach(Light light in config.Lights)
            {
                light.enabled = false;
            }

            foreach(GameObject obj in config.LightmapInactiveGameObjects)
            {
                obj.SetActive(true); // Lightmap inactive gameobjects might be realtime inactive, too. Need to make sure they are active before baking.
            }
            foreach(GameObject obj in config.RealtimeInactiveGameObjects)
            {
                obj.SetActive(true); // Realtime inactive gameobjects should be active for baking. The lightmap bake won't know about shadow mesh cache needing to be active.
            }
        }

        foreach(Light light in activeConfig.Lights)
        {
            if (isBaking)
            {
                // Lights marked with RuntimeOnlyLight stay off during a bake, so they add no baked
                // light but still turn on at runtime.
                RuntimeOnlyLight runtimeOnlyLight = light.GetComponent<RuntimeOnlyLight>();
                if (runtimeOnlyLight == null)
                {
                    light.enabled = true;
                }
            }
            else
            { 
                light.enabled = true;
            }
        }

        if(isBaking)
        {
            // Records from an earlier bake are dropped, so RestoreRendererStates undoes only this
            // call's changes.
            bakingOriginalRenderStates.Clear();
            RememberAndChangeRendererStates( activeConfig.LightmapInactiveGameObjects, bakingOriginalRenderStates );
        }
        else
        {
            foreach(GameObject obj in activeConfig.RealtimeInactiveGameObjects)
            {
                obj.SetActive(false);
            }
        }
    }

    // Changes renderers to not count in lightmap baking (cast and receive shadows flags and incorrect indirect lighting), remembering their original states
    protected void RememberAndChangeRendererStates( GameObject[] gameObjects, List<OriginalRendererState> originalStates )
    {
        // A missing material is only logged; the loop still runs and fills the material slots with
        // null.
        if(BakingInvisibleMaterial == null)
        {
            Debug.LogError( "BakingInvisibleMaterial on Lightmap Room is null. This means that objects that should be inactive during baking will sill contribute indirect lighting!", this );
        }

        foreach(GameObject gameObject in gameObjects)
        {
            // The object's own renderer is included along with its children's, and each one is
            // recorded before it is changed.
            Renderer[] childRenderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach(Renderer childRenderer in childRenderers)
            {
                // Remember original state
                originalStates.Add( new OriginalRendererState()
                {
                    renderer = childRenderer,
                    shadowCastingMode = childRenderer.shadowCastingMode,
                    receiveShadows = childRenderer.receiveShadows,
                    sharedMaterials = childRenderer.sharedMaterials,
                    useLightProbes = childRenderer.useLightProbes
                } );

                // Set the renderer to not count in lightmap bake
                childRenderer.shadowCastingMode = ShadowCastingMode.Off;
                childRenderer.receiveShadows = false;
                // The new array has the same length as the old one, so every material slot gets
                // the invisible material.
                Material[] materials = new Material[childRenderer.sharedMaterials.Length];
                for(int i = 0; i < materials.Length; i++)
                {
                    materials[i] = BakingInvisibleMaterial;
                }
                childRenderer.sharedMaterials = materials;
                childRenderer.useLightProbes = false;
            }
        }
    }

    public void RestoreRendererStates()
    {
        RestoreRendererStates(bakingOriginalRenderStates);
        bakingOriginalRenderStates.Clear();
    }

    /// <summary>
    /// Puts back the exact material array captured before the swap, along with the shadow and
    /// light-probe settings.
    /// </summary>
    protected void RestoreRendererStates(List<OriginalRendererState> rendererStates)
    {
        foreach (OriginalRendererState originalState in rendererStates)
        {
            originalState.renderer.shadowCastingMode = originalState.shadowCastingMode;
            originalState.renderer.receiveShadows = originalState.receiveShadows;
            originalState.renderer.sharedMaterials = originalState.sharedMaterials;
            originalState.renderer.useLightProbes = originalState.useLightProbes;
        }
    }
}
