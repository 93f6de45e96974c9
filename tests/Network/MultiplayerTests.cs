/*
 * Checks that startup data from the server is parsed and fed to the resource, timer, card config,
 * ranking, user data and quest services, and that later replies keep them current. StartUp
 * connects, registers those services, waits for the startup reply through a one-shot listener and
 * initialises each service with it; every test begins there. The tests then read the services,
 * cancel, refresh and claim quests, and request player game info to watch gifted rewards change
 * gems and the level.
 */
using System;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Timers;
using Pelsara.Mirage.UI.Windows.RewardDisplay;
using Pelsara.Obbetro;
using Promises;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class MultiplayerTests : SocketTestBase
{
    /// <summary>
    /// Registers the services fed by startup data, requests it and initialises them with it.
    /// </summary>
    private ServerStartupData StartUp()
    {
        Connect();
        Service<ICardConfigManager>.Register(new RemoteCardConfigManager(), true);
        Service<UserDataService>.Register(new UserDataService(), true);
        Service<IResourceService>.Register(new RemoteResourceService(), true);
        Service<TimerService>.Register(new TimerService(), true);
        Service<IRankingService>.Register(new RankingService(), true);
        Service<QuestService>.Register(new QuestService(), true);
        ServerStartupData data = null;
        // The listener is attached before the request goes out; the empty refusal handler ignores
        // errors, leaving RunUntil to fail on timeout.
        multiplayer.ListenOnce<StartupDataListener, ServerStartupData>(d => data = d, (code, message) => { });
        multiplayer.RequestStartupData();
        RunUntil(() => data != null);
        multiplayer.Initialize(data);
        Service<IResourceService>.Instance.Initialize(data);
        Service<TimerService>.Instance.Initialize(data);
        Service<ICardConfigManager>.Instance.Initialize(data);
        Service<IRankingService>.Instance.Initialize(data);
        Service<UserDataService>.Instance.Initialize(data);
        Service<QuestService>.Instance.Initialize(data);
        return data;
    }

    [Fact]
    public void StartupDataIsParsedAndInitialisesTheServices()
    {
        ServerStartupData data = StartUp();
        // These counts are those of the data the GameServer serves; GeneralConfig holds its values
        // as strings.
        Assert.Equal(16, data.CardTemplates.Count);
        Assert.Equal(15, data.UserCollection.Count);
        Assert.Equal(12, data.UserDecks.Single().CardIds.Count);
        Assert.Equal(("12", "8"), (data.GeneralConfig["deck-size"], data.GeneralConfig["card-exp-required-common-level-3"]));
        Assert.Null(data.MaintenanceWindow);
        // The version parsed from the data matches the one the multiplayer service exposes after
        // Initialize.
        Assert.Equal(multiplayer.ServerVersion, data.ServerVersion);

        var resources = Service<IResourceService>.Instance;
        // One tuple assertion compares gold, gems and wild cards in that order.
        Assert.Equal((500, 20, 10), (resources.GetAmount<Gold>(), resources.GetAmount<Gems>(), resources.GetAmount<WildCard>()));
        UserData userData = Service<UserDataService>.Instance.UserData;
        Assert.Equal((user.UserId, 1, 10, 20), (userData.UserID, userData.Level.LevelIndex, userData.BaseHealth, userData.Rank));

        var ranking = Service<IRankingService>.Instance;
        // Rank falls as trophies rise: 0 trophies give rank 20, the lowest, 5 give 18 and 99 give
        // the top rank 1.
        Assert.Equal((20, 18, 1), (ranking.GetRankForTrophyCount(0), ranking.GetRankForTrophyCount(5), ranking.GetRankForTrophyCount(99)));
        // 30 trophies land in league 3 of 6 leagues.
        Assert.Equal((3, 6, 20), (ranking.GetLeagueForTrophyCount(30), ranking.AmountOfLeagues, ranking.LowestRank));
        // Ranks 10 to 7 make up league 3 (25 to 40 trophies), rank 7 being its best.
        Assert.Equal((4, 1), (ranking.ConvertTrophiesToLeagueRank(25), ranking.ConvertTrophiesToLeagueRank(40)));
        // League 3 keys its rewards by rank, from 10 up to 7.
        Assert.Equal(new[] { 10, 9, 8, 7 }, ranking.GetLeagueRewardsList(3).Select(r => r.Key));

        var quests = Service<QuestService>.Instance.GetQuests();
        Assert.Equal(new[] { "play-matches-title", "play-spells-title", "win-matches-title" }, quests.Select(q => q.Title));
        // Quests other than unique ones take their type from their slot.
        Assert.Equal(new[] { QuestType.LONG, QuestType.DEFAULT, QuestType.SHORT }, quests.Select(q => q.QuestType));
        // The second quest needs 8 steps and pays a single resource reward of 50.
        Assert.Equal((8, 50), (quests[1].Target, quests[1].Rewards.ResourceRewards.Single().Amount));
        // 23.9 h is a full day less six minutes, so the reset must fall within that last stretch
        // of 24 h.
        Assert.InRange(Service<QuestService>.Instance.GetResetTimespan().TotalHours, 23.9, 24);
        // Server time must lie within 5 s either side of the local UTC clock.
        Assert.InRange((Service<TimerService>.Instance.CurrentServerTime - DateTime.UtcNow).TotalSeconds, -5, 5);
    }

    [Fact]
    public void QuestRepliesUpdateTheQuests()
    {
        StartUp();
        var questService = Service<QuestService>.Instance;
        int updates = 0;
        questService.OnQuestsUpdatedEvent += () => updates++;
        // Cancelling goes through the server; updates counts each time the quest list is
        // rewritten.
        questService.CancelQuest(questService.GetQuests()[2]);
        RunUntil(() => updates == 1);
        // The cancelled quest makes way for the first one the player does not hold.
        Assert.Equal(new[] { "play-matches-title", "play-spells-title", "win-matches-title" }, questService.GetQuests().Select(q => q.Title));
        // The third slot now holds a quest with a target of 3.
        Assert.Equal(3, questService.GetQuests()[2].Target);
        Assert.True(questService.GetQuests().All(q => !q.CanCancel && !q.Granted));
        // A refresh also waits on the server, so the second update is pumped for before the list
        // is read.
        questService.RefreshQuests();
        RunUntil(() => updates == 2);
        Assert.Equal(3, questService.GetQuests().Count);
        Assert.False(questService.HasNotification);

        // An unfinished quest cannot be claimed.
        IPromise<UserQuestProgress> claim = multiplayer.ListenOnce<QuestCompleteListener, UserQuestProgress>();
        questService.CompleteQuest(questService.GetQuests()[0]);
        // The server's error code, 1001 here, leads the rejection message in brackets.
        Assert.StartsWith("[1001]", Rejection(claim).Message);
    }

    [Fact]
    public void RewardsUpdateResourcesAndUserData()
    {
        StartUp();
        // The gem change and the level change arrive through events and the info through the
        // listener; RunUntil waits for the info and the level before anything is read.
        var gems = Service<IResourceService>.Instance.GetResource<Gems>();
        var amounts = new System.Collections.Generic.List<int>();
        gems.OnAmountChangedEvent += amounts.Add;
        Level level = null;
        Service<UserDataService>.Instance.UserData.OnLevelChanged += l => level = l;
        PlayerGameInfoData info = null;
        multiplayer.ListenOnce<ReceivePlayerGameInfoListener, PlayerGameInfoData>().Then(i => info = i);
        multiplayer.SendPlayerGameInfoRequest();
        RunUntil(() => info != null && level != null);

        GiftedRewardData gift = info.Gifts.Single();
        Assert.Equal(new[] { RewardType.Gem, RewardType.CardPack }, gift.Rewards.Rewards.Select(r => r.RewardType));
        // The gem event fired exactly once, with the value 30.
        Assert.Equal(new[] { 30 }, amounts);
        // The amount kept under the key "soft" stays at 500.
        Assert.Equal(500, Service<IResourceService>.Instance.GetAmount("soft"));
        // The level event fires even though the level index remains 1.
        Assert.Equal(1, level.LevelIndex);
    }
}
