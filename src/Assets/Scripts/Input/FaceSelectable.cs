using System;

namespace Assets.Scripts.Input
{
	/// <summary>
	/// The Selectable whose children are navigated while the given face of a held object looks at
	/// the player.
	/// </summary>
	[Serializable]
	public class FaceSelectable
	{
		public FaceEnum Face;
		public Selectable Selectable;
	}
}
