/*
 * Turns back-button and touchpad input into higher-level callbacks every frame. The back button
 * runs a state machine keyed on hold time. A release before LONG_PRESS_DELAY is a short press.
 * Holding between LONG_PRESS_DELAY and LONG_PRESS_TIME reports charging progress from 0 to 1.
 * Reaching LONG_PRESS_TIME fires a long press. A touch is classified as a tap or a swipe from its
 * travel since touch-down and its hold time, and a swipe resolves to one of four directions by its
 * dominant axis. Each callback is a public Action field, invoked only when non-null.
 */
using System;
using InControl;
using UnityEngine;
using log4net;

public class TouchpadControls : MonoBehaviour
{
	/// <summary>
	/// Both are in seconds, measured with realtimeSinceStartup, so time scaling does not affect
	/// them.
	/// </summary>
	public float LONG_PRESS_DELAY = 0.5f;
	public float LONG_PRESS_TIME = 1.25f;
	/// <summary>
	/// Pointer travel in pixels, because Input.mousePosition is in pixels.
	/// </summary>
	protected float minSwipeDelta = 25.0f;
	/// <summary>
	/// Seconds a touch must stay under the swipe distance before OnTapDown fires while it is still
	/// held.
	/// </summary>
	protected float delayBeforeProcessTap = 0.2f;

	public Action OnBackShortPress;
	public Action<float> OnBackLongPressCharging;
	public Action OnBackLongPressChargeEnd;
	public Action OnBackLongPress;

	public Action OnTapDown;
	public Action OnTapUp;

	public Action OnSwipeUp;
	public Action OnSwipeDown;
	public Action OnSwipeLeft;
	public Action OnSwipeRight;

	/// <summary>
	/// NotStarted moves to Undetermined on press. Undetermined moves to LongPressCharging after
	/// LONG_PRESS_DELAY, then to LongPress at LONG_PRESS_TIME. A release returns to NotStarted.
	/// </summary>
	protected enum BackButtonInteractionType {
		NotStarted,
		Undetermined,
		LongPressCharging,
		LongPress,
	}
	protected float backStartTime;
	protected BackButtonInteractionType lastBackButtonInteraction = BackButtonInteractionType.NotStarted;
	/// <summary>
	/// Number of not-pressed frames during charging that are still treated as held. It is static,
	/// so all instances share it.
	/// </summary>
	protected static int NUM_BUTTON_UP_FRAMES_TO_EAT_TO_FIX_BACK_BUTTON = 3;
	protected int numBackButtonUpFrames;
	protected float backButtonUpTimestamp;
	
	protected Vector3 originalPosition;
    protected float tapStartTime;

    protected enum TouchType {
	    NotStarted,
	    Undetermined,
	    Tap,
	    Swipe
    }

    protected TouchType currentTouchType = TouchType.NotStarted;

    protected static readonly ILog logger = LogManager.GetLogger(typeof(TouchpadControls));

    private void Update() {
		UpdateBackButton();
		UpdateTouchpad();
	}

	protected virtual void UpdateBackButton() {
		switch (lastBackButtonInteraction) {
			case BackButtonInteractionType.NotStarted: 
				if (InputManager.ActiveDevice.GetControl(InputControlType.Back).WasPressed) {
					backStartTime = Time.realtimeSinceStartup;
					numBackButtonUpFrames = 0;
					lastBackButtonInteraction = BackButtonInteractionType.Undetermined;
				}
				break;
			case BackButtonInteractionType.Undetermined:
			case BackButtonInteractionType.LongPressCharging:
				if (InputManager.ActiveDevice.GetControl(InputControlType.Back).IsPressed) {
					HandleBackButtonIsPressed();
				} else {
					// A release while still Undetermined means the hold was under
					// LONG_PRESS_DELAY, so it is a short press, and no frames are absorbed.
					if (lastBackButtonInteraction == BackButtonInteractionType.Undetermined) {
						HandleBackShortPress();
					} else if (NUM_BUTTON_UP_FRAMES_TO_EAT_TO_FIX_BACK_BUTTON > 0) {
						float time = Time.realtimeSinceStartup;
						++numBackButtonUpFrames;
						if (numBackButtonUpFrames <= NUM_BUTTON_UP_FRAMES_TO_EAT_TO_FIX_BACK_BUTTON) {
							logger.DebugFormat("Button isPressed=false at {0}. This is the button isPressed=false #{1} (<= {2}), so we are ignoring it to fix a Back Button issue.", 
								time, numBackButtonUpFrames, NUM_BUTTON_UP_FRAMES_TO_EAT_TO_FIX_BACK_BUTTON);
							HandleBackButtonIsPressed();
							// Returning here skips the charge-end callback and the state reset
							// below.
							return;
						} else {
							// we've waited long enough, so let's assume this is a real button press.
							logger.DebugFormat("Button isPressed=false at {0}. This is the button isPressed=false frame #{1}, so we interpret this as a real Back Button up.", 
								time, numBackButtonUpFrames);

						}
					}

					// Listeners get the charge-end callback, so charging feedback can stop when
					// the button is released early.
					if (lastBackButtonInteraction == BackButtonInteractionType.LongPressCharging && OnBackLongPressChargeEnd != null) {
						OnBackLongPressChargeEnd();
					}
					lastBackButtonInteraction = BackButtonInteractionType.NotStarted;
				}
				break;
			// The long press has already fired, so this state only waits for release and never
			// fires it again.
			case BackButtonInteractionType.LongPress:
				if (!InputManager.ActiveDevice.GetControl(InputControlType.Back).IsPressed) {
					lastBackButtonInteraction = BackButtonInteractionType.NotStarted;
				}
				break;
		}
	}

