/*
 * Holds a high-score table as three parallel arrays, where one index across names, scores and
 * levels is one entry.
 */
using System;

namespace Goblin_Stomp
{
    // Represents the data we'll be serializing
    [Serializable]

    public struct HighScoreData
    {
        public string[] PlayerName;
        public int[] Score;
        public int[] Level;
        public int Count;

        /// <summary>
        /// Gives all three arrays the same length; names start null, and scores and levels start at
        /// zero.
        /// </summary>
        public HighScoreData(int count)
        {
            this.PlayerName = new string[count];
            this.Score = new int[count];
            this.Level = new int[count];
            this.Count = count;
        }
    }
}
