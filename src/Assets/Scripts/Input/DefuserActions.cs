/*
 * Defines the defuser's InControl action set as named button-style actions plus two composite
 * two-axis actions built from them. The constructor creates each directional action first and then
 * hands four of them to a two-axis action, so the composite reads one vector from those buttons.
 * Select, Deselect and the two toggles stand alone.
 */
using InControl;

namespace Assets.Scripts.Input
{
    public class DefuserActions : PlayerActionSet
    {
        public PlayerAction ChangeSelectionLeft;
        public PlayerAction ChangeSelectionRight;
        public PlayerAction ChangeSelectionUp;
        public PlayerAction ChangeSelectionDown;
        /// <summary>
        /// Reads as one vector from the four ChangeSelection actions above, not bound separately.
        /// </summary>
        public PlayerTwoAxisAction ChangeSelection;

        public PlayerAction RotateLeft;
        public PlayerAction RotateRight;
        public PlayerAction RotateUp;
        public PlayerAction RotateDown;
        public PlayerTwoAxisAction Rotate;

        public PlayerAction Select;
        public PlayerAction Deselect;
        public PlayerAction LookAroundToggle;

        public PlayerAction InspectToggle;

        public DefuserActions()
        {
            ChangeSelectionLeft = CreatePlayerAction("Change Selection Left");
            ChangeSelectionRight = CreatePlayerAction("Change Selection Right");
            ChangeSelectionUp = CreatePlayerAction("Change Selection Up");
            ChangeSelectionDown = CreatePlayerAction("Change Selection Down");
            // Arguments run negative X, positive X, negative Y, positive Y, so holding only Up
            // gives Y of +1 and only Down gives -1; swapping the last two would invert the
            // vertical axis.
            ChangeSelection = CreateTwoAxisPlayerAction(ChangeSelectionLeft, ChangeSelectionRight, ChangeSelectionDown, ChangeSelectionUp);

            RotateLeft = CreatePlayerAction("Rotate Left");
            RotateRight = CreatePlayerAction("Rotate Right");
            RotateUp = CreatePlayerAction("Rotate Up");
            RotateDown = CreatePlayerAction("Rotate Down");
            // Same order as ChangeSelection, so Rotate's vertical axis follows Up as positive.
            Rotate = CreateTwoAxisPlayerAction(RotateLeft, RotateRight, RotateDown, RotateUp);

            Select = CreatePlayerAction("Select");
            Deselect = CreatePlayerAction("Deselect");
            LookAroundToggle = CreatePlayerAction("Look Around Toggle");
            InspectToggle = CreatePlayerAction("Inspect Toggle");
        }
    }
}
