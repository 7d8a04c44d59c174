// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider and
// Collision: colliders hold their shape for Physics.Raycast, which tests the axis-aligned world box
// around it (a box collider's center and size, the engine's default sphere and capsule sizes, a mesh
// collider's MeshFilter mesh bounds); disabled colliders are not hit. There is no simulation, so no
// Collision is ever made.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        [field: SerializeField]
        public bool enabled { get; set; } = true;

        [field: SerializeField]
        public bool isTrigger { get; set; }

        internal virtual Bounds LocalBounds
        {
            get { return new Bounds(Vector3.zero, Vector3.one); }
        }

        internal bool Intersects(Ray ray, out float distance)
        {
            Bounds local = LocalBounds;
            Vector3 e = local.extents;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                Vector3 world = transform.TransformPoint(corner);
                min = i == 0 ? world : Vector3.Min(min, world);
                max = i == 0 ? world : Vector3.Max(max, world);
            }
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 o = ray.origin, d = ray.direction;
            distance = 0f;
            if (!Slab(o.x, d.x, min.x, max.x, ref near, ref far) || !Slab(o.y, d.y, min.y, max.y, ref near, ref far)
                || !Slab(o.z, d.z, min.z, max.z, ref near, ref far) || near < 0f)
                return false;
            distance = near;
            return true;
        }

        private static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(direction) < 1e-9f)
                return origin >= min && origin <= max;
            float a = (min - origin) / direction, b = (max - origin) / direction;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField]
        public Vector3 center { get; set; }

        [field: SerializeField]
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds LocalBounds
        {
            get { return new Bounds(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
        internal override Bounds LocalBounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(1f, 2f, 1f)); }
        }
    }

    public class MeshCollider : Collider
    {
        internal override Bounds LocalBounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                return filter is null || filter.sharedMesh is null ? new Bounds(Vector3.zero, Vector3.zero) : filter.sharedMesh.bounds;
            }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; }

        public Vector3 relativeVelocity { get; }
    }
}
