/*
 * Drives the settings menu's sound and language buttons. The language label names the language a
 * click would switch to, so langClick changes to nextLang and then relabels with the one after it.
 * soundClick flips the shared mute state and swaps the volume sprite to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {
	public GameObject volumeButton;
	public GameObject langButton;
	public Sprite unmuted;
	public Sprite muted;
	// Use this for initialization
	void Start () {
		if (langButton != null) {
			langButton.GetComponent<Text>().text = LocalizationManager.SharedManager.nextLang().ToUpper();
		}
		if (GetComponent<Button>() != null) {
			GetComponent<Button>().onClick.AddListener(settingsButtonClick);
		}
		updateSoundImage ();
		      
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void langClick () {
		LocalizationManager.SharedManager.changeLangTo(LocalizationManager.SharedManager.nextLang());
		langButton.GetComponent<Text>().text = LocalizationManager.SharedManager.nextLang().ToUpper();
		SoundManager.SharedManager.playClick();
	}

	public void soundClick () {
		SoundManager.SharedManager.Muted = !SoundManager.SharedManager.Muted;
		SoundManager.SharedManager.playClick();
		updateSoundImage ();
	}

	private void updateSoundImage () {
		if (SoundManager.SharedManager.Muted) {
			volumeButton.GetComponent<UnityEngine.UI.Image>().sprite = muted;
		} else {
			volumeButton.GetComponent<UnityEngine.UI.Image>().sprite = unmuted;
		}
	}

	public void settingsButtonClick () {
		// Toggles the animator's isSelected flag, so alternate presses set it true and false.
		GetComponent<Animator>().SetBool("isSelected", !GetComponent<Animator>().GetBool("isSelected"));
		SoundManager.SharedManager.playClick();
	}
}
