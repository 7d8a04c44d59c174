/*
 * Pairs a name and a pacing event type with a delegate that PaceMaker invokes. Action is a public
 * field assigned after construction and may be null.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Pacing {
    public class PacingAction {
        public String Name { get; protected set; }
        public PaceEvent EventType { get; protected set; }
        public Action Action;

        public PacingAction(String name, PaceEvent eventType) {
            Name = name;
            EventType = eventType;
        }
    }
}
