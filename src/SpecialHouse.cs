/*
 * Exposes one special house's progress in the current level's data by index, clamping writes at
 * 100: setting 130 stores 100, while values below zero are kept.
 */
using UnityEngine;

public class SpecialHouse : MonoBehaviour {
	public bool isSetup = false;
	private int index;

	public float progress {
		get {
			return Models.Level.CurrentLevel.specialHouses[index].progress;
		} set {
			Models.Level.CurrentLevel.specialHouses[index].progress = value;
			if (Models.Level.CurrentLevel.specialHouses[index].progress > 100) {
				Models.Level.CurrentLevel.specialHouses[index].progress = 100;
			}
		}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setup(int index) {
		this.index = index;
		isSetup = true;
	}
}
