using UnityEngine;

/// <summary>
/// Mod-kit widget on the bomb casing; ModWidget takes its size and calls the delegates.
/// </summary>
public class KMWidget : MonoBehaviour
{
	public delegate void KMWidgetActivateDelegate();
	public delegate string KMQueryRequestDelegate(string queryKey, string queryInfo);

	public int SizeX = 1;
	public int SizeZ = 1;

	public KMWidgetActivateDelegate OnWidgetActivate;
	public KMQueryRequestDelegate OnQueryRequest;
}
