/*
 * Drives cursor and single-touch input for the non-VR view. Each Update, while KTInputManager
 * reports this as the active controller, it raycasts from the main camera to pick a Selectable
 * under the cursor. Held right-button or Ctrl+left drags rotate the held object through a
 * TouchRotation, and the object settles once released. A left press at a screen edge turns the
 * camera. A NonVRHUD copy shows edge bars and arrows; its values are zeroed at the top of each
 * Update and set again in HandleViewRotation. When another controller is active, a button release
 * hands input back to mouse control.
 */
using UnityEngine;
using Assets.Scripts.Input;
using Assets.Scripts.Platform;
using Assets.Scripts.Settings;
using log4net;

public class TouchControls : AbstractControls
{
	/// <summary>
	/// Maximum pixel travel on either axis for a short rotate press to still count as a back press
	/// on release.
	/// </summary>
	protected const float MaxRightClickHeldDelta = 30f;
	/// <summary>
	/// Degrees from either tilt limit within which an unheld object keeps its pitch instead of
	/// settling back; used by ShouldTouchStick.
	/// </summary>
	protected const float TouchStickyAngle = 25f;

	protected SelectableManager selectableManager;
	protected Selectable currentSelectable;
	[Tooltip("Larger value will cause the held object to rotate more with a given mouse movement.")]
	public float RotateAmountModifier;
	[Tooltip("Smaller value will slow down the smoothing tween. Higher value will reduce the smoothing amount by making it tween faster.")]
	public float RotateSmoothingSpeed;
	public MouseCursor Cursor;
	public NonVRHUD NonVRHUDPrefab;
	/// <summary>
	/// True from a left press that reached HandleInteract until its release; while set,
	/// HandleTouchRotation applies the face-based yaw limits.
	/// </summary>
	protected bool isButtonHeld;
	protected float rightButtonHoldTime;
	protected bool rightButtonHeld;
	/// <summary>
	/// Refreshed only while the rotate button is held, so the per-frame delta in Update is
	/// meaningful only during a drag.
	/// </summary>
	private Vector3 lastMousePosition;
	protected NonVRHUD nonVRHUD;
	/// <summary>
	/// Set by a left press at a screen edge and cleared by left release or while rotate is held;
	/// while set, the cursor offset turns the camera and selection is skipped.
	/// </summary>
	protected bool viewRotMode;
	protected float horizontalViewRotValue;
	protected float verticalViewRotValue;
	/// <summary>
	/// Pixel movement summed over the current rotate hold and compared against
	/// MaxRightClickHeldDelta on release.
	/// </summary>
	protected Vector2 currentRightClickHeldDelta;
	protected bool isEnabled;
	protected bool hasFocus;
	protected float lastMouseDeltaX;
	protected float lastMouseDeltaY;
	protected int lastScreenWidth;
	protected int lastScreenHeight;
	protected float lastScrollTime;
	protected TouchRotation TouchRotation;
	[Tooltip("Pitch rotation limit")]
	public float TiltLimitDegrees = 95;
	public float BaseViewRotateSpeed = 5.0f;

	protected float verticalRotScaleFactor = 2.0f;

	protected static ILog logger = LogManager.GetLogger("TouchControls");

	/// <summary>
	/// Edge band width as a fraction of screen height, used for both axes; on a 1080-pixel-high
	/// screen it is about 41 pixels.
	/// </summary>
	public static readonly float SCREEN_BOUNDARY_PERCENT = 0.038f;

	public static readonly float TOUCHPAD_SCROLL_TIMEOUT = 0.5f;

	public bool IsOnEdge
	{
		get
		{
			// On a 1920x1080 screen this is true when x is below 41.04 or above 1878.96, or y is
			// below 41.04 or above 1038.96.
			float amount = SCREEN_BOUNDARY_PERCENT * Screen.height;
			if (Input.mousePosition.x < amount) return true;
			if (Input.mousePosition.x > Screen.width - amount) return true;
			if (Input.mousePosition.y < amount) return true;
			if (Input.mousePosition.y > Screen.height - amount) return true;

			return false;
		}
	}

