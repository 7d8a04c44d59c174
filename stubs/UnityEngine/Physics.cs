// Stand-in for UnityEngine.Physics and UnityEngine.RaycastHit: no simulation; Raycast tests the ray
// against the box of every enabled collider on an active scene object in the layer mask (triggers
// included), in the collider's own space, and reports the nearest hit. A ray starting inside a box
// does not hit it.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            float nearest = maxDistance;
            foreach (GameObject go in EngineLoop.SceneObjects(false, false))
            {
                if ((layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (Component component in go.components)
                {
                    Collider collider = component as Collider;
                    float distance;
                    if (collider is null || !collider.enabled || !collider.Intersects(ray, out distance) || distance > nearest)
                        continue;
                    nearest = distance;
                    hit = true;
                    hitInfo = new RaycastHit { collider = collider, distance = distance, point = ray.GetPoint(distance) };
                }
            }
            return hit;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }
    }
}
