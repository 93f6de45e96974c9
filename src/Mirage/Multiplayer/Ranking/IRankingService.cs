/*
 * Declares the contract a ranking service exposes: setup from server startup data, season reset
 * tracking, and lookups between trophy counts, ranks, leagues and their rewards.
 */
using System;
using System.Collections.Generic;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Ranking
{
	public interface IRankingService
	{
		event Action OnRankResetEvent;
		int LowestRank { get; }
		int AmountOfLeagues { get; }

		void Initialize(ServerStartupData startupData);
		void UpdateStoredSeasonReset();
		void CheatStoredSeasonReset();

		bool SeasonHasChanged();
		int GetMinTrophiesForRank(int rank);
		int GetRankForTrophyCount(int trophyCount);
		/// <summary>
		/// The nullable return lets an implementation give no league for a trophy count, so callers
		/// must handle null; the same holds for the minimum-trophies lookup below.
		/// </summary>
		int? GetLeagueForTrophyCount(int trophyCount);
		int? GetMinTrophiesForLeague(int league);
		List<KeyValuePair<int, RewardCollection>> GetRankRewardsList();
		List<KeyValuePair<int, RewardCollection>> GetLeagueRewardsList(int league);
		RewardConfigData GetLeagueRewards(int league);
		DateTime ResetTime { get; }
		List<int> BracketList { get; }
		int ConvertTrophiesToLeagueRank(int rank);
		LeagueDataItem GetLeagueVisuals(int league);
	}
}
