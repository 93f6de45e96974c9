/*
 * Plays ranked matches end to end through typed commands: finding and cancelling a match, dragging
 * cards onto tiles and into the bin, conceding and winning with the cheat panel, and resuming or
 * forfeiting an unfinished match after a new boot. Each test starts from SignInPastGift so the
 * menu's match buttons are live. StartRanked waits until the hand's canvas group is fully visible,
 * and that is how each test knows it is the player's turn. Some checks read the game service and
 * the server's account records instead of the screen.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// J7-J10: ranked matchmaking, playing a match, its end with rewards, and an unfinished match at
/// the next login.
/// </summary>
public class MatchTests : JobTestBase
{
    [Fact]
    public void J7RankedFindsAMatchAndCancelReturnsToTheMenu()
    {
        SignInPastGift();
        ClickRanked();
        // The card lore panel shows while matchmaking waits, so finding it proves the search
        // started before cancel is pressed.
        Assert.True(Shows("MatchmakingWindow/CardLore"));
        host.Execute("click MatchmakingWindow/cancelButton");
        Assert.True(Logged("MATCHMAKING WAS CANCELLED"));
        Assert.Contains("focused: MainMenuWindow", host.Execute("windows"));

        // A second search runs to a match against the cpu opponent, which opens with four cards in
        // hand.
        StartRanked();
        Assert.Equal("cpu", Text("GameplayWindow/RemoteName/textLabel"));
        Assert.Equal(4, Host.Find(Hand + "handAnchor").transform.childCount);
    }

    [Fact]
    public void J8ACardDraggedOntoATileStandsThereAndTheTurnComesBack()
    {
        SignInPastGift();
        StartRanked();
        // Placing the card leaves mana at 2 and puts a unit with a strength indicator on the
        // board.
        host.Execute("drag " + Card + " Board/fieldAnchor/TileVisuals(Clone)[5]");
        Assert.True(Shows("Board/UnitVisuals(Clone)/strengthIndicator/prefab(Clone)"));
        Assert.Equal("2", Text("GameplayWindow/Mana/manaLabel"));
        // the played card's log entry shows it in the card popup, which its background closes
        for (int i = 0; i < 2; i++)
        {
            // This runs twice to check the popup opens again after its background closed it.
            host.Execute("click GameplayWindow/PlayedCardLog/logPrefab(Clone)");
            Assert.Contains("focused: DetailedCardPopupWindow", host.Execute("windows"));
            host.Execute("click DetailedCardPopupWindow/background");
            Assert.Contains("focused: GameplayWindow", host.Execute("windows"));
        }
        // The hand goes inactive while the play is handled and comes back when the turn returns to
        // the player.
        Assert.True(host.RunUntil(() => HandActive(), 20));

        // The first card is read before the drag, so the wait below can require both that card
        // gone and three cards left.
        var recycled = Service<IGameService>.Instance.LocalPlayer.Hand[0];
        host.Execute("drag " + Card + " GameplayWindow/PlayerCards/binController/dropbox");
        Assert.True(host.RunUntil(() => !Service<IGameService>.Instance.LocalPlayer.Hand.Contains(recycled) && Service<IGameService>.Instance.LocalPlayer.Hand.Count == 3, 10));
        Assert.True(host.RunUntil(() => HandActive(), 20));
        // Ending the turn hands play to the opponent, and the next turn starts with mana at 4 and
        // four cards in hand.
        host.Execute("click GameplayWindow/DoneButton/button");
        Assert.True(host.RunUntil(() => Text("GameplayWindow/Mana/manaLabel") == "4", 20));
        Assert.Equal(4, Host.Find(Hand + "handAnchor").transform.childCount);
    }

    [Fact]
    public void J9ConcedeShowsTheDefeatAndTheWinCheatTheVictoryWithItsRewards()
    {
        // Debug mode brings the tweak panel whose cheat wins the second match.
        SignInPastGift(debug: true);
        StartRanked();
        // Concede asks for confirmation in the info popup, and confirming leads to the defeat
        // screen of the reward display.
        host.Execute("click GameplayWindow/concedeButton/TextButton(Clone)/button");
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        Assert.True(Shows("RewardDisplayWindow/Defeat/continueButton"));
        Assert.Contains("RankedDefeatWindow", host.Execute("windows"));
        ContinueToMenu();

        StartRanked();
        // progress made elsewhere: the win shows a gain of 3 on the first quest (1 → 4)
        server.Accounts.Single().Quests[0].Progress = 3;
        host.Execute("click TweakPanel/Cheats/GameplayCheats/WinGame");
        Assert.True(Shows("RewardDisplayWindow/Victory/continueButton"));
        // a tap while the progress counts up skips to its end
        const string Quest = "RewardDisplayWindow/Quest/";
        // This clicks through the victory, ranked, rank and gold screens until the quest counter
        // reads 2 / 5, a point inside its count-up from 1 to 4, so the tap below can be seen
        // jumping it to 4 / 5.
        Assert.True(host.RunUntil(() =>
        {
            GameObject next = new[] { "Victory", "RankedWin", "Rank", "Gold" }.Select(n => Host.Find("RewardDisplayWindow/" + n + "/continueButton")).FirstOrDefault(g => g != null);
            if (next != null)
                host.Execute("click RewardDisplayWindow/" + next.transform.parent.name + "/continueButton");
            return Host.Find(Quest + "visualizerGroup/visualizer(Clone)/progressText") != null && Text(Quest + "visualizerGroup/visualizer(Clone)/progressText") == "2 / 5";
        }, 20));
        host.Execute("click " + Quest + "continueButton");
        Assert.Equal("4 / 5", Text(Quest + "visualizerGroup/visualizer(Clone)/progressText"));
        ContinueToMenu();
        // The amount checks the gold both matches paid on top of the account's starting gold.
        Assert.Equal("560", Text("MainMenuWindow/Currency-soft/amountText"));
    }

    [Fact]
    public void J10AnUnfinishedMatchIsOfferedAtTheNextLoginToResumeOrForfeit()
    {
        SignInPastGift();
        StartRanked();
        // The mana check waits until the play has landed, so the match is unfinished with that
        // move before the reboot.
        host.Execute("drag " + Card + " Board/fieldAnchor/TileVisuals(Clone)[5]");
        Assert.True(host.RunUntil(() => Text("GameplayWindow/Mana/manaLabel") == "2", 20));
        // Booting again leaves the running match behind, and login then offers it in the info
        // popup, where button 1 resumes it.
        Boot("alice");
        Assert.True(Shows("UpdateMessageWindow/continueButton"));
        host.Execute("click UpdateMessageWindow/continueButton");
        Assert.True(Shows(Popup + "button1/TextButton(Clone)/button"));
        host.Execute("click " + Popup + "button1/TextButton(Clone)/button");
        Assert.True(host.RunUntil(() => HandActive(), 20));
        // The resumed match keeps its state: three cards in hand and the placed unit still on the
        // board.
        Assert.Equal(3, Host.Find(Hand + "handAnchor").transform.childCount);
        Assert.True(Shows("Board/UnitVisuals(Clone)/strengthIndicator/prefab(Clone)"));

        // A further boot offers the same match again without a startup message, and button 2
        // forfeits it, ending on the defeat screen.
        Boot("alice");
        Assert.True(Shows(Popup + "button2/TextButton(Clone)/button"));
        host.Execute("click " + Popup + "button2/TextButton(Clone)/button");
        Assert.True(Shows("RewardDisplayWindow/Defeat/continueButton"));
        ContinueToMenu();
    }
}
