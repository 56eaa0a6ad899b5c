/*
 * Builds a scrolling chat log on a Text component from localized JSON message pools.
 * initDataMessages must run first: it loads the main pool for the selected language and an
 * optional per-level special pool, and until then showNewMessage does nothing. Each new message
 * gets a random username and either a special achievement line or a line from the pools unlocked
 * by the current level's infections and profit upgrades. The log is then trimmed, and Update is
 * asked to scroll.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Models;

[System.Serializable]
public class ChatMainData {
	public string[] justTalk;
	public string[] usernames;
	public string[] startInfecting;
	public string[] spam1;
	public string[] spam2;
	public string[] spam3;
	public string[] thief1;
	public string[] thief2;
	public string[] thief3;
	public string[] control1;
	public string[] control2;
	public string[] control3;
}

[System.Serializable]
public class ChatSpecialData {
	public string[] special;
	public string[] achivements;
}

public class Chat : MonoBehaviour {
	public GameObject scrollRect;
	private ChatMainData mainData;
	private ChatSpecialData specialData;

	private bool isInit = false;
	private ScrollRect scrollComp;
	private Text textComp;
	/// <summary>
	/// Set by showNewMessage and consumed once by the next Update, which moves the scroll position
	/// near the bottom.
	/// </summary>
	private bool forceUpdateScroll;
    public Image notReadImage;
    public Animator chatAnimator;

	// Use this for initialization
	void Start () {
		scrollComp = scrollRect.GetComponent<ScrollRect>();
		textComp = GetComponent<Text>();
	}

	public void changeScroll() {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (forceUpdateScroll) {
			scrollComp.verticalNormalizedPosition = 0.05f;
			forceUpdateScroll = false;
		}
	}

	public void showSpecialMessage() {
	}

	public void showNewMessage() {
		if (!isInit) {
			return;
		}
		int r = Random.Range(0, mainData.usernames.Length);
		string login = mainData.usernames[r];
		// Without special data, r (0–99) can never exceed 100, so only simple messages appear;
		// with it, r values 81–99 give a special line, 19 times in 100.
		int numberSpecial = 100;
		if (specialData != null) {
			numberSpecial = 80;
		}
		r = Random.Range(0, 100);
		bool specialMessage = r > numberSpecial;
		if (specialMessage) {
			showAchivementMessage(login);
		} else {
			showSimpleMessage(login);
		}
		// Keeps only the last 1000 characters, then cuts up to the first "<color" so the log does
		// not start inside a half-cut rich-text tag.
		if (textComp.text.Length > 1000) {
			string result = textComp.text.Substring(textComp.text.Length - 1000);
			textComp.text = clearStringFromInvalidTags (result);
		}
		forceUpdateScroll = true;
        // The unread marker shows only while the chat panel's animator reports isShowingChat as
        // false.
        notReadImage.enabled = !chatAnimator.GetBool("isShowingChat");
	}

	public void initDataMessages(string chapterId, string levelId) {
		TextAsset bindData = (TextAsset)Resources.Load("Localization/Chat/" + LocalizationManager.SharedManager.selectedLanguage + "/main", typeof(TextAsset));  //loading and directing from localized resources
		mainData = JsonUtility.FromJson<ChatMainData>(bindData.text);
		bindData = (TextAsset)Resources.Load("Localization/Chat/" + LocalizationManager.SharedManager.selectedLanguage + "/" + chapterId + "/" + levelId, typeof(TextAsset));  //loading and directing from localized resources
		// The per-level file may not exist, in which case specialData stays null and
		// showNewMessage never picks special lines.
		if (bindData != null) {
			specialData = JsonUtility.FromJson<ChatSpecialData>(bindData.text);
		}
		isInit = true;
	}

	private string clearStringFromInvalidTags (string str) {
		int localIndex = str.IndexOf ("<color");
		return str.Substring(localIndex);
	}

	private void showSimpleMessage(string login) {
		string[] avail = availableMessages ();
		int r =Random.Range(0, avail.Length);
		string message = avail[r];
		// Only lines with a {0} placeholder go through string.Format, so other lines may contain
		// literal braces.
		if (message.Contains("{0}")) {
			message = string.Format(message, Level.CurrentLevel.virus.name);
		}
		var textComp = GetComponent<Text>();
		string text = textComp.text;
		textComp.text = text + "<color=#53DDEFFF>" + login + ":</color> " + message + "\n";
	}

	private string[] availableMessages () {
		List<string> result = new List<string>();
		result.AddRange(mainData.justTalk);
		if (Level.CurrentLevel.infectedWindows > 0 || Level.CurrentLevel.infectedPhones > 0) {
			result.AddRange(mainData.startInfecting);
		}
		List<string[]> messages = new List<string[]>() {mainData.control1, mainData.control2, mainData.control3};
		// Each profit branch unlocks its tiers cumulatively: control level 2 adds control1 and
		// control2, and level 0 adds none.
		for (int i = 1; i <= Level.CurrentLevel.virus.profit.control.currentLevel; i++) {
			result.AddRange(messages[i-1]);
		}
		messages = new List<string[]>() {mainData.spam1, mainData.spam2, mainData.spam3};
		for (int i = 1; i <= Level.CurrentLevel.virus.profit.spam.currentLevel; i++) {
			result.AddRange(messages[i-1]);
		}
		messages = new List<string[]>() {mainData.thief1, mainData.thief2, mainData.thief3};
		for (int i = 1; i <= Level.CurrentLevel.virus.profit.theft.currentLevel; i++) {
			result.AddRange(messages[i-1]);
		}
		return result.ToArray();
	}

	private void showAchivementMessage(string login) {
		int r =Random.Range(0, specialData.achivements.Length);
		var textComp = GetComponent<Text>();
		string text = textComp.text;
		textComp.text = text + "<color=#53DDEFFF>" + login + ":</color> " + specialData.achivements[r] + "\n";
	}
}
