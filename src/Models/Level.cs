/*
 * Holds the live state of one level: phones and windows with their infected counts, per-house
 * window counts, money, the antivirus, secrets and special houses. initFromConfigLevel fills the
 * settings from the config, and setupHouses, setupSecrets and setupSpecialHouses size the lists
 * from the scene. The remaining methods move counters by one step and answer win, lose, percent
 * infected and antivirus force.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Models
{
    [Serializable]
    public class Level
    {
        public static Level CurrentLevel;

        public string chapterId;
        public string levelId;
        public string nameScene;
        public string leaderboardId;
        public int countDays;
        public int countPhones;
        public int countVirusPhones;
        public int infectedPhones;
        public int maxProcessingInfectingPhones;
        public int countWindows;
        public int infectedWindows;
        public List<HouseState> houses;
        public int procentForActivateAntivirus;
        public float timeActiveVirusPhone;
        public float timeInactiveVirusPhone;
        public bool isWin;
        public bool isLose;
        public bool isAntivirusActive;
        public int antivirusForce;
        public int antivirusForcePerDay;
        public int money;
        public Virus virus;
        public List<SecretState> secrets;
        public List<SpecialHouseState> specialHouses;
        public Dictionary<string, object> additionalObjects = new Dictionary<string, object>();

        public static Level initFromConfigLevel(string chapterId, Config.Level config)
        {
            Level level = new Level();
            level.chapterId = chapterId;
            level.levelId = config.id;
            level.nameScene = config.nameScene;
            level.leaderboardId = config.leaderboardId;
            level.countPhones = config.countPhones;
            level.countVirusPhones = config.countVirusPhones;
            level.maxProcessingInfectingPhones = config.maxProcessingInfectingPhones;
            level.procentForActivateAntivirus = config.procentForActivateAntivirus;
            level.timeActiveVirusPhone = config.timeActiveVirusPhone;
            level.timeInactiveVirusPhone = config.timeInactiveVirusPhone;
            level.antivirusForcePerDay = config.antivirusForcePerDay;
            // A copy, so the config's virus is never upgraded.
            level.virus = JsonUtility.FromJson<Virus>(JsonUtility.ToJson(config.virus));
            return level;
        }

        /// <summary>
        /// One day passes. Force grows only after activation; e.g. at 5 per day it reaches 15 after
        /// three ticks.
        /// </summary>
        public void tick()
        {
            countDays++;
            if (isAntivirusActive)
            {
                antivirusForce += antivirusForcePerDay;
            }
        }

        public int procentInfected()
        {
            int all = countPhones + countWindows;
            // The integer percent, rounded down, over phones and windows together. E.g. 3 infected
            // phones and 4 infected windows out of 10 phones and 6 windows give 7 * 100 / 16 = 43.
            // With nothing to infect the result is 0.
            return all == 0 ? 0 : (infectedPhones + infectedWindows) * 100 / all;
        }

        public void activateAntivirus()
        {
            isAntivirusActive = true;
        }

        public int forceAntivirus()
        {
            // Reads 0 until activation, even if antivirusForce already holds a value.
            return isAntivirusActive ? antivirusForce : 0;
        }

        /// <summary>
        /// Returns the gain: 1 plus the three profit levels.
        /// </summary>
        public int infectPhone()
        {
            infectedPhones++;
            // E.g. control at level 1, spam at 0 and theft at 2 give a gain of 4.
            int gain = 1 + virus.profit.control.currentLevel + virus.profit.spam.currentLevel + virus.profit.theft.currentLevel;
            money += gain;
            return gain;
        }

        public bool checkWin()
        {
            // Every phone and every window must be infected. With zero windows the phones alone
            // decide.
            return infectedPhones >= countPhones && infectedWindows >= countWindows;
        }

        public bool checkLose()
        {
            // Nothing infected counts as a loss only after activation, so the opening state, with
            // no infections yet, is not a loss.
            return isAntivirusActive && infectedPhones + infectedWindows == 0;
        }

        public bool isFullInfected(int house)
        {
            // A house is full once its infected count reaches its window count.
            return houses[house].infectedWindows >= houses[house].countWindows;
        }

        public void setupHouses(List<int> windowCounts)
        {
            // Replaces all houses and zeroes the infected windows, so earlier window infections
            // are dropped. E.g. counts [2, 2, 2] give three houses and countWindows 6.
            houses = new List<HouseState>();
            countWindows = 0;
            infectedWindows = 0;
            foreach (int count in windowCounts)
            {
                houses.Add(new HouseState { countWindows = count });
                countWindows += count;
            }
        }

        public void infectWindow(int house)
        {
            // The house count and the level total always move together, so the per-house counts
            // sum to the total.
            houses[house].infectedWindows++;
            infectedWindows++;
        }

        public void healWindow(int house)
        {
            houses[house].infectedWindows--;
            infectedWindows--;
        }

        public void setupSecrets(int count)
        {
            secrets = new List<SecretState>();
            for (int i = 0; i < count; i++)
            {
                secrets.Add(new SecretState());
            }
        }

        public List<SecretState> openSecrets()
        {
            // Returns a new list holding only the opened secrets.
            return secrets.FindAll(s => s.isOpened);
        }

        public void setupSpecialHouses(int count)
        {
            specialHouses = new List<SpecialHouseState>();
            for (int i = 0; i < count; i++)
            {
                specialHouses.Add(new SpecialHouseState());
            }
        }
    }

    [Serializable]
    public class HouseState
    {
        public int countWindows;
        public int infectedWindows;
    }

    [Serializable]
    public class SecretState
    {
        public bool isOpened;
    }

    [Serializable]
    public class SpecialHouseState
    {
        public float progress;
    }
}
