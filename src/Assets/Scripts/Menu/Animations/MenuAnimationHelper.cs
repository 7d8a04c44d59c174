using System;
using UnityEngine;

namespace Assets.Scripts.Menu.Animations
{
	/// <summary>
	/// Starts in or out animations on a hierarchy after ending any on the root.
	/// </summary>
	public class MenuAnimationHelper
	{
		public static void CancelAndAnimateIn(GameObject go, System.Action onComplete)
		{
			// Only the root's own components are cancelled, not its children's, before every child
			// starts again.
			CancelAndCompleteAnimations(go);
			MenuAnimateInBase[] componentsInChildren = go.GetComponentsInChildren<MenuAnimateInBase>();
			foreach (MenuAnimateInBase menuAnimateInBase in componentsInChildren)
			{
				// Each component gets the same callback, so onComplete runs once per component,
				// not once per hierarchy.
				menuAnimateInBase.AnimateIn(onComplete);
			}
		}

		public static void CancelAndAnimateOut(GameObject go, System.Action onComplete)
		{
			CancelAndCompleteAnimations(go);
			MenuAnimateOutBase[] componentsInChildren = go.GetComponentsInChildren<MenuAnimateOutBase>();
			foreach (MenuAnimateOutBase menuAnimateOutBase in componentsInChildren)
			{
				menuAnimateOutBase.AnimateOut(onComplete);
			}
		}

		public static void CancelAndCompleteAnimations(GameObject go)
		{
			// Completing early fires any pending handlers, so those callbacks run before the new
			// animation starts.
			MenuAnimateInBase component = go.GetComponent<MenuAnimateInBase>();
			if (component != null)
			{
				component.CancelAndComplete();
			}
			MenuAnimateOutBase component2 = go.GetComponent<MenuAnimateOutBase>();
			if (component2 != null)
			{
				component2.CancelAndComplete();
			}
		}
	}
}
