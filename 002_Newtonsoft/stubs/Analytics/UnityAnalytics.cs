// Plain stand-in for Unity Analytics (UnityEngine.Analytics): prints each custom event.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            // A null eventData logs just the name; otherwise each pair is printed as key=value,
            // joined by commas.
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(d => d.Key + "=" + d.Value)));
            // Every event reports Ok, the enum's only value.
            return AnalyticsResult.Ok;
        }
    }
}
