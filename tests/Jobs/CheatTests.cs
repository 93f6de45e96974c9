using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using Xunit;

/// <summary>
/// J28: the tweak panel's cheats in a debug build.
/// </summary>
public class CheatTests : JobTestBase
{
    private const string Ranking = "TweakPanel/Cheats/RankingCheats/";

    [Fact]
    public void J28RankCheatsSetRaiseAndLowerTheRankOnTheServer()
    {
        SignIn(debug: true);
        Assert.NotNull(Player.Host.Find("TweakPanel/Cheats/GameplayCheats/GainMana"));
        host.Execute("select " + Ranking + "rank 1");
        host.Execute("click " + Ranking + "SetRank");
        Assert.Equal(5, Service<UserDataService>.Instance.UserData.Rank);
        host.Execute("click " + Ranking + "IncreaseRank");
        host.Execute("click " + Ranking + "IncreaseRank");
        host.Execute("click " + Ranking + "DecreaseRank");
        Assert.Equal(4, Service<UserDataService>.Instance.UserData.Rank);
        Assert.True(host.RunUntil(() => log.Count(l => l.Contains("\"type\":1080,\"code\":0")) == 4, 10));

        StartAgain("alice", true);
        Assert.Equal(4, Service<UserDataService>.Instance.UserData.Rank);
        Assert.Equal(50, Service<UserDataService>.Instance.UserData.TrophyCount);
    }
}
