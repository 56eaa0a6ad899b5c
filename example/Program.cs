using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's start: loads "Level1", lets its objects start, then sets up level 1 of chapter 1 as
/// the level menu would, and plays it without touches, printing a line a day.
/// </summary>
public static class Program
{
    public const float frameTime = 0.05f;

    public static LevelManager startLevel()
    {
        LevelScene.register();
        SceneManager.LoadSceneAsync("Level1", LoadSceneMode.Single);
        Player.frame(frameTime);
        var configLevel = Config.ChapterConfig.SharedConfig.getLevelByChapterAndLevelIds("1", "1");
        LevelManager.currentManager.setupLevel(Models.Level.initFromConfigLevel("1", configLevel));
        return LevelManager.currentManager;
    }

    public static void Main(string[] args)
    {
        int days = args.Length > 0 ? int.Parse(args[0]) : 30;
        startLevel();
        var level = Models.Level.CurrentLevel;
        int shownDay = 0;
        while (!level.isWin && !level.isLose && level.countDays < days)
        {
            Player.frame(frameTime);
            if (level.countDays != shownDay)
            {
                shownDay = level.countDays;
                Console.WriteLine("Day {0}: phones {1}/{2}, windows {3}/{4}, infected {5}%, antivirus force {6}", level.countDays,
                    level.infectedPhones, level.countPhones, level.infectedWindows, level.countWindows, level.procentInfected(), level.forceAntivirus());
            }
        }
        Console.WriteLine(level.isWin ? "Result: won in {0} days, money {1}" : level.isLose ? "Result: lost on day {0}, money {1}" : "Result: still playing after {0} days, money {1}", level.countDays, level.money);
    }
}
