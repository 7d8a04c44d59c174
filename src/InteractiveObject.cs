/*
 * Exposes delegate fields that other components assign, and forwards interaction, mouse button,
 * analog and direction input to whichever of them are set; unassigned ones are skipped. Interact
 * marks the object as interacting before calling OnInteract. InteractEnded calls OnInteractEnded
 * only after a matching Interact and then clears the flag, so repeated end calls fire once.
 */
using UnityEngine;
using Assets.Scripts.Input;

public class InteractiveObject : MonoBehaviour
{
	public delegate void MouseEvent(InteractiveObject obj, MouseButtons button);
	public delegate void InteractiveEvent(InteractiveObject obj);
	public delegate void AnalogEvent(InteractiveObject obj, float horizontal, float vertical);
	public delegate bool DirectionEvent(InteractiveObject obj, BombGame.Direction direction);

	public InteractiveEvent OnInteract;
	public InteractiveEvent OnInteractEnded;
	public MouseEvent OnMouseDown;
	public MouseEvent OnMouseUp;
	public AnalogEvent OnHandleAnalog;
	public DirectionEvent OnHandleDirection;

	protected bool isInteracting;

	public virtual void Interact()
	{
		isInteracting = true;

		if (OnInteract != null)
		{
			OnInteract(this);
		}
	}

	public virtual void InteractEnded()
	{
		if (isInteracting && OnInteractEnded != null)
		{
			OnInteractEnded(this);
		}

		isInteracting = false;
	}

	public virtual bool IsInteracting()
	{
		return isInteracting;
	}

	public virtual void InputMouseDown(MouseButtons button)
	{
		if (OnMouseDown != null)
		{
			OnMouseDown(this, button);
		}
	}

	public virtual void InputMouseUp(MouseButtons button)
	{
		if (OnMouseUp != null)
		{
			OnMouseUp(this, button);
		}
	}

	public virtual void HandleAnalog(float horizontal, float vertical)
	{
		if (OnHandleAnalog != null)
		{
			OnHandleAnalog(this, horizontal, vertical);
		}
	}

	public virtual bool HandleDirection(global::BombGame.Direction direction)
	{
		bool result = false;
		if (OnHandleDirection != null)
		{
			// Returns false when no handler is assigned; with several handlers chained on the
			// delegate, C# returns only the last one's result.
			result |= OnHandleDirection(this, direction);
		}

		return result;
	}
}
