using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mod-kit view of the current bomb. ModBombInfo fills the handlers and calls the bomb events.
/// </summary>
public class KMBombInfo : MonoBehaviour
{
	/// <summary>
	/// Query key that port widgets answer with the ports they show.
	/// </summary>
	public const string QUERYKEY_GET_PORTS = "ports";

	public delegate float GetTimeHandler();
	public delegate string GetFormattedTimeHandler();
	public delegate int GetStrikesHandler();
	public delegate List<string> GetModuleNamesHandler();
	public delegate List<string> GetSolvableModuleNamesHandler();
	public delegate List<string> GetSolvedModuleNamesHandler();
	public delegate List<string> GetWidgetQueryResponsesHandler(string queryKey, string queryInfo);
	public delegate bool GetIsBombPresentHandler();
	public delegate void KMBombEventDelegate();

	public GetTimeHandler TimeHandler;
	public GetFormattedTimeHandler FormattedTimeHandler;
	public GetStrikesHandler StrikesHandler;
	public GetModuleNamesHandler ModuleNamesHandler;
	public GetSolvableModuleNamesHandler SolvableModuleNamesHandler;
	public GetSolvedModuleNamesHandler SolvedModuleNamesHandler;
	public GetWidgetQueryResponsesHandler WidgetQueryResponsesHandler;
	public GetIsBombPresentHandler IsBombPresentHandler;

	public KMBombEventDelegate OnBombExploded;
	public KMBombEventDelegate OnBombSolved;
}
