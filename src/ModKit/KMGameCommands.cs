using UnityEngine;

/// <summary>
/// Mod-kit commands to the game; ModGameCommands fills the delegates.
/// </summary>
public class KMGameCommands : MonoBehaviour
{
	public delegate void KMStartMissionCommand(string missionId, string seed);
	public delegate void KMCauseStrikeDelegate(string reason);

	public KMStartMissionCommand OnStartMission;
	public KMCauseStrikeDelegate OnCauseStrike;
}
