using Assets.Scripts.Records;
using UnityEngine;

/// <summary>
/// The stage after a round: the post-game room with the result in the binder, then a retry or a
/// return to setup. The room is built once in Awake and kept hidden until EnterState.
/// </summary>
public class PostGameState : MonoBehaviour
{
	protected static log4net.ILog Logger = log4net.LogManager.GetLogger("State");

	public GameObject RoomPrefab;

	public PostGameRoom Room { get; protected set; }

	protected void Awake()
	{
		GameObject roomGO = Instantiate(RoomPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		roomGO.transform.parent = transform;
		// Reset after parenting, because reparenting keeps world scale.
		roomGO.transform.localScale = Vector3.one;
		Room = roomGO.GetComponent<PostGameRoom>();

		roomGO.SetActive(false);
	}

	/// <summary>
	/// The round is finalized before the result is shown, so the result pages see the new best time,
	/// the unlocked achievements and the tournament score.
	/// </summary>
	public void EnterState(bool success)
	{
		Logger.Info("Enter PostGameState");

		Room.gameObject.SetActive(true);
		SceneManager.Instance.PlayerController.SetPosition(Room.PlayerSpawnPosition.position);
		Room.SetInitialState();

		MusicManager.Instance.PlayPostGameMusic(success);

		RecordManager.Instance.FinalizeRound();

		Room.ShowResult(OnResultDismissed);
	}

	protected void OnResultDismissed(ResultPage.UserAction action)
	{
		if (action == ResultPage.UserAction.Retry)
		{
			SceneManager.Instance.EnterGameplayState(true);
		}
		else
		{
			SceneManager.Instance.ReturnToSetupState();
		}
	}
}