	protected void Awake()
	{
		selectableManager = KTInputManager.Instance.SelectableManager;

		rightButtonHeld = false;
		isButtonHeld = false;

		TouchRotation = new TouchRotation(this);
		// The HUD copy survives scene loads, so OnDestroy destroys it explicitly.
		nonVRHUD = Instantiate(NonVRHUDPrefab, Vector3.zero, Quaternion.identity) as NonVRHUD;
		nonVRHUD.transform.localScale = Vector3.one;
		DontDestroyOnLoad(nonVRHUD.gameObject);
		hasFocus = false;
	}

	protected void Update()
	{
		// Reset every frame because HandleViewRotation relights only the edges the cursor is near;
		// without this, lit bars would stay on.
		nonVRHUD.BottomBarValue = 0f;
		nonVRHUD.TopBarValue = 0f;
		nonVRHUD.LeftBarValue = 0f;
		nonVRHUD.RightBarValue = 0f;
		nonVRHUD.BottomArrowValue = 0f;
		nonVRHUD.TopArrowValue = 0f;
		nonVRHUD.LeftArrowValue = 0f;
		nonVRHUD.RightArrowValue = 0f;

		if (KTInputManager.Instance.IsActiveController(this))
		{
			// Track screen moves so we can properly handle camera movement.
			float deltaX = Input.mousePosition.x - lastMousePosition.x;
			float deltaY = Input.mousePosition.y - lastMousePosition.y;

			Ray ray = AbstractPlatformUtil.Instance.PlayerController.GetMainCamera().ScreenPointToRay(Input.mousePosition);
			Debug.DrawRay(ray.origin, ray.direction);
			RaycastHit hit;
			int mask = (1 << 11); // 11 is interactive (clickable/draggable) icons
			bool didHit = Physics.Raycast(ray, out hit, 1000, mask);

			// With zero or several touches the hit is ignored, and the selection is cleared below.
			if (Input.touchCount != 1)
				didHit = false;

			if (didHit)
			{
				// A CrosshairOccluder on the hit collider blocks selection through it.
				CrosshairOccluder occluder = hit.collider.GetComponent<CrosshairOccluder>();
				if (occluder != null) didHit = false;
			}

			bool foundSelectable = false;
			// Skipped while the cursor is on an edge or the view is rotating, so edge presses do
			// not select anything.
			if (!IsOnEdge && !viewRotMode && didHit && hit.collider.gameObject.GetComponent<SelectableArea>() != null && hit.collider.gameObject.GetComponent<SelectableArea>().Selectable != null)
			{
				Selectable selectable = hit.collider.gameObject.GetComponent<SelectableArea>().Selectable;

				// Walks up the Parent chain from the hit selectable, setting isChild when the
				// current root is met; the walk stops at a null parent or one that is its own
				// parent, so only selectables under the current root get selected.
				Selectable parent = selectable;
				bool isChild = false;
				do
				{
					if (parent == KTInputManager.Instance.RootSelectable)
					{
						isChild = true;
					}
					parent = parent.Parent;
				} 
				while (parent != null && parent != parent.Parent);

				if (isChild)
				{
					foundSelectable = true;
					Select(selectable);
				}
			}

			// Anything other than a valid hit under the root clears the selection this frame.
			if (!foundSelectable)
				Deselect();

			// While the manager is turning an object to face, touch rotation is left alone.
			if (!selectableManager.IsRotatingToFocus())
			{
				if (rightButtonHeld || lastScrollTime > 0)
				{
					// Here rightButtonHeld still has the previous frame's value, so the delta
					// starts accumulating on the frame after the press.
					HandleTouchRotation(true, rightButtonHeld);

					if (rightButtonHeld)
					{
						currentRightClickHeldDelta.x += deltaX;
						currentRightClickHeldDelta.y += deltaY;
					}
				}
				else if (!rightButtonHeld && !ShouldTouchStick())
				{
					TouchRotation.StopTouchRotation(selectableManager.GetZSpin());
					HandleTouchRotation(false, rightButtonHeld);
				}
			}

			selectableManager.HandleFaceSelection();
			HandleViewRotation(rightButtonHeld);

			bool leftCtrlDown = Input.GetKey(KeyCode.LeftControl);

			// Ctrl+left is reserved for rotation, so it does not interact.
			if (Input.GetMouseButtonDown(0) && !leftCtrlDown)
			{
				Interact();
			}

			if (Input.GetMouseButtonUp(0))
			{
				InteractEnded();
			}

			// Ctrl+left acts as a right press, starting a rotate hold from the held object's
			// current spin and pitch.
			if (Input.GetMouseButtonDown(1) || (Input.GetMouseButtonDown(0) && leftCtrlDown != false))
			{
				rightButtonHeld = true;
				TouchRotation.StartTouchRotation(selectableManager.GetZSpin(), selectableManager.GetHeldObjectTiltEulerAngles().x);
			}

			if (rightButtonHeld)
			{
				// Saved after the delta above was taken, so the next frame's delta measures
				// movement since this frame.
				lastMousePosition = Input.mousePosition;
				rightButtonHoldTime += Time.deltaTime;
			}

			// The hold ends on right release, on Ctrl+left release, or when Ctrl is let go while
			// left is still down.
			if (Input.GetMouseButtonUp(1) || (Input.GetMouseButtonUp(0) && leftCtrlDown != false) || (Input.GetKeyUp(KeyCode.LeftControl) && Input.GetMouseButton(0)))
			{
				// do this and also start the settle
				TouchRotation.StopTouchRotation(selectableManager.GetZSpin());

				// A quick tap counts as back: held under 0.3 s and moved under 30 pixels on both
				// axes; 0.2 s with 12 by 40 pixels of travel is not a tap, because 40 exceeds the
				// limit.
				if (rightButtonHoldTime < 0.3f &&
					Mathf.Abs(currentRightClickHeldDelta.x) < MaxRightClickHeldDelta &&
					Mathf.Abs(currentRightClickHeldDelta.y) < MaxRightClickHeldDelta)
				{
					HandleBackButtonPress();
				}

				rightButtonHeld = false;
				rightButtonHoldTime = 0f;

				currentRightClickHeldDelta = Vector2.zero;
			}
		}
		else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
		{
			// Another controller is active; a click release here switches input to mouse control.
			KTInputManager.Instance.SetControlType(ControlType.Mouse, false);
		}
	}

