/*
 * Applies one alpha value to every TextMeshPro and VertexColor under the object, inactive ones
 * included, and keeps each child's RGB unchanged. The child lists are cached in Awake, so
 * Transparency must not be set before Awake, and children added later are ignored.
 */
using TMPro;
using UnityEngine;

public class ChildTransparency : MonoBehaviour
{
	protected TextMeshPro[] textChildren;

	protected VertexColor[] vertexColourChildren;

	/// <summary>
	/// Starts at -1 so the first assignment, even of 0, differs from it and is applied.
	/// </summary>
	private float transparency = -1f;

	protected void Awake()
	{
		textChildren = GetComponentsInChildren<TextMeshPro>(true);
		vertexColourChildren = GetComponentsInChildren<VertexColor>(true);
	}

	public float Transparency
	{
		get
		{
			return transparency;
		}
		set
		{
			if (value != transparency)
			{
				transparency = Mathf.Clamp(value, 0f, 1f);
				for (int i = 0; i < textChildren.Length; i++)
				{
					TextMeshPro textMeshPro = textChildren[i];
					Color color = textMeshPro.color;
					color.a = transparency;
					textMeshPro.color = color;
				}
				for (int j = 0; j < vertexColourChildren.Length; j++)
				{
					VertexColor vertexColor = vertexColourChildren[j];
					Color vertColor = vertexColor.VertColor;
					vertColor.a = Mathf.Clamp(transparency, 0f, 1f);
					vertexColor.VertColor = vertColor;
					vertexColor.ApplyColor();
				}
			}
		}
	}
}
