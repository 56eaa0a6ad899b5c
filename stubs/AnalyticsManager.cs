// Stand-in for the analytics service: records the level events it is sent.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager
{
    public static readonly AnalyticsManager SharedManager = new AnalyticsManager();
    public readonly List<string> events = new List<string>();

    public void didPlayLevelEvent() => send("playLevel");
    public void didWinLevelEvent() => send("winLevel");
    public void didLoseLevelEvent() => send("loseLevel");

    void send(string name) { events.Add(name); Debug.Log("Analytics: " + name); }
}
