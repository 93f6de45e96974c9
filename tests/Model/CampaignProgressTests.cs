/*
 * Checks how campaign stage progress changes as stages are completed and how the tutorial
 * campaign's end is judged. Campaign builds a CampaignService from hand-made startup data, with
 * each stage's group taken from the first letter of its id. Progresses flattens the stages group
 * by group, so its order matches a1, a2, a3, b1. The constructor first binds the analytics store
 * through its non-public static Initialize, because TutorialCampaignFinished writes to that store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Xunit;

[Collection("PlayerLoop")]
public class CampaignProgressTests
{
    public CampaignProgressTests()
    {
        // the analytics store that TutorialCampaignFinished writes to, bound as the start binds it
        typeof(AnalyticsDataStorage).GetMethod("Initialize", BindingFlags.NonPublic | BindingFlags.Static, null, Type.EmptyTypes, null).Invoke(null, null);
    }

    /// <summary>
    /// Group "a" with stages a1-a3 and group "b" with b1, at the given progress (0 locked, 1
    /// available, 2 completed).
    /// </summary>
    private static CampaignService Campaign(int a1, int a2, int a3, int b1)
    {
        // Stage ids and their progress values are paired by index, so both arrays must keep the
        // same order.
        string[] ids = { "a1", "a2", "a3", "b1" };
        int[] progress = { a1, a2, a3, b1 };
        var data = new ServerStartupData
        {
            CampaignConfig = new CampaignConfigData
            {
                groups = new[] { new CampaignGroupData { id = "a" }, new CampaignGroupData { id = "b" } },
                stages = ids.Select(id => new CampaignStageData { id = id, group = id.Substring(0, 1), rewardsFirstTime = new RewardConfigData(), rewardsRepeat = new RewardConfigData() }).ToArray()
            },
            UserCampaign = ids.Select((id, i) => new KeyValuePair<string, int>(id, progress[i])).ToDictionary(p => p.Key, p => p.Value)
        };
        var campaign = new CampaignService();
        campaign.Initialize(data);
        return campaign;
    }

    private static Progress[] Progresses(CampaignService campaign)
    {
        return campaign.Groups.SelectMany(g => g.Stages).Select(s => s.Progress).ToArray();
    }

    [Fact]
    public void ACompletedStageOpensTheNextStageOfItsGroupAndReportsOnlyTheFirstTime()
    {
        var campaign = Campaign(1, 0, 0, 0);
        int completed = 0;
        // Counts each report of a newly completed stage.
        campaign.OnStageCompletedEvent += () => completed++;

        campaign.SelectStage("a1");
        // Completing a1 marks it completed and opens a2, the next stage of its group, while a3 and
        // b1 stay locked.
        campaign.CompleteSelectedStage();
        Assert.Equal(new[] { Progress.Completed, Progress.Available, Progress.Locked, Progress.Locked }, Progresses(campaign));
        Assert.Equal(1, completed);

        // a replay reports nothing new; the last stage of a group opens no other group's stage
        campaign.CompleteSelectedStage();
        campaign.SelectStage("a3");
        // a3 is still locked when selected, yet completing it marks it completed and counts as a
        // new completion, which brings the count to 2; b1 in group "b" stays locked.
        campaign.CompleteSelectedStage();
        Assert.Equal(new[] { Progress.Completed, Progress.Available, Progress.Completed, Progress.Locked }, Progresses(campaign));
        Assert.Equal(2, completed);
    }

    [Fact]
    public void TheTutorialCampaignIsFinishedWhenEveryStageOfTheFirstGroupIsCompleted()
    {
        // Here a3 is only available, so the first group is not finished, even though b1 is
        // completed.
        Assert.False(Campaign(2, 2, 1, 2).TutorialCampaignFinished());
        // Every stage of group "a" is completed; the locked b1 does not matter.
        Assert.True(Campaign(2, 2, 2, 0).TutorialCampaignFinished());
        // a group stands at its least advanced stage
        Assert.Equal(new[] { Progress.Available, Progress.Locked }, Campaign(2, 1, 2, 0).Groups.Select(g => g.Progress).ToArray());
    }
}
