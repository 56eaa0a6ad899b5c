/*
 * restart invokes the restartLevel delegate, which throws when none is assigned.
 */
using UnityEngine;

public class PauseMenuManager : MonoBehaviour
{
    public string sceneLevelName;
    public RestartLevel restartLevel;

    public void restart()
    {
        restartLevel();
    }
}
