using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Combines the meshes under a root for static batching. Anything under an ExcludeFromStaticBatch
/// (parts that move on their own) is left out.
/// </summary>
public static class StaticCombiner
{
	public static void CombineStatic(GameObject root)
	{
		List<GameObject> meshObjects = new List<GameObject>();
		foreach (MeshFilter meshFilter in root.GetComponentsInChildren<MeshFilter>())
		{
			if (meshFilter.GetComponentInParent<ExcludeFromStaticBatch>() == null)
			{
				meshObjects.Add(meshFilter.gameObject);
			}
		}

		StaticBatchingUtility.Combine(meshObjects.ToArray(), root);
	}
}
