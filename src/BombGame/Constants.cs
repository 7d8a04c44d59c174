/*
 * Holds shared game constants plus a helper that turns a Direction into a rotation angle in
 * degrees.
 */
using UnityEngine;

namespace BombGame
{
    public class Constants
    {
        public static readonly string INPUT_NAME_INTERACT = "Interact";

        public static readonly Color DEFAULT_SELECTION_COLOR = new Color(1f, 0.5f, 0.4f);

        public static readonly Resolution STANDALONE_FALLBACK_RESOLUTION = new Resolution() { width = 1024, height = 768 };
        
        public static readonly float MIN_ASPECT_RATIO = 1.25f;

        /// <summary>
        /// Maps Up, Right, Down and Left to 0, 90, 180 and 270 degrees. Any other Direction value
        /// falls through the switch and returns 0.
        /// </summary>
        public static float EulerAngleFromRotation(Direction rotation)
        {
            float angle = 0f;
            switch(rotation)
            {
                case Direction.Up:
                    angle = 0f;
                    break;
                case Direction.Down:
                    angle = 180f;
                    break;
                case Direction.Right:
                    angle = 90;
                    break;
                case Direction.Left:
                    angle = 270;
                    break;
            }

            return angle;
        }
    }
}
