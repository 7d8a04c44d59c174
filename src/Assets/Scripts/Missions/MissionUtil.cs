/*
 * Static helpers that turn a special component category into concrete module lists.
 * GetSpecialComponentList gives string type names: mod module types from ModManager and base-game
 * enum names, chosen by the allowed-source flags. When mods are requested but none exist, it falls
 * back to the base modules. GetBaseGameSpecialComponentList returns only base-game enum values.
 * ModuleNameMapping gives a display label for each base component type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Records;
using UnityEngine;
using log4net;
using Assets.Scripts.Mods.Mission;

namespace Assets.Scripts.Missions
{
    /// <summary>
    /// Util class for missions.
    /// </summary>
    public class MissionUtil
    {
        protected static ILog logger = LogManager.GetLogger(typeof(MissionUtil));

        /// <summary>
        /// Display labels per component type, such as Venn shown as Complicated Wires and BigButton
        /// as The Button. Indexing with a type not listed here throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<ComponentTypeEnum, string> ModuleNameMapping = new Dictionary<ComponentTypeEnum, string>()
        {
            { ComponentTypeEnum.BigButton, "The Button" }, 
            { ComponentTypeEnum.Maze, "Maze" }, 
            { ComponentTypeEnum.Keypad, "Keypad" }, 
            { ComponentTypeEnum.Memory, "Memory" }, 
            { ComponentTypeEnum.Morse, "Morse Code" }, 
            { ComponentTypeEnum.NeedyCapacitor, "Needy Capacitor" }, 
            { ComponentTypeEnum.NeedyKnob, "Needy Knob" }, 
            { ComponentTypeEnum.NeedyVentGas, "Needy Vent Gas" }, 
            { ComponentTypeEnum.Password, "Password" }, 
            { ComponentTypeEnum.Simon, "Simon Says" },
            { ComponentTypeEnum.Venn, "Complicated Wires" }, 
            { ComponentTypeEnum.WhosOnFirst, "Who's on First" }, 
            { ComponentTypeEnum.WireSequence, "Wire Sequence" }, 
            { ComponentTypeEnum.Wires, "Wires" }, 
            { ComponentTypeEnum.Empty, "None" }, 
            { ComponentTypeEnum.Mod, "Mod" }            
        };


        public static List<string> GetSpecialComponentList(SpecialComponentTypeEnum specialType, ComponentPool.ComponentSource allowedSources)
        {

            // Each flag is tested on its own, so Base|Mods sets both booleans. A value with
            // neither flag yields an empty list for either category.
            bool baseSources = (allowedSources & ComponentPool.ComponentSource.Base) == ComponentPool.ComponentSource.Base;
            bool modSources = (allowedSources & ComponentPool.ComponentSource.Mods) == ComponentPool.ComponentSource.Mods;
            
            var ret = new List<string>();
            switch (specialType)
            {
                case SpecialComponentTypeEnum.ALL_SOLVABLE:
                    bool useBaseModules = false;

                    // Mod entries come first, as the strings returned by GetModComponentType.
                    if (modSources)
                    {
                        foreach (ModBombComponent module in ModManager.Instance.GetSolvableBombModules())
                        {
                            ret.Add(module.GetModComponentType());
                        }

                        // ret is still empty before mods are read, so a zero count here means
                        // ModManager reported no solvable mod modules.
                        if (ret.Count == 0)
                        {
                            logger.WarnFormat("Requested mod solvable modules, but none found. Will include base solvable modules.");
                            useBaseModules = true;
                        }
                    }

                    // Example: Mods only, with no mod solvables, gives the eleven base names.
                    // Base|Mods with the same empty mod set also gives them only once, because
                    // both conditions share this one branch.
                    if (baseSources || useBaseModules)
                    {
                        // Base entries are enum names from ToString, such as BigButton, not the
                        // labels in ModuleNameMapping.
                        ret.AddRange(new List<ComponentTypeEnum>
                            {
                                ComponentTypeEnum.BigButton,
                                ComponentTypeEnum.Keypad,
                                ComponentTypeEnum.Maze,
                                ComponentTypeEnum.Memory,
                                ComponentTypeEnum.Morse,
                                ComponentTypeEnum.Password, 
                                ComponentTypeEnum.Simon,
                                ComponentTypeEnum.Venn,
                                ComponentTypeEnum.WhosOnFirst,
                                ComponentTypeEnum.Wires,
                                ComponentTypeEnum.WireSequence
                            }.Select(t => t.ToString()));
                    }

                    break;
                case SpecialComponentTypeEnum.ALL_NEEDY:
                    bool useBaseNeedys = false;

                    if (modSources)
                    {
                        foreach (ModNeedyComponent needy in ModManager.Instance.GetNeedyModules())
                        {
                            ret.Add(needy.GetModComponentType());
                        }

                        // Same fallback as the solvable case, checked against the needy mod list.
                        if (ret.Count == 0)
                        {
                            logger.WarnFormat("Requested mod needy modules, but none found. Will include base needy modules.");
                            useBaseNeedys = true;
                        }
                    }

                    if (baseSources || useBaseNeedys)
                    {
                        ret.AddRange(new List<ComponentTypeEnum>
                            {
                                ComponentTypeEnum.NeedyCapacitor,
                                ComponentTypeEnum.NeedyKnob,
                                ComponentTypeEnum.NeedyVentGas,
                            }.Select(t => t.ToString()));
                    }

                    break;
            }

            // A special type with no case above, None included, leaves the switch untouched and
            // returns an empty list.
            return ret;
        }

        /// <summary>
        /// To be used for determining if solvable or needy modules for the base game (i.e. none of the mods).
        /// Used for the randomization Freeplay mission.
        /// </summary>
        /// <param name="specialType">The special type enum.</param>
        /// <returns>List of components in the special type for the base game.</returns>
        public static List<ComponentTypeEnum> GetBaseGameSpecialComponentList(SpecialComponentTypeEnum specialType)
        {
            // Each call builds a new list, so a caller may change the result without affecting
            // later calls.
            switch (specialType)
            {
                case SpecialComponentTypeEnum.ALL_SOLVABLE:
                    // Same eleven types, in the same order, as the base solvable list in
                    // GetSpecialComponentList.
                    return new List<ComponentTypeEnum>
                    {
                        ComponentTypeEnum.BigButton,
                        ComponentTypeEnum.Keypad,
                        ComponentTypeEnum.Maze,
                        ComponentTypeEnum.Memory,
                        ComponentTypeEnum.Morse,
                        ComponentTypeEnum.Password,
                        ComponentTypeEnum.Simon,
                        ComponentTypeEnum.Venn,
                        ComponentTypeEnum.WhosOnFirst,
                        ComponentTypeEnum.Wires,
                        ComponentTypeEnum.WireSequence
                    };

                case SpecialComponentTypeEnum.ALL_NEEDY:
                    return new List<ComponentTypeEnum>
                    {
                        ComponentTypeEnum.NeedyCapacitor,
                        ComponentTypeEnum.NeedyKnob,
                        ComponentTypeEnum.NeedyVentGas,
                    };

                // None and any unlisted value both give an empty list rather than null.
                case SpecialComponentTypeEnum.None:
                default:
                    return new List<ComponentTypeEnum>();
            }
        }


    }
}
