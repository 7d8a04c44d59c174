/*
 * Builds a table of contents from a mod's KMMissionTableOfContents. It gets an ID prefixed with
 * mod_toc_, and every section's mission IDs are rewritten into mod mission names.
 */
using Assets.Scripts.BombBinder;
using Assets.Scripts.Mods.Mission;
using Assets.Scripts.Records;

namespace Assets.Scripts.Mods.Mission
{
    public class ModTableOfContentsMetaData : TableOfContentsMetaData
    {

        public void ConfigureFrom(KMMissionTableOfContents proxy, string modID)
        {
            ID = "mod_toc_" + modID;
            DisplayName = proxy.Title;
            foreach (KMMissionTableOfContents.Section s in proxy.Sections)
            {
                AddSection(s.Title, s.MissionIDs, true);
            }

            foreach (SectionMetaData section in Sections)
            {
                for (int i = 0; i < section.MissionIDs.Count; i++)
                {
                    // Example: modID abc and mission ID m1 become mod_abc_m1, the name
                    // ModMission.ConfigureFrom assigns, so MissionManager's lookup by name
                    // matches.
                    section.MissionIDs[i] = ModMission.GetModMissionName(section.MissionIDs[i], modID);
                }
            }
        }

    }
}
