// Stand-in for Unity Analytics (a remote analytics service): records each custom event in
// Analytics.Events, for the host to read, and logs it. Nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        // The events sent so far: name and a copy of the values.
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        static Analytics()
        {
            Host.Resetting += () => Events.Clear();
        }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var values = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(customEventName, values));
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", values.Select(kv => kv.Key + ": " + kv.Value)) + "}");
            }
    }
}
