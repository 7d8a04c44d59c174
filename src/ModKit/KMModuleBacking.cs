using UnityEngine;

/// <summary>
/// Mod-kit backing behind a module slot of a bomb face.
/// </summary>
public class KMModuleBacking : MonoBehaviour
{
	public GameObject BackingDeep;
	public GameObject BackingNormal;
}
