using UnityEngine;

namespace LevelViews {
	/// <summary>
	/// The level's tutorial: the welcome on top until skipped, then the houses hint at the bottom.
	/// </summary>
	public class LevelTutorialManager : TutorialManager {
		void Update () {
			if (!isSetuped) {
				if (Models.Level.CurrentLevel == null || LevelManager.currentManager == null) {
					return;
				}
				setup();
			}
			if (!isShownLevelText) {
				if (!isShowing) {
					showTutorialWithText(LocalizationManager.SharedManager.getLocalizeStringByKey("tutorial.welcome"), true);
					isShowing = true;
				} else if (!tutorialObject.activeSelf) {
					didShowWelcomeLevelText();
				}
				return;
			}
			if (step == 0) {
				step++;
				showTutorialWithText(LocalizationManager.SharedManager.getLocalizeStringByKey("tutorial.houses"), false, LevelHouseManager.currentManager.Houses);
			}
		}
	}
}
