/*
 * One level's settings as read from the chapters JSON. Models.Level.initFromConfigLevel copies
 * them into the live level.
 */
using System;

namespace Config
{
    [Serializable]
    public class Level
    {
        public string id;
        public string nameScene;
        public string leaderboardId;
        // The win reward.
        public int profit;
        public int countPhones;
        public int countVirusPhones;
        public int maxProcessingInfectingPhones;
        public int procentForActivateAntivirus;
        public float timeActiveVirusPhone;
        public float timeInactiveVirusPhone;
        /// <summary>
        /// Added to antivirusForce on each day's tick, but only once the antivirus is active.
        /// </summary>
        public int antivirusForcePerDay;
        // The starting virus.
        public Models.Virus virus;
    }
}