	private void HandleBackButtonIsPressed() {
		// Example: held for 0.875 s, this gives (0.875 - 0.5) / (1.25 - 0.5) = 0.5 charging
		// progress.
		float pressTime = Time.realtimeSinceStartup - backStartTime;

		if (pressTime < LONG_PRESS_DELAY) {
			// short press, do nothing
		} else if (pressTime < LONG_PRESS_TIME) {
			lastBackButtonInteraction = BackButtonInteractionType.LongPressCharging;
			if (OnBackLongPressCharging != null) {
				OnBackLongPressCharging((pressTime - LONG_PRESS_DELAY) / (LONG_PRESS_TIME - LONG_PRESS_DELAY));
			}
		} else if (pressTime >= LONG_PRESS_TIME) {
			// The state changes before the call, so the next frame lands in the LongPress case and
			// the long press fires only once per hold.
			lastBackButtonInteraction = BackButtonInteractionType.LongPress;
			HandleBackLongPress();
		}
	}

	protected virtual void UpdateTouchpad() {
		// Travel is measured from the last touch-down position. On the press frame itself, delta
		// is computed but not used.
		Vector2 delta = new Vector2(Input.mousePosition.x - originalPosition.x, Input.mousePosition.y - originalPosition.y);

		if (InputManager.ActiveDevice.GetControl(InputControlType.TouchPadTap).WasPressed) {
			originalPosition = Input.mousePosition;
			tapStartTime = Time.realtimeSinceStartup;
			currentTouchType = TouchType.Undetermined;
		} else if (InputManager.ActiveDevice.GetControl(InputControlType.TouchPadTap).WasReleased) {
			switch (currentTouchType) {
				case TouchType.Swipe:
					HandleSwipe(delta);
					break;
				case TouchType.Tap:
					HandleTapUp();
					break;
				case TouchType.Undetermined:
					// Released before being classified, such as a quick flick or a tap under 0.2
					// s. Travel of 25 px or more is a swipe; otherwise OnTapDown and OnTapUp fire
					// back to back.
					if (delta.magnitude >= minSwipeDelta) {
						HandleSwipe(delta);
					} else {
						HandleTapDown();
						HandleTapUp();
					}
					break;
			}

			// Resets after any release, so the next WasPressed starts a fresh touch.
			currentTouchType = TouchType.NotStarted;
		} else if (InputManager.ActiveDevice.GetControl(InputControlType.TouchPadTap).IsPressed && currentTouchType == TouchType.Undetermined) {
			float time = Time.realtimeSinceStartup - tapStartTime;
			if (delta.magnitude >= minSwipeDelta) {
				currentTouchType = TouchType.Swipe;
			} else if (time >= delayBeforeProcessTap) {
				currentTouchType = TouchType.Tap;
				HandleTapDown();
			}
		}
	}

	protected void HandleBackShortPress() {
		logger.Debug("HandleBackShortPress()");
		if (OnBackShortPress != null) {
			OnBackShortPress();
		}
	}

	protected void HandleBackLongPress() {
		logger.Debug("HandleBackLongPress()");
		if (OnBackLongPressChargeEnd != null) {
			OnBackLongPressChargeEnd();
		}
		// Called between the charge-end callback and OnBackLongPress, so listeners see that order.
		OVRManager.PlatformUIGlobalMenu();

		if (OnBackLongPress != null) {
			OnBackLongPress();
		}
	}

	protected void HandleTapDown() {
		if (OnTapDown != null) {
			OnTapDown();
		}
	}

	protected void HandleTapUp() {
		if (OnTapUp != null) {
			OnTapUp();
		}
	}

	/// <summary>
	/// Distance is checked again at release, so a finger that drifted back under 25 px fires
	/// nothing. Example: delta (-30, 10) is dominated by x and negative, so it is a left swipe.
	/// When |x| equals |y|, the vertical branch is taken.
	/// </summary>
	protected void HandleSwipe(Vector2 delta) {
		if(delta.magnitude >= minSwipeDelta) {
			delta.Normalize();
			if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) {
				if(delta.x < 0) {
					HandleSwipeLeft();
				} else {
					HandleSwipeRight();
				}
			} else {
				if(delta.y < 0) {
					HandleSwipeDown();
				} else {
					HandleSwipeUp();
				}
			}
		}
	}

	protected void HandleSwipeUp() {
		if (OnSwipeUp != null) {
			OnSwipeUp();
		}
	}

	protected void HandleSwipeDown() {
		if (OnSwipeDown != null) {
			OnSwipeDown();
		}
	}

	protected void HandleSwipeLeft() {
		if (OnSwipeLeft != null) {
			OnSwipeLeft();
		}
	}

	protected void HandleSwipeRight() {
		if (OnSwipeRight != null) {
			OnSwipeRight();
		}
	}
}
