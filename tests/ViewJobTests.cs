using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The minigames, the result, the chat, the settings and the other views, played from the start.
/// </summary>
public class ViewJobTests
{
    static bool houseInfecting(int index)
    {
        // Window 0 of a house starts its infected animation once a minigame there is won.
        return LevelHouseManager.currentManager.Houses[index].transform.Find("window0").GetComponent<Animator>().GetBool("isInfected");
    }

    [Fact]
    public void electricPlayerMovesByArrowsAndJoystickAndWinsWithAllPoints()
    {
        Host.start();
        var electric = Host.openMinigame<ElectricMinigame>(0);
        // The Vertical axis alone must carry the player up to the first point.
        Player.axes["Vertical"] = 1;
        Assert.True(Host.runUntil(() => !electric.pointObjects[0].activeSelf, 3));
        Player.axes.Clear();
        Assert.True(electric.pointObjects[1].activeSelf);
        var joystick = electric.player.VirtualJoystick;
        // The joystick held 1 unit above its centre keeps pushing until every point is taken and
        // the window closes.
        joystick.OnPointerDown(new PointerEventData { position = (Vector2)joystick.transform.position + new Vector2(0, 1) });
        Assert.True(Host.runUntil(() => Host.activeWindow == null, 5));
        Assert.True(houseInfecting(0));
    }

    [Fact]
    public void electricEnemyWallFreezesThePlayerAndPauseStopsIt()
    {
        var manager = Host.start();
        var electric = Host.openMinigame<ElectricMinigame>(0);
        var joystick = electric.player.VirtualJoystick;
        var player = electric.player.transform;
        // Pushed left into the enemy wall, the player is frozen for 2 seconds.
        joystick.OnPointerDown(new PointerEventData { position = (Vector2)joystick.transform.position + new Vector2(-1, 0) });
        Assert.True(Host.runUntil(() => electric.player.pauseSeconds == 2, 3));
        joystick.OnDrag(new PointerEventData { position = (Vector2)joystick.transform.position + new Vector2(1, 0) });
        var position = player.position;
        Host.run(0.9f);
        // The freeze holds though the joystick now points right.
        Assert.Equal(position, player.position);
        Host.run(2);
        Assert.True(player.position.x > position.x);
        // Paused, the held joystick no longer pushes: the body only slows down.
        var body = electric.player.GetComponent<Rigidbody2D>();
        float speed = body.velocity.x;
        manager.speedGame = SpeedGame.Pause;
        Host.run(1);
        Assert.True(electric.player.isPaused && body.velocity.x < speed);
    }

    [Fact]
    public void logicGatesNeedALeafAndTheRootWins()
    {
        Host.start();
        var logic = Host.openMinigame<LogicMinigame>(0);
        var root = logic.root.GetComponent<NodeLogicMinigame>();
        NodeLogicMinigame node1 = root.childs[0], node2 = root.childs[1];
        Assert.False(root.IsEnabled);
        // Leaf 1 of node1 is always needed, leaf 2 only when node1 is AND, and node2's leaf only
        // when node2 is SIMPLE, since a NOT is on while its leaf is off.
        var needed = new List<NodeLogicMinigame> { node1.childs[0] };
        if (node1.ruleType == RuleLogicMinigameType.AND) { needed.Add(node1.childs[1]); }
        if (node2.ruleType == RuleLogicMinigameType.SIMPLE) { needed.Add(node2.childs[0]); }
        // The label starts at the number of leaves the root needs.
        Assert.Equal(needed.Count.ToString(), Host.text(logic.lastCountLabel));
        needed.ForEach(leaf => Host.click(leaf.gameObject));
        Assert.True(root.IsEnabled);
        Host.run(0.6f);
        Assert.True(Host.activeWindow == null);
        Assert.True(houseInfecting(0));
    }

