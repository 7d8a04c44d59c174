/*
 * Removes or deactivates its GameObject on wake, driven by inspector flags; Awake reads the OSX
 * pair, and destroying wins because it returns before the disable check.
 */
using Assets.Scripts.Platform;
using UnityEngine;
using UnityEngine.Serialization;

public class PlatformToggle : MonoBehaviour
{
    public bool DisableOnAndroid;

    /// <summary>
    /// All three platform fields share one former serialized name, so a value saved under it is
    /// restored into each of them.
    /// </summary>
    [FormerlySerializedAsAttribute("DisableOnStandalone")]
    public bool DisableOnWindows;

    [FormerlySerializedAsAttribute("DisableOnStandalone")]
    public bool DisableOnOSX;

    [FormerlySerializedAsAttribute("DisableOnStandalone")]
    public bool DisableOnLinux;

    public bool DisableOnPS4;

    public bool DestroyOnAndroid;

    [FormerlySerializedAsAttribute("DestroyOnStandalone")]
    public bool DestroyOnWindows;

    [FormerlySerializedAsAttribute("DestroyOnStandalone")]
    public bool DestroyOnOSX;

    [FormerlySerializedAsAttribute("DestroyOnStandalone")]
    public bool DestroyOnLinux;

    public bool DestroyOnPS4;

    protected void Awake()
    {
        if (DestroyOnOSX)
        {
            Destroy(gameObject);
            return;
        }

        if (DisableOnOSX)
        {
            gameObject.SetActive(false);
            return;
        }
    }
}
