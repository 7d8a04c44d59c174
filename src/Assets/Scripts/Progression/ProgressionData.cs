/*
 * Holds the player's saved progress as public fields for XML serialization; the constructor starts
 * a new instance with an empty dictionary and array rather than null.
 */
using Assets.Scripts.Missions;
using Assets.Scripts.Settings;
using Assets.Scripts.Utility;
using System;
using System.Xml.Serialization;

namespace Assets.Scripts.Progression
{
    /// <summary>
    /// Serialized know that the player has progressed.
    /// </summary>
    public class ProgressionData
    {
        /// <summary>
        /// Both attributes keep this field out of serialization, so it is held only in memory.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public FreeplaySettings LastFreeplaySettings = null;
        public SerializableDictionary<string, bool> MissionProgression;
        public bool HasWatchedGameOverview;
        public bool HasCompletedControlsTutorial;
        public bool HasStartedAGame;
        public ComponentTypeEnum[] DisarmedComponentTypes;

        public String LastUnlockedBombClass = String.Empty;

        public ProgressionData()
        {
            MissionProgression = new SerializableDictionary<string, bool>();
            DisarmedComponentTypes = new ComponentTypeEnum[] { };
        }
    }
}
