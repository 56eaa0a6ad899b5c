/*
 * Plays an infection animation across a house's windows one at a time. Start registers every child
 * named like "window", gives it its index and starts the first window. Each window's
 * end-of-animation event moves on to the next window until all are infected.
 */
using System.Collections.Generic;
using UnityEngine;

public class WifiHouseExample : MonoBehaviour
{
    int countWindows;
    int infectedWindows;

    List<GameObject> windows = new List<GameObject>();

    // Use this for initialization
    void Start()
    {
        foreach (Transform child in transform) {
            if (child.gameObject.name.ToLower().Contains("window")) {
                child.GetComponent<Window>().animationEnd += endAnimationWindow;
                // Windows get indexes 0, 1, 2… in child order, and the first argument is always 0.
                child.GetComponent<Window>().setupIndexes(0, countWindows);   
                windows.Add(child.gameObject);
                countWindows++;
            }
        }
        infectWindow();

    }

    void OnDisable()
    {

    }

    void OnEnable()
    {
        // Runs again on each enable, restarting the current window's animation flag.
        infectWindow();
    }

    void Update()
    {

    }

    void infectWindow() { 
        // Once the counter reaches the window count, the sequence stops, so no index goes out of
        // range.
        if (infectedWindows >= countWindows) {
            return;   
        }
        windows[infectedWindows].GetComponent<Animator>().SetBool("isInfected", true);
    }

    void endAnimationWindow(int houseIndex, int windowIndex, bool isHealthing) {
        infectedWindows++;
        infectWindow();   
    }
}
