/*
 * Holds the mission list as a Unity asset. Lookups by ID scan the list in order and skip null
 * entries. AddMission refuses a mission whose ID is already present. CleanupAndSort drops null
 * entries and orders the rest by ID.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Records;
using UnityEngine;

namespace Assets.Scripts.Missions
{
    public class MissionDatabase : ScriptableObject
    {
        [SerializeField]
        public List<Mission> Missions = new List<Mission>();

        [SerializeField]
        public TableOfContentsMetaData TableOfContents;

        public int Count
        {
            get
            {
                return Missions.Count;
            }
        }

        /// <summary>
        /// Returns false and leaves the list unchanged when an entry with the same ID exists, so
        /// IDs added this way stay unique.
        /// </summary>
        public bool AddMission(Mission mission)
        {
            bool missionAdded = false;
            if (!Contains(mission.ID))
            {
                Missions.Add(mission);
                missionAdded = true;
		    }
		    return missionAdded;
	    }
        
	    public Mission GetMission(string missionID)
	    {
            // The first match wins, null entries are skipped, and the result is null when nothing
            // matches.
            foreach (Mission mission in Missions)
            {
                if (mission != null && mission.ID.Equals(missionID))
                {
                    return mission;
                }
            }

            return null;
	    }

	    public bool Contains(string missionID)
	    {
		    return (GetMission(missionID) != null);
        }

        /// <summary>
        /// Removes empty entries from the list.
        /// Afterwards it sorts the list entries by alphabetical order of their IDs.
        /// </summary>
	    public void CleanupAndSort()
	    {
            // Walks backwards so RemoveAt does not shift entries not yet visited. Nulls go before
            // the sort so the comparer never receives one.
            for (int i = Missions.Count - 1; i >= 0; --i)
            {
                if (Missions[i] == null)
                {
                    Missions.RemoveAt(i);
                }
            }

            Missions.Sort(delegate(Mission x, Mission y) 
            {
                return x.ID.CompareTo(y.ID);
            });
        }
    }
}
