/*
 * Holds a serializable table of contents as an ordered list of numbered sections, each carrying
 * mission IDs and an unlock flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.BombBinder
{
    [Serializable]
    public class TableOfContentsMetaData
    {
        public string ID;
        public string DisplayName;
        public List<SectionMetaData> Sections;

        public TableOfContentsMetaData()
        {
            // Starts empty so AddSection can count and append without a null check.
            Sections = new List<SectionMetaData>();
        }

        public void AddSection(string title, List<string> missionIDs, bool forceUnlock)
        {
            // Numbers sections from one by current count, so the third added gets 3.
            var section = new SectionMetaData
            {
                SectionNum = Sections.Count + 1,
                Title = title,
                MissionIDs = missionIDs,
            };
            section.IsUnlocked = forceUnlock;
            Sections.Add(section);
        }
    }

}
