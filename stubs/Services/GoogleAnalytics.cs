// Stand-in for the analytics service: OBTAVEL.AnalyticsLog.GoogleAnalytics (logs the event).
using UnityEngine;

namespace OBTAVEL.AnalyticsLog
{
    public static class GoogleAnalytics
    {
        public static void LogEvent(string category, string action, string label)
        {
            Host.Log("analytics " + category + " | " + action + " | " + label);
        }
    }
}