	public void OnDestroy()
	{
		if (nonVRHUD != null)
		{
			Destroy(nonVRHUD.gameObject);
		}
	}

	public void Select(Selectable selectable)
	{
		// Re-selecting the current selectable does nothing, and nothing is selected while there is
		// no root.
		if (KTInputManager.Instance.RootSelectable != null && selectable != currentSelectable)
		{
			if (currentSelectable != null)
			{
				currentSelectable.SetHighlight(false);
			}

			currentSelectable = selectable;
			currentSelectable.HandleSelect(true);
		}
	}

	public  void Deselect()
	{
		if (currentSelectable != null)
		{
			currentSelectable.SetHighlight(false);
			currentSelectable = null;
		}
	}

	public void Interact()
	{
		if (KTInputManager.Instance.IsActiveController(this))
		{
			if (KTInputManager.Instance.RootSelectable != null && currentSelectable != null)
			{
				// Selects the hovered selectable through the input manager; only selectables whose
				// HasInteractEnded is true interact on press, and the rest interact on release in
				// InteractEnded.
				KTInputManager.Instance.Select(currentSelectable);

				if (currentSelectable.HasInteractEnded)
				{
					isButtonHeld = true;
					KTInputManager.Instance.SelectableManager.HandleInteract();
				}
			}
		}
	}

	public void InteractEnded()
	{
		if (KTInputManager.Instance.IsActiveController(this))
		{
			Selectable selectable = KTInputManager.Instance.SelectableManager.GetCurrentSelectable();

			if (selectable != null)
			{
				// A selectable that did not interact on press is selected and interacted with now,
				// on release; otherwise the manager's current selectable gets its end callback.
				if (currentSelectable != null && !currentSelectable.HasInteractEnded)
				{
					KTInputManager.Instance.Select(currentSelectable);
					KTInputManager.Instance.SelectableManager.HandleInteract();
				}
				else
				{
					selectable.OnInteractEnded();
				}
			}

			isButtonHeld = false;
		}
		else
		{
			// When called while another controller is active, input switches to touch control.
			KTInputManager.Instance.SetControlType(ControlType.Touch, false);
		}
	}

