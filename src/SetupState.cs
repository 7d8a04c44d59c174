/*
 * Manages the pre-game setup room. Awake spawns a random room prefab under this object, wires its
 * selectable children for tournament or normal play, and leaves the room inactive. EnterState
 * moves the player in, activates and resets the room, refreshes the bomb binder and starts setup
 * music. PrepareForExitState clears input selection and turns music fading on, and ExitState
 * resets the binder, hides the room and stops the music.
 */
using log4net.Appender;
using Assets.Scripts;
using Assets.Scripts.Progression;
using Assets.Scripts.Tournaments;
using UnityEngine;

public class SetupState : MonoBehaviour
{
    protected static log4net.ILog Logger = log4net.LogManager.GetLogger("State");

	public float FadeInTime = 1.5f;
	public float FadeOutTime = 2f;
	public ObjectPool RoomPrefabPool;
	
	/// <summary>
	/// Static, so the values are shared by every SetupState and outlive any one room.
	/// </summary>
	public static int LastBombBinderTOCIndex = 0;
	public static int LastBombBinderTOCPage = 0;
	
	protected GameObject roomGO;
	protected SetupRoom setupRoom;
	
	public GameObject Room
	{
		get { return this.roomGO; }
	}
	
	private void Awake()
	{
		// A prefab is picked at random from the pool on each Awake, so the layout can differ
		// between loads.
		roomGO = Instantiate(RoomPrefabPool.GetRandomObject(), Vector3.zero, Quaternion.identity) as GameObject;
		roomGO.transform.parent = this.transform;
		roomGO.transform.localScale = Vector3.one;
		setupRoom = roomGO.GetComponent<SetupRoom>();

		if (TournamentManager.Instance.IsActive)
		{
			ConfigureForTournamentPlay();
		}
		else
		{
			ConfigureForNormalPlay();
		}

        // turn on static batching on some objects
        this.setupRoom.CombineStaticBatches();

		// The room stays hidden until EnterState activates it.
		roomGO.SetActive(false);
		
		DarkTonic.MasterAudio.MasterAudio.UnmuteEverything();
	}
	
	protected void ConfigureForNormalPlay()
	{
	    Selectable room = this.roomGO.GetComponent<Selectable>();

        KTInputManager.Instance.RootSelectable = room;

        setupRoom.TournamentWhiteboard.gameObject.SetActive(false);

	    bool canPlayFreeplay = ProgressionManager.Instance.CanPlayFreeplay()
            && !DemoManager.Instance.Settings.HideFreeplayDevice;

	    int index;

        if (canPlayFreeplay)
        {
			setupRoom.FreeplayDevice.gameObject.SetActive(true);

            // Children are appended through GetNextEmptyChildIndex, so the order of these
            // assignments sets the navigation order: freeplay device (when shown), then bomb
            // binder, then main menu.
            index = room.GetNextEmptyChildIndex();
            room.Children[index] = setupRoom.FreeplayDevice.GetComponent<Selectable>();
            room.DefaultSelectableIndex = 1;

            var setActive = KTInputManager.Instance.IsMotionControlMode();

            // Only show the elevator switch in the motion control mode.
            setupRoom.ElevatorSwitch.gameObject.SetActive(setActive);
		}
		else
		{
			setupRoom.FreeplayDevice.gameObject.SetActive(false);

            // Without the freeplay device, the default selection falls back to index 0.
            room.DefaultSelectableIndex = 0;
            setupRoom.ElevatorSwitch.gameObject.SetActive(false);
        }

		index = room.GetNextEmptyChildIndex();
        room.Children[index] = setupRoom.BombBinder.Selectable;

		index = room.GetNextEmptyChildIndex();
        room.Children[index] = setupRoom.MainMenu.Selectable;

	    
		
    }
	
	protected void ConfigureForTournamentPlay()
	{
	    Selectable room = this.roomGO.GetComponent<Selectable>();

        KTInputManager.Instance.RootSelectable = room;

        setupRoom.FreeplayDevice.gameObject.SetActive(false);

	    room.DefaultSelectableIndex = 0;

        setupRoom.ElevatorSwitch.gameObject.SetActive(false);
        setupRoom.BombBinder.gameObject.SetActive(false);

        int index = room.GetNextEmptyChildIndex();
	    // In tournaments the whiteboard's start button takes the place of the freeplay device and
	    // bomb binder, which are hidden above.
	    room.Children[index] = this.setupRoom.TournamentWhiteboard.TournamentDetailPage.StartButton;

	    index = room.GetNextEmptyChildIndex();
        room.Children[index] = setupRoom.MainMenu.Selectable;
    }
	
	public void EnterState()
	{
        Logger.Info("Enter SetupState");

        SceneManager.Instance.PlayerController.SetPosition(this.roomGO.GetComponent<Room>().PlayerSpawnPosition.position);
		this.roomGO.SetActive(true);
        this.roomGO.GetComponent<Room>().SetInitialState();

        setupRoom.BombBinder.MissionTableOfContentsPageManager.RefreshEntries();
        setupRoom.BombBinder.ShowInitialPage();
        
	    Selectable room = this.roomGO.GetComponent<Selectable>();
        // RootSelectable is assigned again before SelectRootDefault so that the default selection
        // is taken from this room.
        KTInputManager.Instance.RootSelectable = room;

        KTInputManager.Instance.SelectRootDefault();
		
		MusicManager.Instance.PlaySetupMusic();
	}
	
	public void PrepareForExitState()
	{
        Logger.Info("Preparing to exit setup state");

        KTInputManager.Instance.ClearSelection();
		MusicManager.Instance.MusicController.ShouldFade = true;
	}
	
	public void ExitState()
	{
        Logger.Info("Exit setup state");
				
		setupRoom.BombBinder.ShowInitialPage();
		
		// The binder goes back to its spawn pose so it is in place for the next visit.
		setupRoom.BombBinder.transform.position = setupRoom.BombBinderSpawn.transform.position;
		setupRoom.BombBinder.transform.rotation = setupRoom.BombBinderSpawn.transform.rotation;
		
		roomGO.SetActive(false);
		
		MusicManager.Instance.StopMusic();
		
		KTInputManager.Instance.LetGo();
	}
}
