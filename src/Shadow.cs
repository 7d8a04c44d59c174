using UnityEngine;

/// <summary>
/// Each frame, moves this object to where a ray from the shadow light through the source meets the
/// shadow plane. When that fails, the renderer is hidden instead.
/// </summary>
public class Shadow : MonoBehaviour
{
	public Transform ShadowSource
	{
		get;
		set;
	}

	/// <summary>
	/// Runs in LateUpdate so the source has already moved this frame. ShadowSource must be assigned
	/// before the first frame.
	/// </summary>
	private void LateUpdate()
	{
		bool enableRenderer = false;

		// Check if shadow source is visible.
		if (this.ShadowSource.gameObject.activeInHierarchy)
		{
			ShadowInfo si = SceneManager.Instance.ShadowInfo;
			if (si != null)
			{
				// Check if shadow light and info are visible.
				if (si.ShadowLight.gameObject.activeInHierarchy && si.ShadowLight.enabled)
				{
					// Cast a ray toward the shadow plane.
					Ray ray = new Ray(
						si.ShadowLight.transform.position,
						this.ShadowSource.position - si.ShadowLight.transform.position
					);

					// Check if ray hits plane.
					float distance;
					// Fails when the ray runs parallel to the plane or points away from it. The
					// shadow is then hidden.
					if (si.ShadowPlane.Raycast(ray, out distance))
					{
						enableRenderer = true;

						Vector3 shadowPosition = ray.GetPoint(distance);

						// Set shadow position.
						this.transform.position = shadowPosition;
					}
				}
			}
		}

		// Show or hide shadow.
		this.GetComponent<Renderer>().enabled = enableRenderer;
	}
}
