// Stand-in for the Unity engine: the Player, the host side that holds the build settings, feeds input and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Player
{
    internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static long frames;

    // The host's input, read by Input.
    public static List<Touch> touches = new List<Touch>();
    public static Dictionary<string, float> axes = new Dictionary<string, float>();

    // The build settings: a scene is the code that creates its root objects.
    public static void addScene(string name, Action build) => scenes[name] = build;

    // One frame: time, physics, pending Starts, Updates, invokes, coroutines, animators.
    public static void frame(float deltaTime)
    {
        frames++;
        Time.Advance(deltaTime);
        foreach (var b in Live<Rigidbody2D>()) if (b.gameObject.activeInHierarchy) Physics2D.Step(b);
        foreach (var m in Live<MonoBehaviour>()) if (m.live && !m.started) { m.started = true; Msg.Call(m, "Start"); }
        foreach (var m in Live<MonoBehaviour>()) if (m.live && m.started) Msg.Call(m, "Update");
        foreach (var m in Live<MonoBehaviour>()) m.RunInvokes();
        foreach (var m in Live<MonoBehaviour>()) m.RunCoroutines();
        foreach (var a in Live<Animator>()) a.Step();
    }

    // Frames of step (the last one shorter if need be) until that much unscaled time has passed.
    public static void run(float seconds, float step = 0.05f)
    {
        for (double left = seconds; left > 1e-6; left -= step) frame((float)Math.Min(step, left));
    }

    // A snapshot; the ones destroyed while it is walked are skipped.
    static IEnumerable<T> Live<T>() where T : Component => Component.all.OfType<T>().ToArray().Where(c => !c.destroyed);
}
