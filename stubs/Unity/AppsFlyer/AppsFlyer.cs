// Stand-in for the AppsFlyer Unity SDK: rich events are logged and kept in TrackedEvents for tests.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
    public static readonly List<KeyValuePair<string, Dictionary<string, string>>> TrackedEvents = new List<KeyValuePair<string, Dictionary<string, string>>>();

    static AppsFlyer()
    {
        Engine.Resetting += TrackedEvents.Clear;
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("AppsFlyer event " + eventName + ": " + string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value)));
        TrackedEvents.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, new Dictionary<string, string>(eventValues)));
    }
}
