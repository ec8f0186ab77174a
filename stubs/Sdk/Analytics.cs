// Stand-in for Unity Analytics: prints and records each custom event with its parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    /// <summary>
    /// This stub never fails: CustomEvent always returns Ok, while Unity Analytics can report
    /// failures.
    /// </summary>
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static readonly List<string> events = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var line = customEventName + (eventData == null ? "" : " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
            events.Add(line);
            Console.WriteLine("[analytics] " + line);
            return AnalyticsResult.Ok;
        }
    }
}
