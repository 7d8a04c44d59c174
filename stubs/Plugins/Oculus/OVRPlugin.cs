// Stand-in for the Oculus utilities' OVRPlugin settings the game sets, and OVRHapticsClip (a rumble
// clip of samples, with no controller to play it on).
public static class OVRPlugin
{
    public static bool ignoreVrFocus { get; set; }
    public static bool occlusionMesh { get; set; }
}

public class OVRHapticsClip
{
    public OVRHapticsClip(byte[] samples, int samplesCount)
    {
    }
}
