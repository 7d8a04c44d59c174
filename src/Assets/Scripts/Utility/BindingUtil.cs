/*
 * Looks up InControl bindings of a PlayerAction that match the player's current input.
 * GetInputControlType returns a controller control, GetKeyCombo returns a keyboard key combo, and
 * GetPlayerActionFromSet finds an action by name. Each returns a neutral value (None, an empty
 * KeyCombo or null) when nothing matches.
 */
using InControl;

namespace Assets.Scripts.Utility
{
    public class BindingUtil
    {
        public static InputControlType GetInputControlType(PlayerAction action, PlayerActionSet actionSet)
        {
            // action itself must not be null; only its Bindings list is checked.
            if (action.Bindings != null && action.Bindings.Count > 0)
            {
                if (actionSet != null && actionSet.Device != null)
                {
                    foreach (BindingSource bs in action.Bindings)
                    {
                        // The first device binding whose device name equals the active device's
                        // name wins; bindings for other devices are skipped.
                        if (bs.DeviceName == actionSet.Device.Name && bs.BindingSourceType == BindingSourceType.DeviceBindingSource)
                        {
                            return ((DeviceBindingSource) bs).Control;
                        }
                    }
                }
            }

            return InputControlType.None;
        }

        public static KeyCombo GetKeyCombo(PlayerAction action, PlayerActionSet actionSet)
        {
            if (action.Bindings != null && action.Bindings.Count > 0)
            {
                if (actionSet != null && actionSet.Device == InputDevice.Null) // KB+M is null device
                {
                    string kbDevice = "Keyboard";
 
                    foreach (BindingSource bs in action.Bindings)
                    {
                        if (bs.DeviceName == kbDevice && bs.BindingSourceType == BindingSourceType.KeyBindingSource)
                        {
                            return ((KeyBindingSource)bs).Control;
                        }
                    }
                }
            }

            return new KeyCombo();
        }

        public static PlayerAction GetPlayerActionFromSet(string playerActionStr, PlayerActionSet actionSet)
        {
            if (actionSet != null && !string.IsNullOrEmpty(playerActionStr))
            {
                foreach (PlayerAction pa in actionSet.Actions)
                {
                    // Names are compared with an exact, case-sensitive Equals, and the first match
                    // in Actions is returned.
                    if (pa.Name.Equals(playerActionStr))
                    {
                        return pa;
                    }
                }
            }

            return null;
        }
    }
}
