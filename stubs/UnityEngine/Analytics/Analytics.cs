// Stand-in for UnityEngine.Analytics.Analytics: custom events go nowhere (no network); callers ignore
// the result.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
        }
    }
}
