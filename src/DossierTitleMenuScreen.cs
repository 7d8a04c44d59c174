/*
 * Hosts a dossier menu on a screen that the menu stack drives. Awake spawns the menu object under
 * BaseTrans and wires it into the selectable tree. EnterScreen lays the scene out according to
 * Mode, and Update checks each frame whether the player still holds the dossier. Letting go of it
 * dismisses the screen: in tutorial mode the screen leaves directly and fires
 * OnScreenExitComplete, and otherwise it is popped off the MenuManager stack. Mode must be set
 * before EnterScreen runs, because it decides the lighting, the placement and the exit path.
 */
using Assets.Scripts.DossierMenu;
using UnityEngine;

public class DossierTitleMenuScreen : MenuScreen {

	// Prefabs
	public MainMenu DossierMenuPrefab;

	// Inspector attributes
	public HoldableSpawnPoint DossierSpawn;
	public Color AmbientLight;
	public GameObject Light;
	public Transform BaseTrans;
    public Transform ControlsScreenTransform;
    [HideInInspector]
    public DossierMode Mode;

	// Animation callbacks
	public System.Action OnScreenExitComplete;

    // It's either from the main menu or from the controls tutorial.
    public enum DossierMode
    { 
        MenuManager,
        ControlsTutorialScreen
    }

    // Properties
    public MainMenu MainMenu {
		get;
		protected set;
	}

	protected override void Awake () {
		base.Awake ();

		// Instantiate the menu and attach it to the selected gameobject
		MainMenu = Instantiate (DossierMenuPrefab, DossierSpawn.transform.position, DossierSpawn.transform.rotation) as MainMenu;
		// The link is set both ways, here and in the Children array at the end of Awake, so
		// selection can move between the screen and its menu.
		MainMenu.Selectable.Parent = GetComponent<Selectable>();
		MainMenu.transform.parent = BaseTrans;
		MainMenu.transform.localScale = Vector3.one;
		MainMenu.PageToShowOnPickup = MenuPageEnum.SetupMenu;

		// Animation setup
		MenuAnimateInLocalScaleDefaultEase animIn = MainMenu.gameObject.AddComponent<MenuAnimateInLocalScaleDefaultEase>();
		animIn.TweenType = LeanTweenType.easeInQuad;
		animIn.WaitForComplete = false;

		MenuAnimateOutLocalScaleDefaultEase animOut = MainMenu.gameObject.AddComponent<MenuAnimateOutLocalScaleDefaultEase>();
		animOut.TweenType = LeanTweenType.easeOutQuad;
		
		// The menu becomes the screen's only selectable child and replaces whatever children the
		// prefab had.
		GetComponent<Selectable> ().Children = new Selectable[] {
			MainMenu.Selectable
		};
	}

	public override void EnterScreen (System.Action onComplete) {
        if (Mode != DossierMode.ControlsTutorialScreen)
        {
            RenderSettings.ambientLight = AmbientLight;
            DossierSpawn.HoldableTarget.AnimationIndex = -2;
        }
        else
        {
            // In tutorial mode the lighting is left alone, and the whole dossier group takes the
            // local position, scale and rotation of ControlsScreenTransform instead.
            BaseTrans.localPosition = ControlsScreenTransform.localPosition;
            BaseTrans.localScale = ControlsScreenTransform.localScale;
            BaseTrans.localRotation = ControlsScreenTransform.localRotation;
        }

		MainMenu.FloatingHoldable.Initialize();
		// The floating holdable is initialized first and only then pointed at the spawn point's
		// target.
		MainMenu.FloatingHoldable.HoldableTarget = DossierSpawn.HoldableTarget;
        Light.SetActive(Mode != DossierMode.ControlsTutorialScreen);

		base.EnterScreen (onComplete);
	}

	public override void SetupSelection() {
		base.SetupSelection ();

        KTInputManager.Instance.RootSelectable = GetComponent<Selectable>();
        KTInputManager.Instance.SelectRootDefault();
        KTInputManager.Instance.SelectableManager.HandleInteract();
    }

    protected override void Update()
    {
        base.Update();

        if (selectionActive)
        {
            // A missing held dossier means the player has put it down, which dismisses this
            // screen.
            if (KTInputManager.Instance.SelectableManager.GetCurrentFloatingHoldable() == null)
            {
                DismissDossierMenu();
            }
            else if (KTInputManager.Instance.AllowEscapeToActivateMenu() && Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape goes through the same cancel handling as other input, and only when the
                // input manager allows it.
                KTInputManager.Instance.HandleCancel();
            }
        }
    }

	public override void ReleaseSelection() {
		base.ReleaseSelection ();
        KTInputManager.Instance.RootSelectable = null;
    }

	protected void DismissDossierMenu () {
		// Input lets go first, so nothing stays held once the screen leaves.
		KTInputManager.Instance.LetGo ();

        if (Mode == DossierMode.ControlsTutorialScreen)
        {
            // Tutorial mode does not use the stack pop. Selection is released, and the screen
            // leaves on its own and calls OnScreenExitComplete when done.
            ReleaseSelection();
            LeaveScreen(OnScreenExitComplete, true);
            return;
        }

        MenuManager.Instance.SetCameraAnimationTarget(-1);
        MenuManager.Instance.PopScreen();
	}
}
