/*
 * Builds a game Mission from a mod's KMMission. It names the mission by mod and mission ID and
 * copies the generator settings, rebuilding each component pool into new lists.
 */
using System.Collections.Generic;
using Assets.Scripts.BombBinder;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;
using UnityEngine;

public class ModMission : Mission
{
    public static string GetModMissionName(string originalMissionID, string modID)
    {
        // Example: modID abc and mission m1 give mod_abc_m1.
        return string.Format("mod_{0}_{1}", modID, originalMissionID);
    }

    public void ConfigureFrom(KMMission proxy, string modID)
    {
        name = GetModMissionName(proxy.ID, modID);
        Description = proxy.Description;
        DisplayName = proxy.DisplayName;
        PacingEventsEnabled = proxy.PacingEventsEnabled;

        // Mod missions are never tutorials or debug missions, whatever the proxy holds.
        TutorialType = TutorialTypeEnum.None;
        IsDebugMission = false;

        GeneratorSetting.FrontFaceOnly = false;
        GeneratorSetting.NumStrikes = proxy.GeneratorSetting.NumStrikes;
        GeneratorSetting.TimeBeforeNeedyActivation = proxy.GeneratorSetting.TimeBeforeNeedyActivation;
        GeneratorSetting.FrontFaceOnly = proxy.GeneratorSetting.FrontFaceOnly;
        GeneratorSetting.TimeLimit = proxy.GeneratorSetting.TimeLimit;
        GeneratorSetting.ComponentPools = new List<ComponentPool>();
        foreach (KMComponentPool p in proxy.GeneratorSetting.ComponentPools)
        {
            ComponentPool component = new ComponentPool();
            component.AllowedSources = p.AllowedSources;
            // Veto types are not copied from the proxy; each pool starts with an empty list.
            component.AllSolvableVetoComponentTypes = new List<ComponentTypeEnum>();
            component.ComponentTypes = new List<ComponentTypeEnum>();
            foreach (ComponentTypeEnum type in p.ComponentTypes)
            {
                component.ComponentTypes.Add(type);
            }

            component.Count = p.Count;
            component.ModTypes = new List<string>();
            // A null ModTypes becomes an empty list, so MissionManager.GetMissingModuleNames can
            // iterate it without a check.
            if (p.ModTypes != null)
            {
                component.ModTypes.AddRange(p.ModTypes);
            }
            component.SpecialComponentType = p.SpecialComponentType;

            GeneratorSetting.ComponentPools.Add(component);
        }
    }


}
