/*
 * Saved player progress: the last level's data and the bitcoin count.
 */
using System;

namespace Models
{
    [Serializable]
    public class User
    {
        public Level lastLevelData;
        public int countBitcoins;
    }
}
