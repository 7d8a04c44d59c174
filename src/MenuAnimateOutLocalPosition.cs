/*
 * Base for out-animations that move by RelativeEndPosition; in the editor it draws axis lines at
 * the world position plus that offset.
 */
using UnityEngine;

public abstract class MenuAnimateOutLocalPosition : MenuAnimateOutBase
{
	public Vector3 RelativeEndPosition = new Vector3(0f, 6.4f, 0f);

	protected virtual void OnDrawGizmosSelected()
	{
		Vector3 vector = base.transform.position + RelativeEndPosition;
		Gizmos.color = Color.green;
		Gizmos.DrawLine(vector, vector + Vector3.up);
		Gizmos.color = Color.red;
		Gizmos.DrawLine(vector, vector + Vector3.right);
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(vector, vector + Vector3.forward);
	}
}
