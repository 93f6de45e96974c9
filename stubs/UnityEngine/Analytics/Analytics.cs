// Stands in for Unity Analytics (UnityEngine.Analytics): each custom event is recorded with its properties.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        static Analytics()
        {
            PlayerLoop.OnReset += () => Events.Clear();
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, new Dictionary<string, object>(eventData)));
            Debug.Log("Analytics: " + customEventName);
            // The result is always Ok here, whereas Unity Analytics can also return results such
            // as AnalyticsDisabled or TooManyRequests.
            return AnalyticsResult.Ok;
        }
    }
}
