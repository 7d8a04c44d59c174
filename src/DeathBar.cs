/*
 * Drives a fill bar from a 0–1 value. The setter clamps the value and hides the fill at zero.
 * Otherwise it slides and stretches the fill between an empty pose and the full pose captured in
 * Awake.
 */
using UnityEngine;

public class DeathBar : MonoBehaviour {
    public Transform Fill;

    protected Vector3 fullLocalPosition;

    protected Vector3 zeroLocalPosition;

    protected float fullScale;

    /// <summary>
    /// Starts at -1 so that Awake's Value = 0 differs from it and the fill really gets hidden.
    /// </summary>
    protected float value = -1;

    public float Value {
        get {
            return value;
        }
        set {
            float clampedValue = Mathf.Clamp(value, 0f, 1f);
            if (this.value != clampedValue) {
                this.value = clampedValue;
                if (this.value <= 0) {
                    // Turn off the renderer
                    Fill.GetComponent<Renderer>().enabled = false;
                } else {
                    // Turn on the renderer
                    Fill.GetComponent<Renderer>().enabled = true;
                    // Change the position
                    Fill.localPosition = Vector3.Lerp(zeroLocalPosition, fullLocalPosition, clampedValue);
                    // Change the scale
                    var scale = Fill.localScale;
                    // At 0.5 the fill sits halfway between the empty and full positions, with half
                    // its full y scale.
                    scale.y = Mathf.Lerp(0f, fullScale, clampedValue);
                    Fill.localScale = scale;
                }
            }
        }
    }

    protected void Awake()
    {
        fullLocalPosition = Fill.localPosition;
        zeroLocalPosition = Fill.localPosition;
        // The empty position is offset along local z by half the fill's world-space y size.
        zeroLocalPosition.z += Fill.lossyScale.y / 2f;

        fullScale = Fill.localScale.y;

        Value = 0;
    }
}
