using System.Collections.Generic;
using Xunit;

/// <summary>
/// The level model's rules that the jobs rest on.
/// </summary>
public class LevelRuleTests
{
    static Config.Level configLevel { get { return Config.ChapterConfig.SharedConfig.getLevelByChapterAndLevelIds("1", "1"); } }

    static Models.Level newLevel()
    {
        var level = Models.Level.initFromConfigLevel("1", configLevel);
        // Two houses of 2 and 4 windows, 6 windows in all.
        level.setupHouses(new List<int> { 2, 4 });
        return level;
    }

    [Fact]
    public void aLevelStartsFromItsConfigWithItsOwnCopyOfTheVirus()
    {
        var level = newLevel();
        Assert.Equal(configLevel.countPhones, level.countPhones);
        Assert.Equal("1", level.levelId);
        level.virus.profit.control.currentLevel = 3;
        // The level's virus is a copy, so changing it leaves the config at 0.
        Assert.Equal(0, configLevel.virus.profit.control.currentLevel);
    }

    [Fact]
    public void percentCountsPhonesAndWindowsAndIsZeroWithNothingToInfect()
    {
        var level = newLevel();
        level.countPhones = 14;
        level.infectPhone();
        level.infectWindow(1);
        // 14 phones plus 6 windows make 20 targets; 1 phone and 1 window infected are 2 of 20,
        // 10%.
        Assert.Equal(10, level.procentInfected());
        level.countPhones = level.countWindows = 0;
        Assert.Equal(0, level.procentInfected());
    }

    [Fact]
    public void winNeedsEverythingInfectedAndLoseAnActiveAntivirusWithNothingInfected()
    {
        var level = newLevel();
        Assert.False(level.checkLose());
        level.activateAntivirus();
        // Losing needs an active antivirus and nothing infected at all.
        Assert.True(level.checkLose());
        level.infectWindow(0);
        level.infectWindow(0);
        Assert.False(level.checkLose());
        Assert.True(level.isFullInfected(0));
        Assert.False(level.isFullInfected(1));
        level.infectedPhones = level.countPhones;
        // All phones alone are not a win; every window must be infected too.
        Assert.False(level.checkWin());
        for (int i = 0; i < 4; i++) { level.infectWindow(1); }
        Assert.True(level.checkWin());
        level.healWindow(1);
        Assert.False(level.checkWin() || level.isFullInfected(1));
    }

    [Fact]
    public void antivirusIsOffUntilSwitchedOnOnceThenGrowsADay()
    {
        var level = newLevel();
        level.antivirusForcePerDay = 3;
        level.tick();
        // Ticks before the antivirus is on add no force.
        Assert.Equal(0, level.forceAntivirus());
        level.activateAntivirus();
        level.tick();
        level.tick();
        level.activateAntivirus();
        // Only the two ticks after activation count, 2 × 3 = 6; activating again does not reset
        // it.
        Assert.Equal(6, level.forceAntivirus());
        Assert.Equal(3, level.countDays);
    }

    [Fact]
    public void aPhoneGainsOnePlusTheProfitLevels()
    {
        var level = newLevel();
        level.virus.profit.control.currentLevel = 1;
        level.virus.profit.theft.currentLevel = 2;
        // 1 + control 1 + theft 2 = 4 coins a phone.
        Assert.Equal(4, level.infectPhone());
        Assert.Equal(4, level.infectPhone());
        Assert.Equal(8, level.money);
        Assert.Equal(2, level.infectedPhones);
    }

    [Fact]
    public void abilitiesProgressADayOrAtOnceAndStopAtLevelThree()
    {
        var virus = newLevel().virus;
        virus.profit.spam.progressDays = 2;
        virus.profit.control.currentLevel = 3;
        virus.profit.control.progressDays = 1;
        // false moves each ability one day: spam needs 2, so stays at 0, and control is already at
        // 3, the top.
        virus.makeProgressingAbility(false);
        Assert.Equal(0, virus.profit.spam.currentLevel);
        Assert.Equal(3, virus.profit.control.currentLevel);
        virus.profit.theft.progressDays = 5;
        // true finishes every ability in progress at once and clears its days.
        virus.makeProgressingAbility(true);
        Assert.Equal(1, virus.profit.spam.currentLevel);
        Assert.Equal(1, virus.profit.theft.currentLevel);
        Assert.Equal(0, virus.profit.theft.progressDays);
        virus.makeProgressingAbility(true);
        // With no days left, theft no longer rises.
        Assert.Equal(1, virus.profit.theft.currentLevel);
    }
}
