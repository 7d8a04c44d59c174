/*
 * Shows which input is bound to a named player action, either as an icon material on a mesh or as
 * a text label, never both at once. Refresh looks up the action named by PlayerAction in the
 * assigned action set. Set(PlayerAction) then picks the binding for the set's current device, or
 * for the keyboard when there is none, and turns it into an icon through GetIconForControl and
 * Set(IconEnum), or into text through SetAsText. Icon materials come from the shared
 * ButtonCalloutManager instance. Refresh does nothing until Start has run, so a set assigned
 * earlier is shown only when Start refreshes it.
 */
using UnityEngine;
using System;
using InControl;
using TMPro;

public class ButtonCallout : MonoBehaviour
{
    /// <summary>
    /// Shown when an icon material is found; the MeshFilter on the same object supplies the mesh
    /// bounds that GetSize measures.
    /// </summary>
    public MeshRenderer Icon;

    public TextMeshPro FallbackText;

    /// <summary>
    /// Compared with exact, case-sensitive Equals against each action's Name in the set.
    /// </summary>
    public string PlayerAction;

    protected IconEnum iconType;
    /// <summary>
    /// When this is already non-null at Start, Start shows it.
    /// </summary>
    public PlayerActionSet actionSet;

    protected bool isInitialized;

    private void Awake()
    {
        // Both start hidden and stay hidden until a refresh turns one on; until then GetSize
        // returns zero.
        this.Icon.gameObject.SetActive( false );
        this.FallbackText.gameObject.SetActive( false );
    }

    private void Start()
    {
        // Set before refreshing, because Refresh returns immediately while this is false.
        this.isInitialized = true;

        if( this.actionSet != null )
        {
            this.Refresh();
        }
    }

    public void SetPlayerActionSet(PlayerActionSet actionSet)
    {
        this.actionSet = actionSet;
        // Before Start has run, this only stores the set and Start shows it later.
        this.Refresh();
    }

    private void Refresh()
    {
        if( !this.isInitialized )
        {
            return;
        }

        bool foundAction = false;
        // Only the first action whose name matches is used.
        if( this.actionSet != null && !string.IsNullOrEmpty( PlayerAction ) )
        {
            foreach( PlayerAction action in actionSet.Actions )
            {
                if( action.Name.Equals( PlayerAction ) )
                {
                    this.Set( action );
                    foundAction = true;
                    break;
                }
            }
        }

        // Each missing piece gets its own diagnostic text, checked in this order: no set, no
        // action name, no matching action.
        if( !foundAction )
        {
            if( actionSet == null )
            {
                SetAsText( "No ActionSet Configured" );
            }
            else if( string.IsNullOrEmpty( PlayerAction ) )
            {
                SetAsText( "PlayerAction is null" );
            }
            else
            {
                SetAsText( string.Format( "Action {0} not found", PlayerAction ) );
            }
        }
    }

    protected void Set( PlayerAction action )
    {
        if( action.Bindings != null && action.Bindings.Count > 0 && this.actionSet != null )
        {
            // A set with no device, or with the InControl null device, is treated as keyboard
            // input, so only bindings whose DeviceName is "Keyboard" match.
            bool hasNoDevice = this.actionSet.Device == null || this.actionSet.Device == InputDevice.Null;
            string deviceName = ( !hasNoDevice ) ? actionSet.Device.Name : "Keyboard";

            foreach( var binding in action.Bindings )
            {
                // Only the first binding for this device is shown. If no binding matches, or its
                // source type is neither of the two handled here, the callout keeps whatever it
                // showed before.
                if( binding.DeviceName == deviceName )
                {
                    if( binding.BindingSourceType == BindingSourceType.DeviceBindingSource )
                    {
                        var deviceBinding = ( binding as DeviceBindingSource );
                        var control = deviceBinding.Control;

                        var icon = GetIconForControl( control );
                        if( icon != IconEnum.None )
                        {
                            Set( icon );
                        }
                        else
                        {
                            // A device control with no icon is shown as its InputControlType name
                            // in parentheses.
                            SetAsText( string.Format( "({0})", control ) );
                        }
                    }
                    else if( binding.BindingSourceType == BindingSourceType.KeyBindingSource )
                    {
                        var keyBinding = ( binding as KeyBindingSource );

                        var control = keyBinding.Control;
                        SetAsText( control.ToString() );
                    }

                    break;
                }

            }
        }
        else
        {
            // Reached when the action has no bindings or the set is null; an action named Jump
            // would show "UNBOUND (Jump)".
            SetAsText( string.Format( "UNBOUND ({0})", action.Name ) );
        }
    }

    public enum IconEnum
    {
        None,

        Button_A,
        Button_B,
        Button_X,
        Button_Y,
        Button_Start,
        Button_Back,
        DPad,

        LeftStick,
        RightStick,

        LeftBumper,
        RightBumper,

        LeftTrigger,
        RightTrigger
    }

