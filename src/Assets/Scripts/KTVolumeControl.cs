/*
 * Shows a volume popup at the crosshair for a short time after the VR device's volume changes,
 * then fades it out. A caller must call UpdatePosition every frame. It polls the level, detects
 * changes, picks the texture row for the level, and places and scales the quad. SwitchRenderMode
 * moves between Visible, FadingOut and Disabled, with a LeanTween colour tween doing the fade.
 */
using UnityEngine;
using Assets.Scripts.VR;

namespace Assets.Scripts
{
    public class KTVolumeControl : MonoBehaviour
    {
        public float MinScale;
        public float MaxScale;
        public float FadeOutTime;

        protected enum RenderModeEnum { Visible, FadingOut, Disabled };

        /// <summary>
        /// Seconds the popup stays fully visible after the most recent volume change.
        /// </summary>
        protected const float showPopupTime = 1.5f;
        protected const float popupOffsetY = 0.128f;
        protected const float popupDepth = 1.8f;
        /// <summary>
        /// Volume steps 0..15 map onto 16 rows stacked vertically in the texture.
        /// </summary>
        protected const int maxVolume = 15;
        protected const int numVolumeImages = 16;

        protected Vector3 baseScale;
        
        /// <summary>
        /// Starting at negative infinity keeps the popup hidden until the first real change.
        /// </summary>
        protected double lastVolumeChange = double.NegativeInfinity;
        /// <summary>
        /// -1 means not yet read, so the first reading is stored without counting as a change.
        /// </summary>
        protected float prevVolumeLevel = -1;
        protected RenderModeEnum currentRenderMode;

        // Use this for initialization
        protected void Start()
        {
            GetComponent<Renderer>().enabled = false;
            baseScale = transform.localScale;

            // currentRenderMode starts as Visible, the enum default, so this switch does run.
            SwitchRenderMode(RenderModeEnum.Disabled);
        }

        public virtual void UpdatePosition(Transform crosshairTransform, float distanceFromCamera)
        {
            if (prevVolumeLevel == -1)
            {
                prevVolumeLevel = AbstractVRDevice.Instance.GetVolumeLevel();
            }

            if (prevVolumeLevel != AbstractVRDevice.Instance.GetVolumeLevel())
            {
                prevVolumeLevel = AbstractVRDevice.Instance.GetVolumeLevel();
                lastVolumeChange = Time.time;
            }

            if (Time.time - lastVolumeChange < showPopupTime)
            {
                SwitchRenderMode(RenderModeEnum.Visible);

                // Rounds to the nearest step. Example: level 0.5 gives (int)(7.5 + 0.5) = 8 and
                // offset (15-8)/16 = 0.4375; level 1 gives step 15 and offset 0.
                int volLevel = (int)(AbstractVRDevice.Instance.GetVolumeLevel() * (float)maxVolume + 0.5f);
                GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, (maxVolume - volLevel) / (float)numVolumeImages);

                if (crosshairTransform != null)
                {
                    // Scale grows linearly from MinScale at distance 0 to MaxScale at distance 10
                    // and is clamped outside that range. Example: distance 5 is halfway between
                    // the two.
                    float dynamicScale = Mathf.Clamp(Mathf.Lerp(MinScale, MaxScale, distanceFromCamera / 10.0f), MinScale, MaxScale);

                    transform.rotation = crosshairTransform.rotation;
                    transform.position = crosshairTransform.position + transform.up * popupOffsetY * dynamicScale;
                    transform.localScale = new Vector3(dynamicScale * baseScale.x, dynamicScale * baseScale.y, dynamicScale * baseScale.z);
                }
            }
            else
            {
                // Called every frame after the popup time, but SwitchRenderMode ignores repeats,
                // so the fade starts once.
                SwitchRenderMode(RenderModeEnum.FadingOut);
            }
        }

        protected void SwitchRenderMode(RenderModeEnum renderMode)
        {
            if (currentRenderMode != renderMode)
            {
                currentRenderMode = renderMode;

                // Stops a running fade so its completion cannot disable the popup after it became
                // Visible again.
                LeanTween.cancel(gameObject);

                switch (currentRenderMode)
                {
                    case RenderModeEnum.Visible:
                        GetComponent<Renderer>().enabled = true;
                        GetComponent<Renderer>().sharedMaterial.color = Color.white;
                        break;
                    case RenderModeEnum.FadingOut:
                        // Alpha goes from 1 to 0 over FadeOutTime, and the popup is then disabled.
                        LeanTween.value(gameObject, UpdateFadeColor, Color.white, new Color(1, 1, 1, 0), FadeOutTime).setOnComplete(AfterFadeOut);
                        break;
                    case RenderModeEnum.Disabled:
                        GetComponent<Renderer>().enabled = false;
                        break;
                }
            }
        }

        protected void UpdateFadeColor(Color color)
        {
            GetComponent<Renderer>().sharedMaterial.color = color;
        }

        protected void AfterFadeOut()
        {
            SwitchRenderMode(RenderModeEnum.Disabled);
        }
    }
}
