using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer.Ranking
{
    /// <summary>
    /// Ranks and leagues from the trophy thresholds of the config. Rank 1 is the best and
    /// LowestRank the worst; leagues count up from 1 with the trophies. The season's reset time is
    /// remembered in the player prefs, so a new season can be told.
    /// </summary>
    public class RankingService : IRankingService
    {
        private const string SEASON_RESET_PREFS_KEY = "MIRAGE_SEASON_RESET";

        public event Action OnRankResetEvent;

        private SortedDictionary<int, int> ranks = new SortedDictionary<int, int>();
        private Dictionary<int, RewardCollection> rankRewards = new Dictionary<int, RewardCollection>();
        private List<LeagueRewardData> leagues = new List<LeagueRewardData>();
        private ulong resetTimestamp;

        public int LowestRank
        {
            get { return ranks.Keys.LastOrDefault(); }
        }

        public int AmountOfLeagues
        {
            get { return leagues.Count; }
        }

        public DateTime ResetTime
        {
            get { return resetTimestamp.FromUnixTimestamp(); }
        }

        public List<int> BracketList
        {
            get { return leagues.Select(l => l.bracket).ToList(); }
        }

        /// <summary>
        /// The first start only remembers the season; a later one with another reset time raises
        /// OnRankResetEvent.
        /// </summary>
        public void Initialize(ServerStartupData startupData)
        {
            ranks = new SortedDictionary<int, int>(startupData.RanksConfig);
            rankRewards = startupData.RankRewards;
            leagues = startupData.LeagueRewards.OrderBy(l => l.minTrophy).ToList();
            ulong previous = resetTimestamp;
            resetTimestamp = startupData.TimerConfig.rankReset;
            if (!PlayerPrefs.HasKey(SEASON_RESET_PREFS_KEY))
            {
                UpdateStoredSeasonReset();
            }
            if (previous != 0 && previous != resetTimestamp)
            {
                OnRankResetEvent.Dispatch();
            }
        }

        public void UpdateStoredSeasonReset()
        {
            PlayerPrefs.SetString(SEASON_RESET_PREFS_KEY, resetTimestamp.ToString());
            PlayerPrefs.Save();
        }

        public void CheatStoredSeasonReset()
        {
            PlayerPrefs.SetString(SEASON_RESET_PREFS_KEY, "0");
            PlayerPrefs.Save();
        }

        public bool SeasonHasChanged()
        {
            return PlayerPrefs.GetString(SEASON_RESET_PREFS_KEY, resetTimestamp.ToString()) != resetTimestamp.ToString();
        }

        /// <summary>
        /// A rank past either end reads as the end, so the rank above rank 1 is rank 1.
        /// </summary>
        public int GetMinTrophiesForRank(int rank)
        {
            return ranks.Count == 0 ? 0 : ranks[Mathf.Clamp(rank, ranks.Keys.First(), LowestRank)];
        }

        public int GetRankForTrophyCount(int trophyCount)
        {
            return ranks.Where(r => r.Value <= trophyCount).Select(r => r.Key).DefaultIfEmpty(LowestRank).First();
        }

        public int? GetLeagueForTrophyCount(int trophyCount)
        {
            LeagueRewardData league = leagues.LastOrDefault(l => l.minTrophy <= trophyCount);
            return league == null ? null : league.bracket;
        }

        public int? GetMinTrophiesForLeague(int league)
        {
            LeagueRewardData data = leagues.FirstOrDefault(l => l.bracket == league);
            return data == null ? null : data.minTrophy;
        }

        /// <summary>
        /// From the worst rank to the best.
        /// </summary>
        public List<KeyValuePair<int, RewardCollection>> GetRankRewardsList()
        {
            return rankRewards.OrderByDescending(r => r.Key).ToList();
        }

        /// <summary>
        /// The rewards of the ranks whose threshold lies in the league, from the worst to the best.
        /// </summary>
        public List<KeyValuePair<int, RewardCollection>> GetLeagueRewardsList(int league)
        {
            return GetRankRewardsList().Where(r => GetLeagueForTrophyCount(GetMinTrophiesForRank(r.Key)) == league).ToList();
        }

        public RewardConfigData GetLeagueRewards(int league)
        {
            LeagueRewardData data = leagues.FirstOrDefault(l => l.bracket == league);
            return data == null ? null : data.rewards;
        }

        /// <summary>
        /// The rank counted within its league, 1 being the league's best rank.
        /// </summary>
        public int ConvertTrophiesToLeagueRank(int rank)
        {
            int overallRank = GetRankForTrophyCount(rank);
            int? league = GetLeagueForTrophyCount(rank);
            int bestRankInLeague = ranks.Keys.Where(r => GetLeagueForTrophyCount(ranks[r]) == league).DefaultIfEmpty(overallRank).First();
            return overallRank - bestRankInLeague + 1;
        }

        public LeagueDataItem GetLeagueVisuals(int league)
        {
            return LeagueDataItem.Values.FirstOrDefault(l => l.DatabaseID == "league" + league);
        }
    }
}
