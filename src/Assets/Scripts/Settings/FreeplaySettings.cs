/*
 * Holds freeplay options (a module count, a time and three flags) with a factory for default
 * values and a memberwise copy.
 */
using Assets.Scripts.Missions;
using System;

namespace Assets.Scripts.Settings
{
    public class FreeplaySettings : ICloneable
    {
        public int ModuleCount;
        public float Time;
        public bool IsHardCore;
        public bool HasNeedy;
		public bool OnlyMods;

        public static FreeplaySettings CreateDefaultFreeplaySettings()
        {
            var newSettings = new FreeplaySettings();
            newSettings.ModuleCount = 3;
            // Time is stored in seconds, so five minutes becomes 300.
            newSettings.Time = (float)TimeSpan.FromMinutes(5).TotalSeconds;
            newSettings.IsHardCore = false;
            newSettings.HasNeedy = false;
			newSettings.OnlyMods = false;

            return newSettings;
        }

        public object Clone()
        {
            // Every field is a value type, so the memberwise copy shares no state with the
            // original.
            return this.MemberwiseClone();
        }
    }
}
