using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.VR;
using log4net;
using UnityEngine;

/// <summary>
/// This handles swapping out materials on the object this script is attached to
/// based on player settings or other dynamic criteria. This MaterialOverride handles
/// per-material swapping at run time. To override prefabs based on platform, use
/// PrefabOverride. If you have multiple inheritance, you can change the PlatformUtil
/// from unity that the script is attached to in order to override based on platform alone,
/// then apply PrefabOverride for each sub-platform type. 
/// </summary>
public class MaterialOverride : MonoBehaviour
{
    /// <summary>
    /// Where to the prefab can be found using the Resources (under assets) parent.
    /// </summary>
    public string PathToMaterial;

    /// <summary>
    /// If true, the the material will be chosen based off the input type. Otherwise,
    /// the static prefab used with be the value in the PathToPrefab paramater for all
    /// platforms.
    /// </summary>
    public bool InputBasedOverride;

    /// <summary>
    /// Paths are relative to the platform resources folder, except the SteamVR controller path,
    /// which is relative to "SteamVR/".
    /// </summary>
    public string PathToGamepadMaterial;

    public string PathToGamepadNonVRMaterial;

    public string PathToGazeMaterial;

    public string PathToDaydreamMaterial;

    public string PathToMouseMaterial;

    public string PathToOSXMouseMaterial;

    public string PathToOculusTouchMaterial;

    public string PathToSteamVRControllerMaterial;

    protected static ILog logger = LogManager.GetLogger (typeof(PrefabOverride));

    /// <summary>
    /// Checks run in a fixed order: gaze, Daydream, mouse, motion, then gamepad. The gamepad case
    /// splits on VR mode, so a non-VR platform picks PathToGamepadNonVRMaterial. With
    /// InputBasedOverride off, PathToMaterial is used for every input.
    /// </summary>
    private void Awake ()
    {
        string finalPath = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + PathToMaterial;
        if (InputBasedOverride) {
            if (KTInputManager.Instance.CurrentControlType == ControlType.Gaze) {
                finalPath = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + PathToGazeMaterial;
            } else if (KTInputManager.Instance.CurrentControlType == ControlType.Daydream) {
                finalPath = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + PathToDaydreamMaterial;
            } else if (KTInputManager.Instance.CurrentControlType == ControlType.Mouse) {
                // The OSX mouse material wins when it is set and the platform running is OSX;
                // otherwise the generic mouse material is used.
                if ((Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
                    && !string.IsNullOrEmpty (PathToOSXMouseMaterial)) {
                    finalPath = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + PathToOSXMouseMaterial;
                } else {
                    finalPath = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + PathToMouseMaterial;
                }
            } else if (KTInputManager.Instance.CurrentControlType == ControlType.Motion) {
                switch (AbstractVRDevice.GetCurrentDeviceType ()) {
                case AbstractVRDevice.VRDeviceType.OpenVR:
                    finalPath = "SteamVR/" + PathToSteamVRControllerMaterial;
                    break;
                case AbstractVRDevice.VRDeviceType.Oculus:
                // Unknown device types share the Oculus Touch material.
                default:
                    finalPath = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + PathToOculusTouchMaterial;
                    break;
                }
            } else if (AbstractPlatformUtil.Instance.IsVRMode ()) {
                finalPath = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + PathToGamepadMaterial;
            } else {
                finalPath = AbstractPlatformUtil.Instance.GetResourcesPath () + "/" + PathToGamepadNonVRMaterial;
            }
        }

        logger.DebugFormat ("Material override: InputBased: {0}, CurrentControlType: {1}, Path: \"{2}\"",
            InputBasedOverride, KTInputManager.Instance.CurrentControlType, finalPath);
        GetComponent<Renderer> ().material = Resources.Load<Material> (finalPath);
        // Renderer.material gives this renderer its own material instance, which Unity does not
        // free when the object is destroyed. It is handed over here together with the object.
        InstanceDestroyer.AddObjectToDestroy (gameObject, GetComponent<Renderer> ().material);
    }
}
