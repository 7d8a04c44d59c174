using UnityEngine;

/// <summary>
/// Something on the bomb's edge (ports, serial number...). SizeX and SizeZ are the room it takes in
/// a widget area, in widget units.
/// </summary>
public class Widget : MonoBehaviour
{
	public int SizeX = 1;

	public int SizeZ = 1;

	protected static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Widget));

	public virtual void InitWidget(WidgetManager widgetManager)
	{
	}

	public virtual void Activate()
	{
	}

	/// <summary>
	/// Null or empty when this widget has no answer to the query.
	/// </summary>
	public virtual string GetQueryResponse(string queryKey, string queryInfo)
	{
		return null;
	}
}
