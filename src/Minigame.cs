/*
 * Base class for the timed minigames: it holds the countdown, the pause state and the win, lose
 * and skip callbacks. resetGame stores the house and, once setup has run, starts a once-per-second
 * decreaseTime timer whose length is scaled by the level's infection and virus data. If resetGame
 * comes before setup, the house is kept and setup replays the reset. endGame stops the timer and
 * reports through one of the three MinigameEnd delegates, passing the house and the game type.
 */
using UnityEngine;
using UnityEngine.UI;
using HackmeGameUtils;

public class Minigame : MonoBehaviour {

    public int minimumTime;
    public int maximumTime;
    protected MinigameType type;

    public GameObject closeButton;

    public MinigameEnd winMinigame;
    public MinigameEnd loseMinigame;
    public MinigameEnd skipMinigame;

    public GameObject timeLabel;

    GameObject house;
    protected bool isPaused;
    protected bool didPlayed;
    protected bool isSetuped;
    protected int countSeconds;

    protected Animator animator;

    bool tapClosed;

	// Use this for initialization
	void Start () {

    }

    /// <summary>
    /// Subclasses set their own defaults and then call this. A maximumTime of 0 becomes 30, and a
    /// stored house means a reset came early and is run now.
    /// </summary>
    protected virtual void setup() {
        isSetuped = true;
        animator = GetComponent<Animator>();
        if (maximumTime == 0) {
            maximumTime = 30;
        }
        if (house != null) {
            resetGame(house);
        }
    }

    public virtual void pauseMinigame() {
        CancelInvoke("decreaseTime");
        isPaused = true;
    }
    public virtual void continueMinigame() {
        isPaused = false;
        // The timer is restarted only if time remains and it is not already running, so pausing
        // and resuming never doubles the tick rate.
        if (countSeconds > 0 && !IsInvoking("decreaseTime")) {
            InvokeRepeating("decreaseTime", 0, 1);
        }
    }

    void OnDisable()
    {
        CancelInvoke("decreaseTime");
    }

    public virtual void resetGame(GameObject house) {
        this.house = house;
        tapClosed = false;
        if (!isSetuped) {
            return;
        }
        stopWinLoseAnimations();
        isPaused = false;
        didPlayed = false;
        // Time left grows with the share not infected. For example, 40% infected, maximumTime 30
        // and a coefficient of 1 give 60*30*1/100 = 18 seconds. The result is then clamped, lower
        // bound first, so maximumTime wins if minimumTime is larger.
        countSeconds = (int)((100 - Models.Level.CurrentLevel.procentInfected()) * maximumTime * Models.Level.CurrentLevel.virus.increaseMinigameCoef() / 100.0f);
        if (countSeconds < minimumTime) {
            countSeconds = minimumTime;
        }
        if (countSeconds > maximumTime) {
            countSeconds = maximumTime;
        }
        if (maximumTime > 0) {
            InvokeRepeating("decreaseTime", 0, 1);
            timeLabel.GetComponent<Text>().text = countSeconds.ToString();
        } else {
            timeLabel.GetComponent<Text>().text = string.Empty;
        }

    }

    /// <summary>
    /// Each tick takes off one second and updates the label, and reaching exactly zero loses the
    /// game.
    /// </summary>
    protected virtual void decreaseTime() {
        countSeconds--;
        timeLabel.GetComponent<Text>().text = countSeconds.ToString();
        if (countSeconds == 0) {
            endGame(false);
        }
    }

    /// <summary>
    /// A skip reports at once. A win or loss first sets the matching animator flag and reports
    /// after 0.5 seconds, and house is cleared only after the callback has run.
    /// </summary>
    public void endGame(bool isWin, bool isSkip = false) {
        CancelInvoke("decreaseTime");
        LevelManager.currentManager.disableAllInteractions = false;
        if (isSkip)
        {
            skipMinigame(house, type);
            house = null;
        }
        else
        {
            if (isWin)
            {
                animator.SetBool("isWin", true);
                StartCoroutine(Utils.asyncActionWithDelay(0.5f, () =>
                {
                    winMinigame(house, type);
                    SoundManager.SharedManager.playWinMiniGame();
                    house = null;
                }));
            }
            else
            {
                animator.SetBool("isLose", true);
                StartCoroutine(Utils.asyncActionWithDelay(0.5f, () =>
                {
                    loseMinigame(house, type);
                    house = null;
                }));
            }
        }
    }

    /// <summary>
    /// The tapClosed guard ignores repeated taps until the next resetGame. Closing after any
    /// interaction counts as a loss, and closing before any is a skip.
    /// </summary>
    public void tapClose() {
        if (tapClosed) {
            return;
        }
        tapClosed = true;
        if (didPlayed) {
            endGame(false);
        } else {
            endGame(false, true);
        }
        SoundManager.SharedManager.playClick();
    }


    public void stopWinLoseAnimations() {
        animator.SetBool("isWin", false);
        animator.SetBool("isLose", false);
    }
}

public enum MinigameType { Electric, Logic, Tapper }
public delegate void MinigameEnd(GameObject house, MinigameType type);
