/*
 * Checks that the quest reset time is measured against the server's clock from the timer config,
 * not against the local one. The server is five hours ahead, and the reset falls 150 minutes after
 * server time. The timespan is therefore about 150 minutes, where reading the local clock would
 * give 300 + 150 = 450.
 */
using System;
using System.Collections.Generic;
using Obbetro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Quest;
using Pelsara.Mirage.Timers;
using Pelsara.Obbetro;
using UnityEngine;
using Xunit;

[Collection("PlayerLoop")]
public class QuestResetTests
{
    [Fact]
    public void TheQuestResetTimerRunsOnTheServersClock()
    {
        Service<IObbetroClient>.Register(new GameObject("Obbetro").AddComponent<ObbetroClient>(), true);
        Service<MultiplayerService>.Register(new MultiplayerService(), true);
        var timers = new TimerService();
        Service<TimerService>.Register(timers, true);
        // the server's clock is five hours ahead of this one
        DateTime serverNow = DateTime.UtcNow.AddHours(5);
        timers.Initialize(new ServerStartupData { TimerConfig = new TimerConfigData { current = (ulong)new DateTimeOffset(serverNow).ToUnixTimeMilliseconds() } });
        var quests = new QuestService();
        quests.Initialize(new ServerStartupData { UserQuestProgress = new UserQuestProgress(new List<QuestUserData>(), serverNow.AddMinutes(150)) });
        Assert.InRange(quests.GetResetTimespan().TotalMinutes, 149.9, 150.01);
        // The player loop is reset at the end, after the ObbetroClient component was added for
        // this test.
        PlayerLoop.Reset();
    }
}
