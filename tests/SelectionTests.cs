/*
 * Builds small trees of Selectable components in code and drives a SelectableManager through
 * direction, interact and cancel calls, checking after each which node is selected and which is
 * the current parent. Node and Grid create the tree, Child looks nodes up by name, and Selected
 * steps the engine loop one 20 ms frame before reading the selection, so every assertion sees the
 * state after an update. The last test instead uses the SelectableManager inside the Host's input
 * manager prefab, so the selection can pick up a FloatingHoldable and switch between its faces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static Tests.Game;
using Direction = BombGame.Direction;

namespace Tests
{
    /// <summary>
    /// The selection rules on trees of Selectables built in code: moving through a parent's
    /// grid, drilling in on interact, going back up on cancel, a locked selection, a held object's
    /// faces.
    /// </summary>
    public class SelectionTests
    {
        /// <summary>
        /// xUnit makes a new instance per test, so the constructor creates this manager afresh each
        /// time; most tests drive it, and the last one uses the input manager's own instead.
        /// </summary>
        private readonly SelectableManager manager;

        public SelectionTests()
        {
            NewInstall();
            manager = new GameObject("SelectableManager").AddComponent<SelectableManager>();
        }

        /// <summary>
        /// Sets only the child's Parent link; the parent's Children array must be filled separately
        /// and the parent's Init called again, as the tests do after reassigning Children.
        /// </summary>
        private static Selectable Node(string name, Selectable parent = null)
        {
            Selectable selectable = new GameObject(name).AddComponent<Selectable>();
            selectable.Parent = parent;
            return selectable;
        }

        /// <summary>
        /// A parent whose children fill the given grid row by row; null leaves a slot empty.
        /// </summary>
        private static Selectable Grid(string name, Selectable parent, int rowLength, params string[] childNames)
        {
            Selectable grid = Node(name, parent);
            grid.ChildRowLength = rowLength;
            // One slot per name, so the length need not be a multiple of rowLength; slot i sits in
            // row i / rowLength, column i % rowLength.
            grid.Children = new Selectable[childNames.Length];
            for (int i = 0; i < childNames.Length; i++)
            {
                // A null name leaves the slot null, which navigation must treat as empty.
                grid.Children[i] = childNames[i] == null ? null : Node(childNames[i], grid);
            }
            // Init runs after Children and ChildRowLength are set, so it sees the final grid.
            grid.Init();
            return grid;
        }

        private static Selectable Child(Selectable parent, string name)
        {
            // Skips null slots, and returns null when no child has the name.
            return Array.Find(parent.Children, c => c != null && c.name == name);
        }

        private string Selected()
        {
            // One 0.02 second step lets the selection change made by the previous call take effect
            // before it is read; the result is null when nothing is selected.
            EngineLoop.Step(0.02f);
            return manager.GetCurrentSelectable() == null ? null : manager.GetCurrentSelectable().name;
        }

        [Fact]
        public void DirectionsMoveThroughTheGridSkippingEmptySlots()
        {
            // a b c
            // d . f
            // . h .
            Selectable root = Grid("Root", null, 3, "a", "b", "c", "d", null, "f", null, "h", null);
            // Selecting the root lands on its first child, a, with the root as current parent.
            manager.Select(root);
            Assert.Equal("a", Selected());
            Assert.Same(root, manager.GetCurrentParent());

            manager.HandleDirectionChange(Direction.Right, true);
            Assert.Equal("b", Selected());
            manager.HandleDirectionChange(Direction.Down, true);
            // Straight down is empty: the nearest child of the next row, the left one on a tie.
            Assert.Equal("d", Selected());
            manager.HandleDirectionChange(Direction.Right, true);
            // From d, the empty centre slot is skipped and f is reached on the same row.
            Assert.Equal("f", Selected());
            manager.HandleDirectionChange(Direction.Down, true);
            // Down from f (row 1, column 2) finds the slot below empty and moves to h, the only
            // child on row 2.
            Assert.Equal("h", Selected());
            manager.HandleDirectionChange(Direction.Down, true);
            // Row 2 is the last row, so Down has nowhere to go and h stays selected.
            Assert.Equal("h", Selected());
            manager.HandleDirectionChange(Direction.Left, true);
            // Left of h is an empty slot with nothing beyond it, so the selection stays on h here
            // too.
            Assert.Equal("h", Selected());
        }

        [Fact]
        public void HiddenAndDisabledChildrenAreSkipped()
        {
            // A single column: a, b, c, d from top to bottom.
            Selectable root = Grid("Root", null, 1, "a", "b", "c", "d");
            // b is hidden by deactivating its GameObject and c by disabling only its Selectable
            // component; the move below expects both to be passed over.
            Child(root, "b").gameObject.SetActive(false);
            Child(root, "c").enabled = false;
            manager.Select(root);

            manager.HandleDirectionChange(Direction.Down, true);
            Assert.Equal("d", Selected());
        }

        [Fact]
        public void InteractDrillsInAndCancelGoesBackUp()
        {
            Selectable root = Grid("Room", null, 2, "bomb", "binder");
            Selectable bomb = Child(root, "bomb");
            bomb.ChildRowLength = 2;
            bomb.Children = new[] { Node("wires"), Node("button"), Node("keypad") };
            // Index 1 makes button, not wires, the first child selected on entering.
            bomb.DefaultSelectableIndex = 1;
            bomb.Init();
            int interactions = 0;
            // Returning true lets the interaction continue into the children.
            bomb.OnInteract += () => { interactions++; return true; };

            manager.Select(root);
            Assert.Equal("bomb", Selected());
            manager.HandleInteract();
            Assert.Equal("button", Selected());
            Assert.Same(bomb, manager.GetCurrentParent());
            Assert.Equal(1, interactions);

            // From button (row 0, column 1) the slot below is empty, so Down picks keypad, the
            // only child on row 1.
            manager.HandleDirectionChange(Direction.Down, true);
            Assert.Equal("keypad", Selected());
            manager.HandleCancel();
            Assert.Equal("bomb", Selected());
            Assert.Same(root, manager.GetCurrentParent());

            // Going back in starts from the child selected last.
            manager.HandleInteract();
            Assert.Equal("keypad", Selected());

            // Cancel at the top of the tree has nowhere to go.
            manager.HandleCancel();
            // The first cancel already returned from keypad to bomb; this second one is the cancel
            // made at the top.
            manager.HandleCancel();
            Assert.Equal("bomb", Selected());
        }

        [Fact]
        public void AHandlerThatDeclinesKeepsTheSelectionOutOfTheChildren()
        {
            Selectable root = Grid("Room", null, 1, "case");
            Selectable box = Child(root, "case");
            box.Children = new[] { Node("inside") };
            box.Init();
            bool open = false;
            // The handler's result is read on each interact, so flipping open changes the outcome
            // of the next call.
            box.OnInteract += () => open;

            manager.Select(root);
            manager.HandleInteract();
            // Declined: the selection stays on case and does not enter it.
            Assert.Equal("case", Selected());
            open = true;
            manager.HandleInteract();
            Assert.Equal("inside", Selected());
        }

        [Fact]
        public void CancelHandlersDecideWhetherTheSelectionGoesUp()
        {
            // A menu: an entry drills through its page (pass-through) to the page's entries.
            Selectable menu = Grid("Menu", null, 1, "options", "quit");
            Selectable options = Child(menu, "options");
            Selectable page = Grid("OptionsPage", options, 1, "volume", "back");
            // Interacting on options goes through this page straight to its entries, and
            // cancelling from them goes past it back to options.
            page.IsPassThrough = true;
            options.Children = new[] { page };
            List<string> calls = new List<string>();
            bool pageLetsGo = false;
            page.OnCancel += () => { calls.Add("page"); return pageLetsGo; };
            Child(page, "back").OnCancel += () => { calls.Add("back"); return true; };

            manager.Select(menu);
            // Interact on options drills through page to its first entry, volume, leaving page as
            // the current parent.
            manager.HandleInteract();
            Assert.Equal("volume", Selected());
            Assert.Same(page, manager.GetCurrentParent());

            // The selected entry has no cancel handler, so its parent's runs; false keeps it here.
            manager.HandleCancel();
            Assert.Equal("volume", Selected());
            pageLetsGo = true;
            manager.HandleCancel();
            // Up past the pass-through page to the entry that opened it.
            Assert.Equal("options", Selected());
            Assert.Same(menu, manager.GetCurrentParent());
            // The page's handler ran once for each cancel, returning false and then true.
            Assert.Equal(new[] { "page", "page" }, calls);

            // The selected entry's own handler runs instead of the page's.
            manager.HandleInteract();
            // Re-entering lands on volume again, and Down moves to back.
            manager.HandleDirectionChange(Direction.Down, true);
            Assert.Equal("back", Selected());
            manager.HandleCancel();
            Assert.Equal("options", Selected());
            // back's handler returned true and page's was not called, so only "back" is added.
            Assert.Equal(new[] { "page", "page", "back" }, calls);
        }

        [Fact]
        public void ALockedSelectionStaysPut()
        {
            Selectable root = Grid("Room", null, 1, "remote", "door");
            Selectable remote = Child(root, "remote");
            remote.Children = new[] { Node("next") };
            remote.Init();
            manager.Select(root);
            // Once locked, directions, cancel, Select and interact all leave remote selected, and
            // interact does not enter its child next.
            manager.LockSelection(remote);
            Assert.Equal("remote", Selected());

            manager.HandleDirectionChange(Direction.Down, true);
            manager.HandleCancel();
            manager.Select(Child(root, "door"));
            manager.HandleInteract();
            Assert.Equal("remote", Selected());

            // After unlocking, Down from remote reaches door below it.
            manager.UnlockSelection();
            manager.HandleDirectionChange(Direction.Down, true);
            Assert.Equal("door", Selected());
        }

        [Fact]
        public void DirectionsReachTheSelectedNodeFirst()
        {
            Selectable root = Grid("Manual", null, 2, "page", "other");
            Selectable page = Child(root, "page");
            int turned = 0;
            // The page's own Right handler receives the direction, and the selection does not move
            // to other, which lies to its right.
            page.OnRight += () => turned++;
            InteractiveObject switchObject = Child(root, "other").gameObject.AddComponent<InteractiveObject>();
            // Returning true for Left consumes it, so Left from other does not move to page.
            switchObject.OnHandleDirection += (obj, direction) => direction == Direction.Left;

            manager.Select(root);
            manager.HandleDirectionChange(Direction.Right, false);
            Assert.Equal(1, turned);
            Assert.Equal("page", Selected());

            manager.Select(Child(root, "other"));
            manager.HandleDirectionChange(Direction.Left, true);
            Assert.Equal("other", Selected());
        }

        [Fact]
        public void AHeldObjectIsNavigatedFaceByFaceAndPutDownOnCancel()
        {
            // The input manager as the boot makes it from the Host's prefab.
            SelectableManager inputSelection = UnityEngine.Object.Instantiate(Host.InputPrefabs.InputManager()).SelectableManager;
            Selectable room = Grid("Room", null, 1, "bomb");
            Selectable bomb = Child(room, "bomb");
            // Both faces are children of bomb in the tree and are also listed in the holdable's
            // Faces below, which pairs each with a FaceEnum.
            Selectable front = Grid("FrontFace", bomb, 2, "wires", "button");
            Selectable rear = Grid("RearFace", bomb, 2, "keypad", "maze");
            // FocusOnInteraction plus a child of its own makes button both a drill-in target and a
            // rotate-to target.
            Child(front, "button").FocusOnInteraction = true;
            Child(front, "button").Children = new[] { Node("cap") };
            Child(front, "button").Init();
            bomb.Children = new[] { front, rear };
            bomb.Init();
            bomb.gameObject.AddComponent<Rigidbody>();
            FloatingHoldable holdable = bomb.gameObject.AddComponent<FloatingHoldable>();
            holdable.HoldableTarget = new GameObject("HoldableTarget").AddComponent<HoldableTarget>();
            holdable.Faces = new[]
            {
                new Assets.Scripts.Input.FaceSelectable { Face = Assets.Scripts.Input.FaceEnum.Front, Selectable = front },
                new Assets.Scripts.Input.FaceSelectable { Face = Assets.Scripts.Input.FaceEnum.Rear, Selectable = rear }
            };
            // The root is set on KTInputManager before SelectRootDefault, which then selects bomb
            // as the room's first child.
            KTInputManager.Instance.RootSelectable = room;
            inputSelection.SelectRootDefault();
            Assert.Equal("bomb", inputSelection.GetCurrentSelectable().name);

            // Interact on a node carrying a FloatingHoldable picks it up: the hold state becomes
            // Held and the selection enters the front face at wires.
            inputSelection.HandleInteract();
            Assert.Same(holdable, inputSelection.GetCurrentFloatingHoldable());
            Assert.Equal(FloatingHoldable.HoldStateEnum.Held, holdable.HoldState);
            Assert.Equal("wires", inputSelection.GetCurrentSelectable().name);
            Assert.Same(front, inputSelection.GetCurrentParent());

            // Spinning the held object half a turn shows its rear face and navigates that face.
            inputSelection.SetZSpin(180f);
            // A Z spin of 180 degrees is read as the rear face, whose first child, keypad, becomes
            // selected; back at 0 the front face returns with wires.
            inputSelection.HandleFaceSelection();
            Assert.Equal(Assets.Scripts.Input.FaceEnum.Rear, inputSelection.GetActiveFace());
            Assert.Equal("keypad", inputSelection.GetCurrentSelectable().name);
            inputSelection.SetZSpin(0f);
            inputSelection.HandleFaceSelection();
            Assert.Equal("wires", inputSelection.GetCurrentSelectable().name);

            // A module that focuses on interaction turns the held object to it first.
            inputSelection.HandleDirectionChange(Direction.Right, true);
            // From wires, Right reached button; interact both enters cap and starts rotating the
            // held object toward it.
            inputSelection.HandleInteract();
            Assert.Equal("cap", inputSelection.GetCurrentSelectable().name);
            Assert.True(inputSelection.IsRotatingToFocus());
            // Running 0.6 seconds of game time lets the rotation finish.
            Run(0.6f);
            Assert.False(inputSelection.IsRotatingToFocus());

            inputSelection.HandleCancel();
            Assert.Equal("button", inputSelection.GetCurrentSelectable().name);
            // From button's level, one more cancel leaves the faces and puts the bomb down in one
            // step: the room is parent again, nothing is held, and the holdable returns to its
            // position.
            inputSelection.HandleCancel();
            Assert.Equal("bomb", inputSelection.GetCurrentSelectable().name);
            Assert.Same(room, inputSelection.GetCurrentParent());
            Assert.Null(inputSelection.GetCurrentFloatingHoldable());
            Assert.Equal(FloatingHoldable.HoldStateEnum.ReturningToPosition, holdable.HoldState);
        }
    }
}
