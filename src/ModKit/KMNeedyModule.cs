using UnityEngine;

/// <summary>
/// Mod-kit needy module: its type key and name. The mod calls OnPass and OnStrike, which
/// ModNeedyComponent sets, and hears when the needy timer starts and when it runs out.
/// </summary>
public class KMNeedyModule : MonoBehaviour
{
	public delegate void KMNeedyDelegate();

	public string ModuleType;
	public string ModuleDisplayName;

	public KMNeedyDelegate OnPass;
	public KMNeedyDelegate OnStrike;
	public KMNeedyDelegate OnNeedyActivation;
	public KMNeedyDelegate OnTimerExpired;
}
