/*
 * Checks the season and event services against startup data. The season is the one the general
 * config names. The active event is the one whose start and end times, in Unix milliseconds,
 * enclose the present.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Enums;
using Pelsara.Mirage.Events;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Seasonal;
using Xunit;

public class SeasonAndEventTests
{
    private static ulong Milliseconds(double hoursFromNow)
    {
        // Gives the Unix time in milliseconds that lies the given number of hours from now,
        // negative for the past.
        return (ulong)DateTimeOffset.UtcNow.AddHours(hoursFromNow).ToUnixTimeMilliseconds();
    }

    [Fact]
    public void TheSeasonIsTheOneTheGeneralConfigNames()
    {
        var seasons = new SeasonService();
        seasons.Initialize(new ServerStartupData { GeneralConfig = new Dictionary<string, string> { ["current-event-visuals"] = "Christmas" } });
        Assert.True(seasons.IsSeason(Enum<SeasonDataItem>.GetEnumItemByName("Christmas")));
        // A null season does not count as the current one.
        Assert.False(seasons.IsSeason(null));
    }

    /// <summary>
    /// The active event is the one whose time spans now, with its shop category and the sprite of
    /// its configured item.
    /// </summary>
    [Fact]
    public void TheActiveEventIsTheOneWhoseTimeSpansNow()
    {
        var events = new EventService();
        events.Initialize(new ServerStartupData { EventConfig = new Dictionary<string, EventData>
        {
            ["ended"] = new EventData { start = Milliseconds(-48), end = Milliseconds(-24), shopLink = 1 },
            ["spring-sale"] = new EventData { start = Milliseconds(-1), end = Milliseconds(1), shopLink = 2 }
        } });
        Event active = events.GetActiveEvent();
        Assert.Equal(("spring-sale", ShopCategory.Packs), (active.Id, active.ShopCategory));
        Assert.NotNull(active.Sprite);
    }
}