    [Fact]
    public void logicLeavesToggleOnlyUpToTheLimit()
    {
        Host.start();
        // Only games whose node2 is NOT are taken, so leaf C must stay off.
        var logic = Host.openMinigame<LogicMinigame>(0, game => game.root.GetComponent<NodeLogicMinigame>().childs[1].ruleType == RuleLogicMinigameType.NOT);
        var root = logic.root.GetComponent<NodeLogicMinigame>();
        NodeLogicMinigame leafA = root.childs[0].childs[0], leafB = root.childs[0].childs[1], leafC = root.childs[1].childs[0];
        foreach (var leaf in new[] { leafC, leafA, leafB })
        {
            Host.click(leaf.gameObject);
        }
        // Once the allowance is spent, further leaves are refused and the label reads 0.
        Assert.False(leafB.IsEnabled);
        Assert.Equal("0", Host.text(logic.lastCountLabel));
        // Switching a lit leaf off is still allowed and gives one toggle back.
        Host.click(leafC.gameObject);
        Assert.False(leafC.IsEnabled);
        Host.click(leafB.gameObject);
        Assert.True(root.IsEnabled);
    }

    [Fact]
    public void tapperRemovesTheWallUnderTheIndicatorWaitsForFeedbackAndWins()
    {
        var manager = Host.start();
        var tapper = Host.openMinigame<PasswordMinigame>(0);
        // Walls are put at fixed places so the indicator can be set over each one.
        tapper.walls[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(-100, 0);
        tapper.walls[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(100, 0);
        var indicator = tapper.redIndicator.GetComponent<RectTransform>();
        foreach (var x in new[] { -100, 100 })
        {
            indicator.anchoredPosition = new Vector2(x, 0);
            Host.click(tapper.submitButton);
        }
        Assert.False(tapper.walls[0].activeSelf);
        // The second hit came while waiting for feedback after the first, so it was ignored.
        Assert.True(tapper.walls[1].activeSelf);
        Host.run(1.05f);
        indicator.anchoredPosition = new Vector2(0, 0);
        Host.click(tapper.submitButton);
        // A miss plays the lose animation, but the game goes on.
        Assert.True(tapper.GetComponent<Animator>().GetBool("isLose"));
        Host.run(1.05f);
        manager.speedGame = SpeedGame.Pause;
        // Paused, the indicator and the walls stop and a submit is ignored.
        Assert.Equal(0f, tapper.redIndicator.GetComponent<Animator>().speed);
        Assert.False(tapper.wallsContainer.GetComponent<Animation>().enabled);
        indicator.anchoredPosition = new Vector2(100, 0);
        Host.click(tapper.submitButton);
        Assert.True(tapper.walls[1].activeSelf);
        manager.speedGame = SpeedGame.Normal;
        Host.click(tapper.submitButton);
        Assert.False(tapper.walls[1].activeSelf);
        Host.run(0.6f);
        Assert.True(houseInfecting(0));
    }

    [Fact]
    public void winViewShowsTheResultAndItsButtonsWork()
    {
        Host.start();
        var level = Host.level;
        Host.run(1.5f);
        level.infectedPhones = level.countPhones;
        // Everything infected makes a win within a second.
        level.infectedWindows = level.countWindows;
        Host.run(1);
        var view = LevelUIManager.currentManager.winView;
        Assert.True(level.isWin && view.gameObject.activeSelf);
        // The day count sits between the tags of the description's markup.
        Assert.Contains(">" + level.countDays + "<", Host.text(view.descriptionText));
        // No secret of the 2 was opened.
        Assert.EndsWith("0/2</color>", Host.text(view.achivesText));
        Assert.Equal(Config.ChapterConfig.SharedConfig.getLevelByChapterAndLevelIds("1", "1").profit.ToString("N0"), Host.text(view.rewardText));
        Host.click(view.transform.Find("Stats").gameObject);
        Assert.Equal(level.leaderboardId, GooglePlayGames.PlayGamesPlatform.Instance.lastLeaderboardId);
        int bitcoins = UserManager.SharedManager.currentUser.countBitcoins;
        Host.click(view.shareButton.gameObject);
        // Sharing pays 1 bitcoin and can be done only once.
        Assert.Equal(bitcoins + 1, UserManager.SharedManager.currentUser.countBitcoins);
        Assert.False(view.shareButton.enabled);
        Assert.NotEmpty(NativeShare.lastText);
        Host.click(view.transform.Find("Menu").gameObject);
        // The menu scene is built in the next frame, after the saved level is cleared.
        Host.frame();
        Assert.Null(UserManager.SharedManager.currentUser.lastLevelData);
        Assert.Equal("LevelMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void restartFromTheLoseViewAndFromThePauseMenuStartsAFreshLevel()
    {
        var manager = Host.start();
        var level = Host.level;
        // An active antivirus with nothing infected loses within a second.
        level.activateAntivirus();
        Host.run(1);
        Assert.True(level.isLose);
        Host.click(LevelUIManager.currentManager.loseView.transform.Find("Restart").gameObject);
        Host.run(0.2f);
        // The old manager is destroyed, which only Unity's equality reports as null.
        Assert.True(manager == null && LevelManager.currentManager != null);
        Assert.NotSame(level, Host.level);
        Assert.False(Host.level.isLose);
        manager = LevelManager.currentManager;
        level = Host.level;
        SceneManager.GetSceneByName("PauseMenu").GetRootGameObjects()[0].GetComponent<PauseMenuManager>().restart();
        Host.run(1.2f);
        Assert.True(manager == null && LevelManager.currentManager != null);
        Assert.NotSame(level, Host.level);
        // A fresh level shows 2 days after 1.2 s and a single virus man.
        Assert.Equal(2, Host.level.countDays);
        Assert.Single(LevelManager.currentManager.virusMen);
    }

    [Fact]
    public void chatWritesADayInTheSelectedLanguageWithUpgradeTiersAndAchievements()
    {
        // The language is shared by every test, so it is switched back in finally.
        LocalizationManager.SharedManager.changeLangTo("ru");
        try
        {
            Host.start();
            Host.noAutoInfection();
            var chat = LevelUIManager.currentManager.chat;
            var text = chat.GetComponent<Text>();
            var main = JsonUtility.FromJson<ChatMainData>(Resources.Load<TextAsset>("Localization/Chat/ru/main").text);
            var special = JsonUtility.FromJson<ChatSpecialData>(Resources.Load<TextAsset>("Localization/Chat/ru/1/1").text);
            Host.run(1.5f);
            // One chat line a day: 2 lines after 1.5 s.
            Assert.Equal(2, text.text.Split('\n').Length - 1);
            Assert.Contains(main.usernames, name => text.text.Contains(name + ":"));
            Assert.True(chat.notReadImage.enabled);
            // Control lines stay out while control is at level 0.
            Assert.DoesNotContain(main.control1.Concat(main.control2).Concat(main.control3), line => text.text.Contains(string.Format(line, Host.level.virus.name)));
            Host.level.virus.profit.control.currentLevel = 3;
            // Showing the chat marks it read.
            chat.chatAnimator.SetBool("isShowingChat", true);
            Host.run(60);
            Assert.False(chat.notReadImage.enabled);
            // The text is capped at 1000 characters and still starts at a line's colour tag.
            Assert.True(text.text.Length <= 1000 && text.text.StartsWith("<color"));
            Assert.Contains(main.control3, line => text.text.Contains(string.Format(line, Host.level.virus.name)));
            Assert.Contains(special.achivements, line => text.text.Contains(line));
        }
        finally
        {
            LocalizationManager.SharedManager.changeLangTo("en");
        }
    }

    [Fact]
    public void settingsSwitchLanguageMuteSoundAndTogglePanel()
    {
        Host.start();
        var settings = Host.find("Canvas/Settings").GetComponent<Settings>();
        // The button shows the language a click switches to.
        Assert.Equal("RU", Host.text(settings.langButton));
        Host.click(settings.langButton);
        Assert.Equal("ru", LocalizationManager.SharedManager.selectedLanguage);
        Assert.Equal("EN", Host.text(settings.langButton));
        Host.click(settings.langButton);
        Assert.Equal("en", LocalizationManager.SharedManager.selectedLanguage);
        var volume = settings.volumeButton.GetComponent<Image>();
        Assert.Same(settings.unmuted, volume.sprite);
        Host.click(settings.volumeButton);
        Assert.True(SoundManager.SharedManager.Muted);
        Assert.Same(settings.muted, volume.sprite);
        Host.click(settings.volumeButton);
        Assert.Same(settings.unmuted, volume.sprite);
        Host.click(settings.gameObject);
        Assert.True(settings.GetComponent<Animator>().GetBool("isSelected"));
        Host.click(settings.gameObject);
        Assert.False(settings.GetComponent<Animator>().GetBool("isSelected"));
    }

    [Fact]
    public void adviceShowsATipOfTheSelectedLanguageAndScrollsLeftWrapping()
    {
        Host.start();
        var advice = Host.find("Canvas/AdviceBar/Advice");
        var rect = advice.GetComponent<RectTransform>();
        var tips = Enumerable.Range(1, 10).Select(i => LocalizationManager.SharedManager.getLocalizeStringByKey("advices.advice" + i)).ToList();
        Assert.Contains(Host.text(advice), tips);
        float x = rect.offsetMin.x;
        Host.frame();
        // The tip moves left 2.5 a frame and wraps back to the right within 0.4 s.
        Assert.Equal(x - 2.5f, rect.offsetMin.x, 3);
        Host.run(0.4f);
        Assert.True(rect.offsetMin.x > 0);
        LocalizationManager.SharedManager.changeLangTo("ru");
        // Reloaded under ru, the tip keeps its ru text after the switch back.
        advice.GetComponent<AdviceText>().reloadAdvice();
        LocalizationManager.SharedManager.changeLangTo("en");
        Assert.DoesNotContain(Host.text(advice), tips);
    }

    [Fact]
    public void aTappedSecretOpensOnceAndTheViewCountsIt()
    {
        Host.start();
        var secret = Host.find("LevelSecretsManager/secret1");
        var view = LevelUIManager.currentManager.secretsView;
        Host.click(secret);
        Assert.True(Host.level.secrets[1].isOpened);
        Assert.True(view.activeSelf);
        // One of the level's 2 secrets is open.
        Assert.Equal("1/2", Host.text(view));
        view.SetActive(false);
        // An opened secret does not show the view again.
        Host.click(secret);
        Assert.False(view.activeSelf);
        Assert.Single(Host.level.openSecrets());
    }

    [Fact]
    public void specialHouseProgressIsKeptInTheLevelUpTo100()
    {
        Host.start();
        var house = Host.find("LevelSpecialHouseManager/SpecialHouses/specialHouse").GetComponent<SpecialHouse>();
        house.progress = 40;
        Assert.Equal(40, Host.level.specialHouses[0].progress);
        house.progress += 80;
        // 40 + 80 is capped at 100.
        Assert.Equal(100, Host.level.specialHouses[0].progress);
    }

    [Fact]
    public void tutorialWelcomesOnTopThenLiftsTheHousesUnderTheHintAtTheBottom()
    {
        Host.start();
        var tutorial = Host.find("Canvas/Tutorial");
        var rect = tutorial.GetComponent<RectTransform>();
        var house = LevelHouseManager.currentManager.Houses[0].GetComponent<SpriteRenderer>();
        Assert.True(tutorial.activeSelf);
        Assert.Equal(17f, rect.anchoredPosition.y);
        Assert.Equal(LocalizationManager.SharedManager.getLocalizeStringByKey("tutorial.welcome"), Host.text(tutorial.transform.Find("TextTutorial").gameObject));
        Host.click(tutorial.transform.Find("Skip").gameObject);
        // House taps stay off while the tutorial runs.
        Assert.False(LevelManager.currentManager.tapHouseEnabled);
        Host.run(0.1f);
        Assert.True(tutorial.activeSelf && Host.find("Canvas/ShadowTutorial").activeSelf);
        Assert.Equal(0f, rect.anchoredPosition.y);
        // Houses are raised over the tutorial shadow to sit under the hint.
        Assert.Equal(1, house.sortingOrder);
        Assert.Equal(0, Host.level.additionalObjects["step"]);
        Assert.Equal(true, Host.level.additionalObjects["isShownLevelText"]);
        Host.click(tutorial.transform.Find("Skip").gameObject);
        Host.frame();
        Assert.False(tutorial.activeSelf);
        // Skipping the last step hides the tutorial and puts the houses back.
        Assert.Equal(0, house.sortingOrder);
    }

    [Fact]
    public void wifiHouseInfectsItsWindowsOneAfterAnother()
    {
        Host.start();
        var wifiHouse = Host.find("Background/WifiHouse").transform;
        System.Func<int, bool> infected = index => wifiHouse.Find("wifiWindow" + index).GetComponent<Animator>().GetBool("isInfected");
        Assert.True(infected(0));
        Assert.False(infected(1));
        Host.run(0.55f);
        // A window about every half second: window 1 by 0.55 s, all 6 by 3.05 s.
        Assert.True(infected(1));
        Assert.False(infected(2));
        Host.run(2.5f);
        Assert.True(Enumerable.Range(0, 6).All(infected));
    }

    [Fact]
    public void minigameTypeButtonTintsAndRaisesItsIconOncePerChange()
    {
        Host.start();
        var button = Host.find("Canvas/MinigameTypes/Logic").GetComponent<TypeMinigameButton>();
        var icon = button.transform.Find("icon").GetComponent<Image>();
        float y = button.transform.localPosition.y;
        button.IsSelected = true;
        // Setting the same value twice raises the icon only once: 5, not 10.
        button.IsSelected = true;
        Assert.Equal(Colors.ModificationBlueImproved, icon.color);
        Assert.Equal(y + 5, button.transform.localPosition.y);
        button.IsSelected = false;
        Assert.Equal(Color.white, icon.color);
        Assert.Equal(y, button.transform.localPosition.y);
    }

    [Fact]
    public void virusAbilitiesProgressByDaysAndLevelUp()
    {
        Host.start();
        var profit = Host.level.virus.profit;
        profit.control.progressDays = 2;
        profit.spam.progressDays = 1;
        profit.theft.currentLevel = 3;
        profit.theft.progressDays = 1;
        Host.run(1.5f);
        // Progress counts down one a day: spam with 1 day rises after the first tick, control with
        // 2 after the second.
        Assert.Equal(1, profit.spam.currentLevel);
        Assert.Equal(0, profit.control.currentLevel);
        Host.run(1);
        Assert.Equal(1, profit.control.currentLevel);
        Assert.Equal(3, profit.theft.currentLevel);
        // 1 + 0.1 × control level 1 = 1.1.
        Assert.Equal(1.1f, Host.level.virus.increaseMinigameCoef(), 5);
    }

    [Fact]
    public void theUserIsSavedAndLoadedBack()
    {
        Host.start();
        Host.run(1.5f);
        UserManager.SharedManager.currentUser.countBitcoins = 5;
        UserManager.SharedManager.saveCurrentUser();
        // A new manager reads the user back from the file.
        var loaded = new UserManager().currentUser;
        Assert.Equal(5, loaded.countBitcoins);
        Assert.Equal(2, loaded.lastLevelData.countDays);
        Assert.Equal(Host.level.virus.name, loaded.lastLevelData.virus.name);
    }
}
