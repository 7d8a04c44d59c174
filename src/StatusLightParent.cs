using UnityEngine;

/// <summary>
/// The place on a module that holds its status light.
/// </summary>
public class StatusLightParent : MonoBehaviour
{
	public StatusLight StatusLight;
}
