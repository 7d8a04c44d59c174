// Stand-in for the Oculus utilities' OVRManager and OVRDisplay: no headset is present, so there is
// nothing to track, recenter or open; the values the game sets are kept.
using System;
using UnityEngine;

public class OVRManager : MonoBehaviour
{
    public enum TrackingOrigin
    {
        FloorLevel
    }

    private static readonly OVRDisplay noDisplay = new OVRDisplay();

    public static OVRManager instance { get; private set; }

    public static OVRDisplay display
    {
        get { return noDisplay; }
    }

    public static bool isHmdPresent
    {
        get { return false; }
    }

    public static float volumeLevel
    {
        get { return 0f; }
    }

    public TrackingOrigin trackingOriginType { get; set; }

    public static void PlatformUIGlobalMenu()
    {
    }

    protected void Awake()
    {
        instance = this;
    }
}

public class OVRDisplay
{
    /// <summary>
    /// Never raised: without a headset there is no pose to recenter.
    /// </summary>
    public event Action RecenteredPose
    {
        add { }
        remove { }
    }

    public void RecenterPose()
    {
    }
}
