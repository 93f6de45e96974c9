/*
 * Stores the signed-in player's profile, one Update method per field group. Only the display name,
 * rank and level setters raise an event; the ID, trophy counts, bonus trophies and season rank
 * change without notice. Each setter stores its value before dispatching, so a handler that reads
 * the properties sees the new state.
 */
using System;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// The signed-in player's profile as the client knows it. Each update raises its event, even
    /// when the value stays the same.
    /// </summary>
    public class UserData
    {
        public event Action<int> OnRankChanged;
        public event Action<Level> OnLevelChanged;
        public event Action<string> OnDisplayNameChanged;

        public string UserID { get; private set; }
        public string DisplayName { get; private set; }
        public int TrophyCount { get; private set; }
        public int BonusTrophies { get; private set; }
        public int Rank { get; private set; }

        /// <summary>
        /// The best (lowest) rank reached this season.
        /// </summary>
        public int SeasonRank { get; private set; }

        public Level Level { get; private set; }
        public int Experience { get; private set; }
        public int BaseHealth { get; private set; }

        public void UpdateUserName(string displayName)
        {
            DisplayName = displayName;
            OnDisplayNameChanged.Dispatch(displayName);
        }

        public void UpdateUserID(string userId)
        {
            UserID = userId;
        }

        public void UpdateTrophyCount(int trophyCount)
        {
            TrophyCount = trophyCount;
        }

        public void UpdateBonusTrophies(int bonusTrophies)
        {
            BonusTrophies = bonusTrophies;
        }

        public void UpdateRank(int rank)
        {
            Rank = rank;
            OnRankChanged.Dispatch(rank);
        }

        /// <summary>
        /// Whatever is passed becomes SeasonRank as is; no comparison with the stored value is made
        /// here, so the caller must pass the best rank.
        /// </summary>
        public void UpdateHighestRank(int highestRank)
        {
            SeasonRank = highestRank;
        }

        /// <summary>
        /// All three values are stored before the level event fires, so a level handler reading
        /// BaseHealth or Experience already gets the new numbers.
        /// </summary>
        public void UpdateLevel(Level level, int baseHP, int experience)
        {
            Level = level;
            BaseHealth = baseHP;
            Experience = experience;
            OnLevelChanged.Dispatch(level);
        }
    }
}
