using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.StateMachine.Game;
using Xunit;

/// <summary>
/// J26: the achievements and leaderboard screens, and a ranked win's achievement progress.
/// </summary>
public class GameActivitiesTests : JobTestBase
{
    [Fact]
    public void J26TheButtonsShowTheScreensAndARankedWinReportsItsAchievementProgress()
    {
        SignIn();
        host.Execute("click MainMenuWindow/settingsButton");
        Assert.True(Shows("OptionsWindow/leaderboardButton"));
        host.Execute("click OptionsWindow/achievementsButton");
        Assert.True(Logged("[Google Play Games] shows the achievements"));
        host.Execute("click OptionsWindow/leaderboardButton");
        Assert.True(Logged("[Google Play Games] shows the leaderboard"));

        // a ranked match's end, as RemoteGameService takes the win transition
        Service<GameDataService>.Instance.GameType = GameType.Ranked;
        Service<GameStateMachine>.Instance.GetTransition<WinGameTransition>().FireInOldState();
        Assert.True(Logged("[Google Play Games] achievement win_ranked_games at 10%"));
    }
}
