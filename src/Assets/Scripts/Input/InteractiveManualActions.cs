/*
 * Declares the named actions the interactive manual responds to, and pairs the four selection
 * buttons and the four pan buttons into two-axis actions. The constructor adds no bindings;
 * InteractiveManualControls.CreateActionsAndData attaches gamepad and keyboard bindings to each
 * new set.
 */
using InControl;

namespace Assets.Scripts.Input
{
	public class InteractiveManualActions : PlayerActionSet
	{
		public PlayerAction ChangeSelectionLeft;
		public PlayerAction ChangeSelectionRight;
		public PlayerAction ChangeSelectionUp;
		public PlayerAction ChangeSelectionDown;
		public PlayerTwoAxisAction ChangeSelection;
		public PlayerAction PreviousPage;
		public PlayerAction NextPage;
		public PlayerAction Select;
		public PlayerAction Deselect;
		public PlayerAction ZoomIn;
		public PlayerAction ZoomOut;
		public PlayerAction PanLeft;
		public PlayerAction PanRight;
		public PlayerAction PanUp;
		public PlayerAction PanDown;
		public PlayerTwoAxisAction Pan;
		public PlayerAction ToggleSideBySideView;
		public PlayerAction ToggleHelp;

		public InteractiveManualActions() : base()
		{
			ChangeSelectionLeft = CreatePlayerAction("Change Selection Left");
			ChangeSelectionRight = CreatePlayerAction("Change Selection Right");
			ChangeSelectionUp = CreatePlayerAction("Change Selection Up");
			ChangeSelectionDown = CreatePlayerAction("Change Selection Down");
			// InControl takes these as negative X, positive X, negative Y, positive Y, so
			// ChangeSelection.Y is positive while Up is held, which InputUtil.GetDirection then
			// reads as Up.
			ChangeSelection = CreateTwoAxisPlayerAction(ChangeSelectionLeft, ChangeSelectionRight, ChangeSelectionDown, ChangeSelectionUp);
			PreviousPage = CreatePlayerAction("Previous Page");
			NextPage = CreatePlayerAction("Next Page");
			Select = CreatePlayerAction("Select");
			Deselect = CreatePlayerAction("Deselect");
			ZoomIn = CreatePlayerAction("Zoom In");
			ZoomOut = CreatePlayerAction("Zoom Out");
			PanLeft = CreatePlayerAction("Pan Left");
			PanRight = CreatePlayerAction("Pan Right");
			PanUp = CreatePlayerAction("Pan Up");
			PanDown = CreatePlayerAction("Pan Down");
			// Same axis order as ChangeSelection; the caller negates Pan.Y before handing it to
			// the page view.
			Pan = CreateTwoAxisPlayerAction(PanLeft, PanRight, PanDown, PanUp);
			ToggleSideBySideView = CreatePlayerAction("Toggle SideBySide View");
            ToggleHelp = CreatePlayerAction("Toggle Help");
		}
	}
}
