using UnityEngine;

public class ShadowSource : MonoBehaviour
{
	public Shadow ShadowPrefab;

	protected void Start()
	{
		// Spawned at the scene root, not as a child, and told which transform to follow.
		Shadow shadow = Instantiate<Shadow>(this.ShadowPrefab);
		shadow.ShadowSource = this.transform;
	}
}
