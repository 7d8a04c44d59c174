using System.Collections;
using UnityEngine;

/// <summary>
/// Shows one part of the rhythm module at a time and passes on the player's actions on it.
/// </summary>
public class SubComponentMachine : MonoBehaviour
{
	public delegate void SubComponentInteractEvent(RhythmSubComponent.SubComponentType subComponent);

	public RhythmSubComponent[] SubComponentObjects;

	public event SubComponentInteractEvent OnInteract;

	public RhythmSubComponent CurrentSubComponent { get; protected set; }

	protected void Awake()
	{
		foreach (RhythmSubComponent subComponent in SubComponentObjects)
		{
			subComponent.Machine = this;
			subComponent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// After delay seconds, hides the current part and shows the given one (None shows nothing);
	/// animated, the new part grows to its size over animTime seconds.
	/// </summary>
	public void SwitchToComponent(RhythmSubComponent.SubComponentType type, bool animate, float animTime, float delay = 0f)
	{
		StartCoroutine(SwitchRoutine(type, animate, animTime, delay));
	}

	protected IEnumerator SwitchRoutine(RhythmSubComponent.SubComponentType type, bool animate, float animTime, float delay)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		if (CurrentSubComponent != null)
		{
			CurrentSubComponent.gameObject.SetActive(false);
		}
		CurrentSubComponent = null;
		foreach (RhythmSubComponent subComponent in SubComponentObjects)
		{
			if (subComponent.Type == type)
			{
				CurrentSubComponent = subComponent;
			}
		}
		if (CurrentSubComponent != null)
		{
			CurrentSubComponent.Interacted = false;
			CurrentSubComponent.gameObject.SetActive(true);
			if (animate && animTime > 0f)
			{
				Vector3 scale = CurrentSubComponent.transform.localScale;
				CurrentSubComponent.transform.localScale = Vector3.zero;
				LeanTween.scale(CurrentSubComponent.gameObject, scale, animTime);
			}
		}
	}

	public void SubComponentInteracted(RhythmSubComponent subComponent)
	{
		if (subComponent == CurrentSubComponent && OnInteract != null)
		{
			OnInteract(subComponent.Type);
		}
	}
}
