// Stand-in for the Unity engine: scenes, loaded at once from the builds registered with Player.addScene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

internal class SceneData
{
    public string name;
    public bool loaded = true;
    public readonly List<GameObject> roots = new List<GameObject>();
}

public struct Scene
{
    internal readonly SceneData d;
    internal Scene(SceneData d) => this.d = d;

    public string name => d?.name;
    public bool isLoaded => d != null && d.loaded;
    public bool IsValid() => d != null;
    public GameObject[] GetRootGameObjects() => d == null ? new GameObject[0] : d.roots.ToArray();

    public static bool operator ==(Scene a, Scene b) => a.d == b.d;
    public static bool operator !=(Scene a, Scene b) => a.d != b.d;
    public override bool Equals(object o) => o is Scene s && s.d == d;
    public override int GetHashCode() => d == null ? 0 : d.GetHashCode();
}

public enum LoadSceneMode { Single, Additive }

public static class SceneManager
{
    static readonly List<SceneData> loaded = new List<SceneData> { new SceneData { name = "" } };
    internal static SceneData active = loaded[0], building;
    internal static readonly SceneData ddol = new SceneData { name = "DontDestroyOnLoad" };

    public static event UnityAction<Scene, Scene> activeSceneChanged;

    public static Scene GetActiveScene() => new Scene(active);
    public static Scene GetSceneByName(string name) => new Scene(loaded.Find(s => s.name == name));

    public static bool SetActiveScene(Scene scene)
    {
        if (!scene.isLoaded || scene.d == ddol) return false;
        var old = active;
        active = scene.d;
        if (old != active) activeSceneChanged?.Invoke(new Scene(old), scene);
        return true;
    }

    // Loads at once: Single first destroys every loaded scene (kept objects stay), then the scene is
    // built, its objects woken (Awake, OnEnable), and made active.
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
    {
        if (!Player.scenes.TryGetValue(sceneName, out var build)) throw new ArgumentException("Scene not in the build: " + sceneName);
        if (mode == LoadSceneMode.Single)
        {
            GameObject.Kill(loaded.SelectMany(s => s.roots).ToArray());
            loaded.ForEach(s => s.loaded = false);
            loaded.Clear();
        }
        var scene = new SceneData { name = sceneName };
        loaded.Add(scene);
        var outer = building;
        building = scene;
        try
        {
            Object.quiet++;
            try { build(); } finally { Object.quiet--; }
            foreach (var root in scene.roots.ToArray()) root.RefreshAll();
        }
        finally { building = outer; }
        if (mode == LoadSceneMode.Single) SetActiveScene(new Scene(scene));
        return new AsyncOperation { isDone = true };
    }
}
