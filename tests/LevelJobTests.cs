using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The city level's jobs, played from the program's start.
/// </summary>
public class LevelJobTests
{
    [Fact]
    public void levelStartWalksVirusMenCountsADayATickSavesTheUserAndPreparesTheMenus()
    {
        var manager = Host.start();
        var virusMan = manager.virusMen.Single();
        var from = virusMan.transform.position;
        // Days start at 1 and tick once a second: the start frame plus 3.5 s give three ticks, 4
        // days.
        Host.run(3.5f);
        Assert.Equal(4, Host.level.countDays);
        Assert.NotEqual(from, virusMan.transform.position);
        Assert.Same(Host.level, UserManager.SharedManager.currentUser.lastLevelData);
        Assert.Contains("\"countDays\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "user.json")));
        var modification = SceneManager.GetSceneByName("Modification").GetRootGameObjects().Single();
        var pause = SceneManager.GetSceneByName("PauseMenu").GetRootGameObjects().Single();
        // Both menus are loaded but hidden, and each keeps the level's scene name to go back to.
        Assert.False(modification.activeSelf || pause.activeSelf);
        Assert.Equal("Level1", modification.GetComponent<ModificationManager>().sceneLevelName);
        Assert.Equal("Level1", pause.GetComponent<PauseMenuManager>().sceneLevelName);
    }

    [Fact]
    public void tapOnAPhoneBeingInfectedInfectsItAndShowsTheGainLabel()
    {
        Host.start();
        Host.noAutoInfection();
        Assert.True(Host.runUntil(() => Host.men(TypeMan.processingInfecting).Any(), 20));
        int infected = Host.level.infectedPhones, money = Host.level.money;
        Host.tap(Host.men(TypeMan.processingInfecting).Last().transform.position);
        Assert.Equal(infected + 1, Host.level.infectedPhones);
        Assert.Equal(money + 1, Host.level.money);
        var label = Host.find("Canvas/SumLabel(Clone)");
        // The label shows the one coin this phone earned.
        Assert.Equal("+1", Host.text(label));
        Host.run(1.1f);
        // A plain == is used because only Unity's equality reports a destroyed object as null.
        Assert.True(label == null);
    }

    [Fact]
    public void bluetoothAndNetworkInfectPhonesAfterTheirAnimation()
    {
        Host.start();
        var propagation = Host.level.virus.propagation;
        // Both ways fire every time, one phone each, so two autoInfecting men appear.
        propagation.bluetooth.chance = propagation.network.chance = 100;
        propagation.bluetooth.countAutomatic = propagation.network.countAutomatic = 1;
        Host.level.maxProcessingInfectingPhones = 0;
        Assert.True(Host.runUntil(() => Host.men(TypeMan.autoInfecting).Count == 2, 20));
        int infected = Host.level.infectedPhones;
        // The infection lands only after the animation: not within 0.5 s, but by 1.1 s.
        Host.run(0.5f);
        Assert.Equal(infected, Host.level.infectedPhones);
        Host.run(0.6f);
        Assert.Equal(infected + 2, Host.level.infectedPhones);
    }

    [Fact]
    public void aPooledPhoneInfectedAgainIsCountedOnce()
    {
        var manager = Host.start();
        Host.level.virus.propagation.bluetooth.chance = 100;
        Host.level.virus.propagation.bluetooth.countAutomatic = 2;
        // Many phones over 60 s make the pool hand out the same men again.
        Host.level.countPhones = 1000;
        Host.run(60);
        // A reused man infected twice must still be listed once.
        Assert.Equal(manager.infectedMen.Distinct().Count(), manager.infectedMen.Count);
    }

    [Fact]
    public void antivirusHealsWindowsAndMenAndATapTakesAHealingManBack()
    {
        var manager = Host.start();
        var level = Host.level;
        level.virus.propagation.bluetooth.chance = 100;
        level.virus.propagation.bluetooth.countAutomatic = 3;
        level.maxProcessingInfectingPhones = 0;
        // Infecting house 0 gives its 2 windows, which the antivirus must later heal.
        LevelHouseManager.currentManager.infectHouse(LevelHouseManager.currentManager.Houses[0]);
        Assert.True(Host.runUntil(() => level.infectedPhones >= 4, 40));
        Assert.Equal(2, level.infectedWindows);
        Host.noAutoInfection();
        // A threshold of 0 switches the antivirus on at the next tick.
        level.procentForActivateAntivirus = 0;
        level.antivirusForcePerDay = 20;
        Assert.True(Host.runUntil(() => manager.HealthingMen.Count > 0, 3));
        Assert.True(level.isAntivirusActive);
        Assert.Equal(Colors.ManRedHealth, manager.HealthingMen[0].GetComponent<SpriteRenderer>().color);
        int infected = level.infectedPhones, healing = manager.HealthingMen.Count;
        // Tapping a healing man takes him back without changing the infected count.
        Host.tap(manager.HealthingMen.Last().transform.position);
        Assert.Equal(healing - 1, manager.HealthingMen.Count);
        Assert.Equal(infected, level.infectedPhones);
        Host.run(8.5f);
        Assert.True(level.infectedPhones < infected);
        Assert.True(level.infectedWindows < 2);
    }

    [Fact]
    public void pauseStopsDaysMenAndTheOpenMinigameAndNormalAndFastTickOnceAScaledSecond()
    {
        var manager = Host.start();
        Host.run(2.5f);
        Assert.Equal(3, Host.level.countDays);
        var minigame = Host.openMinigame<Minigame>(0);
        int days = Host.level.countDays;
        // Pausing freezes the day count, the minigame timer, walking men and their animators.
        manager.speedGame = SpeedGame.Pause;
        var time = Host.text(minigame.timeLabel);
        var position = manager.virusMen[0].transform.position;
        Host.run(3);
        Assert.Equal(days, Host.level.countDays);
        Assert.Equal(time, Host.text(minigame.timeLabel));
        Assert.Equal(position, manager.virusMen[0].transform.position);
        Assert.Equal(0f, manager.virusMen[0].GetComponent<Animator>().speed);
        manager.speedGame = SpeedGame.Normal;
        Host.run(2.5f);
        // Normal speed gives one day a second: 2.5 s add 3 days.
        Assert.Equal(days + 3, Host.level.countDays);
        Assert.NotEqual(time, Host.text(minigame.timeLabel));
        manager.speedGame = SpeedGame.Fast;
        Host.run(2.25f);
        // Fast gives more days a second: 2.25 s add 5 more, 8 in all.
        Assert.Equal(days + 8, Host.level.countDays);
    }

    [Fact]
    public void leavingTheSceneStopsTheLevelAndComingBackResumesIt()
    {
        var manager = Host.start();
        Host.run(1.5f);
        int days = Host.level.countDays;
        // Leaving the level's scene hides the banner and stops the days and the house taps.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("PauseMenu"));
        Assert.False(AdManager.SharedManager.isBannerShown);
        Host.run(3);
        Assert.Equal(days, Host.level.countDays);
        Assert.False(manager.tapHouseEnabled);
        SceneManager.SetActiveScene(SceneManager.GetSceneByName("Level1"));
        Assert.True(AdManager.SharedManager.isBannerShown);
        // Coming back, house taps return between 0.4 and 0.6 s later.
        Host.run(0.4f);
        Assert.False(manager.tapHouseEnabled);
        Host.run(0.2f);
        Assert.True(manager.tapHouseEnabled);
        Assert.True(Host.level.countDays > days);
    }

    [Fact]
    public void tapOnAHouseSelectsItAndOpensAMinigameOnceTheLevelHasSettled()
    {
        Host.start();
        var houses = LevelHouseManager.currentManager.Houses;
        // A tap right after the start is ignored; the level settles for about a second first.
        Host.tap(Host.house(0));
        Assert.True(Host.activeWindow == null);
        Host.run(1.2f);
        Host.tap(Host.house(0));
        Assert.True(houses[0].GetComponent<Animator>().GetBool("isSelected"));
        Assert.True(Host.activeWindow.activeSelf);
        Assert.True(LevelManager.currentManager.disableAllInteractions);
        var window = Host.activeWindow;
        // While a window is open, taps on other houses neither select them nor open another
        // window.
        Host.tap(Host.house(1));
        Assert.False(houses[1].GetComponent<Animator>().GetBool("isSelected"));
        Assert.Same(window, Host.activeWindow);
    }

    [Fact]
    public void houseTapsAreRefusedOnAFullHouseAndOverUI()
    {
        Host.start();
        Host.run(1.3f);
        // 2 infected windows fill house 1, so its taps are refused.
        Host.level.houses[1].infectedWindows = 2;
        Host.tap(Host.house(1));
        Assert.True(Host.activeWindow == null);
        Assert.False(LevelHouseManager.currentManager.Houses[1].GetComponent<Animator>().GetBool("isSelected"));
        // (7, 5) is over UI and refused; (6, 3), just below house 2, opens a window.
        Host.tap(new Vector2(7, 5));
        Assert.True(Host.activeWindow == null);
        Host.tap(new Vector2(6, 3));
        Assert.True(Host.activeWindow != null);
    }

    [Fact]
    public void aWonMinigameInfectsTheHouseWhichThenCannotBeOpened()
    {
        Host.start();
        var minigame = Host.openMinigame<Minigame>(0);
        minigame.endGame(true);
        // The window is gone within 0.6 s; the house is fully infected within 1.2 s.
        Host.run(0.6f);
        Assert.False(minigame.gameObject.activeSelf);
        Assert.True(Host.activeWindow == null);
        Assert.False(LevelHouseManager.currentManager.Houses[0].GetComponent<Animator>().GetBool("isSelected"));
        Host.run(0.6f);
        Assert.Equal(2, Host.level.houses[0].infectedWindows);
        Assert.True(Host.level.isFullInfected(0));
        Host.tap(Host.house(0));
        Assert.True(Host.activeWindow == null);
    }

    [Fact]
    public void minigameTimeFollowsTheInfectionAndTheVirusAndRunningOutLoses()
    {
        Host.start();
        Host.noAutoInfection();
        Host.level.infectedPhones = 13;
        Host.level.virus.profit.control.currentLevel = 2;
        // (100 - 50%) x 30 s x 1.2 = 18 s: the window closes half a second after the last second.
        var minigame = Host.openMinigame<Minigame>(0);
        Host.run(17);
        Assert.True(minigame.gameObject.activeSelf);
        Host.run(0.7f);
        Assert.False(minigame.gameObject.activeSelf);
        Assert.False(Host.level.isFullInfected(0));
    }

    [Fact]
    public void closingBeforePlayingSkipsAndAfterPlayingLoses()
    {
        Host.start();
        var logic = Host.openMinigame<LogicMinigame>(0);
        // Closed untouched, the minigame is skipped: no lose animation.
        logic.tapClose();
        Assert.False(logic.gameObject.activeSelf);
        logic = Host.openMinigame<LogicMinigame>(0);
        // One click counts as playing, so the close that follows is a loss.
        Host.click(logic.root.transform.Find("node2").Find("nodeC").gameObject);
        logic.tapClose();
        Assert.True(logic.GetComponent<Animator>().GetBool("isLose"));
        Host.run(0.6f);
        Assert.False(logic.gameObject.activeSelf);
        Assert.False(Host.level.isFullInfected(0));
    }
}
