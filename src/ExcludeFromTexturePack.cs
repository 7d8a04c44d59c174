/*
 * Marker component with two exclusion flags, for build time and runtime, both on by default.
 */
using UnityEngine;

public class ExcludeFromTexturePack : MonoBehaviour
{
    public bool ExcludeFromBuildTime = true;
    public bool ExcludeFromRuntime = true;
}
