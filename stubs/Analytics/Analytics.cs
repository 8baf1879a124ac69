// Stand-in for Unity Analytics (a remote analytics service): logs each custom event. Nothing is
// sent anywhere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var values = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", values.Select(kv => kv.Key + ": " + kv.Value)) + "}");
            }
    }
}
