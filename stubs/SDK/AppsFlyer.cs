// Stand-in for the AppsFlyer Unity SDK facade (attribution/analytics events).
using System.Collections.Generic;

public class AppsFlyer
{
    // Each tracked event as (event name, values), in call order.
    internal static List<KeyValuePair<string, Dictionary<string, string>>> Events = new List<KeyValuePair<string, Dictionary<string, string>>>();

    static AppsFlyer()
    {
        UnityEngine.Engine.Resetting += ResetState;
    }

    private static void ResetState()
    {
        Events.Clear();
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Events.Add(new KeyValuePair<string, Dictionary<string, string>>(eventName, eventValues));
    }
}
