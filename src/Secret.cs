/*
 * Base for a level secret bound by index to an entry of the current level's secrets list; setup
 * must set that index before isOpened is used, and didOpen marks the entry opened and notifies the
 * secrets manager.
 */
using UnityEngine;
using Models;

public class Secret : MonoBehaviour {
	protected int index;
	protected bool isSetuped;

	protected bool isOpened {
		get {
			return Level.CurrentLevel.secrets[index].isOpened;
		}
		set {
			Level.CurrentLevel.secrets[index].isOpened = value;
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public virtual void setup(int index) {
		this.index = index;
		isSetuped = true;
	}

	protected virtual void didOpen() {
		isOpened = true;
		LevelSecretsManager.currentManager.didOpenSecret(index);
	}
}
