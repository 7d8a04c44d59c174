/*
 * Describes a horizontal rectangle centred on this object; Shadow components raycast onto it from
 * ShadowLight. The plane is rebuilt from the current transform on every read, and the gizmo
 * outlines the rectangle in the editor.
 */
using UnityEngine;

public class ShadowInfo : MonoBehaviour
{
	public Light ShadowLight;
	public float PlaneXHalfSize;
	public float PlaneZHalfSize;
	public float AOFalloff;

	public Vector3 PlaneCenter
	{
		get { return this.transform.position; }
	}

	// Generates a plane out of 3 dynamic points.
	public Plane ShadowPlane
	{
		get
		{
			Vector3 pointA = this.PlaneCenter;
			pointA.x += this.PlaneXHalfSize;

			Vector3 pointB = this.PlaneCenter;
			pointB.x -= this.PlaneXHalfSize;

			Vector3 pointC = this.PlaneCenter;
			pointC.z += this.PlaneZHalfSize;

			return new Plane(pointA, pointB, pointC);
		}
	}

	// Just for convenience.
	protected void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireCube(
			this.PlaneCenter,
			new Vector3(
				this.PlaneXHalfSize * 2f,
				0f,
				this.PlaneZHalfSize * 2f
			)
		);
	}
}
