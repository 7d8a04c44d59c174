/*
 * Abstract animate-in base that holds a start offset. In the editor it draws green, red and blue
 * axis lines at that offset when the object is selected.
 */
using UnityEngine;

public abstract class MenuAnimateInLocalPosition : MenuAnimateInBase
{
	public Vector3 RelativeStartPosition = new Vector3(0, 6.4f, 0);

	protected virtual void OnDrawGizmosSelected()
	{
		// The offset is added to the world position without rotation.
		Vector3 pos = transform.position + RelativeStartPosition;
		Gizmos.color = Color.green;
		Gizmos.DrawLine(pos, pos + (Vector3.up));
		Gizmos.color = Color.red;
		Gizmos.DrawLine(pos, pos + (Vector3.right));
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(pos, pos + (Vector3.forward));
	}
}
