/*
 * Scrolls a TextMeshPro block vertically by writing offsetY into the font material's
 * _VertexOffsetY each frame. It auto-scrolls at AUTO_SCROLL_SPEED times ScrollSpeedModifier, lets
 * analog input take over, and wraps the offset at both ends of the text's height.
 */
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.DossierMenu
{
    public class TextScroller : MonoBehaviour
    {
        public TextMeshPro Text;

        [TooltipAttribute("Global scale factor for scrolling speed. e.g. lower for Credits, higher for licenses.")]
        public float ScrollSpeedModifier;

        [TooltipAttribute("Amount that analog input (e.g. controller) is scaled by.")]
        public float ScrollSpeedInputScale = 0.75f;

        protected static readonly float MIN_OFFSET = -0.1f;
        protected static readonly float PAUSE_TIME = 1f;
        protected static readonly float AUTO_SCROLL_SPEED = 0.1f;
        protected float currentScrollSpeed;

        protected float offsetY;
        protected float pauseTimer;

        public void Reset()
        {
            // Start a little above the bounds so it's off-screen at start
            offsetY = MIN_OFFSET;
            currentScrollSpeed = AUTO_SCROLL_SPEED;
            Text.fontSharedMaterial.SetFloat("_VertexOffsetY", offsetY);
        }

        public void HandleAnalog(InteractiveObject obj, float horizontal, float vertical)
        {
            // Input within 0.2 of zero counts as none. Pushing sets the speed directly, e.g. 0.5 ×
            // 0.75 = 0.375, and rearms the one-second pause. After release the text holds still
            // until pauseTimer runs out, and auto-scroll resumes only on a later call here.
            if (Math.Abs(vertical) > 0.2f)
            {
                currentScrollSpeed = vertical * ScrollSpeedInputScale;
                pauseTimer = PAUSE_TIME;
            }
            else if (pauseTimer <= 0f)
            {
                currentScrollSpeed = AUTO_SCROLL_SPEED;
            }
            else
            {
                currentScrollSpeed = 0f;
            }
        }

        protected void Update()
        {
            float deltaTime = Time.deltaTime;
            offsetY += currentScrollSpeed * ScrollSpeedModifier * deltaTime;

            if (pauseTimer > 0f)
            {
                pauseTimer -= deltaTime;
            }

            Text.fontSharedMaterial.SetFloat("_VertexOffsetY", offsetY);

            // Past the end, the text restarts from MIN_OFFSET; scrolling backwards past the start
            // jumps to just beyond the text's height.
            if (offsetY > (Text.bounds.size.y + 0.2f))
            {
                Reset();
            }
            else if (offsetY < MIN_OFFSET)
            {
                offsetY = Text.bounds.size.y + 0.05f;
            }
        }
    }
}
