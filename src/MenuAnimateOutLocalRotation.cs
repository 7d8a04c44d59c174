/*
 * Base for rotation out-animations; the editor gizmo points toward the target Z angle, which is
 * added to the current world Z angle when Relative is set.
 */
using UnityEngine;

public abstract class MenuAnimateOutLocalRotation : MenuAnimateOutBase
{
	public float TargetRotationZ;

	public bool Relative = true;

	protected virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.green;
		float z = ((!Relative) ? TargetRotationZ : (base.transform.eulerAngles.z + TargetRotationZ));
		Vector3 vector = Quaternion.Euler(new Vector3(0f, 0f, z)) * Vector3.up;
		Gizmos.DrawLine(base.transform.position, base.transform.position + vector);
	}
}
