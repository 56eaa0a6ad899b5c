/*
 * Lets a window object report the end of its infect or heal animation, together with the house and
 * window indexes given to setupIndexes.
 */
using UnityEngine;

public class Window : MonoBehaviour {
	public WindowInfectAnimationEnd animationEnd;
	private int houseIndex;
	private int windowIndex;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnEnable() {
	}

	public void setupIndexes (int houseIndex, int windowIndex) {
		this.houseIndex = houseIndex;
		this.windowIndex = windowIndex;
	}

	/// <summary>
	/// Only 1 counts as healing, and any other value reports false; nothing happens without a
	/// subscriber.
	/// </summary>
	public void endAnimation(int isHealthing) {
		if (animationEnd != null) {
			animationEnd(houseIndex, windowIndex, isHealthing == 1);
		}
	}
}

public delegate void WindowInfectAnimationEnd(int houseIndex, int windowIndex, bool isHealthing);
