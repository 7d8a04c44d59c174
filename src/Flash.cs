/*
 * On each enable, shows the renderer at full alpha, fades VertexColor's alpha to 0 over DimTime
 * seconds with LeanTween, then hides the renderer.
 */
using UnityEngine;

public class Flash : MonoBehaviour
{
	public float DimTime = 1f;

	protected VertexColor vertColour;

	private LTDescr tween;

	// Use this for initialization
	protected void Awake () 
	{
		vertColour = GetComponent<VertexColor>();	
	}


	protected void OnEnable () 
	{
        GetComponent<Renderer>().enabled = true;
		Color tmp = vertColour.VertColor;
		tmp.a = 1f;
		vertColour.VertColor = tmp;
		// Cancels a fade still running from an earlier enable so that two tweens never write alpha
		// at once.
		if (tween != null && LeanTween.isTweening(tween.uniqueId))
		{
			tween.cancel();
		}
		tween = LeanTween.value(gameObject, (float newValue) => 
		{
			Color tmpCol = vertColour.VertColor;
			tmpCol.a = newValue;
			vertColour.VertColor = tmpCol;
		}, 1f, 0f, DimTime ).setOnComplete(() => 
		{
            GetComponent<Renderer>().enabled = false;
		});
	}
}
