using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the level as the host does: the program's start, frames, touches and button clicks.
/// </summary>
static class Host
{
    public static Models.Level level { get { return Models.Level.CurrentLevel; } }

    public static LevelManager start()
    {
        // As the level menu does before it sets up a level.
        Models.Level.CurrentLevel = null;
        // A fixed seed makes the random choices of men and minigames repeat from run to run.
        UnityEngine.Random.InitState(7);
        // Input is static and outlives a test, so it is cleared before every start.
        Player.touches.Clear();
        Player.axes.Clear();
        var manager = Program.startLevel();
        // One frame runs the pending Start calls before the test looks at anything.
        frame();
        return manager;
    }

    public static void frame() { Player.frame(Program.frameTime); }

    public static void run(float seconds) { Player.run(seconds, Program.frameTime); }

    public static bool runUntil(Func<bool> done, float seconds)
    {
        // done is checked before each frame, so it returns false only if time ran out.
        for (float time = 0; time < seconds && !done(); time += Program.frameTime)
        {
            frame();
        }
        return done();
    }

    /// <summary>
    /// A tap takes two frames, Began then Ended, and leaves no touch behind for the next frame.
    /// </summary>
    public static void tap(Vector2 position)
    {
        Player.touches.Add(new Touch { phase = TouchPhase.Began, position = position });
        frame();
        Player.touches[0] = new Touch { phase = TouchPhase.Ended, position = position };
        frame();
        Player.touches.Clear();
    }

    /// <summary>
    /// The object is selected first, as a real press does, so a listener that reads the selection
    /// sees it.
    /// </summary>
    public static void click(GameObject obj)
    {
        EventSystem.current.SetSelectedGameObject(obj);
        obj.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// The first name is a root of the active scene; an unknown name throws.
    /// </summary>
    public static GameObject find(string path)
    {
        var names = path.Split('/');
        var obj = SceneManager.GetActiveScene().GetRootGameObjects().First(root => root.name == names[0]);
        foreach (var name in names.Skip(1))
        {
            obj = obj.transform.Find(name).gameObject;
        }
        return obj;
    }

    /// <summary>
    /// Only active children count, since an inactive one is a pooled man out of play.
    /// </summary>
    public static List<Man> men(TypeMan type)
    {
        var result = new List<Man>();
        foreach (Transform child in find("MenPooler").transform)
        {
            if (child.gameObject.activeSelf && child.GetComponent<Man>().Type == type)
            {
                result.Add(child.GetComponent<Man>());
            }
        }
        return result;
    }

    public static GameObject activeWindow { get { return LevelUIManager.currentManager.activeMinigameWindow; } }

    /// <summary>
    /// Index 0, 1 and 2 give x of -6, 0 and 6, all at y 4.
    /// </summary>
    public static Vector2 house(int index) { return new Vector2(-6 + index * 6, 4); }

    /// <summary>
    /// Taps the house until the random minigame is a T that accept takes, skipping the others.
    /// </summary>
    public static T openMinigame<T>(int houseIndex, Func<T, bool> accept = null) where T : Minigame
    {
        // Taps on a house are refused until the level has settled.
        runUntil(() => LevelManager.currentManager.tapHouseEnabled, 2);
        for (int attempt = 0; attempt < 80; attempt++)
        {
            tap(house(houseIndex));
            frame();
            var minigame = activeWindow.GetComponent<T>();
            if (minigame != null && (accept == null || accept(minigame)))
            {
                return minigame;
            }
            // Closed before any play, a minigame is skipped rather than lost, so the house stays
            // free for the next try.
            activeWindow.GetComponent<Minigame>().tapClose();
        }
        throw new InvalidOperationException("no " + typeof(T).Name);
    }

    public static string text(GameObject obj) { return obj.GetComponent<Text>().text; }

    public static void noAutoInfection()
    {
        // With both chances at 0, phones get infected only by taps.
        level.virus.propagation.bluetooth.chance = 0;
        level.virus.propagation.network.chance = 0;
    }
}
