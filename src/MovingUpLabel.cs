using UnityEngine;

public class MovingUpLabel : MonoBehaviour {
	public bool isClone;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnDisable() {
		if (isClone) {
			animationEnd();
		}
	}

	void animationEnd() {
		Destroy(gameObject);
	}
}
