/*
 * Drives six diagram parts from the tutorial state by moving each part's transparency a step per
 * frame toward 1 or 0, so changes cross-fade. Start takes the parts from the graphics prefab
 * instance and hides them all. Update then decides for each part whether it should show.
 * SetTransparency ties activity to alpha, and Pause freezes every fade at its current value.
 */
using UnityEngine;

/// <summary>
/// Each frame fades the diagram parts for the tutorial's current state; Disabled acts as if the
/// state were Waiting.
/// </summary>
public class ControlsDiagram : MonoBehaviour
{
	public ControlsTutorialScreen Screen;

	public PrefabOverride GraphicsPrefabOverride;

	[HideInInspector]
	public bool Disabled;

	/// <summary>
	/// Seconds to go from transparent to opaque; the per-frame step is deltaTime / FadeInDuration,
	/// about 0.022 at 0.75 s and 60 fps.
	/// </summary>
	public float FadeInDuration = 0.75f;

	public float FadeOutDuration = 0.2f;

	protected ControlsDiagramGraphics graphics;

	protected bool paused;

	protected ControlsTutorialScreen.State currentState;

	protected void Start()
	{
		graphics = GraphicsPrefabOverride.PrefabInstance.GetComponent<ControlsDiagramGraphics>();
		// Setting 0 deactivates each part, so none shows before Update fades it in.
		SetTransparency(graphics.BaseGraphic, 0f);
		SetTransparency(graphics.Select, 0f);
		SetTransparency(graphics.ChangeSelection, 0f);
		SetTransparency(graphics.Deselect, 0f);
		SetTransparency(graphics.Rotate, 0f);
		SetTransparency(graphics.Inspect, 0f);
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	protected void Update()
	{
		if (paused)
		{
			return;
		}
		ControlsTutorialScreen.State a = ((!Disabled) ? Screen.CurrentState : ControlsTutorialScreen.State.Waiting);
		if (currentState != a)
		{
			currentState = a;
		}
		// Every state other than the enum's zero value shows the base graphic.
		if (currentState != 0)
		{
			FadeIn(graphics.BaseGraphic);
		}
		else
		{
			FadeOut(graphics.BaseGraphic);
		}
		if (currentState == ControlsTutorialScreen.State.SelectBomb || currentState == ControlsTutorialScreen.State.CutWire || currentState == ControlsTutorialScreen.State.PlacingNewBomb || currentState == ControlsTutorialScreen.State.SelectNewBombB || currentState == ControlsTutorialScreen.State.PressButton)
		{
			FadeIn(graphics.Select);
		}
		else
		{
			FadeOut(graphics.Select);
		}
		if (currentState == ControlsTutorialScreen.State.CutWire || currentState == ControlsTutorialScreen.State.PlacingNewBomb || currentState == ControlsTutorialScreen.State.SelectNewBombB || currentState == ControlsTutorialScreen.State.PressButton)
		{
			FadeIn(graphics.ChangeSelection);
		}
		else
		{
			FadeOut(graphics.ChangeSelection);
		}
		if (currentState == ControlsTutorialScreen.State.SelectNewBombA || currentState == ControlsTutorialScreen.State.PressButtonDeselectWires || currentState == ControlsTutorialScreen.State.DeselectAndFinish)
		{
			FadeIn(graphics.Deselect);
		}
		else
		{
			FadeOut(graphics.Deselect);
		}
		if (currentState == ControlsTutorialScreen.State.Rotate)
		{
			FadeIn(graphics.Rotate);
		}
		else
		{
			FadeOut(graphics.Rotate);
		}
		if (currentState == ControlsTutorialScreen.State.Inspect)
		{
			FadeIn(graphics.Inspect);
		}
		else
		{
			FadeOut(graphics.Inspect);
		}
	}

	protected void FadeIn(ChildTransparency thing)
	{
		if (thing != null && thing.Transparency < 1f)
		{
			// Example: alpha 0.5, deltaTime 0.02 and FadeInDuration 0.75 give 0.5 + 0.0267 ≈
			// 0.527; overshoot past 1 is clamped by ChildTransparency.
			SetTransparency(thing, thing.Transparency + 1f / FadeInDuration * Time.deltaTime);
		}
	}

	protected void FadeOut(ChildTransparency thing)
	{
		if (thing != null && thing.Transparency > 0f)
		{
			// At the default 0.2 s a fade-out runs nearly four times faster than a fade-in; values
			// below 0 deactivate the part and clamp to 0.
			SetTransparency(thing, thing.Transparency - 1f / FadeOutDuration * Time.deltaTime);
		}
	}

	protected void SetTransparency(ChildTransparency thing, float transparency)
	{
		if (thing != null)
		{
			// The part is deactivated at alpha 0 or below and reactivated above it, so its
			// visibility always follows its alpha; a null part is skipped.
			if (transparency <= 0f)
			{
				thing.gameObject.SetActive(false);
			}
			else
			{
				thing.gameObject.SetActive(true);
			}
			thing.Transparency = transparency;
		}
	}
}