	public void HandleBackButtonPress()
	{
		if (KTInputManager.Instance.IsActiveController(this))
		{
			isButtonHeld = false;
			selectableManager.HandleCancel();
		}
	}

	public override void ResetRotation()
	{
	}

	public override bool ShouldPushFloatingHoldablesBackFromCamera()
	{
		return true;
	}

	private bool ShouldTouchStick()
	{
		Vector3 currentEulerAngles = selectableManager.GetHeldObjectTiltEulerAngles();
		float currentPitch = currentEulerAngles.x;
		float minPitch = -TiltLimitDegrees;
		float maxPitch = TiltLimitDegrees;

		float distanceToPos = maxPitch - currentPitch;
		float distanceToNeg = currentPitch - minPitch;

		// With TiltLimitDegrees 95 and pitch 80, the distance to the upper limit is 15, under 25,
		// so this returns true.
		return (distanceToPos < TouchStickyAngle) || (distanceToNeg < TouchStickyAngle);
	}

	private void HandleTouchRotation(bool mouseInputActive, bool rightButtonHeld)
	{
		Vector3 heldObjectEulerAngles = selectableManager.GetHeldObjectTiltEulerAngles();

		float zSpin = selectableManager.GetZSpin();
		float pitch = heldObjectEulerAngles.x;

		float minYaw = float.MinValue;
		float maxYaw = float.MaxValue;

		// Yaw is limited only while a left interaction is held, to 70 degrees either side of the
		// face in use: the front face near zero spin gets -70..70, or 290..430 past 270 so the
		// range does not cross the wrap, and any other face gets 110..250. On the front face with
		// spin from 100 to 270, yaw stays unbounded.
		if(isButtonHeld)
		{
			if(selectableManager.GetActiveFace() == FaceEnum.Front)
			{
				if(zSpin > 270f)
				{
					minYaw = 290;
					maxYaw = 430;
				}
				else if(zSpin < 100f)
				{
					minYaw = -70;
					maxYaw = 70;
				}
			}
			else
			{
				minYaw = 110;
				maxYaw = 250;
			}
		}

		float minPitch = -TiltLimitDegrees;
		float maxPitch = TiltLimitDegrees;

		float nextZSpin, nextPitch;

		// Active input moves the targets; otherwise the rotation settles toward zero pitch and the
		// yaw left over from the drag.
		if (mouseInputActive)
			TouchRotation.UpdateTouchRotation(zSpin, pitch, selectableManager.StartedOnBackFace(), minYaw, maxYaw, minPitch, maxPitch, out nextZSpin, out nextPitch, rightButtonHeld);
		else
			TouchRotation.SettleTouchRotation(zSpin, pitch, selectableManager.StartedOnBackFace(), minYaw, maxYaw, minPitch, maxPitch, out nextZSpin, out nextPitch);

		heldObjectEulerAngles.x = nextPitch;
		// Applies the spin change to the z angle: if spin goes from 10 to 12, z grows by 2.
		heldObjectEulerAngles.z -= (zSpin - nextZSpin);

		Quaternion newControlsRotation = Quaternion.Euler(heldObjectEulerAngles);

		selectableManager.SetHeldObjectTiltEulerAngles(heldObjectEulerAngles);
		selectableManager.SetZSpin(nextZSpin);
		// The tilt is applied on top of the base held-object rotation.
		selectableManager.SetControlsRotation(selectableManager.GetBaseHeldObjectTransform().rotation * newControlsRotation);
	}

