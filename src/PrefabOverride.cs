using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using log4net;
using UnityEngine;

/// <summary>
/// This handles swapping out prefabs of the attached object this script is attached to.
/// This PrefabOverride handles per-prefab swapping before load. To change out materials
/// based on inputs, or to handle complex situations with one prefab / multiple materials,
/// use MaterialOverride.
/// </summary>
public class PrefabOverride : MonoBehaviour
{
    /// <summary>
    /// Where to the prefab can be found using the Resources (under assets) parent.
    /// </summary>
    public string PathToPrefab;

    /// <summary>
    /// If true, the the prefab will be chosen based off the input type. Otherwise,
    /// the static prefab used with be the value in the PathToPrefab paramater for all
    /// platforms.
    /// </summary>
    public bool InputBasedOverride;

    public string PathToGamepadPrefab;

    public string PathToGazePrefab;

    public string PathToDaydreamPrefab;

    public string PathToMousePrefab;

    protected static ILog logger = LogManager.GetLogger(typeof (PrefabOverride));

    protected GameObject prefabInstance;

    /// <summary>
    /// Null until Awake instantiates a prefab, and stays null when no path applies to the current
    /// input.
    /// </summary>
    public GameObject PrefabInstance
    {
        get
        {
            return prefabInstance;
        }
    }

    /// <summary>
    /// Check order is gaze, Daydream, mouse, then gamepad for every other control type, including
    /// motion. The chosen path is relative to the platform resources folder.
    /// </summary>
    private void Awake()
    {
        string finalPath = PathToPrefab;
        if (InputBasedOverride)
        {
            if (KTInputManager.Instance.CurrentControlType == ControlType.Gaze)
            {
                finalPath = PathToGazePrefab;
            }
            else if (KTInputManager.Instance.CurrentControlType == ControlType.Daydream)
            {
                finalPath = PathToDaydreamPrefab;
            }
            else if (KTInputManager.Instance.CurrentControlType == ControlType.Mouse)
            {
                finalPath = PathToMousePrefab;
            }
            else
            {
                finalPath = PathToGamepadPrefab;
            }
        }

        // An unset path for the active input skips instantiation rather than loading from the bare
        // resources folder.
        if (string.IsNullOrEmpty(finalPath))
        {
            logger.WarnFormat("Prefab override failed because there is no relative path for this config: InputBased: InputBased: {0}, CurrentControlType: {1}", InputBasedOverride, KTInputManager.Instance.CurrentControlType);
            return;
        }

        string fullPath = AbstractPlatformUtil.Instance.GetResourcesPath() + "/" + finalPath;
        logger.DebugFormat("Prefab override: InputBased: {0}, CurrentControlType: {1}, Path: \"{2}\"", InputBasedOverride, KTInputManager.Instance.CurrentControlType, fullPath);
        prefabInstance = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(fullPath));
        // Setting the parent keeps the world transform, so the local values are reset afterwards
        // to snap the instance onto this object.
        prefabInstance.transform.parent = transform;
        prefabInstance.transform.localScale = Vector3.one;
        prefabInstance.transform.localRotation = Quaternion.identity;
        prefabInstance.transform.localPosition = Vector3.zero;
    }
}
