// Stand-in for the AppsFlyer Unity SDK: rich events are logged.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer event " + eventName + ": " + string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value)));
    }
}
