/*
 * Flashes an object by animating its vertex-color alpha: fade in, hold, fade out, then deactivate.
 * Flash restarts the sequence from zero opacity. Pause, Resume and Cancel act on whichever single
 * tween is current.
 */
using UnityEngine;

public class FlashAndFadeVertAlpha : MonoBehaviour
{
	public float FadeInTime = 0.25f;
	public float HoldTime = 2f;
	public float FadeOutTime = 2f;

	public float Opacity
	{
		set
		{
			// VertexColor is fetched on every set; the RGB stays and only alpha is replaced.
			VertexColor vert = GetComponent<VertexColor>();
			vert.VertColor = new Color(vert.VertColor.r, vert.VertColor.g, vert.VertColor.b, value);
		}
	}

	protected LTDescr currentAnim;

	protected bool paused = false;

	private bool activatedByFlash = false;


	protected void Awake()
	{
		// Flash sets the flag before activating, so an Awake triggered by that first activation
		// does not hide the object again.
		if (!activatedByFlash)
		{
			gameObject.SetActive(false);
		}
	}

	public void Resume()
	{
		paused = false;
		if (currentAnim != null)
		{
			currentAnim.resume();
		}
	}

	public void Pause()
	{
		paused = true;
		if (currentAnim != null)
		{
			currentAnim.pause();
		}
	}

	public void Flash()
	{
		if (currentAnim != null)
		{
			currentAnim.cancel();
			currentAnim = null;
		}

		Opacity = 0;
		activatedByFlash = true;
		gameObject.SetActive(true);
		// With the defaults: 0.25 s fade-in, then a 2 s delay as the hold, then a 2 s fade-out,
		// 4.25 s in all. The inner tween replaces currentAnim so Pause and Cancel still reach the
		// later stage.
		currentAnim = LeanTween.value(gameObject, UpdateOpacityTween, 0, 1, FadeInTime).setEase(LeanTweenType.linear).setOnComplete(delegate
		{
			currentAnim = LeanTween.value(gameObject, UpdateOpacityTween, 1, 0, FadeOutTime).setDelay(HoldTime).setEase(LeanTweenType.linear).setOnComplete(delegate
			{
				gameObject.SetActive(false);
				}
			);
		});
	}

	protected void UpdateOpacityTween(float val)
	{
		if (!paused)
		{
			Opacity = val;
		}
	}

	internal void Cancel()
	{
		if (currentAnim != null)
		{
			currentAnim.cancel();
			currentAnim = null;
		}
		gameObject.SetActive(false);
	}
}
