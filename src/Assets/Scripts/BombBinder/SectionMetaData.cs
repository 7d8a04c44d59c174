/*
 * Serializable description of one binder section; IsUnlocked is marked NonSerialized, so
 * serializers skip it.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.BombBinder
{
	[Serializable]
    public class SectionMetaData
    {
        public string Title;
        public int SectionNum;
        public List<string> MissionIDs;
        public int PreviousSectionCompletionCountRequiredBeforeUnlock;
        [NonSerialized] public bool IsUnlocked;
    }
}
