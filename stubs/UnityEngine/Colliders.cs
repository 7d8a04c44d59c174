// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider, CapsuleCollider, MeshCollider and
// Collision: colliders hold their shape for Physics.Raycast, which tests it as a box in the
// collider's own space, turned and scaled with it (a box collider's center and size, the engine's
// default sphere and capsule sizes, a mesh collider's MeshFilter mesh bounds); disabled colliders
// are not hit. There is no simulation, so no Collision is ever made.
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

        // The ray taken into the collider's own space, where its box is axis-aligned; a point at
        // distance t along the ray is at t along the taken ray, so the distance found is the world's.
        internal bool Intersects(Ray ray, out float distance)
        {
            Bounds local = LocalBounds;
            Vector3 min = local.min, max = local.max;
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - o;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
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
