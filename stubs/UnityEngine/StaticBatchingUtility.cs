// Stand-in for UnityEngine.StaticBatchingUtility: static batching merges meshes for the renderer,
// and there is no renderer here, so combining leaves the objects as they are.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
        {
        }
    }
}
