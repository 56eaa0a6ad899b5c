/*
 * Runs the level's screen layer: it opens a random minigame for a house, shows floating gain
 * labels and the secrets text, and shows the win or lose view once. trySetup needs
 * LevelManager.currentManager and Models.Level.CurrentLevel in place. It subscribes to the day
 * tick, to speed changes and to every minigame's outcome, and it does this only on its first call.
 * On each tick the chat advances and the result is checked, and a pause or resume goes to the open
 * minigame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelUIManager : MonoBehaviour
{
    public static LevelUIManager currentManager;

    public Chat chat;
    // Each has a Minigame component; all inactive at start.
    public List<GameObject> minigameWindows;
    // Template: inactive, with MovingUpLabel, Text and Animator.
    public GameObject sumLabel;
    public GameObject secretsView;
    public WinLoseView winView;
    public WinLoseView loseView;

    public GameObject activeMinigameWindow;

    private bool isSetuped;
    private bool isShownResult;

    void Awake()
    {
        currentManager = this;
    }

    public void trySetup()
    {
        if (isSetuped) { return; }
        isSetuped = true;

        LevelManager.currentManager.tickDelegate += tick;
        LevelManager.currentManager.changeSpeedDelegate += changeSpeed;

        foreach (GameObject window in minigameWindows)
        {
            Minigame minigame = window.GetComponent<Minigame>();
            minigame.winMinigame += winMinigame;
            minigame.loseMinigame += endMinigame;
            minigame.skipMinigame += endMinigame;
        }

        chat.initDataMessages(Models.Level.CurrentLevel.chapterId, Models.Level.CurrentLevel.levelId);
    }

    public void startMinigameInHouse(GameObject house)
    {
        // Random.Range with int bounds excludes the upper one, so any window in the list can be
        // picked. Level interactions are disabled while the game runs.
        activeMinigameWindow = minigameWindows[Random.Range(0, minigameWindows.Count)];
        activeMinigameWindow.SetActive(true);
        activeMinigameWindow.GetComponent<Minigame>().resetGame(house);
        LevelManager.currentManager.disableAllInteractions = true;
    }

    public void showUpSumLabel(int gain)
    {
        // The clone is created beside the template and flagged as a clone, and the template itself
        // stays inactive. A gain of 3 shows "+3".
        GameObject label = Instantiate(sumLabel, sumLabel.transform.parent);
        label.GetComponent<MovingUpLabel>().isClone = true;
        label.GetComponent<Text>().text = "+" + gain;
        label.SetActive(true);
    }

    public void showSecretsView(string text)
    {
        secretsView.GetComponent<Text>().text = text;
        secretsView.SetActive(true);
    }

    private void tick()
    {
        chat.showNewMessage();

        Models.Level level = Models.Level.CurrentLevel;
        // isShownResult lets the view and its sound appear once, even though ticks keep coming
        // after the level ends.
        if (isShownResult || !(level.isWin || level.isLose)) { return; }
        isShownResult = true;

        WinLoseView view = level.isWin ? winView : loseView;
        view.restartLevel = LevelManager.currentManager.restartLevel;
        view.Level = level;
        view.gameObject.SetActive(true);
        if (level.isWin)
        {
            SoundManager.SharedManager.playWinGame();
        }
        else
        {
            SoundManager.SharedManager.playLoseGame();
        }
    }

    private void changeSpeed(bool paused)
    {
        if (activeMinigameWindow == null) { return; }
        Minigame minigame = activeMinigameWindow.GetComponent<Minigame>();
        if (paused)
        {
            minigame.pauseMinigame();
        }
        else
        {
            minigame.continueMinigame();
        }
    }

    private void winMinigame(GameObject house, MinigameType type)
    {
        endMinigame(house, type);
        // Only a won minigame infects the house. A loss or a skip just closes the window and
        // deselects the house.
        LevelHouseManager.currentManager.infectHouse(house);
    }

    /// <summary>
    /// Uses the window that startMinigameInHouse stored, then clears it, so changeSpeed ignores
    /// pauses while no game is open.
    /// </summary>
    private void endMinigame(GameObject house, MinigameType type)
    {
        activeMinigameWindow.SetActive(false);
        activeMinigameWindow = null;
        house.GetComponent<Animator>().SetBool("isSelected", false);
    }
}
