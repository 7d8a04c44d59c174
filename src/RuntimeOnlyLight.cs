/*
 * Marker component: LightmapRoom keeps lights carrying it disabled while baking.
 */
using UnityEngine;

public class RuntimeOnlyLight : MonoBehaviour
{

}
