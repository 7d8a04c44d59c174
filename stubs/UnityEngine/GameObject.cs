// Stand-in for UnityEngine.GameObject: a named object with a Transform, its components and (through
// the Transform) its children. SetActive sends Awake the first time and OnEnable/OnDisable on
// changes; AddComponent sends Awake/OnEnable at once when the object is active in a scene (prefab
// assets built in EngineLoop.Prefabs() get no messages). Find looks through active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_Active = true;
        internal bool isPrefab;
        internal bool dontDestroy;
        private readonly Transform m_Transform;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool isRoot)
        {
            m_Name = name;
            isPrefab = EngineLoop.InPrefabScope;
            m_Transform = new Transform();
            Attach(m_Transform);
            if (isRoot)
                EngineLoop.roots.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get { return m_Active && (m_Transform.parent is null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        // True while the engine sends this object messages: live (not a prefab asset, not destroyed),
        // active in the hierarchy, and no scene is being built.
        internal bool Running
        {
            get { return !isPrefab && !destroyed && !EngineLoop.buildingScene && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
                return;
            bool wasRunning = Running;
            m_Active = value;
            EngineLoop.RunningChanged(this, wasRunning);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        // Components named by [RequireComponent] are added first when missing.
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Exists(c => required.m_Type0.IsInstanceOfType(c)))
                    AddComponent(required.m_Type0);
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            Attach(component);
            if (Running)
                component.Activate();
            return component;
        }

        internal void Attach(Component component)
        {
            component.m_GameObject = this;
            components.Add(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (!(behaviour is null))
                EngineLoop.AddBehaviour(behaviour);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T t)
                    found.Add(t);
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // Depth first, this object first; inactive objects only when includeInactive is true.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
                CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            foreach (Component component in go.components)
            {
                if (component is T t)
                    found.Add(t);
            }
            foreach (Transform child in go.transform.children)
            {
                if (includeInactive || child.gameObject.m_Active)
                    CollectInChildren(child.gameObject, includeInactive, found);
            }
        }

        // An active scene object by name, or by path ("a/b"; a leading '/' means a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            foreach (GameObject go in EngineLoop.SceneObjects(false, false))
            {
                if (PathMatches(go.transform, parts))
                    return go;
            }
            return null;
        }

        private static bool PathMatches(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (i == 0 && parts[0].Length == 0 && parts.Length > 1)
                    return t is null;
                if (t is null || t.gameObject.m_Name != parts[i])
                    return false;
                t = t.parent;
            }
            return true;
        }
    }
}
