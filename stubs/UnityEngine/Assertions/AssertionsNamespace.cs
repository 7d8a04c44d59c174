// Stand-in for the UnityEngine.Assertions namespace: src only names it in a `using` and uses nothing
// from it, so it holds just this marker.
namespace UnityEngine.Assertions
{
    internal static class AssertionsNamespace
    {
    }
}
