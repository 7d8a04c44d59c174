// Stand-in for InControl's PlayerActionSet, PlayerAction and PlayerTwoAxisAction: named actions
// evaluated once a frame from their bindings (device controls of the set's Device, or of the active
// device when Device is null, and keyboard keys).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace InControl
{
    public abstract class PlayerActionSet
    {
        private readonly List<PlayerAction> actions = new List<PlayerAction>();
        private readonly List<PlayerTwoAxisAction> twoAxisActions = new List<PlayerTwoAxisAction>();

        protected PlayerActionSet()
        {
            InputManager.AddActionSet(this);
        }

        /// <summary>
        /// The device the bindings read; null follows InputManager.ActiveDevice.
        /// </summary>
        public InputDevice Device { get; set; }

        public ReadOnlyCollection<PlayerAction> Actions
        {
            get { return actions.AsReadOnly(); }
        }

        /// <summary>
        /// This stub accepts a second action with a name already used, unlike InControl, which
        /// refuses it.
        /// </summary>
        public PlayerAction CreatePlayerAction(string name)
        {
            PlayerAction action = new PlayerAction(name, this);
            actions.Add(action);
            return action;
        }

        public PlayerTwoAxisAction CreateTwoAxisPlayerAction(PlayerAction negativeXAction, PlayerAction positiveXAction, PlayerAction negativeYAction, PlayerAction positiveYAction)
        {
            PlayerTwoAxisAction action = new PlayerTwoAxisAction(negativeXAction, positiveXAction, negativeYAction, positiveYAction);
            twoAxisActions.Add(action);
            return action;
        }

        internal InputDevice ReadDevice
        {
            get { return Device ?? InputManager.ActiveDevice; }
        }

        internal void Update()
        {
            foreach (PlayerAction action in actions)
            {
                action.Update();
            }
            foreach (PlayerTwoAxisAction action in twoAxisActions)
            {
                action.Update();
            }
        }
    }

    public class PlayerAction : OneAxisInputControl
    {
        private readonly List<BindingSource> bindings = new List<BindingSource>();

        internal PlayerAction(string name, PlayerActionSet owner)
        {
            Name = name;
            Owner = owner;
        }

        public string Name { get; private set; }

        internal PlayerActionSet Owner { get; private set; }

        public ReadOnlyCollection<BindingSource> Bindings
        {
            get { return bindings.AsReadOnly(); }
        }

        public void AddDefaultBinding(InputControlType control)
        {
            bindings.Add(new DeviceBindingSource(control, this));
        }

        public void AddDefaultBinding(params Key[] keys)
        {
            bindings.Add(new KeyBindingSource(new KeyCombo(keys)));
        }

        /// <summary>
        /// The value is the largest of the bindings' values.
        /// </summary>
        internal void Update()
        {
            float value = 0f;
            foreach (BindingSource binding in bindings)
            {
                value = Mathf.Max(value, binding.GetValue(Owner.ReadDevice));
            }
            Commit(value);
        }
    }

    public class PlayerTwoAxisAction
    {
        private readonly PlayerAction negativeX;
        private readonly PlayerAction positiveX;
        private readonly PlayerAction negativeY;
        private readonly PlayerAction positiveY;

        internal PlayerTwoAxisAction(PlayerAction negativeX, PlayerAction positiveX, PlayerAction negativeY, PlayerAction positiveY)
        {
            this.negativeX = negativeX;
            this.positiveX = positiveX;
            this.negativeY = negativeY;
            this.positiveY = positiveY;
        }

        /// <summary>Positive X minus negative X.</summary>
        public float X { get; private set; }

        /// <summary>Positive Y minus negative Y.</summary>
        public float Y { get; private set; }

        public Vector2 Value
        {
            get { return new Vector2(X, Y); }
        }

        internal void Update()
        {
            X = positiveX.Value - negativeX.Value;
            Y = positiveY.Value - negativeY.Value;
        }
    }
}
