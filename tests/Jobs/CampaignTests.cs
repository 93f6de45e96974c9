/*
 * Drives the running game through host commands on UI paths to cover the campaign. It starts a
 * stage of a group and sees its win recorded in the next session. It steps the season, campaign
 * and stage tutorials with the continue button, and ends a stage tutorial early through the game's
 * end. A login that reopens an unfinished tutorial group is also covered, and some tests fail on
 * any logged line containing "Exception".
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.UI.Windows;
using Player;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// J11, J12: the campaign's groups and stages, and the tutorials.
/// </summary>
public class CampaignTests : JobTestBase
{
    /// <summary>
    /// Path prefixes under the campaign stage window and the tutorial window; stage and step names
    /// are appended to them.
    /// </summary>
    private const string Stages = "CampaignStageWindow/stageParent/";
    private const string Tutorials = "TutorialWindow/tutorialRoot/";
    private const string Continue = "TutorialWindow/continueButton";

    [Fact]
    public void J11AStageOfAGroupStartsAndItsWinIsRecordedAndOpensTheNextStage()
    {
        SignInPastGift(debug: true);
        OpenCampaign();
        host.Execute("click CampaignGroupWindow/campaignGroup/swarm");
        // The group's second stage starts locked until the first one is won.
        Assert.True(Shows(Stages + "swarm-2/locked"));
        Assert.Equal("The bog", Text(Stages + "swarm-1/nameText"));
        Assert.StartsWith("200 Gold", Text(Stages + "swarm-1/rewardVisualizer/rewardTextField"));
        host.Execute("click " + Stages + "swarm-1/button");
        Assert.True(Shows("GameplayWindow/CampaignName"));
        Assert.Equal("Swarm", Text("GameplayWindow/CampaignName/textLabel"));

        host.Execute("click TweakPanel/Cheats/GameplayCheats/WinGame");
        Assert.True(host.RunUntil(() => Host.Find("GameplayWindow") == null, 10));

        // the next session's startup data holds the progress
        StartAgain(debug: true);
        OpenCampaign();
        host.Execute("click CampaignGroupWindow/campaignGroup/swarm");
        Assert.True(Shows(Stages + "swarm-1/checkmark"));
        Assert.True(Shows(Stages + "swarm-2/highlight"));
        // After the first win, that stage's reward drops from 200 to 20 gold and the next stage is
        // highlighted.
        Assert.StartsWith("20 Gold", Text(Stages + "swarm-1/rewardVisualizer/rewardTextField"));
    }

    [Fact]
    public void J12TheSeasonCampaignAndStageTutorialsShowTheirStepsTapByTap()
    {
        SignIn();
        // the season changed since the last session
        Service<IRankingService>.Instance.CheatStoredSeasonReset();
        StartAgain();
        Assert.Equal("A new season has begun: your trophies were reset.", Step("SeasonTutorial(Clone)/newSeasonStep"));
        Tap();
        Assert.True(host.RunUntil(() => Host.Find(Tutorials + "SeasonTutorial(Clone)") == null, 5));

        OpenCampaign();
        Assert.Equal("Pick a campaign to see its stages.", Step("CampaignTutorial(Clone)/groupsStep"));
        Tap();
        Assert.Equal("Win a stage to unlock the next one.", Step("CampaignTutorial(Clone)/stagesStep"));
        Tap();
        Assert.True(host.RunUntil(() => Host.Find(Tutorials + "CampaignTutorial(Clone)") == null, 5));
        // once on a device
        host.Execute("wait 1");
        // Leaving with Escape and reopening then checks over 30 frames that the finished tutorial
        // does not show again.
        host.Execute("key Escape");
        OpenCampaign();
        host.RunFrames(30);
        Assert.Null(Host.Find(Tutorials + "CampaignTutorial(Clone)"));

        host.Execute("click CampaignGroupWindow/campaignGroup/tutorial");
        host.Execute("click " + Stages + "training-1/button");
        Assert.Equal("Destroy the enemy base to win.", Step("Stage1Tutorial(Clone)/baseGroup"));
        Tap();
        Assert.Equal("You may place units up to your front line.", Step("Stage1Tutorial(Clone)/frontLineGroup"));
        Tap();
        // After its two steps, the stage tutorial moves on to a balloon titled with the next
        // action.
        Assert.True(Shows("TutorialWindow/balloon/TextBalloon(Clone)/titleText"));
        Assert.Equal("Place a unit", Text("TutorialWindow/balloon/TextBalloon(Clone)/titleText"));
    }

    [Fact]
    public void AStageTutorialEndedWithTheGameLeavesNoTapArmed()
    {
        SignInPastGift(debug: true);
        OpenCampaign();
        host.Execute("click CampaignGroupWindow/campaignGroup/tutorial");
        host.Execute("click " + Stages + "training-1/button");
        Assert.Equal("Destroy the enemy base to win.", Step("Stage1Tutorial(Clone)/baseGroup"));
        Assert.True(Shows(Continue));

        // the tutorial closes when the game ends, before the rewards show
        host.Execute("click TweakPanel/Cheats/GameplayCheats/WinGame");
        Assert.True(Shows("RewardDisplayWindow"));
        TutorialWindow tutorials = Service<IWindowService>.Instance.GetWindow<TutorialWindow>();
        // Both the tutorial window and its continue button end up inactive, so no tap is left
        // waiting on a window that has closed.
        Assert.False(tutorials.gameObject.activeSelf);
        Assert.False(tutorials.transform.Find("continueButton").gameObject.activeSelf);
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }

    [Fact]
    public void J11AnUnfinishedTutorialCampaignOpensItsGroupAtStartWithoutErrors()
    {
        SignIn();
        // the tutorial campaign unfinished, its first stage done: the login opens its group
        server.Accounts.Single().Campaign["training-2"] = 1;
        Boot("alice");
        // A returning login first shows the update message, and only after continuing does the
        // tutorial group open with its next stage highlighted.
        Assert.True(Shows("UpdateMessageWindow/continueButton"));
        host.Execute("click UpdateMessageWindow/continueButton");
        Assert.True(Shows(Stages + "training-2/highlight"));
        host.Shutdown();
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }

    /// <summary>
    /// The menu's campaign button, once the menu has shown its rewards and turned it on.
    /// </summary>
    private void OpenCampaign()
    {
        // Polls up to the limit of 10 for the button to become interactable, and only then clicks
        // it.
        Assert.True(host.RunUntil(() => Host.Find("MainMenuWindow/campaignButton").GetComponent<Button>().interactable, 10));
        host.Execute("click MainMenuWindow/campaignButton");
    }

    /// <summary>
    /// Asserts that the step's text object is shown before reading it, so a missing step fails here
    /// and not in the text read.
    /// </summary>
    private string Step(string step)
    {
        Assert.True(Shows(Tutorials + step + "/text"));
        return Text(Tutorials + step + "/text");
    }

    /// <summary>
    /// Checks first that the continue button is shown, so a step without one fails at the tap.
    /// </summary>
    private void Tap()
    {
        Assert.True(Shows(Continue));
        host.Execute("click " + Continue);
    }
}
