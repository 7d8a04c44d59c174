/*
 * Serializable per-renderer lightmap slot and atlas offset-scale, plus a material's earlier shader
 * and render queue.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Lightmapping
{
    [Serializable]
    public class RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }

    public class MaterialRecord
    {
        public Shader OldShader;
        public int OldRenderQueue = -1;
    }
}
