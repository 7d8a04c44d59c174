using System;
using UnityEngine;

namespace Assets.Scripts.Missions
{
	/* Represents a mission that can be played by the player.
	 * Think of this - together with the classes it has a reference to - as a container for data required by the generator, enumerator, and contract detail page. */

	public class Mission : ScriptableObject
	{
		public static string INVALID_MISSION_ID = string.Empty;

		/// <summary>String ID, used internally.</summary>
		public string ID { get { return name; } }

		/// <summary>
		/// Only stored here; whatever hides the mission in release builds reads this flag.
		/// </summary>
		[Tooltip("Toggle whether or not this appears in release builds.")]
		public bool IsDebugMission;

		/// <summary>The mission name as it appears in the bomb binder.</summary>
		[Tooltip("The mission name as it appears in the bomb binder.")]
		public string DisplayName = string.Empty;

		[TextArea(3, 5)]
		public string Description = string.Empty;

		[TextArea(3, 5)]
		[Tooltip("Internal notes. Not shown in game.")]
		public string DeveloperNotes = string.Empty;

		/// <summary>
		/// Any value other than None makes IsTutorial true, so a new enum member would also mark
		/// missions using it as tutorials.
		/// </summary>
		[Tooltip("Controls whether the Tutorial detail page or the Mission detail page is used.")]
		public TutorialTypeEnum TutorialType;

		/// <summary>
		/// True when this represents a tutorial.
		/// </summary>
		public bool IsTutorial { get { return TutorialType != TutorialTypeEnum.None; } }

		/// <summary>
		/// For the material used in the polaroid photo.
		/// </summary>
		[Tooltip("The material used in the Polaroid photo, if any.")]
		public string PhotoMaterialVR;

		/// <summary>
		/// For the material used in the polaroid photo.
		/// </summary>
		[Tooltip("The material used in the Polaroid photo, if any.")]
		public string PhotoMaterialNonVR;
		
		/// <summary>
		/// For the material used in the polaroid photo.
		/// </summary>
		[Tooltip("The material used in the Polaroid photo, if any.")]
		public string PhotoMaterialDaydream;

		[Tooltip("Controls whether or not all pacing events are enabled.")]
		public bool PacingEventsEnabled;

		/// <summary>
		/// Stays -1 unless set on the asset.
		/// </summary>
		[Tooltip("Used on PS4 instead of the string ID.")]
		public int LeaderboardID = -1;

		/// <summary>
		/// Initialised here so a newly created asset starts with its own generator settings instead
		/// of null.
		/// </summary>
		public GeneratorSetting GeneratorSetting = new GeneratorSetting();
	}
}
