/*
 * Turns a panel about its local Y axis while fading a set of vertex-colored objects to a target
 * alpha. Both run as LeanTween value tweens kept in one list, so Pause, Resume and Cleanup reach
 * all of them together. Awake first makes every fade target fully transparent. MoveToPosition
 * cancels whatever is running and starts new tweens from the current angle and colors, so it can
 * be called again to retarget mid-animation without a jump.
 */
using UnityEngine;

public class AnimatedPanel : MonoBehaviour
{
	public float TweenDuration = 1.0f;

	public LeanTweenType OpacityTweenType;
	public LeanTweenType RotationTweenType;
	public VertexColor[] ObjectsToFade;
	public Vector3 PanelStartEuler = new Vector3(0, 0, -180);

	/// <summary>
	/// Last Y angle written by the rotation tween, used as the start of the next MoveToPosition.
	/// </summary>
	protected float rotationValue;
	protected bool paused;
	protected System.Collections.Generic.List<LTDescr> tweens = new System.Collections.Generic.List<LTDescr>();

	protected void Awake()
	{
		foreach (VertexColor fade in ObjectsToFade)
		{
			Color c = fade.VertColor;
			c.a = 0f;
			fade.VertColor = c;
		}
	}

	public void MoveToPosition(float rotation, float opacity)
	{
		foreach (LTDescr tween in tweens)
		{
			tween.cancel();
		}

		tweens.Clear();

		float targetRotationValue = rotation;
		float currentRotationValue = rotationValue;
		tweens.Add(LeanTween.value(this.gameObject, delegate (float value)
		{
			rotationValue = value;
			// Only Y is animated, and X and Z are reset from PanelStartEuler on every update; with
			// the default this gives (0, value, -180).
			Vector3 euler = PanelStartEuler;
			euler.y = value;
			this.transform.localEulerAngles = euler;
		}, currentRotationValue, targetRotationValue, TweenDuration).setEase(RotationTweenType).setOnComplete(delegate ()
		{
			tweens.Clear();
		}));

		for (int x = 0; x < ObjectsToFade.Length; x++)
		{
			VertexColor vc = ObjectsToFade[x];
			// The fade starts from the object's current color and changes only alpha, so an
			// interrupted fade continues from its partial opacity.
			Color fromCol = vc.VertColor;
			Color targetCol = fromCol;
			targetCol.a = opacity;

			tweens.Add(LeanTween.value(this.gameObject, delegate (Color value){
				// While paused, incoming values are also dropped, not just the tween paused.
				if (!paused)
				{
					vc.VertColor = value;
				}
			}, fromCol, targetCol, TweenDuration).setEase(OpacityTweenType).setOnComplete(delegate ()
			{
				tweens.Clear();
			}));
		}
	}

	public void Pause()
	{
		paused = true;
		foreach (LTDescr tween in tweens)
		{
			tween.pause();
		}
	}

	public void Resume()
	{
		paused = false;
		foreach (LTDescr tween in tweens)
		{
			tween.resume();
		}
	}

	public void Cleanup()
	{
		foreach (LTDescr tween in tweens)
		{
			tween.cancel();
		}
	}
}
