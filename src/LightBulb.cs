/*
 * Sets a bulb's brightness by scaling and toggling its glow mesh and by writing the value to its
 * material's _Blend property. Awake starts the bulb dark.
 */
using UnityEngine;

public class LightBulb : MonoBehaviour {
    public VertexColor Glow;

    protected static readonly string blendPropertyName = "_Blend";
    
    /// <summary>
    /// Starts at -1 so that Awake's Brightness = 0 passes the change check and the glow is hidden.
    /// </summary>
    protected float brightness = -1;

    public float Brightness {
        get {
            return brightness;
        }
        set {
            if (brightness != value) {
                brightness = value;

                if (brightness > 0) {
                    Glow.GetComponent<Renderer>().enabled = true;
                    Glow.transform.localScale = Vector3.one * brightness;
                } else {
                    Glow.GetComponent<Renderer>().enabled = false;
                }

                GetComponent<Renderer>().material.SetFloat(blendPropertyName, brightness);
            }
        }
    }

    protected void Awake()
    {
        Brightness = 0;
        // Renderer.material gives this renderer its own material instance, which is passed to
        // InstanceDestroyer along with the object.
        InstanceDestroyer.AddObjectToDestroy(gameObject, GetComponent<Renderer>().material);
    }
}
