using UnityEngine;

/// <summary>
/// One port of a port widget; shown when the widget picks it.
/// </summary>
public class Port : MonoBehaviour
{
	public PortWidget.PortType PortType;
}
