// Stand-in for TMPro.TextMeshPro (the 3D text component): holds its text and display values; the
// layout the game reads back (line count, bounds) is worked out from the text itself, since nothing
// is drawn.
using System;
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        [SerializeField]
        private string m_text = string.Empty;
        private readonly TMP_TextInfo m_textInfo = new TMP_TextInfo();
        private Material m_sharedMaterial;

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? string.Empty; }
        }

        public Color color = Color.white;
        public float fontSize = 36f;
        public TextMeshProFont font;
        public AlignmentTypes alignment;
        public AnchorPositions anchor;
        public bool enableKerning;
        public bool richText = true;
        public int sortingLayerID;
        public int sortingOrder;

        /// <summary>
        /// The layout is computed whenever it is read, so the mesh is always up to date.
        /// </summary>
        public void ForceMeshUpdate()
        {
        }

        public TMP_TextInfo textInfo
        {
            get
            {
                m_textInfo.lineCount = m_text.Length == 0 ? 0 : Lines().Length;
                return m_textInfo;
            }
        }

        /// <summary>
        /// Local bounds of the text: a line is a tenth of the font size high and a character half as
        /// wide as that.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Math.Max(longest, line.Length);
                }
                float lineHeight = fontSize * 0.1f;
                return new Bounds(Vector3.zero, new Vector3(longest * lineHeight * 0.5f, textInfo.lineCount * lineHeight, 0f));
            }
        }

        public Material fontSharedMaterial
        {
            get
            {
                if (m_sharedMaterial == null)
                {
                    m_sharedMaterial = new Material((Shader)null);
                }
                return m_sharedMaterial;
            }
        }

        private string[] Lines()
        {
            string visible = richText ? System.Text.RegularExpressions.Regex.Replace(m_text, "<[^>]*>", string.Empty) : m_text;
            return visible.Split('\n');
        }
    }

    public class TMP_TextInfo
    {
        public int lineCount;
    }
}
