/*
 * Covers quests, the rank rewards window and the seasonal menu from a second start of the user.
 * SignInAgain reaches that start by signing in, booting the same data path again and dismissing
 * the startup message. Server settings such as starting quest progress are set before that sign-in
 * so the client gets them at login. The season timer check recomputes the season's end from the
 * current time, and the seasonal test runs in a shifted time zone through OnClockEastOfUtc.
 */
using System;
using System.Globalization;
using Player;
using Xunit;

/// <summary>
/// J18 quests, J19 ranking, J27 seasonal visuals and timed events, from the start.
/// </summary>
public class QuestTests : JobTestBase
{
    private const string Quests = "QuestWindow/questLayout/questVisualizer(Clone)/";

    /// <summary>
    /// A second start of the user: the welcome gift is taken, so the main menu has the focus.
    /// </summary>
    private void SignInAgain()
    {
        // The first sign-in takes the welcome gift, so the second boot has no gift popup and the
        // main menu gets the focus after the startup message.
        SignIn();
        Boot("alice");
        Assert.True(Shows("UpdateMessageWindow/continueButton"));
        host.Execute("click UpdateMessageWindow/continueButton");
        Assert.True(host.RunUntil(() => host.Execute("windows").Contains("focused: MainMenuWindow"), 20));
    }

    [Fact]
    public void J18TheQuestWindowShowsProgressAndResetAndQuestsAreClaimedAndSwapped()
    {
        // Five matches already played completes the first quest, so its claim button and the
        // menu's quest badge show.
        server.StartingQuestProgress["play-matches"] = 5;
        SignInAgain();
        Assert.True(Shows("MainMenuWindow/questButton/objectToShow"));
        host.Execute("click MainMenuWindow/questButton");
        Assert.True(Shows(Quests + "claimButton"));
        Assert.Equal(("Play 5 matches", "5 / 5"), (Text(Quests + "description"), Text(Quests + "progressText")));
        Assert.Equal("100 Gold ", Text(Quests + "rewardVisualizer/rewardTextField"));
        Assert.Equal("New quests in 23 h", Text("QuestWindow/timerText"));
        // Another quest's counter reads 0 / 8 in the layout's dump.
        Assert.Contains("\"0 / 8\"", host.Execute("tree QuestWindow/questLayout"));

        host.Execute("click " + Quests + "claimButton");
        // Claiming pays the 100 gold that later shows as 600 on the menu, and the quest then reads
        // Claimed and loses its button.
        Assert.True(host.RunUntil(() => Text(Quests + "progressText") == "Claimed", 10));
        Assert.Null(Host.Find(Quests + "claimButton"));

        // the next quest, Play 8 spells, is swapped for a video
        host.Execute("click " + Quests + "cancelButton");
        Assert.True(Shows(PopupButton));
        Assert.Equal("Watch a video to swap this quest for another?", Text(Popup + "messageText"));
        // Confirming runs the swap, and the layout is polled until the new quest replaces the old
        // one.
        host.Execute("click " + PopupButton);
        Assert.True(host.RunUntil(() => host.Execute("tree QuestWindow/questLayout").Contains("Win 3 matches"), 10));
        Assert.DoesNotContain("Play 8 spells", host.Execute("tree QuestWindow/questLayout"));

        host.Execute("click QuestWindow/backButton/TextButton(Clone)/button");
        Assert.True(Shows("MainMenuWindow/questButton"));
        // Back on the menu, the badge is gone because nothing is left to claim.
        Assert.Null(Host.Find("MainMenuWindow/questButton/objectToShow"));
        Assert.Equal("600", Text("MainMenuWindow/Currency-soft/amountText"));
    }

    [Fact]
    public void J19TheRankRewardsWindowPagesThroughTheLeaguesWithTheSeasonTimer()
    {
        SignInAgain();
        // The rank text is polled because it fills in after the menu shows.
        Assert.True(host.RunUntil(() => Text("MainMenuWindow/rankedRewards/rankText") == "5", 10));
        host.Execute("click MainMenuWindow/infoButton");
        Assert.True(Shows("RankRewardsPopupWindow/headerText"));
        Assert.Equal(("Iron League", "Bronze"), (Text("RankRewardsPopupWindow/headerText"), Text("RankRewardsPopupWindow/prevButton/label")));
        // The league first shown has no next button, only a previous one leading to Bronze.
        Assert.Null(Host.Find("RankRewardsPopupWindow/nextButton"));
        Assert.Contains("\"20 Gold \"", host.Execute("tree RankRewardsPopupWindow/layoutGroup"));
        // the season ends when the server's 28-day seasons (counted from 1970) turn
        long season = (long)TimeSpan.FromDays(28).TotalMilliseconds, now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        // Worked example: a season is 2,419,200,000 ms; if now is 1.5 seasons, now / season is 1,
        // the end falls at 2 seasons, and half a season is left.
        TimeSpan left = TimeSpan.FromMilliseconds((now / season + 1) * season - now);
        string[] timer = Text("RankRewardsPopupWindow/timerDisplay/timerText").Split(':');
        // The hours field can run past 24 because TimeSpan takes hours beyond a day, and the shown
        // time must lie within 10 seconds below the computed remainder.
        Assert.InRange(new TimeSpan(int.Parse(timer[0], CultureInfo.InvariantCulture), int.Parse(timer[1]), int.Parse(timer[2])), left - TimeSpan.FromSeconds(10), left);

        host.Execute("click RankRewardsPopupWindow/prevButton");
        Assert.Equal(("Bronze League", "Iron"), (Text("RankRewardsPopupWindow/headerText"), Text("RankRewardsPopupWindow/nextButton/label")));
        Assert.Contains("\"30 Gold \"", host.Execute("tree RankRewardsPopupWindow/layoutGroup"));
        // The chest button opens the product info for the league now shown, Bronze, with its gold
        // content.
        host.Execute("click RankRewardsPopupWindow/chestButton");
        Assert.True(Shows("ProductInfoWindow/productVisualizer/title"));
        Assert.Equal("Bronze League chest", Text("ProductInfoWindow/productVisualizer/title"));
        Assert.StartsWith("100 ", Text("ProductInfoWindow/productVisualizer/currencyContent/goldDisplay"));
    }

    [Fact]
    public void J27TheSeasonDecoratesTheMenuAndTheEventBannerOpensItsShop()
    {
        // on the clock of a zone east of UTC, as the server's times are UTC
        OnClockEastOfUtc(() =>
        {
            SignInAgain();
            Assert.True(Shows("MainMenuWindow/christmasDecoration/ChristmasDecoration(Clone)"));
            // The timer starts just under 72 hours, and the shifted zone checks that it is worked
            // out from UTC, not local time.
            Assert.StartsWith("71:59:", Text("MainMenuWindow/EventDataDisplay/timerDisplay/timerText"));
            host.Execute("click MainMenuWindow/EventDataDisplay/button");
            // The banner's button leads to the shop, which is polled until it takes focus.
            Assert.True(host.RunUntil(() => host.Execute("windows").Contains("focused: ShopWindow"), 10));
        });
    }
}
