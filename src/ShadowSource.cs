/*
 * Spawns one Shadow from the prefab on Start, points it at this transform, and destroys it when
 * this object is destroyed.
 */
using UnityEngine;

public class ShadowSource : MonoBehaviour
{
	public Shadow ShadowPrefab;

	private Shadow spawnedShadow;

	protected void Start()
	{
		Shadow shadow = Instantiate<Shadow>(this.ShadowPrefab);
		shadow.ShadowSource = this.transform;
		this.spawnedShadow = shadow;
	}

	protected void OnDestroy()
	{
		if (this.spawnedShadow != null)
		{
			Destroy(this.spawnedShadow.gameObject);
		}
	}
}
