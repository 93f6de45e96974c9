/*
 * Walks the feedback prompt from the tweak panel's debug start: liking leads to the store rating
 * URL and disliking leads to the support panel. A second test stores a flag that asks for
 * feedback, wins a match, and checks that the prompt waits until the main menu opens again.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.GameFlow;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows.Feedback;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// J24: the feedback prompt; like leads to the store's rating page, dislike to the support mail.
/// </summary>
public class FeedbackTests : JobTestBase
{
    private const string Window = "Windows/FeedbackWindow/";
    /// <summary>
    /// The path matches the first button clone, which is the positive answer in each step.
    /// </summary>
    private const string FirstButton = Window + "buttonRoot/buttonPrefab(Clone)/button";

    [Fact]
    public void J24FeedbackLikeOpensTheStoreRatingPageAndDislikeTheSupportMail()
    {
        SignIn(debug: true);
        host.Execute("click TweakPanel/General/FeedbackWindow/StartFeedbackSequence");
        Assert.True(Shows(FirstButton));
        Assert.Equal("Are you enjoying the game?", Text(Window + "textField"));
        host.Execute("click " + FirstButton);
        Assert.Equal("Would you rate us in the store?", Text(Window + "textField"));
        host.Execute("click " + FirstButton);
        Assert.Contains("market://details?id=" + Application.identifier, Application.OpenedUrls);
        Assert.True(host.RunUntil(() => Host.Find("Windows/FeedbackWindow") == null, 5));

        host.Execute("click TweakPanel/General/FeedbackWindow/StartFeedbackSequence");
        Assert.True(Shows(FirstButton));
        // The path reaches only the first button, so the second one, the negative answer, is
        // invoked through its child index and click event.
        Host.Find(Window + "buttonRoot").transform.GetChild(1).GetComponent<TextButton>().Button.onClick.Invoke();
        Assert.Equal("Would you tell us what to improve?", Text(Window + "textField"));
        host.Execute("click " + FirstButton);
        Assert.True(Logged("[Kongregate] panel opened: support"));
    }

    [Fact]
    public void AWinOpensTheFeedbackPromptOnceWhenTheMainMenuShowsAgain()
    {
        SignIn();
        // The saved feedback data asks for the prompt, and the restart reads it.
        PlayerPrefs.SetString("FEEDBACK_DATA_JSON", new FeedbackData { askForFeedback = true }.ToJson());
        StartAgain();
        // a match in place of the menu, its win, then the game flow's way back to the menu
        Service<IWindowService>.Instance.Close(WindowID.MainMenuWindow);
        Service<GameStateMachine>.Instance.GetTransition<WinGameTransition>().FireInOldState();
        // Thirty frames after the win, with the menu closed, no prompt has opened yet.
        host.RunFrames(30);
        Assert.Null(Host.Find("Windows/FeedbackWindow"));
        Object.FindObjectOfType<GameFlowManager>().OpenMainMenuOrCampaign();
        Assert.True(Shows(FirstButton));
        // A new controller does not ask again for these arguments once the prompt has shown.
        Assert.False(new FeedbackController().ShouldAskFeedback(3, 7));
    }
}
