/*
 * Serializable virus data: a name, two propagation ways with a chance and an automatic count each,
 * and three profit abilities, each with a level and the days left before that level rises. The
 * control level alone sets the minigame coefficient.
 */
using System;

namespace Models
{
    [Serializable]
    public class Virus
    {
        public string name;
        public Propagation propagation;
        public Profit profit;

        /// <summary>
        /// Each ability in progress loses a day (all of them when immediately) and gains a level at
        /// zero, 3 at most.
        /// </summary>
        public void makeProgressingAbility(bool immediately)
        {
            foreach (Ability ability in new Ability[] { profit.control, profit.spam, profit.theft })
            {
                if (ability.progressDays <= 0) { continue; }
                // Example: 2 days go to 1, then to 0, and the level rises at 0. An ability already
                // at 0 days is skipped above, so it gains no second level.
                ability.progressDays = immediately ? 0 : ability.progressDays - 1;
                if (ability.progressDays == 0 && ability.currentLevel < 3)
                {
                    ability.currentLevel++;
                }
            }
        }

        public float increaseMinigameCoef()
        {
            // Level 0 gives 1.0 and level 3 gives 1.3.
            return 1 + 0.1f * profit.control.currentLevel;
        }
    }

    [Serializable]
    public class Propagation
    {
        public Way bluetooth;
        public Way network;
    }

    [Serializable]
    public class Way
    {
        // Percent per day.
        public float chance;
        public int countAutomatic;
    }

    [Serializable]
    public class Profit
    {
        public Ability control;
        public Ability spam;
        public Ability theft;
    }

    [Serializable]
    public class Ability
    {
        // 0..3
        public int currentLevel;
        public int progressDays;
    }
}
