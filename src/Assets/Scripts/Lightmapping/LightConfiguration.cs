/*
 * Holds one named lighting setup: its lights, the ambient colour and intensity for baking and for
 * realtime, overrides for the global illumination settings, and the objects to deactivate in each
 * mode. The inspector edits most fields, while the lightmap textures, light probes and renderer
 * data are serialized but hidden from it. LightMaps is not serialized, so each loaded instance
 * starts with an empty array until it is assigned.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Lightmapping {
	[Serializable]
	public class LightConfiguration {
		public string Name;
		public Light[] Lights;

		[Tooltip("Baking abmient light colour.")]
		public Color BakingAmbient;

		[Tooltip("Baking abmient intensity. How much the light from the Ambient Source affects the scene.")]
		[Range(0, 1)]
		public float BakingAmbientIntensity;

		[Range(0f, 1f)]
		[Tooltip("Realtime abmient intensity. How much the light from the Ambient Source affects the scene.")]
		public float AmbientIntensity;

		[Tooltip("Realtime abmient light colour.")]
		public Color Ambient;

		[Tooltip("Beyond this distance a ray is considered to be unoccluded. Overrides Baked GI setting in Lighting window.")]
		public float BakingAoMaxDistance = 1f;

		[Range(0.0f, 5f)]
		[Tooltip("Scale for indirect lighting. Overrides Indirect Intensity setting in Lighting window. Scales indirect lighting. Indirect is composed of bounce, emission and ambient lighting. Changes the amount of indirect light within the scene. Used for realtime and baked lightmaps.")]
		public float IndirectOutputScale = 1f;

		[Range(1f, 10f)]
		[Tooltip("Boost the albedo. Overrides Bounce Boost setting in Lighting window. When light bounces off a surface it is multiplied by the albedo of this surface. This values intensifies albedo and thus affects how strong the light bounces from one surface to the next. Used for realtime and baked lightmaps.")]
		public float BounceBoost = 1f;

		[Tooltip("Whether to use DXT1 compression on the generated lightmaps. Applied to LightmapEditorSettings.textureCompression right before baking.")]
		public bool DXT1Compression = true;

		[Tooltip("Game Objects in this list will be deactivated when baking. Also, they will be activated for any other light configuration which does not also include the game object in its list.")]
		public GameObject[] LightmapInactiveGameObjects;

		[Tooltip("Game Objects in this list will be deactivated when at runtime. Also, they will be activated for any other light configuration which does not also include the game object in its list.")]
		public GameObject[] RealtimeInactiveGameObjects;

		[Tooltip("Meta-data used to determine which light events to send out when the active configuration changes.")]
		public bool RoomLightsOn = true;

		[NonSerialized]
		public LightmapData[] LightMaps = new LightmapData[0];

		[HideInInspector]
		public Texture2D[] LightMapTextures;


		/// <summary>
		/// Stored with the configuration without appearing in the inspector.
		/// </summary>
		[HideInInspector]
		public LightProbes LightProbes;

		/// <summary>
		/// Serialized but hidden, like the textures and probes above.
		/// </summary>
		[HideInInspector]
		public RendererInfo[] RendererInfoData;
	}
}
