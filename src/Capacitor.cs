/*
 * Swaps a capacitor model from intact to exploded on demand, records that it is no longer intact,
 * and plays a one-shot 3D pop sound at its position.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class Capacitor : MonoBehaviour
{
    public GameObject IntactCapacitor;
    public GameObject ExplodedCapacitor;

    private bool isIntact = true;

    public bool Intact()
    {
        return isIntact;
    }

    [ContextMenu("Explode")]
    public void Explode()
    {
        isIntact = false;
        IntactCapacitor.gameObject.SetActive(false);
        ExplodedCapacitor.gameObject.SetActive(true);
        MasterAudio.PlaySound3DAtTransformAndForget("capacitorpop", transform);
    }
}
