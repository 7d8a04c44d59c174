/*
 * Contract for registering and removing extra selectables, each paired with its interact handler.
 */
using UnityEngine;

namespace Assets.Scripts.BombBinder
{
    public interface IAdditionalPageSelectable
    {
        void AddSelectable(Selectable selectable, Selectable.OnInteractHandler onInteract);
        void RemoveSelectable(Selectable selectable, Selectable.OnInteractHandler onInteract);
    }
}
