/*
 * Every frame, after Update, turns this object to face the player's active center-eye transform.
 */
using UnityEngine;

public class LookAtPlayerCenterEye : MonoBehaviour
{
	private void LateUpdate()
	{
		Vector3 eyeCenter = SceneManager.Instance.PlayerController.GetActiveCenterTransform().position;
		transform.LookAt(eyeCenter);
	}
}
