using UnityEngine;
using TMPro;

/*
 * The anchor offsets configured in TextMeshProConverter's Conversion Params are
 * the offsets required from the TOP SIDE of a fully unscaled GameObject.
 */
[System.Serializable]
public class TextMeshProConversionParam
{
	/// <summary>
	/// The font size at which the Y offsets were measured. It must not be zero, because every
	/// multiplier divides by it.
	/// </summary>
	public float OffsetReferenceFontSize = 1.0f;

	public Font OriginalFont;

	public TextMeshProFont TMProFont;

	public TextMeshProFont TMProAlternativeFont;

	public float YOffsetTopAnchor;

	public float YOffsetBottomAnchor;

	public float YOffsetTopAnchorMultiplier
	{
		get { return YOffsetTopAnchor/OffsetReferenceFontSize; }
	}

	public float YOffsetMiddleAnchorMultiplier
	{
		get 
		{
			// Midpoint of the top and bottom offsets. For example, top 0.6 and bottom 0.2 give
			// 0.4, and with a reference size of 2 the multiplier is 0.2.
			float yOffsetMiddleAnchor = (YOffsetTopAnchor - YOffsetBottomAnchor)/2.0f + YOffsetBottomAnchor;
			return yOffsetMiddleAnchor / OffsetReferenceFontSize; 
		}
	}

	public float YOffsetBottomAnchorMultiplier
	{
		get 
		{
			return YOffsetBottomAnchor/OffsetReferenceFontSize; 
		}
	}
}
