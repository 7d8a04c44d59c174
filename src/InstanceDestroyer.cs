using UnityEngine;
using System.Collections.Generic;
using log4net;

/// <summary>
/// When an attached game object is destroyed at any point,
/// this script will safely destroy the given objects or clean up
/// the given handles as needed.
/// </summary>
public class InstanceDestroyer : MonoBehaviour
{
	protected static ILog logger = LogManager.GetLogger(typeof(InstanceDestroyer));

	/// <summary>
	/// Every listed object is destroyed when this component is destroyed.
	/// </summary>
	public List<Object> ObjectsToCleanUp = new List<Object>();

	/// <summary>
	/// Reuses the existing destroyer on the object, so there is at most one per object when this
	/// helper is used.
	/// </summary>
	public static InstanceDestroyer AddObjectToDestroy(GameObject go, Object obj)
	{
		InstanceDestroyer instanceDestroyer = go.GetComponent<InstanceDestroyer>();

		if (instanceDestroyer == null)
		{
			instanceDestroyer = go.AddComponent<InstanceDestroyer>();
		}

		instanceDestroyer.ObjectsToCleanUp.Add(obj);

		return instanceDestroyer;
	}

	public static InstanceDestroyer AddObjectToDestroy(GameObject go, Object[] objs)
	{
		InstanceDestroyer instanceDestroyer = go.GetComponent<InstanceDestroyer>();

		if (instanceDestroyer == null)
		{
			instanceDestroyer = go.AddComponent<InstanceDestroyer>();
		}

		instanceDestroyer.ObjectsToCleanUp.AddRange(objs);

		return instanceDestroyer;
	}

	// When the game object is destroyed, destroy all the objects we
	// know we have to destroy.
	protected void OnDestroy()
	{
		foreach (var x in ObjectsToCleanUp)
		{
			Destroy(x);
		}

		ObjectsToCleanUp.Clear();
	}
}
