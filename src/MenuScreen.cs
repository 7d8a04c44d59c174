/*
 * Base behaviour for a stacked menu screen. Entering runs every child MenuAnimateInBase and fires
 * the callback once all of them report back. Leaving cancels those, pauses, plays every
 * MenuAnimateOutBase and then destroys the object. MoveToDepth pushes the screen back in the stack
 * by setting a render queue offset and tweening its position and the alpha of its TextMeshPro and
 * VertexColor children, using alphas that Pause stored in PausedTransparency components as
 * multipliers. EnterScreen and LeaveScreen share one counter pair and MoveToDepth has its own,
 * while SetupSelection and ReleaseSelection switch input between menu and normal controls and gate
 * the Escape shortcut in Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Progression;
using Assets.Scripts.Utility;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;

public class MenuScreen : MonoBehaviour
{
	/// <summary>
	/// Set when the leave transition finishes; animate-out callbacks that arrive later check it, so
	/// they neither count nor rerun the teardown.
	/// </summary>
	protected bool thisHasBeenDestroyed;
	protected bool selectionActive;
	protected bool loaded;

	/// <summary>
	/// Number of animation callbacks EnterScreen or LeaveScreen waits for; each of those methods
	/// resets the current count to 0 when it starts.
	/// </summary>
	private int onCompleteTargetCount;
	private int onCompleteCurrentCount;

	/// <summary>
	/// Same counting for MoveToDepth, kept apart so a depth change can overlap an enter or leave.
	/// </summary>
	private int depthChangeOnCompleteTargetCount;
	private int depthChangeOnCompleteCurrentCount;

	/// <summary>
	/// Enabled while this screen holds selection and disabled again in ReleaseSelection.
	/// </summary>
	public BoxCollider[] CrosshairOccluders;

	public bool AllowDossierMenu = true;

	protected virtual void Awake()
	{

	}

	/// <summary>
	/// Editor test hook: each animate-in gets a null callback, so no counter changes and
	/// EnterScreenComplete is not reached.
	/// </summary>
	[ContextMenu("Test AnimateIn")]
	public virtual void TestAnimateIn()
	{
		MenuAnimateInBase[] animateInScripts = GetComponentsInChildren<MenuAnimateInBase>();
		for (int m = 0; m < animateInScripts.Length; ++m)
		{
			animateInScripts[m].AnimateIn(null);
		}
	}

	[ContextMenu("Test AnimateOut")]
	public virtual void TestAnimateOut()
    {
		MenuAnimateOutBase[] animateOutScripts = GetComponentsInChildren<MenuAnimateOutBase>();
		for (int m = 0; m < animateOutScripts.Length; ++m)
		{
			animateOutScripts[m].AnimateOut(null);
		}
	}

	/// <summary>
	/// Loads on the first entry only, then counts animate-in callbacks; when the last one arrives,
	/// or at once if there are none, it calls onComplete and then EnterScreenComplete, so with
	/// three animators the third callback triggers both.
	/// </summary>
	public virtual void EnterScreen(Action onComplete)
	{
		if (!loaded)
		{
			Load();
		}

		
		onCompleteCurrentCount = 0;
		var animateInScripts = GetComponentsInChildren<MenuAnimateInBase>();
		onCompleteTargetCount = animateInScripts.Length;
		if (onCompleteTargetCount == 0)
		{
			onComplete();
			EnterScreenComplete();
		}
		else
		{
			for (int m = 0; m < onCompleteTargetCount; ++m)
			{
				animateInScripts[m].AnimateIn(() =>
				{
					onCompleteCurrentCount++;
					if (onCompleteCurrentCount == onCompleteTargetCount)
					{
						onComplete();
						EnterScreenComplete();
					}
				});
			}
		}
	}

	public virtual void LeaveScreen(Action onComplete, bool animated = true)
	{
		// Every animate-in is told to cancel and complete before Pause reads the children's alpha
		// values.
		var animateInScripts = GetComponentsInChildren<MenuAnimateInBase>();
		for (var i = 0; i < animateInScripts.Length; ++i)
		{
			animateInScripts[i].CancelAndComplete();
		}
		Pause();
		
		onCompleteCurrentCount = 0;
		MenuAnimateOutBase[] animateOutScripts = GetComponentsInChildren<MenuAnimateOutBase>();
		onCompleteTargetCount = animateOutScripts.Length;

		// Runs Cleanup, marks the screen destroyed and invokes the optional callback before
		// Destroy, so onComplete still sees the GameObject.
		var transitionComplete = new Action(() =>
		{
				Cleanup();

				thisHasBeenDestroyed = true;
				if (onComplete != null)
				{
					onComplete();
				}
				Destroy(gameObject);
			}
		);
		
		// With no animators, or when animated is false, teardown happens inside this call.
		if (onCompleteTargetCount == 0 || !animated)
		{
			transitionComplete();
		}
		else
		{
			for (int m = 0; m < onCompleteTargetCount; ++m)
			{
				animateOutScripts[m].AnimateOut(() =>
				{
					// Ignoring callbacks after teardown keeps transitionComplete from running a
					// second time.
					if (!thisHasBeenDestroyed)
					{
						onCompleteCurrentCount++;
						if (onCompleteCurrentCount == onCompleteTargetCount)
						{
							transitionComplete();
						}
					}
				});
			}
		}
	}

	/// <summary>
	/// Starts one tween per TextMeshPro and VertexColor child, inactive ones included, plus the
	/// position tween, and calls onComplete when all have finished. Each per-level value comes from
	/// a MenuManager array indexed by level and clamped to its last entry, so level 5 with three
	/// steps uses index 2.
	/// </summary>
	public virtual void MoveToDepth(int level, Action onComplete)
	{
		TextMeshPro[] transparentTMProChildren = GetComponentsInChildren<TextMeshPro>(true);
		VertexColor[] vertexColorChildren = GetComponentsInChildren<VertexColor>(true);

		depthChangeOnCompleteCurrentCount = 0;
		// The extra one counts the moveLocal tween, which shares the same completion callback.
		depthChangeOnCompleteTargetCount = vertexColorChildren.Length + transparentTMProChildren.Length + 1;

		if (depthChangeOnCompleteTargetCount == 0)
		{
			if (onComplete != null)
            {
				onComplete();
			}
		}
		else
        {
			var depthChangeOnComplete = new Action(() =>
			{
				depthChangeOnCompleteCurrentCount++;
				if (depthChangeOnCompleteCurrentCount == depthChangeOnCompleteTargetCount)
				{
					if (onComplete != null)
					{
						onComplete();
					}
				}
			});

            #region Render Queue Temporary Offset
            int renderQueueOffsetIndex = Mathf.Min(level, MenuManager.Instance.StackRenderQueueOffsets.Length - 1);
			int stackOffset = MenuManager.Instance.StackRenderQueueOffsets[renderQueueOffsetIndex];
            // Set on the whole hierarchy in one go rather than tweened.
            SetRenderQueueTemporaryOffset(transform, stackOffset);
			#endregion

			#region Local Position Change
			int stackPositionIndex = Mathf.Min(level, MenuManager.Instance.StackLocalPositionSteps.Length - 1);
			Vector3 localPosition = MenuManager.Instance.StackLocalPositionSteps[stackPositionIndex];
			LeanTween.moveLocal(gameObject, localPosition, MenuManager.Instance.StackMoveDuration).setEase(LeanTweenType.easeInOutQuad).setOnComplete(depthChangeOnComplete);
			#endregion

			#region Transparency Change
			int stackTransparencyIndex = Mathf.Min(level, MenuManager.Instance.StackTransparencySteps.Length - 1);
			float stackTransparency = MenuManager.Instance.StackTransparencySteps[stackTransparencyIndex];

			for (int m = 0; m < transparentTMProChildren.Length; ++m)
			{
				TextMeshPro child = transparentTMProChildren[m];

				// Children that were partly transparent when paused keep their relative fade: a
				// stack transparency of 0.5 and a stored 0.4 give a target alpha of 0.2, while
				// children without PausedTransparency scale by 1.
				float paused = 1.0f;
				var pausedVal = child.GetComponent<PausedTransparency>();
				if (pausedVal)
				{
					paused = pausedVal.Transparency;
				}

				Color startColor = child.color;
				Color endColor = child.color;
				endColor.a = stackTransparency * paused;
				LeanTween.value(child.gameObject, startColor, endColor, MenuManager.Instance.StackMoveDuration)
					.setEase(LeanTweenType.linear)
					.setOnComplete(depthChangeOnComplete)
					.setOnUpdate((Color newColor) => { child.color = newColor; });
			}

			for (int m = 0; m < vertexColorChildren.Length; ++m)
			{
				var child = vertexColorChildren[m];

				float paused = 1.0f;
				var pausedVal = child.GetComponent<PausedTransparency>();
				if (pausedVal)
				{
					paused = pausedVal.Transparency;
				}

				// Same alpha rule as the TextMeshPro loop, applied to VertColor.
				Color startColor = child.VertColor;
				Color endColor = child.VertColor;
				endColor.a = stackTransparency * paused;
				LeanTween.value(child.gameObject, startColor, endColor, MenuManager.Instance.StackMoveDuration)
					.setEase(LeanTweenType.linear)
					.setOnComplete(depthChangeOnComplete)
					.setOnUpdate((Color newColor) => { child.VertColor = newColor; });
			}

			#endregion
		}
	}

	/// <summary>
	/// Walks every descendant depth-first, active or not, and sets the same temporary offset on
	/// each RenderQueueOffeset it finds.
	/// </summary>
	protected static void SetRenderQueueTemporaryOffset(Transform t, int tempQueueOffset)
    {
		RenderQueueOffeset renderQueueOffset = t.GetComponent<RenderQueueOffeset>();
		if (renderQueueOffset != null)
        {
			renderQueueOffset.TemporaryOffset = tempQueueOffset;
		}

		for (int m = 0; m < t.childCount; ++m)
		{
			SetRenderQueueTemporaryOffset(t.GetChild(m), tempQueueOffset);
		}
	}

	/// <summary>
	/// EnterScreen calls this only while loaded is false; an override that skips the base call
	/// makes it run on every entry.
	/// </summary>
	public virtual void Load()
	{
		loaded = true;
	}

	public virtual void EnterScreenComplete() { }

	/// <summary>
	/// Stores the alpha of each TextMeshPro and VertexColor child that is not fully opaque in a new
	/// PausedTransparency component for MoveToDepth to scale by, then pauses every animate-in.
	/// </summary>
	public virtual void Pause()
    {
		var transparentTMProChildren = GetComponentsInChildren<TextMeshPro>(true);
		foreach (var child in transparentTMProChildren)
		{
			// Uses child.color.a directly, like the VertexColor branch below, so the stored fraction
			// matches the scale of child.color.a.
			var currentTransparency = child.color.a;
			if (currentTransparency != 1)
            {
				var pausedTransparency = child.gameObject.AddComponent<PausedTransparency>();
				pausedTransparency.Transparency = currentTransparency;
            }
		}

		var transparentChildren = GetComponentsInChildren<VertexColor>(true);
		foreach (var child in transparentChildren)
		{
			var currentTransparency = child.VertColor.a;
			if (currentTransparency != 1)
			{
				var pausedTransparency = child.gameObject.AddComponent<PausedTransparency>();
				pausedTransparency.Transparency = currentTransparency;
			}
		}

		var animateInScripts = GetComponentsInChildren<MenuAnimateInBase>(true);
		foreach (var animateIn in animateInScripts)
		{
			animateIn.Pause();
		}
	}

	/// <summary>
	/// Removing the stored alphas makes a later MoveToDepth scale from full opacity again; Unity
	/// applies Destroy on a component at the end of the frame.
	/// </summary>
	public virtual void Resume()
	{
		var pausedValues = GetComponentsInChildren<PausedTransparency>(true);
		foreach (var pausedValue in pausedValues)
		{
			Destroy(pausedValue);
		}

		var animateInScripts = GetComponentsInChildren<MenuAnimateInBase>(true);
		foreach (var animateIn in animateInScripts)
		{
			animateIn.Resume();
		}
	}
	
	public virtual void SetupSelection()
	{
		if (CrosshairOccluders != null)
		{
			for (int m = 0; m < CrosshairOccluders.Length; ++m)
			{
				CrosshairOccluders[m].gameObject.SetActive(true);
			}
		}
		selectionActive = true;
		KTInputManager.Instance.SetControlsMode(AbstractControls.ControlsMode.Menu);
	}

	public virtual void ReleaseSelection()
    {
		// Turns off the child selectable areas of whichever root is registered before control
		// returns to normal mode.
		if(KTInputManager.Instance.RootSelectable != null)
        {
			KTInputManager.Instance.RootSelectable.DeactivateImmediateChildSelectableAreas();
		}

		if (CrosshairOccluders != null)
        {
			for (int m = 0; m < CrosshairOccluders.Length; ++m)
			{
				CrosshairOccluders[m].gameObject.SetActive(false);
			}
		} 
		selectionActive = false;
		KTInputManager.Instance.SetControlsMode(AbstractControls.ControlsMode.Normal);
	}

	protected virtual void Update () 
	{
		// Escape opens the dossier only while this screen holds selection.
		if (selectionActive)
		{
			// Don't allow Escape If the Dossier is not enabled. Primarily for the main menu at this point.
			if (AllowDossierMenu && KTInputManager.Instance.AllowEscapeToActivateMenu() && Input.GetKeyDown(KeyCode.Escape))
			{
				MenuManager.Instance.TransitionToScreen(MenuManager.ScreenType.DossierMenuScreen, MenuManager.TransitionType.Push);
			}
		}
	}

	/// <summary>
	/// Hook that LeaveScreen runs just before the callback and Destroy.
	/// </summary>
	protected virtual void Cleanup()
	{
	}
}
