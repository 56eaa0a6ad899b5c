// Stand-in for the Unity engine: Animator (bool parameters, a clock per state, one event per state) and Animation.
using System.Collections.Generic;

namespace UnityEngine;

public class Animator : Behaviour
{
    public float speed = 1;
    // The controller, filled by the scene: the event of each state, keyed by its bool parameter
    // ("" = the state shown when no bool is true).
    public Dictionary<string, AnimationEvent> events = new Dictionary<string, AnimationEvent>();

    readonly List<string> trueBools = new List<string>(); // in the order they were set true
    string state = "";
    float clock;
    bool fired;

    public bool GetBool(string name) => trueBools.Contains(name);

    public void SetBool(string name, bool value)
    {
        trueBools.Remove(name);
        if (value) trueBools.Add(name);
        var next = trueBools.Count > 0 ? trueBools[trueBools.Count - 1] : "";
        if (next != state) { state = next; Restart(); }
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
        new AnimatorStateInfo { normalizedTime = clock / (events.TryGetValue(state, out var e) ? e.time : 1) };

    void Restart() { clock = 0; fired = false; }

    internal override void Hook(string message) { if (message == "OnEnable") Restart(); }
    internal override void Off() { trueBools.Clear(); state = ""; } // reset, as on disable

    // Animator phase of a frame.
    internal void Step()
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        clock += Time.deltaTime * speed;
        if (!fired && events.TryGetValue(state, out var e) && clock >= e.time)
        {
            fired = true;
            gameObject.SendMessage(e.functionName, e.intParameter);
        }
    }
}

public struct AnimatorStateInfo
{
    public float normalizedTime;
}

public class AnimationEvent
{
    public string functionName;
    public int intParameter;
    public float time;
}

public class Animation : Behaviour { }
