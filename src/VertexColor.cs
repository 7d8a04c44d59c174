using UnityEngine;

/// <summary>
/// Tints the object's mesh with one colour; setting VertColor applies it at once.
/// </summary>
public class VertexColor : MonoBehaviour
{
	[SerializeField]
	protected Color vertColor = Color.white;

	public Color VertColor
	{
		get { return vertColor; }
		set
		{
			vertColor = value;
			ApplyColor();
		}
	}

	protected void Awake()
	{
		ApplyColor();
	}

	public void ApplyColor()
	{
		Renderer meshRenderer = GetComponent<Renderer>();
		if (meshRenderer != null)
		{
			meshRenderer.material.color = vertColor;
		}
	}
}
