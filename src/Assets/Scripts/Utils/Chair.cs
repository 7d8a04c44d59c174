using UnityEngine;

namespace Assets.Scripts.Utils
{
	/// <summary>
	/// The setup room's swivel chair: it stays under the followed transform (the player's centre) and
	/// turns with its heading. Its height stays as placed.
	/// </summary>
	public class Chair : MonoBehaviour
	{
		public Transform TransformToFollow;

		protected void LateUpdate()
		{
			if (TransformToFollow != null)
			{
				Vector3 position = TransformToFollow.position;
				position.y = transform.position.y;
				transform.position = position;

				Vector3 heading = TransformToFollow.forward;
				heading.y = 0f;
				if (heading.sqrMagnitude > 0.0001f)
				{
					transform.rotation = Quaternion.LookRotation(heading);
				}
			}
		}
	}
}
