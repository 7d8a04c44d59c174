using UnityEngine;

/// <summary>
/// Mod-kit solvable module: its type key and name. The mod calls OnPass and OnStrike, which
/// ModBombComponent sets, and hears of the module's activation through OnActivate.
/// </summary>
public class KMBombModule : MonoBehaviour
{
	public delegate void KMModuleDelegate();

	public string ModuleType;
	public string ModuleDisplayName;

	public KMModuleDelegate OnPass;
	public KMModuleDelegate OnStrike;
	public KMModuleDelegate OnActivate;
}
