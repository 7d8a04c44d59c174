// Stand-in for SteamVR's SteamVR_LaserPointer: the tracked controller's pointer object, which the
// game only shows and hides.
using UnityEngine;

public class SteamVR_LaserPointer : MonoBehaviour
{
}
