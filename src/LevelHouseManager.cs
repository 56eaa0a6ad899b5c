/*
 * Tracks the houses and their windows and keeps the level's per-house window counts in step with
 * window animations. Awake takes the houses from the container's children. Start takes each
 * house's window children, gives each window its indexes and subscribes to its animation end, then
 * calls trySetup; Update repeats the call, and it sizes the level's houses once both the level and
 * the level manager exist. Infection and healing only set Animator bools, and only the end
 * callback changes the level's counts and the infected set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using HackmeGameUtils;

public class LevelHouseManager : MonoBehaviour
{
    public static LevelHouseManager currentManager;

    public GameObject housesContainer;
    public List<GameObject> Houses = new List<GameObject>();

    public bool isSetuped = false;

    // Windows per house, in child order.
    private List<List<GameObject>> windows = new List<List<GameObject>>();
    // Windows whose infection has ended; the animator bools tell what is in progress.
    private HashSet<GameObject> infectedWindows = new HashSet<GameObject>();

    void Awake()
    {
        currentManager = this;
        Houses = Utils.childrenGameObjects(housesContainer);
    }

    void Start()
    {
        for (int h = 0; h < Houses.Count; h++)
        {
            // Only children whose lowercased name contains "window" count, and w is the position
            // among those. E.g. house0's window0 and window1 get indexes (0, 0) and (0, 1).
            List<GameObject> houseWindows = Utils.childrenGameObjects(Houses[h]).FindAll(obj => obj.name.ToLower().Contains("window"));
            for (int w = 0; w < houseWindows.Count; w++)
            {
                houseWindows[w].GetComponent<Window>().setupIndexes(h, w);
                houseWindows[w].GetComponent<Window>().animationEnd += endAnimationWindow;
            }
            windows.Add(houseWindows);
        }

        trySetup();
    }

    void OnDestroy()
    {
        currentManager = null;
    }

    void Update()
    {
        trySetup();
    }

    public void infectHouse(GameObject house)
    {
        foreach (GameObject window in windows[Houses.IndexOf(house)])
        {
            Animator animator = window.GetComponent<Animator>();
            // Windows already infected, or already animating into infection, are left alone, so a
            // second win on the same house starts nothing new.
            if (!infectedWindows.Contains(window) && !animator.GetBool("isInfected"))
            {
                animator.SetBool("isInfected", true);
            }
        }
    }

    public void doHealthWindows(int count)
    {
        // Starts healing on at most count windows and skips those already healing. E.g. with count
        // 2 and three infected windows, one of them already healing, the other two start.
        foreach (GameObject window in infectedWindows)
        {
            if (count <= 0) { return; }
            Animator animator = window.GetComponent<Animator>();
            if (!animator.GetBool("isHealthing"))
            {
                animator.SetBool("isHealthing", true);
                count--;
            }
        }
    }

    private void trySetup()
    {
        // Set up once, when both the level and the level manager exist.
        if (isSetuped == false && Models.Level.CurrentLevel != null && LevelManager.currentManager != null)
        {
            Models.Level level = Models.Level.CurrentLevel;
            // The level's houses are rebuilt only when missing or of a different count, so state
            // the level already holds is kept.
            if (level.houses == null || level.houses.Count != Houses.Count)
            {
                level.setupHouses(windows.Select(w => w.Count).ToList());
            }
            isSetuped = true;
        }
    }

    private void endAnimationWindow(int houseIndex, int windowIndex, bool isHealthing)
    {
        GameObject window = windows[houseIndex][windowIndex];
        if (isHealthing)
        {
            // The level's count drops first. The window then leaves the set, so infectHouse can
            // target it again.
            Models.Level.CurrentLevel.healWindow(houseIndex);
            window.GetComponent<Animator>().SetBool("isHealthing", false);
            window.GetComponent<Animator>().SetBool("isInfected", false);
            infectedWindows.Remove(window);
        }
        else
        {
            Models.Level.CurrentLevel.infectWindow(houseIndex);
            infectedWindows.Add(window);
        }
    }
}
