// Stand-in for TMPro's older font asset type and its text alignment and anchor enums, as the
// text-mesh converter sets them.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProFont : ScriptableObject
    {
    }

    public enum AlignmentTypes
    {
        Left,
        Center,
        Right
    }

    public enum AnchorPositions
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }
}
