/*
 * Added by TextMeshProConverter to each converted GameObject. It records the fonts that ToggleSDF
 * switches between, an optional positioned copy of the source text, and details that could not be
 * carried over.
 */
using UnityEngine;
using TMPro;


public class TextMeshProConversionResult : MonoBehaviour 
{
    [Tooltip("Should be deleted. Useful for keeping references before breaking them.")]
    public TextMesh Original;

    [Tooltip("Should be deleted once conversion is verified by a human. Useful for repositioning text.")]
    public GameObject OriginalDuplicate;
    public TextMeshProFont NewFont;
    public TextMeshProFont AlternateFont;

    /// <summary>
    /// Set when the source text contained a tab character.
    /// </summary>
    public bool TextHasTabs;

    /// <summary>
    /// Holds the source lineSpacing whenever it was not 1.
    /// </summary>
    [Tooltip("If this value is not 1, then line spacing has been lost during conversion. This value represents the lost value.")]
    public float LostLineSpacing = 1f;

    /// <summary>
    /// Set to false by the converter when the world scale differs between axes.
    /// </summary>
    [Tooltip("Should be false, otherwise there will be problems with aliasing or blurring.")]
    public bool UniformScale = true;
}
