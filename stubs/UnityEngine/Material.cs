// Stand-in for UnityEngine.Material: a shader and the named values src sets on it (colours, floats,
// main texture); nothing is drawn with it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(Shader shader)
        {
            this.shader = shader;
            renderQueue = 2000;
        }

        /// <summary>A copy with the same shader and values (what Renderer.material hands out).</summary>
        internal Material Copy()
        {
            Material copy = new Material(shader);
            copy.name = name + " (Instance)";
            foreach (KeyValuePair<string, Color> pair in colors)
            {
                copy.colors[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<string, float> pair in floats)
            {
                copy.floats[pair.Key] = pair.Value;
            }
            copy.mainTexture = mainTexture;
            copy.mainTextureOffset = mainTextureOffset;
            copy.renderQueue = renderQueue;
            return copy;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public int renderQueue { get; set; }

        /// <summary>The main colour, "_Color" (white until set).</summary>
        public Color color
        {
            get
            {
                Color value;
                return colors.TryGetValue("_Color", out value) ? value : Color.white;
            }
            set { colors["_Color"] = value; }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public bool SetPass(int pass)
        {
            return true;
        }
    }
}