	protected void HandleViewRotation(bool onlyRecenter)
	{
		float amount = SCREEN_BOUNDARY_PERCENT * Screen.height;
		// On a 1080-pixel-high screen the outer band is about 41 pixels (value 1) and the half-lit
		// band reaches about 103 pixels (value 0.5); horizontal and vertical are checked
		// separately, so a corner lights two edges.
		float multiplier = 2.5f; // Used to create artificial buffer zones around the screen edges

		/*
		 * HUD graphic updating
		 */
		// Left edge
		if (Input.mousePosition.x < amount * multiplier)
		{
			if (Input.mousePosition.x < amount)
			{
				nonVRHUD.LeftArrowValue = 1f;
				nonVRHUD.LeftBarValue = 1f;
			}
			else
			{
				nonVRHUD.LeftArrowValue = 0.5f;
				nonVRHUD.LeftBarValue = 0.5f;
			}
		}
		// Right edge
		else if (Input.mousePosition.x > Screen.width - amount * multiplier)
		{
			if (Input.mousePosition.x > Screen.width - amount)
			{
				nonVRHUD.RightArrowValue = 1f;
				nonVRHUD.RightBarValue = 1f;
			}
			else
			{
				nonVRHUD.RightArrowValue = 0.5f;
				nonVRHUD.RightBarValue = 0.5f;
			}
		}

		// Bottom edge
		if (Input.mousePosition.y < amount * multiplier)
		{
			if (Input.mousePosition.y < amount)
			{
				nonVRHUD.BottomArrowValue = 1;
				nonVRHUD.BottomBarValue = 1f;
			}
			else
			{
				nonVRHUD.BottomArrowValue = 0.5f;
				nonVRHUD.BottomBarValue = 0.5f;
			}
		}
		// Top edge
		else if (Input.mousePosition.y > Screen.height - amount * multiplier)
		{
			if (Input.mousePosition.y > Screen.height - amount)
			{
				nonVRHUD.TopArrowValue = 1;
				nonVRHUD.TopBarValue = 1f;
			}
			else
			{
				nonVRHUD.TopArrowValue = 0.5f;
				nonVRHUD.TopBarValue = 0.5f;
			}
		}

		bool newViewRotMode = IsOnEdge;
		// View rotation starts only from a left press on an edge, then lasts wherever the cursor
		// moves until release.
		if (newViewRotMode && Input.GetMouseButtonDown(0))
				viewRotMode = true;
		if (viewRotMode && Input.GetMouseButtonUp(0))
			viewRotMode = false;
		if (onlyRecenter)
			viewRotMode = false;

		// Cursor offset from the centre in -1..1; vertical is negated so the top of the screen is
		// -1. On a 1920-wide screen, x 1440 gives 0.5.
		float horizontalValue = (Input.mousePosition.x - Screen.width / 2.0f) / (Screen.width / 2.0f);
		float verticalValue = (Input.mousePosition.y - Screen.height / 2.0f) / (Screen.height / 2.0f) * -1.0f;

		if (viewRotMode)
		{
			nonVRHUD.BottomArrowValue = 1f;
			nonVRHUD.TopArrowValue = 1f;
			nonVRHUD.LeftArrowValue = 1f;
			nonVRHUD.RightArrowValue = 1f;
			nonVRHUD.BottomBarValue = 0f;
			nonVRHUD.TopBarValue = 0f;
			nonVRHUD.LeftBarValue = 0f;
			nonVRHUD.RightBarValue = 0f;

			// The cursor at the top centre gives atan2(0, 1) = 0 degrees, and at the right middle
			// gives atan2(-1, 0) = -90 degrees.
			float mouseAngle = 57.29578f * Mathf.Atan2(-1.0f * horizontalValue, -1.0f * verticalValue); // Radians to Degrees
			Cursor.SetCursor(MouseCursor.CursorModeEnum.Arrow, mouseAngle);
		}
		else
			Cursor.SetCursor(MouseCursor.CursorModeEnum.Cursor, 0f);

		// Outside view rotation the axes are given a target of 0 instead of the cursor offset; the
		// player controller gets the results every frame either way.
		if (viewRotMode)
		{
			horizontalViewRotValue = global::CameraGlance.CalculateAxis(horizontalViewRotValue, horizontalValue, BaseViewRotateSpeed);
			verticalViewRotValue = global::CameraGlance.CalculateAxis(verticalViewRotValue, verticalValue, BaseViewRotateSpeed);
		}
		else
		{
			horizontalViewRotValue = global::CameraGlance.CalculateAxis(horizontalViewRotValue, 0f, BaseViewRotateSpeed);
			verticalViewRotValue = global::CameraGlance.CalculateAxis(verticalViewRotValue, 0f, BaseViewRotateSpeed);
		}
		
		AbstractPlatformUtil.Instance.PlayerController.RotateCamera(horizontalViewRotValue, verticalViewRotValue);
	}

	public override bool HighlightOnInteraction()
	{
		return false;
	}

	public void Enable()
	{
		isEnabled = true;
	}
}
