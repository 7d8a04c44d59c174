/*
 * Named, inspector-editable set of lightmap atlas size, texel density and padding values, each
 * with a default, for a bake to apply in place of the scene's own settings.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Lightmapping
{
    [Serializable]
    public class LightmapTextureResolution
    {
        public string Name;
        [Tooltip("Applied to LightmapEditorSettings.maxAtlasHeight before baking. Overrides scene settings.")]
        public int MaxAtlasWidth    = 4096;
        [Tooltip("Applied to LightmapEditorSettings.maxAtlasWidth before baking. Overrides scene settings.")]
        public int MaxAtlasHeight   = 4096;
        [Tooltip("Applied to LightmapEditorSettings.bakeResolution before baking. Overrides scene settings.")]
        public int BakedTexelsPerWorldUnit      = 50;
        [Tooltip("Applied to LightmapEditorSettings.resolution before baking. Typically an order of magnitude less than Baked GI resolution. Overrides scene settings.")]
        public int IndirectTexelsPerWorldUnit   = 5;
        [Tooltip("Applied to LightmapEditorSettings.padding before baking. Value in texels. Overrides scene settings.")]
        public int Padding                      = 2;
    }
}
