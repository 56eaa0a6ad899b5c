/*
 * Runs a timing minigame in which the player stops a moving red indicator over walls placed at
 * random. Each reset shows every wall again at a random horizontal position, and tapStop hides any
 * active wall under the indicator. Taps are ignored while a hit or miss animation is still
 * playing, and the game is won when no wall remains. Pausing also freezes the indicator animator
 * and the wall animation, on top of the base timer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class PasswordMinigame : Minigame
{
    public GameObject wallsContainer;

    public GameObject submitButton;
    public GameObject redIndicator;

    public List<GameObject> walls;

    // Use this for initialization
    void Start()
    {
        setup();
    }

    protected override void setup()
    {
        if (minimumTime == 0) {
            minimumTime = 6;
        }
        type = MinigameType.Tapper;
        base.setup();
    }

    void Update()
    {

    }

    public override void resetGame(GameObject house)
    {
        base.resetGame(house);
        if (!isSetuped) {
            return;
        }
        foreach (GameObject wall in walls) {
            wall.SetActive(true);
            float width = wall.transform.parent.gameObject.GetComponent<RectTransform>().rect.size.x;
            // The position is drawn across the parent's full width, centred on zero.
            float position = Random.Range(-width / 2, width / 2);
            wall.GetComponent<RectTransform>().anchoredPosition = new Vector2(position, wall.GetComponent<RectTransform>().anchoredPosition.y);
        }
    }

    public override void pauseMinigame()
    {
        base.pauseMinigame();
        redIndicator.GetComponent<Animator>().speed = 0;
        wallsContainer.GetComponent<Animation>().enabled = false;
    }

    public override void continueMinigame() 
    {
        base.continueMinigame();
        redIndicator.GetComponent<Animator>().speed = 1;
        wallsContainer.GetComponent<Animation>().enabled = true;
    }

    public void tapStop() {
        if (isPaused) {
            return;
        }
        if (!isFinishAnimation()) {
            return;
        }
        didPlayed = true;
        SoundManager.SharedManager.playClick();
        bool isWin = false;
        foreach (GameObject wall in walls) {
            // The wall's rectangle is built around its anchored position, treating that point as
            // the centre.
            Rect wallRect = new Rect(wall.GetComponent<RectTransform>().anchoredPosition - wall.GetComponent<RectTransform>().rect.size / 2, wall.GetComponent<RectTransform>().rect.size);
            if (wall.activeSelf) {
                // Only the indicator's x is tested, at y = 0, so a hit depends on horizontal
                // overlap alone.
                if (wallRect.Contains(new Vector2(redIndicator.GetComponent<RectTransform>().anchoredPosition.x, 0))) {
                    wall.SetActive(false);
                    isWin = true;
                }
            }
        }
        // The animator flag set here blocks further taps until isFinishAnimation sees the clip
        // finish.
        if (isWin) {
            animator.SetBool("isWin", true);
        } else {
            animator.SetBool("isLose", true);
        }
        if (!walls.Exists(x => x.activeSelf))
        {
            endGame(true);
        }
    }

    /// <summary>
    /// Returns true once the active win or lose clip has reached its end, clearing that flag. It
    /// also returns true when neither flag is set, and false while a clip is still playing.
    /// </summary>
    public bool isFinishAnimation() {
        if (animator.GetBool("isWin")) {
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1) {
                animator.SetBool("isWin", false);
                return true;
            }
        }
        if (animator.GetBool("isLose")) {
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                Debug.Log("time " + animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
                animator.SetBool("isLose", false);
                return true;
            }
        }
        return !(animator.GetBool("isWin") || animator.GetBool("isLose"));
    }
}
