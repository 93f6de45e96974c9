using Pelsara.Framework.Enums;
using Pelsara.Mirage.Events;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Seasonal;
using Xunit;

[Collection("PlayerLoop")]
public class SeasonAndEventTests : SocketTestBase
{
    /// <summary>
    /// The season is the one the server's general config names; the active event is the
    /// configured one whose time spans now, linked to its shop category and its sprite.
    /// </summary>
    [Fact]
    public void SeasonAndActiveEventFollowTheStartupData()
    {
        Connect();
        ServerStartupData data = null;
        multiplayer.ListenOnce<StartupDataListener, ServerStartupData>(d => data = d, (code, message) => { });
        multiplayer.RequestStartupData();
        RunUntil(() => data != null);

        var seasons = new SeasonService();
        seasons.Initialize(data);
        Assert.True(seasons.IsSeason(Enum<SeasonDataItem>.GetEnumItemByName("Christmas")));
        Assert.False(seasons.IsSeason(null));

        var events = new EventService();
        events.Initialize(data);
        Event active = events.GetActiveEvent();
        Assert.Equal(("spring-sale", ShopCategory.Packs), (active.Id, active.ShopCategory));
        Assert.NotNull(active.Sprite);
    }
}
