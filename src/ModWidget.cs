/*
 * Adapts a KMWidget on the same object to the game's Widget type. It copies the footprint size on
 * Awake and forwards activation and query calls to the KMWidget's callbacks.
 */
using UnityEngine;
using Assets.Scripts.Records;
using Assets.Scripts.Missions;

public class ModWidget : Widget
{

	void Awake()
	{
		this.Init ();
	}

	void Init()
	{
		this.SizeX = this.GetComponent<KMWidget> ().SizeX;
		this.SizeZ = this.GetComponent<KMWidget> ().SizeZ;
	}

	public override void Activate ()
	{
		if (this.GetComponent<KMWidget> ().OnWidgetActivate != null) {
			this.GetComponent<KMWidget> ().OnWidgetActivate ();
		}
	}

	public override string GetQueryResponse (string queryKey, string queryInfo)
	{
		if (this.GetComponent<KMWidget> ().OnQueryRequest != null) {
			return this.GetComponent<KMWidget> ().OnQueryRequest (queryKey, queryInfo);
		}
		// Returning an empty string makes ModBombInfo skip this widget in query results.
		return string.Empty;
	}
}
