/*
 * Carries out KMGameCommands requests: it starts a mission through SceneManager and gives the
 * active bomb a strike attributed to a mod. Both requests do nothing when the scene manager or the
 * bomb is missing.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;

public class ModGameCommands : MonoBehaviour
{
	void Awake()
	{
		KMGameCommands commands = this.GetComponent<KMGameCommands> ();
		commands.OnStartMission = (KMGameCommands.KMStartMissionCommand)System.Delegate.Combine (commands.OnStartMission, new KMGameCommands.KMStartMissionCommand (this.StartMission));
		commands.OnCauseStrike += new KMGameCommands.KMCauseStrikeDelegate (this.CauseStrike);
	}

	public void StartMission(string missionId, string seed)
	{
		if (SceneManager.Instance != null) {
			// int.Parse throws FormatException for a non-numeric seed, so "42" starts with seed 42
			// but "abc" fails.
			SceneManager.Instance.StartMission (missionId, int.Parse (seed));
		}
	}

	public void CauseStrike(string reason)
	{
		Bomb bomb = this.GetBomb ();
		if (bomb != null) {
			RecordManager instance = RecordManager.Instance;
			StrikeSource source = new StrikeSource ();
			source.ComponentType = ComponentTypeEnum.Mod;
			source.InteractionType = InteractionTypeEnum.Other;
			source.Time = bomb.GetTimer().TimeElapsed;
			source.ComponentName = reason;
			// The strike is recorded, with the elapsed time and the reason as component name,
			// before the bomb applies it.
			instance.RecordStrike (source);
			bomb.OnStrike (null);
		}

	}

	protected Bomb GetBomb()
	{
		if (SceneManager.Instance == null || SceneManager.Instance.GameplayState == null || SceneManager.Instance.GameplayState.Bomb == null) {
			return null;
		}
		return SceneManager.Instance.GameplayState.Bomb; 
	}

}
