// Stand-in for UnityEngine.Component: a part of a GameObject. Forwards transform, name and the
// GetComponent family to its GameObject; the engine loop reaches its behaviours through the
// Activate/Deactivate/SendDestroy hooks.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_GameObject.GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        // This object first, then its ancestors; only active objects are searched.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        // The object became active in a running scene (or the component was added or enabled there).
        internal virtual void Activate()
        {
        }

        // The object stopped running (objectInactive) or the behaviour was disabled.
        internal virtual void Deactivate(bool objectInactive)
        {
        }

        internal virtual void SendDestroy()
        {
        }
    }
}
