/*
 * Holds one table of contents for the bomb binder, exposing its ID and display name straight from
 * the stored metadata. The page manager passed to Init builds its page list. Init must run before
 * ToCID or DisplayName is read, because both read tocData, which is unset until then.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.BombBinder
{
    public class MissionTableOfContents
    {
        public string ToCID
        {
            get
            {
                return tocData.ID;
            }
        }

        public string DisplayName
        {
            get
            {
                return tocData.DisplayName;
            }
        }

        public List<MissionTableOfContentsPage> Pages { get; protected set; }

        protected TableOfContentsMetaData tocData;

        public void Init(MissionTableOfContentsPageManager parent, TableOfContentsMetaData tocData, Selectable parentSelectable, bool isMissionList)
        {
            this.tocData = tocData;
            // The manager builds the pages from the metadata. The parent selectable and the
            // mission-list flag are passed through unchanged.
            Pages = parent.CreatePages(tocData, parentSelectable, isMissionList);
        }
    }
}
