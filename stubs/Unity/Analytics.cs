// Stand-in for UnityEngine.Analytics: custom events are written to the log instead of a service.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, new Dictionary<string, object>());

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = string.Join(", ", (eventData ?? new Dictionary<string, object>()).Select(p => p.Key + "=" + (p.Value ?? "null")));
            Debug.Log("Analytics: " + customEventName + " {" + data + "}");
            // Always Ok here, whereas Unity can report failures such as NotInitialized or
            // AnalyticsDisabled.
            return AnalyticsResult.Ok;
        }
    }
}
