// Stand-in for the Unity engine: MonoBehaviour (messages by name, invokes, coroutines) and what coroutines wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine;

public class MonoBehaviour : Behaviour
{
    internal bool started;
    internal readonly List<Inv> invs = new List<Inv>();
    internal readonly List<Coroutine> cos = new List<Coroutine>();

    internal class Inv { public string name; public float at, rate; public bool repeat; }

    internal override void Hook(string message) => Msg.Call(this, message);
    internal override void Off() => cos.Clear();
    internal override void Kill() { invs.Clear(); base.Kill(); }

    public void Invoke(string methodName, float time) =>
        invs.Add(new Inv { name = methodName, at = Time.time + time });
    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        invs.Add(new Inv { name = methodName, at = Time.time + time, rate = repeatRate, repeat = true });
    public void CancelInvoke(string methodName) => invs.RemoveAll(i => i.name == methodName);
    public bool IsInvoking(string methodName) => invs.Exists(i => i.name == methodName);

    // Runs up to the first yield at once; the rest is stepped by the frames.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine(routine);
        // For an inactive object this stub logs and returns a finished coroutine; Unity logs an
        // error and returns null.
        if (!gameObject.activeInHierarchy) { Debug.Log("Coroutine not started: " + name + " is inactive"); c.done = true; return c; }
        cos.Add(c);
        c.Step();
        if (c.done) cos.Remove(c);
        return c;
    }

    public static void print(object message) => Debug.Log(message);

    // Invoke phase: each due call runs once a frame at most; a repeating one moves on by its rate.
    internal void RunInvokes()
    {
        foreach (var i in invs.ToArray())
        {
            if (destroyed || !invs.Contains(i) || Time.time < i.at) continue;
            if (i.repeat) i.at += Math.Max(i.rate, 0); else invs.Remove(i);
            Msg.Call(this, i.name);
        }
    }

    internal void RunCoroutines()
    {
        foreach (var c in cos.ToArray())
        {
            if (destroyed || !cos.Contains(c) || !c.Ready()) continue;
            c.Step();
            if (c.done) cos.Remove(c);
        }
    }
}

public sealed class Coroutine
{
    readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    object wait;
    float until;
    long frame;
    internal bool done;

    internal Coroutine(IEnumerator routine) => stack.Push(routine);

    internal bool Ready() => frame < Player.frames && (wait is WaitForSeconds ? Time.time >= until
        : wait is AsyncOperation op ? op.isDone : !(wait is Coroutine c) || c.done);

    internal void Step()
    {
        frame = Player.frames;
        while (stack.Count > 0)
        {
            var e = stack.Peek();
            if (!e.MoveNext()) { stack.Pop(); continue; }
            wait = e.Current;
            if (wait is IEnumerator nested) { stack.Push(nested); continue; }
            if (wait is WaitForSeconds w) until = Time.time + w.seconds;
            return;
        }
        done = true;
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class AsyncOperation
{
    public bool isDone { get; internal set; }
}

// Finds a method by name up the type chain of a game script (most derived first, private or not)
// and calls it, with the value when it takes one parameter.
static class Msg
{
    static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();

    internal static void Call(MonoBehaviour target, string name, object value = null)
    {
        var type = target.GetType();
        if (!found.TryGetValue((type, name), out var m))
        {
            for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            found[(type, name)] = m;
        }
        if (m == null) return;
        try { m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }
}
