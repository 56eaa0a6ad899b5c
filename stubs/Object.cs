// Stand-in for the Unity engine: Object, GameObject, Component and Behaviour (activation, destruction, cloning).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    internal static int quiet; // > 0 while a scene or a clone is built: Awake/OnEnable wait for the end

    public virtual string name { get; set; }

    static bool Alive(Object o) => !(o is null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => Alive(o);
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// Destroys at once here, running OnDisable and OnDestroy inside the call; Unity defers
    /// destruction until after the current Update loop. Unity also refuses a Transform with an
    /// error, where this stub ignores it.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject g) GameObject.Kill(g);
        else if (obj is Component c && !(c is Transform)) c.Kill();
    }

    public static void DontDestroyOnLoad(Object target)
    {
        var g = target as GameObject ?? ((Component)target).gameObject;
        while (g.transform.parent != null) g = g.transform.parent.gameObject;
        g.scene.d.roots.Remove(g);
        (g.sd = SceneManager.ddol).roots.Add(g);
    }

    // Deep copy of a GameObject (or of a component's object): children, components, their fields.
    public static T Instantiate<T>(T original, Transform parent = null) where T : Object
    {
        var go = original as GameObject ?? ((Component)(Object)original).gameObject;
        var map = new Dictionary<Object, Object>();
        GameObject copy;
        quiet++;
        try
        {
            copy = Clone(go, map);
            copy.name = go.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c) CopyFields(c, (Component)kv.Value, map);
            if (parent != null) copy.transform.SetParent(parent);
        }
        finally { quiet--; }
        copy.RefreshAll();
        return (T)map[original];
    }

    static GameObject Clone(GameObject o, Dictionary<Object, Object> map)
    {
        var c = new GameObject(o.name, o.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
        c.activeSelf = o.activeSelf;
        map[o] = c;
        foreach (var k in o.comps) map[k] = k is Transform ? c.transform : c.AddComponent(k.GetType());
        foreach (Transform t in o.transform) Clone(t.gameObject, map).transform.SetParent(c.transform);
        return c;
    }

    // The fields of the game's own types and the public fields of engine components (never the
    // engine's bookkeeping); references into the copied hierarchy point at the copies.
    static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
    {
        if (from is Behaviour b) ((Behaviour)to).en = b.en;
        // Private fields of game scripts are copied too. Unity's Instantiate copies only
        // serialized fields, so there a clone's unserialized fields start as a new instance's.
        for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && (f.IsPublic || t.Assembly != typeof(Object).Assembly))
                {
                    var v = f.GetValue(from);
                    f.SetValue(to, v is Object o && map.TryGetValue(o, out var m) ? m : v);
                }
    }
}

public class GameObject : Object
{
    internal readonly List<Component> comps = new List<Component>();
    internal SceneData sd; // the scene of a root object
    internal bool dying;

    public GameObject(string name = "New Game Object", params Type[] components)
    {
        this.name = name;
        transform = (Transform)Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
        (sd = SceneManager.building ?? SceneManager.active).roots.Add(this);
        foreach (var t in components)
            if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
    }

    public Transform transform { get; }
    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy => activeSelf && !dying && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public Scene scene => transform.parent != null ? transform.parent.gameObject.scene : new Scene(sd);

    public void SetActive(bool value)
    {
        if (activeSelf == value) return;
        activeSelf = value;
        RefreshAll();
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public T GetComponentInParent<T>()
    {
        // Inactive objects are searched too; Unity's default call returns only components on
        // active objects.
        for (var t = transform; t != null; t = t.parent)
            if (t.gameObject.GetComponent(typeof(T)) is T found) return found;
        return default;
    }

    internal Component AddComponent(Type t)
    {
        var c = Attach((Component)Activator.CreateInstance(t, true));
        (c as Behaviour)?.Refresh();
        return c;
    }

    Component Attach(Component c)
    {
        c.gameObject = this;
        comps.Add(c);
        Component.all.Add(c);
        return c;
    }

    /// <summary>
    /// A name that no method answers is skipped silently here; Unity's SendMessage, which requires
    /// a receiver by default, logs an error.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        foreach (var c in comps.ToArray())
            if (c is MonoBehaviour m) Msg.Call(m, methodName, value);
    }

    // Brings the behaviours of this object and its children in line with their activity.
    internal void RefreshAll()
    {
        bool act = activeInHierarchy;
        foreach (var c in comps.ToArray())
            if (c is Behaviour b)
            {
                if (!act) b.Off();
                b.Refresh();
            }
        foreach (Transform t in transform) t.gameObject.RefreshAll();
    }

    // As Unity: OnDisable for all the hierarchies first, then OnDestroy, then they are gone.
    internal static void Kill(params GameObject[] roots)
    {
        roots = Array.FindAll(roots, g => !g.dying);
        foreach (var g in roots) g.dying = true;
        foreach (var g in roots) g.RefreshAll();
        foreach (var g in roots) g.Remove();
    }

    void Remove()
    {
        dying = true;
        foreach (var c in comps.ToArray()) if (!(c is Transform)) c.Kill();
        foreach (Transform t in transform) t.gameObject.Remove();
        if (transform.parent != null) transform.parent.kids.Remove(transform);
        else scene.d?.roots.Remove(this);
        Component.all.Remove(transform);
        destroyed = transform.destroyed = true;
    }
}

public class Component : Object
{
    internal static readonly List<Component> all = new List<Component>(); // oldest first

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

    internal virtual void Kill()
    {
        gameObject.comps.Remove(this);
        all.Remove(this);
        destroyed = true;
    }
}

public class Behaviour : Component
{
    internal bool en = true, live, awoken; // live: active and enabled, OnEnable called

    public bool enabled { get => en; set { en = value; Refresh(); } }

    internal void Refresh()
    {
        if (destroyed || quiet > 0) return;
        if (!awoken && gameObject.activeInHierarchy) { awoken = true; Hook("Awake"); }
        bool on = en && !destroyed && gameObject.activeInHierarchy;
        if (on != live) { live = on; Hook(on ? "OnEnable" : "OnDisable"); }
    }

    internal virtual void Hook(string message) { } // Awake, OnEnable, OnDisable, OnDestroy
    internal virtual void Off() { } // the object went inactive

    internal override void Kill()
    {
        if (live) { live = false; Hook("OnDisable"); }
        if (awoken) Hook("OnDestroy");
        Off();
        base.Kill();
    }
}
