// Stand-in for the UnityEngine.Events namespace: src only names it in a `using` and uses nothing from
// it, so it holds just this marker.
namespace UnityEngine.Events
{
    internal static class EventsNamespace
    {
    }
}
