using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using UnityEngine;
using log4net;
using Assets.Scripts.Progression;
using Assets.Scripts.Mods.Mission;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// Manager for mission progression stuff.
    /// </summary>
    public class MissionManager
    {
        protected static ILog logger = LogManager.GetLogger(typeof(MissionManager));

        public static string GAME_OVERVIEW_MISSION_ID = "gameoverviewtutorial";
        public static string CONTROLS_TUTORIAL_MISSION_ID = "controlstutorial";

        /// <summary>
        /// Only one instance of this class exists, and its fetched with MissionManager.Instance.
        /// </summary>
        private static MissionManager instance = new MissionManager();

        /// <summary>
        /// Whether the manager has already been initialized.
        /// </summary>
        protected bool isInitialized = false;

        /// <summary>
        /// private constructor prevents accidental instantations.
        /// </summary>
        private MissionManager()
        {
        }

        /// <summary>
        /// Gets the singleton instance of the mission manager.
        /// </summary>
        public static MissionManager Instance
        {
            get
            {
                return instance;
            }
        }
        
        /// <summary>
        /// The database containing all the known mission.
        /// </summary>
        public MissionDatabase MissionDB
        {
            get;
            protected set;
        }

        /// <summary>
        /// Initializes the MissionManager.
        /// </summary>
        public void Initialize()
        {
            // A repeat call skips reloading but still recomputes unlocks, so progress made since
            // the last call is picked up.
            if (isInitialized)
            {
                logger.Info("Mission manager already initialized!");
                UpdateSectionUnlocks();
                return;
            }

            LoadMissionDatabase();
            logger.InfoFormat("MissionManager initialized. {0} missions available.", MissionDB.Count);
            isInitialized = true;
        }

        protected void LoadMissionDatabase()
        {
            // Works on an instantiated copy, so the motion-control edit below changes only this
            // copy and not the loaded resource.
            MissionDB = UnityEngine.Object.Instantiate(Resources.Load<MissionDatabase>("MissionData/MissionDatabase"));
            
            if (KTInputManager.Instance.IsMotionControlMode())
            {
                SectionMetaData firstSection = MissionDB.TableOfContents.Sections.FirstOrDefault();
                if (firstSection != null)
                {
                    // In motion control mode the controls tutorial is dropped from the first
                    // section, which also lowers that section's total and the unlock count derived
                    // from it.
                    firstSection.MissionIDs.Remove(CONTROLS_TUTORIAL_MISSION_ID);
                }
            }


            // Unlocks depend on the section lists, so they are computed only after the list edit
            // above.
            UpdateSectionUnlocks();
        }

        /// <summary>
        /// Gets a mission.
        /// </summary>
        /// <param name="id">ID of the mission</param>
        /// <returns>The mission with the given ID, or null, if it hasn't been found.</returns>
        public Mission GetMission(string id)
        {
            Mission mission = MissionDB.GetMission(id);
            //We reached the end of the list without finding the mission in the base game database
            //Check the mod database! (if mods are enabled)
            if (mission == null && ModManager.Instance.ModsEnabled)
            {
                foreach (ModMission modMission in ModManager.Instance.ModMissions)
                {
                    // Mod missions are matched by object name, which ModMission sets to the
                    // "mod_{modID}_{missionID}" form.
                    if (modMission.name.Equals(id))
                    {
                        mission = modMission;
                        break;
                    }
                }
            }

            // Misses on IDs starting with "mod" are not logged, so absent mod missions do not
            // produce warnings.
            if (mission == null && !id.StartsWith("mod"))
            {
                logger.WarnFormat("No mission with ID: {0} found!", id);
            }
            return mission;
        }

        protected void UpdateSectionUnlocks()
        {
            //Determine what is unlocked
            bool allPrevUnlocked = true;
            // A section unlocks only when every earlier section is unlocked and enough of the
            // section just before it has been beaten; once one section stays locked, all later
            // ones stay locked.
            for (int i = 0; i < MissionDB.TableOfContents.Sections.Count; ++i)
            {
                if (i == 0)//The first section is always unlocked
                {
                    allPrevUnlocked = true;
                    MissionDB.TableOfContents.Sections[i].IsUnlocked = true;
                }
                else if (allPrevUnlocked)
                {
                    int numPrevBeaten = 0;
                    foreach (string missionID in MissionDB.TableOfContents.Sections[i - 1].MissionIDs)
                    {
                        if (ProgressionManager.Instance.HasBeatenMission(missionID))
                        {
                            ++numPrevBeaten;
                        }
                    }

                    // The requirement is capped at the previous section's size; for example, a
                    // requirement of 10 against a 6-mission section needs only 6, and an empty
                    // previous section needs 0.
                    int numNeeded = Math.Min(MissionDB.TableOfContents.Sections[i].PreviousSectionCompletionCountRequiredBeforeUnlock, 
                                             MissionDB.TableOfContents.Sections[i - 1].MissionIDs.Count);

                    if (numPrevBeaten >= numNeeded)
                    {
                        MissionDB.TableOfContents.Sections[i].IsUnlocked = true;
                    }
                    else
                    {
                        MissionDB.TableOfContents.Sections[i].IsUnlocked = false;
                        allPrevUnlocked = false;
                    }
                }
                else
                {
                    MissionDB.TableOfContents.Sections[i].IsUnlocked = false;
                }
            }
        }

        /// <summary>
        /// Gets the completeness of a section (how many of the missions in the section has been beaten?).
        /// </summary>
        /// <param name="sectionIndex"></param>
        /// <param name="numComplete"></param>
        /// <param name="totalNum"></param>
        public void GetSectionCompleteness(int sectionIndex, out int numComplete, out int totalNum)
        {
            // Only the upper bound is checked, so a negative index is not caught here.
            if (sectionIndex < MissionDB.TableOfContents.Sections.Count())
            {
                SectionMetaData section = MissionDB.TableOfContents.Sections[sectionIndex];

                totalNum = section.MissionIDs.Count();
                numComplete = 0;
                foreach (string missionID in section.MissionIDs)
                {
                    if (ProgressionManager.Instance.HasBeatenMission(missionID))
                    {
                        numComplete += 1;
                    }
                }
            }
            else
            {
                logger.ErrorFormat("Trying to access section index {0} of mission database, but that index doesn't exist!", sectionIndex);
                numComplete = 0;
                totalNum = 0;
            }
        }

        /// <summary>
        /// Gets the section index for a given mission ID. If the mission for some reason doesn't reside within a section (it should!), this returns
        /// -1.
        /// </summary>
        /// <param name="missionID">The ID of the mission.</param>
        /// <returns>The section index if found, else -1</returns>
        public int GetSectionIndexForMission(string missionID)
        {
            for (int i = 0; i < MissionDB.TableOfContents.Sections.Count; ++i)
            {
                SectionMetaData section = MissionDB.TableOfContents.Sections[i];
                for (int j = 0; j < section.MissionIDs.Count; ++j)
                {
                    if (section.MissionIDs[j] != null && section.MissionIDs[j].Equals(missionID))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        public List<string> GetMissingModuleNames(Mission mission)
        {
            List<string> ret = new List<string>();

            if (mission.GeneratorSetting != null && mission.GeneratorSetting.ComponentPools != null)
            {
                foreach (ComponentPool p in mission.GeneratorSetting.ComponentPools)
                {
                    // Only mod types are checked; base component types are never reported as
                    // missing. A mission listing the same type in several pools reports it once
                    // per pool.
                    foreach (string type in p.ModTypes)
                    {
                        if (!ModManager.Instance.HasBombComponent(type))
                        {
                            ret.Add(type);
                        }
                    }
                }
            }

            return ret;
        }

    }
}
