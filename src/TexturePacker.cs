using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Picks the renderers under this object whose textures go into one atlas: those drawn with a shader
/// of ShaderSettings, leaving out IgnoredShaders and IgnoredTextures. Nothing is drawn here, so the
/// atlas itself is not built.
/// </summary>
public class TexturePacker : MonoBehaviour
{
	public List<Shader> ShaderSettings;

	public List<Texture> IgnoredTextures;

	public List<Shader> IgnoredShaders;

	protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(TexturePacker));

	protected List<Renderer> packedRenderers;

	public void Init()
	{
		packedRenderers = new List<Renderer>();
		foreach (Renderer packedRenderer in GetComponentsInChildren<Renderer>())
		{
			Material material = packedRenderer.sharedMaterial;
			if (material != null && ShaderSettings.Contains(material.shader) && !IgnoredShaders.Contains(material.shader) && !IgnoredTextures.Contains(material.mainTexture))
			{
				packedRenderers.Add(packedRenderer);
			}
		}
		logger.DebugFormat("Packing the textures of {0} renderers", packedRenderers.Count);
	}
}
