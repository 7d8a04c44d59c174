// Stand-in for UnityEngine.TextMesh and UnityEngine.Font: a 3D text component holding its text and
// settings; nothing is drawn.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public int fontSize { get; set; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        [field: SerializeField]
        public string text { get; set; } = "";
        [field: SerializeField]
        public Color color { get; set; } = Color.white;
        [field: SerializeField]
        public Font font { get; set; }
        [field: SerializeField]
        public TextAlignment alignment { get; set; }
        [field: SerializeField]
        public TextAnchor anchor { get; set; }
        // 0 uses the font's own size.
        [field: SerializeField]
        public int fontSize { get; set; }
        [field: SerializeField]
        public float characterSize { get; set; } = 1f;
        [field: SerializeField]
        public float lineSpacing { get; set; } = 1f;
        [field: SerializeField]
        public float offsetZ { get; set; }
        [field: SerializeField]
        public bool richText { get; set; } = true;
    }
}
