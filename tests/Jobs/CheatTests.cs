/*
 * Plays a ranked match with the gameplay cheats, then sets and steps the rank with the ranking
 * cheats. It checks that the server kept the rank across a restart, then steps a quest with its
 * cheat button.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using Xunit;

/// <summary>
/// J28: the tweak panel's cheats in a debug build: in a match, then the rank, then a quest's progress.
/// </summary>
public class CheatTests : JobTestBase
{
    private const string Ranking = "TweakPanel/Cheats/RankingCheats/";
    private const string Quest = "QuestWindow/questLayout/questVisualizer(Clone)/";

    [Fact]
    public void J28RankCheatsSetRaiseAndLowerTheRankOnTheServer()
    {
        SignInPastGift(debug: true);
        StartRanked();
        host.Execute("click TweakPanel/Cheats/GameplayCheats/GainMana");
        Assert.True(host.RunUntil(() => Text("GameplayWindow/Mana/manaLabel") == "10", 10));
        host.Execute("click TweakPanel/Cheats/GameplayCheats/FillHandWithCards");
        Assert.True(host.RunUntil(() => Player.Host.Find(Hand + "handAnchor").transform.childCount > 4, 10));
        host.Execute("click TweakPanel/Cheats/GameplayCheats/WinGame");
        ContinueToMenu();

        // Option 1 of the rank dropdown sets rank 5, and the three step clicks then end at 4, so a
        // rise lowers the number: 5, 4, 3, 4.
        host.Execute("select " + Ranking + "rank 1");
        host.Execute("click " + Ranking + "SetRank");
        Assert.Equal(5, Service<UserDataService>.Instance.UserData.Rank);
        host.Execute("click " + Ranking + "IncreaseRank");
        host.Execute("click " + Ranking + "IncreaseRank");
        host.Execute("click " + Ranking + "DecreaseRank");
        Assert.Equal(4, Service<UserDataService>.Instance.UserData.Rank);
        // Expects one logged reply of that type with code 0 per ranking click, four in all.
        Assert.True(host.RunUntil(() => log.Count(l => l.Contains("\"type\":1080,\"code\":0")) == 4, 10));

        StartAgain("alice", true);
        // The restart reads rank 4 and 50 trophies back, so the changes reached the server.
        Assert.Equal(4, Service<UserDataService>.Instance.UserData.Rank);
        Assert.Equal(50, Service<UserDataService>.Instance.UserData.TrophyCount);

        // the quest window's cheat: one step on its quest
        host.Execute("click MainMenuWindow/questButton");
        Assert.True(Shows(Quest + "progressCheatButton"));
        host.Execute("click " + Quest + "progressCheatButton");
        Assert.True(host.RunUntil(() => Text(Quest + "progressText") == "2 / 5", 10));
    }
}
