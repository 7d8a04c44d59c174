using Assets.Scripts.Input;
using UnityEngine;

[RequireComponent(typeof(VertexColor))]
public class AmbientOcclusion : MonoBehaviour
{
    // The maximum "intensity" of the ambient occlusion effect -- basically, how dark the occlusion gets at its most intense
    public float MaxIntensity = 1.0f;

    protected Transform ambientOcclusionSource;
    protected FloatingHoldable floatingHoldable;
    protected VertexColor vertexColour;
    protected Quaternion startingRotation;

    protected void Awake()
    {
        vertexColour = GetComponent<VertexColor>();
        startingRotation = transform.rotation;
    }

    // The source of this ambient occlusion, ie: the part of the module asking for shadows
    public void SetAmbientOcclusionSource(Transform source)
    {
        ambientOcclusionSource = source;
        // This is null when no FloatingHoldable is among the parents, and then the upside-down
        // correction is skipped.
        floatingHoldable = source.GetComponentInParent<FloatingHoldable>();
    }

    /// <summary>
    /// LateUpdate runs after every Update, so it reads where held modules ended up this frame.
    /// </summary>
    private void LateUpdate()
    {
        // By default disable, then if we're in gameplay mode and above the shadow plane, then enable
        bool enable = false;
        if(ambientOcclusionSource != null && ambientOcclusionSource.gameObject.activeInHierarchy &&
            // Disable the effect in motion control
            !KTInputManager.Instance.IsMotionControlMode() &&
            // Disable the effect if there's no scene manager currently
            SceneManager.Instance != null)
        {
            // Check if we're in gameplay mode
            ShadowInfo shadowInfo = SceneManager.Instance.ShadowInfo;
            if (shadowInfo != null)
            {
                Vector3 sourcePos = ambientOcclusionSource.transform.position;

                // If we are holding this module upside down, we need to fake out the position for a convincing ambient occlusion effect
                if (floatingHoldable != null && floatingHoldable.ActiveFace == FaceEnum.Rear)
                {
                    // This moves the point along the source's down axis by twice its scaled local
                    // height. Local y 0.01 at scale 1 moves it 0.02.
                    sourcePos = ambientOcclusionSource.transform.position + -ambientOcclusionSource.TransformDirection(Vector3.up) * ambientOcclusionSource.transform.localPosition.y * 2f * ambientOcclusionSource.transform.lossyScale.y;
                }

                // Calculate the height aboveground of the ambient occlusion source
                float heightAboveground = Mathf.Clamp(sourcePos.y - shadowInfo.PlaneCenter.y, 0, float.MaxValue);
                // Calculate the intensity of ambient occlusion effect based on the height above ground, using negative exponent fall off
                float intensity = Mathf.Exp(-shadowInfo.AOFalloff * heightAboveground);
                // Scale by max shadow intensity
                intensity *= MaxIntensity;

                // As long as the effect is at least 1/255, enable it
                if (intensity > 1.0f / 255.0f)
                {
                    // 1/255 is the smallest step of an 8-bit colour channel.
                    enable = true;

                    // Rotate to face normal of terrain
                    Quaternion rotation = ambientOcclusionSource.transform.rotation;
                    Quaternion startRotation = rotation * startingRotation;
                    Vector3 forward = startRotation * Vector3.up;
                    // Dropping y keeps only the source's horizontal heading. The shadow faces
                    // straight down and turns with that heading.
                    forward.y = 0;
                    Quaternion lookRotation = Quaternion.LookRotation(Vector3.down, forward);
                    transform.rotation = lookRotation;

                    // Alpha is clamped because a MaxIntensity above 1 can push intensity past 1.
                    vertexColour.VertColor = new Color(1.0f, 1.0f, 1.0f, Mathf.Clamp(intensity, 0, 1));

                    // Scale the ambient occlusion to match its parent
                    transform.localScale = ambientOcclusionSource.transform.lossyScale;

                    // Position at the plane's surface
                    Vector3 pos = sourcePos;
                    // The shadow is flattened to the plane height while x and z follow the source,
                    // including the rear-face offset.
                    pos.y = shadowInfo.PlaneCenter.y;
                    transform.position = pos;
                }
            }
        }

        // This runs every frame, so the shadow hides whenever any condition above fails.
        GetComponent<Renderer>().enabled = enable;
    }
}
