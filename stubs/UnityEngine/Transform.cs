// Stand-in for UnityEngine.Transform: the position, rotation and scale of a GameObject relative to
// its parent, and its children. World values are computed through the parent chain (translation,
// rotation, scale); reparenting keeps the world pose unless told otherwise, and sends
// OnEnable/OnDisable when the object's active state in the hierarchy changes with it.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform m_Parent;

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        internal Transform root
        {
            get
            {
                Transform t = this;
                while (!(t.m_Parent is null))
                    t = t.m_Parent;
                return t;
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 position
        {
            get { return m_Parent is null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent is null ? localRotation : m_Parent.rotation * localRotation; }
            set { localRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            // Scales multiply axis by axis and ignore rotation here. Unity's lossyScale also
            // accounts for a rotated child under a non-uniformly scaled parent, so the two differ
            // in that case.
            get { return m_Parent is null ? localScale : Scale(m_Parent.lossyScale, localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = localPosition + localRotation * Scale(localScale, position);
            return m_Parent is null ? p : m_Parent.TransformPoint(p);
        }

        internal Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = m_Parent is null ? position : m_Parent.InverseTransformPoint(position);
            return Scale(Quaternion.Inverse(localRotation) * (p - localPosition), Reciprocal(localScale));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
                rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (Transform t = parent; !(t is null); t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot make a Transform a child of itself or of its own children.");
                    return;
                }
            }
            GameObject go = gameObject;
            bool wasRunning = go.Running;
            bool persistent = root.gameObject.dontDestroy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;

            if (m_Parent is null)
                EngineLoop.roots.Remove(go);
            else
                m_Parent.children.Remove(this);
            m_Parent = null;
            if (parent is null)
            {
                EngineLoop.roots.Add(go);
                go.dontDestroy = persistent;
            }
            else
            {
                parent.Attach(this);
                if (parent.gameObject.isPrefab != go.isPrefab)
                    SetPrefab(go, parent.gameObject.isPrefab);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                localScale = parent is null ? worldScale : Scale(worldScale, Reciprocal(parent.lossyScale));
            }
            EngineLoop.RunningChanged(go, wasRunning);
        }

        internal void Attach(Transform child)
        {
            child.m_Parent = this;
            children.Add(child);
        }

        private static void SetPrefab(GameObject go, bool isPrefab)
        {
            go.isPrefab = isPrefab;
            foreach (Transform child in go.transform.children)
                SetPrefab(child.gameObject, isPrefab);
        }

        private static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static Vector3 Reciprocal(Vector3 v)
        {
            return new Vector3(v.x == 0f ? 0f : 1f / v.x, v.y == 0f ? 0f : 1f / v.y, v.z == 0f ? 0f : 1f / v.z);
        }
    }
}