    /// <summary>
    /// Every direction of the D-pad or of a stick collapses to one icon, and Back/Select and
    /// Start/Options share icons; any other control returns None so the caller falls back to text.
    /// </summary>
    public static IconEnum GetIconForControl( InputControlType controlType )
    {
        switch( controlType )
        {
        case InputControlType.Action1: return IconEnum.Button_A;
        case InputControlType.Action2: return IconEnum.Button_B;
        case InputControlType.Action3: return IconEnum.Button_X;
        case InputControlType.Action4: return IconEnum.Button_Y;

        case InputControlType.Back:
        case InputControlType.Select: return IconEnum.Button_Back;

        case InputControlType.Start:
        case InputControlType.Options: return IconEnum.Button_Start;

        case InputControlType.DPadUp:
        case InputControlType.DPadDown:
        case InputControlType.DPadLeft:
        case InputControlType.DPadRight: return IconEnum.DPad;

        case InputControlType.LeftBumper:   return IconEnum.LeftBumper;
        case InputControlType.RightBumper:  return IconEnum.RightBumper;
        case InputControlType.LeftTrigger:  return IconEnum.LeftTrigger;
        case InputControlType.RightTrigger: return IconEnum.RightTrigger;

        case InputControlType.LeftStickUp:
        case InputControlType.LeftStickDown:
        case InputControlType.LeftStickLeft:
        case InputControlType.LeftStickRight:
        {
            return IconEnum.LeftStick;
        }

        case InputControlType.RightStickUp:
        case InputControlType.RightStickDown:
        case InputControlType.RightStickLeft:
        case InputControlType.RightStickRight:
        {
            return IconEnum.RightStick;
        }

        }

        return IconEnum.None;
    }

    public void Set( IconEnum iconType )
    {
        Material iconOverride = null;

        switch( iconType )
        {
        case IconEnum.Button_A:         iconOverride = ButtonCalloutManager.Instance.IconButton_A; break;
        case IconEnum.Button_B:         iconOverride = ButtonCalloutManager.Instance.IconButton_B; break;
        case IconEnum.Button_X:         iconOverride = ButtonCalloutManager.Instance.IconButton_X; break;
        case IconEnum.Button_Y:         iconOverride = ButtonCalloutManager.Instance.IconButton_Y; break;
        case IconEnum.Button_Start:     iconOverride = ButtonCalloutManager.Instance.IconButton_Start; break;
        case IconEnum.Button_Back:      iconOverride = ButtonCalloutManager.Instance.IconButton_Back; break;

        case IconEnum.DPad:       iconOverride = ButtonCalloutManager.Instance.Icon_DPad; break;

        case IconEnum.LeftStick:  iconOverride = ButtonCalloutManager.Instance.Icon_LeftStick; break;
        case IconEnum.RightStick: iconOverride = ButtonCalloutManager.Instance.Icon_RightStick; break;

        case IconEnum.LeftBumper:   iconOverride = ButtonCalloutManager.Instance.Icon_LeftBumper; break;
        case IconEnum.RightBumper:  iconOverride = ButtonCalloutManager.Instance.Icon_RightBumper; break;

        case IconEnum.LeftTrigger:  iconOverride = ButtonCalloutManager.Instance.Icon_LeftTrigger; break;
        case IconEnum.RightTrigger: iconOverride = ButtonCalloutManager.Instance.Icon_RightTrigger; break;
        }

        // A null material, either because the manager field is unset or because the type is None,
        // sends the callout to GetFallbackText instead.
        if( iconOverride != null )
        {
            this.FallbackText.gameObject.SetActive( false );
            this.Icon.gameObject.SetActive( true );
            // Assigning sharedMaterial uses the manager's material directly instead of creating a
            // per-renderer instance.
            this.Icon.sharedMaterial = iconOverride;
        }
        else
        {
            SetAsText( GetFallbackText( iconType ) );
        }
    }

    public static string GetFallbackText( IconEnum icon )
    {
        // Returned for None and for Button_Back, which has no case here.
        string text = "ButtonNotFound";
        switch( icon )
        {
        case IconEnum.Button_A:         text = "A"; break;
        case IconEnum.Button_B:         text = "B"; break;
        case IconEnum.Button_X:         text = "X"; break;
        case IconEnum.Button_Y:         text = "Y"; break;
        case IconEnum.Button_Start:     text = "Start"; break;

        case IconEnum.DPad:       text = "DPad"; break;
        case IconEnum.LeftStick:  text = "Left Stick"; break;
        case IconEnum.RightStick: text = "Right Stick"; break;

        case IconEnum.LeftBumper:   text = "Left Bumper"; break;
        case IconEnum.RightBumper:  text = "Right Bumper"; break;

        case IconEnum.LeftTrigger:  text = "Left Trigger"; break;
        case IconEnum.RightTrigger: text = "Right Trigger"; break;
        }

        return text;
    }

    public void SetAsText(string text)
    {
        this.Icon.gameObject.SetActive( false );
        this.FallbackText.gameObject.SetActive( true );

        this.FallbackText.text = text;
        // Regenerates the text mesh right away so that FallbackText.bounds, read by GetSize,
        // reflects the new text in the same frame.
        this.FallbackText.ForceMeshUpdate();
    }

    public Vector3 GetSize()
    {
        Vector3 result = Vector3.zero;
        if( Icon.gameObject.activeSelf )
        {
            MeshRenderer renderer = Icon.GetComponent< MeshRenderer >();

            Bounds bounds = renderer.GetComponent< MeshFilter >().sharedMesh.bounds;
            result = bounds.size;
            // Mesh bounds are local; scaling component-wise by lossyScale gives world size, so a
            // 1x1 mesh under a world scale of 0.5 reports 0.5x0.5. Rotation is not applied.
            result.Scale( Icon.transform.lossyScale );
        }
        else if( FallbackText.gameObject.activeSelf )
        {
            // Text bounds are local as well and are scaled the same way; when neither child is
            // active the result stays zero.
            result = FallbackText.bounds.size;
            result.Scale( FallbackText.transform.lossyScale );
        }

        return result;
    }
}
