/*
 * Builds a freeplay Mission from the player's freeplay settings: one strike in hardcore and three
 * otherwise, the chosen time limit, one pool of solvable modules and, if a needy is wanted, a
 * second pool holding one needy. The needy slot is taken out of the module count, so both pools
 * together always ask for ModuleCount modules. With OnlyMods set, both pools draw only from mods
 * and no vetoes are applied. Otherwise, both draw from base and mod sources, and the solvable pool
 * also gets the player's accessibility vetoes, capped at three.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts.Missions
{
    public class FreeplayMissionGenerator
    {
        public static String FREEPLAY_MISSION_ID = "freeplay";

        /// <summary>
        /// Upper bound on accessibility vetoes; any entries past this index are dropped, keeping
        /// the first ones in their list order.
        /// </summary>
        private static int MAX_VETOS_ALLOWED = 3;

        /// <summary>
        /// Example: ModuleCount 11 with HasNeedy gives a solvable pool of 10 plus a needy pool of
        /// 1, and without a needy a single pool of 11.
        /// </summary>
        public static Mission Generate(Settings.FreeplaySettings freeplaySettings)
        {
            Mission mission = ScriptableObject.CreateInstance<Mission>();
            mission.name = "freeplay";
            mission.DisplayName = "Freeplay";
            mission.GeneratorSetting = new GeneratorSetting()
            {
                FrontFaceOnly = false,
                NumStrikes = (freeplaySettings.IsHardCore ? 1 : 3),
                TimeLimit = freeplaySettings.Time,
                ComponentPools = new List<ComponentPool>()
            };

            mission.PacingEventsEnabled = true;

            int numberOfNeedies = (freeplaySettings.HasNeedy ? 1 : 0);
            // The mods-only solvable pool carries no veto list, so accessibility vetoes only apply
            // when base modules can be drawn.
            if (freeplaySettings.OnlyMods)
            {
                mission.GeneratorSetting.ComponentPools.Add(new ComponentPool()
                {
                    Count = freeplaySettings.ModuleCount - numberOfNeedies,
                    SpecialComponentType = SpecialComponentTypeEnum.ALL_SOLVABLE,
                    AllowedSources = ComponentPool.ComponentSource.Mods
                });

            }
            else
            {
                mission.GeneratorSetting.ComponentPools.Add(new ComponentPool()
                {
                    Count = freeplaySettings.ModuleCount - numberOfNeedies,
                    SpecialComponentType = SpecialComponentTypeEnum.ALL_SOLVABLE,
                    AllowedSources = ComponentPool.ComponentSource.Base | ComponentPool.ComponentSource.Mods,
                    AllSolvableVetoComponentTypes = GetFreeplayComponentVetos()
                });
            }

            // The needy pool exists only when a needy was requested; its sources follow the same
            // OnlyMods choice as the solvable pool.
            if (numberOfNeedies > 0)
            {
                if (freeplaySettings.OnlyMods)
                {
                    mission.GeneratorSetting.ComponentPools.Add(new ComponentPool()
                    {
                        Count = numberOfNeedies,
                        SpecialComponentType = SpecialComponentTypeEnum.ALL_NEEDY,
                        AllowedSources = ComponentPool.ComponentSource.Mods
                    });
                }
                else
                {
                    mission.GeneratorSetting.ComponentPools.Add(new ComponentPool()
                    {
                        Count = numberOfNeedies,
                        SpecialComponentType = SpecialComponentTypeEnum.ALL_NEEDY,
                        AllowedSources = ComponentPool.ComponentSource.Base | ComponentPool.ComponentSource.Mods
                    });
                }
            }

            return mission;
        }

        /// <summary>
        /// Copies the accessibility veto list into a new list, or returns an empty list when there
        /// are no accessibility settings. Example: five vetoes give RemoveRange(3, 2), leaving the
        /// first three.
        /// </summary>
        protected static List<ComponentTypeEnum> GetFreeplayComponentVetos()
        {
            List<ComponentTypeEnum> vetos = new List<ComponentTypeEnum>();
            if (Settings.PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings != null)
            {
                foreach (ComponentTypeEnum veto in Settings.PlayerSettingsManager.Instance.PlayerSettings.AccessibilitySettings.AccessibilityVeto)
                {
                    vetos.Add(veto);
                }
            }
            if (vetos.Count > MAX_VETOS_ALLOWED)
            {
                Debug.Log("Veto count is " + vetos.Count + "! Too many!");
                vetos.RemoveRange(MAX_VETOS_ALLOWED, vetos.Count - MAX_VETOS_ALLOWED);
                Debug.Log("Veto count is now " + vetos.Count);
            }
            return vetos;
        }
    }
}
