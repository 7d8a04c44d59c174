using UnityEngine;
using UnityEngine.Rendering;

namespace Assets.Scripts.Lightmapping
{
    /// <summary>
    /// The settings of a renderer before a lightmap bake changed them, restored after the bake.
    /// </summary>
    public class OriginalRendererState
    {
        public Renderer renderer;
        public ShadowCastingMode shadowCastingMode;
        public bool receiveShadows;
        public Material[] sharedMaterials;
        public bool useLightProbes;
    }
}
