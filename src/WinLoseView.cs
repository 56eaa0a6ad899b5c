/*
 * Fills and handles the end-of-level screen. Assigning Level writes the win texts, so isWin must
 * already be set; on a loss nothing is filled. The buttons return to the level menu, open the
 * level's leaderboard, share a result message, or call the restartLevel delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using Models;

public class WinLoseView : MonoBehaviour {
	public bool isWin;
	public int secretsFound = 0;
	public int allSecrets = 0;
	public GameObject descriptionText;
	public GameObject achivesText;
	public GameObject rewardText;
	public RestartLevel restartLevel;
	public GameObject sharingMoneyText;
	public Button shareButton;

	private Level level;

	public Level Level {
		set {
			level = value;
			if (isWin) {
				descriptionText.GetComponent<Text>().text = string.Format(LocalizationManager.SharedManager.getLocalizeStringByKey("winlosescreen.win.textformat"), "<color=#53DDEFFF>" + level.countDays.ToString() + "</color>");
				achivesText.GetComponent<Text>().text = LocalizationManager.SharedManager.getLocalizeStringByKey("winlosescreen.secrets") + " <color=#B4F43EFF>" +
					level.secrets.FindAll(s => s.isOpened).Count + "/" + level.secrets.Count + "</color>";
				Config.Level award = Config.ChapterConfig.SharedConfig.getLevelByChapterAndLevelIds(level.chapterId, level.levelId);
				// N0 formats with group separators and no decimals, so 12500 shows as 12,500 under
				// an English culture.
				rewardText.GetComponent<Text>().text = award.profit.ToString("N0");
			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void goToMenu() {
		// Saved level progress is cleared and written before CurrentLevel is nulled and the scene
		// changes.
		UserManager.SharedManager.currentUser.lastLevelData = null;
		UserManager.SharedManager.saveCurrentUser();
		SoundManager.SharedManager.stopWinGame();
		SoundManager.SharedManager.stopLoseGame();
		
		Models.Level.CurrentLevel = null;
		StartCoroutine(HackmeGameUtils.Utils.loadScene("LevelMenu", false));
		
	}

	public void clickStats() {
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI (Models.Level.CurrentLevel.leaderboardId);
	}

	public void clickShare () {
		// Disabling the Button stops further clicks on this screen, so each screen grants at most
		// one bitcoin through sharing.
		shareButton.enabled = false;
		UserManager.SharedManager.currentUser.countBitcoins++;
		UserManager.SharedManager.saveCurrentUser();
		string messageKey = "sharingscreen.win";
		if (!isWin) {
			messageKey = "sharingscreen.lose";
		}
		string message = string.Format(LocalizationManager.SharedManager.getLocalizeStringByKey(messageKey), 22);
		string url = "https://play.google.com/store/apps/details?id=com.example.game";
		NativeShare.Share (message,null,url,string.Empty,"text/html",false, "Select sharing app");
	}

	public void restart () {
		restartLevel();
	}


}

public delegate void RestartLevel();
