using UnityEngine;

public class AmbientOcclusionSource : MonoBehaviour
{
    public GameObject AmbientOcclusionPrefab;

    protected GameObject occlusionParent;

    protected void Start()
    {
        // Create the effect
        // Note: We don't parent it under this so that we can flatten it to be exactly above the plane center
        occlusionParent = Instantiate(AmbientOcclusionPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        AmbientOcclusion occlusion = occlusionParent.GetComponentInChildren<AmbientOcclusion>();
        // The prefab must contain an AmbientOcclusion, otherwise this call throws.
        occlusion.SetAmbientOcclusionSource(this.transform);
    }

    protected void OnDestroy()
    {
        // Destroy the ambient occlusion if it exists
        if (occlusionParent != null)
        {
            Destroy(occlusionParent);
            occlusionParent = null;
        }
    }
}
