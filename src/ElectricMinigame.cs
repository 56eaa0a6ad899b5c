/*
 * Runs a minigame where the player object must touch every point object while avoiding enemy
 * walls. setup subscribes to the player's trigger, collision and touch events. resetGame puts the
 * player at a random begin point and reactivates all points, and the game ends as won once no
 * point remains active.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElectricMinigame : Minigame {
	public ElectricMinigamePlayer player;
	public List<GameObject> pointObjects;
	public List<GameObject> enemyWalls;
	public List<RectTransform> beginPoints;
	// Use this for initialization
	void Start () {
		setup ();
	}

	protected override void setup () {
		base.setup();
		type = MinigameType.Electric;
		// Keeps a value set on the component and falls back to 15 only when none is set.
		if (minimumTime == 0) {
			minimumTime = 15;
		}
		player.onTriggerEnter += onPlayerTriggerEnter;
		player.onCollisionEnter += onPlayerCollisionEnter;
		player.onTouch += onTouch;
	}

	void OnDisable() {
		LevelManager.currentManager.disableAllInteractions = false;
		player.VirtualJoystick.OnPointerUp(null);
	}

	override public void resetGame (GameObject house) {
		base.resetGame(house);
		Vector2 startPosition = beginPoints[Random.Range(0, beginPoints.Count)].anchoredPosition;
		player.gameObject.GetComponent<RectTransform>().anchoredPosition = startPosition;
		foreach (GameObject point in pointObjects) {
			point.SetActive(true);
		}
	}

	protected override void decreaseTime () {
		base.decreaseTime ();
		if (player.pauseSeconds > 0) {
			player.pauseSeconds--;
		}
	}
	void onPlayerCollisionEnter (GameObject obj) {
		// Hitting an enemy wall while maximumTime is above zero pauses the player for 2 seconds,
		// counted down once per decreaseTime call.
		if (enemyWalls.Contains(obj) && maximumTime > 0) {
			player.pauseSeconds = 2;
		}
	}

	void onTouch () {
		didPlayed = true;
	}

	void onPlayerTriggerEnter (GameObject obj) {
		if (pointObjects.Contains(obj)) {
			obj.SetActive(false);
		}
		if (!pointObjects.Exists(x => x.activeSelf)) {
			endGame(true, false);
		}

	}

	public override void pauseMinigame () {
		base.pauseMinigame ();
		player.isPaused = isPaused;
	}

	public override void continueMinigame () {
		base.continueMinigame ();
		player.isPaused = isPaused;
	}
}
