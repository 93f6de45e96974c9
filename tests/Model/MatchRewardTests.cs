/*
 * Parses a ranked match's reward data and checks the order in which ProgressReward presents the
 * rewards. In the win, the 70 gold received splits into the 60 shown as the ranked-win reward and
 * the remaining 10. That 10 is shown as ordinary gold after the trophy change from 3 to 4. A loss
 * shows only the defeat and the rank change.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using Xunit;

[Collection("PlayerLoop")]
public class MatchRewardTests
{
    /// <summary>
    /// Each test runs with a resource service and with game data for a ranked game registered.
    /// </summary>
    public MatchRewardTests()
    {
        Service<IResourceService>.Register(new RemoteResourceService(), true);
        Service<GameDataService>.Register(new GameDataService { GameType = GameType.Ranked }, true);
    }

    [Fact]
    public void ARankedWinShowsTheResultThenTheWinsCoinsThenTheTrophiesThenTheOtherCoins()
    {
        var update = MessageDataUtility.ParseRewardsData(new TrophyRewardData { previous = 3, dif = 1, current = 4 }, 60, true,
            resourceRewardData: new Dictionary<string, RewardData> { ["soft"] = new RewardData { received = 70, current = 570 } });
        var shown = new ProgressReward(update, matchWon: true).Rewards;

        Assert.Equal(new[] { RewardType.Victory, RewardType.RankedWin, RewardType.Rank, RewardType.Gold }, shown.Select(r => r.RewardType));
        Assert.Equal(60, ((RankedWinReward)shown[1]).Amount);
        Assert.Equal((3, 4), (((RankReward)shown[2]).OldTrophyCount, ((RankReward)shown[2]).NewTrophyCount));
        Assert.Equal(10, ((ResourceReward)shown[3]).Amount);

        var lost = MessageDataUtility.ParseRewardsData(new TrophyRewardData { previous = 3, dif = -1, current = 2 });
        Assert.Equal(new[] { RewardType.Defeat, RewardType.Rank }, new ProgressReward(lost, matchLost: true).Rewards.Select(r => r.RewardType));
    }
}
