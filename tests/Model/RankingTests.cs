/*
 * Builds startup data with rank and league thresholds, then checks how the ranking service maps
 * trophy counts to ranks and leagues and how it tracks season resets. A higher rank number is the
 * lower rank. Rank 3 from 0 trophies is LowestRank, and rank 1 from 25 is the best.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;
using Xunit;

public class RankingTests
{
    /// <summary>
    /// Ranks 3 (from 0 trophies), 2 (from 10) and 1 (from 25); league 1 from 0, league 2 from 10.
    /// </summary>
    private static ServerStartupData StartupData(ulong rankReset)
    {
        return new ServerStartupData
        {
            RanksConfig = new Dictionary<int, int> { [3] = 0, [2] = 10, [1] = 25 },
            RankRewards = new Dictionary<int, RewardCollection>(),
            LeagueRewards = new[] { new LeagueRewardData { bracket = 1, minTrophy = 0 }, new LeagueRewardData { bracket = 2, minTrophy = 10 } },
            TimerConfig = new TimerConfigData { rankReset = rankReset }
        };
    }

    [Fact]
    public void RankAndLeagueComeFromTheTrophyThresholds()
    {
        var ranking = new RankingService();
        ranking.Initialize(StartupData(1000));
        // A count takes the best rank whose threshold it reaches, so 24 falls short of 25 and
        // stays rank 2.
        Assert.Equal(new[] { 3, 3, 2, 2, 1, 1 }, new[] { 0, 9, 10, 24, 25, 99 }.Select(ranking.GetRankForTrophyCount));
        Assert.Equal(new int?[] { 1, 1, 2, 2 }, new[] { 0, 9, 10, 25 }.Select(ranking.GetLeagueForTrophyCount));
        // A rank past the best reads as the best.
        Assert.Equal((3, 10, 25), (ranking.LowestRank, ranking.GetMinTrophiesForRank(2), ranking.GetMinTrophiesForRank(0)));
    }

    [Fact]
    public void ANewSeasonResetTimeIsASeasonChangeUntilStored()
    {
        var ranking = new RankingService();
        int resets = 0;
        ranking.OnRankResetEvent += () => resets++;
        ranking.Initialize(StartupData(1000));
        ranking.UpdateStoredSeasonReset();
        Assert.False(ranking.SeasonHasChanged());

        // Over both Initialize calls the reset event fires once. The new reset time 2000 counts as
        // a season change until UpdateStoredSeasonReset stores it.
        ranking.Initialize(StartupData(2000));
        Assert.Equal(1, resets);
        Assert.True(ranking.SeasonHasChanged());
        ranking.UpdateStoredSeasonReset();
        Assert.False(ranking.SeasonHasChanged());
    }
}
