/*
 * Static helpers that first force any in- or out-animation on the object itself to finish, then
 * start every in-animation or out-animation component found on it and its children. Each of those
 * components is handed the same completion callback.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Menu.Animations
{
	public class MenuAnimationHelper
	{
		public static void CancelAndAnimateIn(GameObject go, System.Action onComplete)
		{
			CancelAndCompleteAnimations(go);
			// GetComponentsInChildren includes go itself, so onComplete can be invoked once for
			// each component found, not once overall.
			MenuAnimateInBase[] animations = go.GetComponentsInChildren<MenuAnimateInBase>();
			foreach (MenuAnimateInBase menuAnimateInBase in animations)
			{
				menuAnimateInBase.AnimateIn(onComplete);
			}
		}

		public static void CancelAndAnimateOut(GameObject go, System.Action onComplete)
		{
			CancelAndCompleteAnimations(go);
			MenuAnimateOutBase[] animations = go.GetComponentsInChildren<MenuAnimateOutBase>();
			foreach (MenuAnimateOutBase menuAnimateOutBase in animations)
			{
				menuAnimateOutBase.AnimateOut(onComplete);
			}
		}

		/// <summary>
		/// Only components on go itself are finished here, not those on its children.
		/// </summary>
		public static void CancelAndCompleteAnimations(GameObject go)
		{
			MenuAnimateInBase animateIn = go.GetComponent<MenuAnimateInBase>();
			if (animateIn != null)
			{
				animateIn.CancelAndComplete();
			}
			MenuAnimateOutBase animateOut = go.GetComponent<MenuAnimateOutBase>();
			if (animateOut != null)
			{
				animateOut.CancelAndComplete();
			}
		}
	}
}
