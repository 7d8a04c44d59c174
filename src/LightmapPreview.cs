/*
 * A debug tool, kept across scene loads, for comparing lighting. The bumpers or triggers step the
 * first LightmapRoom found through its lighting configs, wrapping at both ends. Context-menu
 * commands toggle an emergency light or cycle scene materials among three shaders. The config and
 * shader positions are tracked here, not read back from the scene.
 */
using Assets.Scripts.Props;
using UnityEngine;

public class LightmapPreview : MonoBehaviour
{
    public Shader NormalShader;
    public Shader PreviewShader;
    public Shader NoLightmapShader;
    public EmergencyLight EmergencyLight;

    protected enum ShaderEnum
    {
        Normal,
        Preview,
        NoLightmap
    }

    /// <summary>
    /// Names the shader that scene materials are assumed to use now; SwapShaders reads it and then
    /// advances it.
    /// </summary>
    protected ShaderEnum currentShader = ShaderEnum.Normal;

    protected int currentLightConfig = 0;

    /// <summary>
    /// Tracks the emergency light's state locally; it flips only when an EmergencyLight is
    /// assigned.
    /// </summary>
    protected bool emergActive;

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Update()
    {

        if (InControl.InputManager.ActiveDevice != null)
        {
            if (InControl.InputManager.ActiveDevice.RightBumper.WasPressed || InControl.InputManager.ActiveDevice.RightTrigger.WasPressed)
            {
                SwitchLightmapsForward();
            }
        }

        if (InControl.InputManager.ActiveDevice != null)
        {
            if (InControl.InputManager.ActiveDevice.LeftBumper.WasPressed || InControl.InputManager.ActiveDevice.LeftTrigger.WasPressed)
            {
                SwitchLightmapsBackward();
            }
        }
    }

    [ContextMenu("Toggle Emergency")]
    public void ToggleEmeergency()
    {
        if (EmergencyLight != null)
        {
            if (emergActive)
            {
                EmergencyLight.Deactivate();
            }
            else
            {
                EmergencyLight.Activate();
            }

            emergActive = !emergActive;
        }
    }

    [ContextMenu("Swap Shaders")]
    public void SwapShaders()
    {
        Shader currentShader;
        Shader toNewShader;

        // Cycles Normal → Preview → NoLightmap → Normal. Each case picks the shader to look for
        // and the shader to replace it with.
        switch (this.currentShader)
        {
            case ShaderEnum.Normal:
                currentShader = NormalShader;
                this.currentShader = ShaderEnum.Preview;
                toNewShader = PreviewShader;
                break;
            case ShaderEnum.Preview:
                currentShader = PreviewShader;
                this.currentShader = ShaderEnum.NoLightmap;
                toNewShader = NoLightmapShader;
                break;
            case ShaderEnum.NoLightmap:
            default:
                currentShader = NoLightmapShader;
                this.currentShader = ShaderEnum.Normal;
                toNewShader = NormalShader;
                break;
        }

        var sceneObjs = ObjectFinder.GetActiveRootGameObjectsInScene();
        foreach (var curRootObj in sceneObjs)
        {
            foreach (var renderer in curRootObj.GetComponentsInChildren<Renderer>(true))
            {
                var hasShader = false;
                // Checks sharedMaterials first because reading renderer.materials instantiates
                // per-renderer copies, so only renderers that really use the shader get copied.
                foreach (var mat in renderer.sharedMaterials)
                {
                    if (mat != null && mat.shader != null && mat.shader == currentShader)
                    {
                        hasShader = true;
                    }
                }

                if (hasShader)
                {
                    foreach (var mat in renderer.materials)
                    {
                        if (mat != null && mat.shader != null && mat.shader == currentShader)
                        {
                            // Changes only the instanced copies, so the shared material assets
                            // keep their shader.
                            mat.shader = toNewShader;
                        }
                    }
                }
            }
        }
    }

    [ContextMenu("SwitchLightmapsForward")]
    public void SwitchLightmapsForward()
    {
        // Always uses the first LightmapRoom that the search returns.
        var lightMapRoom = FindObjectsOfType<LightmapRoom>()[0];
        currentLightConfig++;
        // With three configs the index goes 0, 1, 2 and then wraps to 0.
        if (currentLightConfig >= lightMapRoom.LightingConfigs.Length)
        {
            currentLightConfig = 0;
        }

        lightMapRoom.SetConfig(currentLightConfig);
    }

    [ContextMenu("SwitchLightmapsBackward")]
    public void SwitchLightmapsBackward()
    {
        var lightMapRoom = FindObjectsOfType<LightmapRoom>()[0];
        currentLightConfig--;
        // Stepping back from 0 with three configs lands on 2.
        if (currentLightConfig < 0)
        {
            currentLightConfig = lightMapRoom.LightingConfigs.Length - 1;
        }

        lightMapRoom.SetConfig(currentLightConfig);
    }
}
