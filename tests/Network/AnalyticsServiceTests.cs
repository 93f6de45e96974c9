using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Data;
using UnityEngine;
using Xunit;

/// <summary>
/// The analytics sink follows the platform; the Kongregate sink gives each event the common
/// properties, read from the stored analytics data when the event is sent.
/// </summary>
public class AnalyticsServiceTests : JobTestBase
{
    [Fact]
    public void KongregateEventsCarryTheCommonPropertiesAndUnityEventsOnlyTheirOwn()
    {
        Boot();
        host.RunFrames(2);
        DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.GoldBalance, 120);
        DataStorage<AnalyticsDataKey>.SetData(AnalyticsDataKey.Username, "alice");
        Service<IAnalyticsService>.Instance.NavigationAction("ShopWindow", "Cards", "MainMenuWindow");
        var sent = KongregateAPI.AnalyticsEvents.Single();
        Assert.Equal("nav_actions", sent.Key);
        Assert.Equal(120, sent.Value["soft_currency_balance"]);
        Assert.Equal("alice", sent.Value["game_username"]);
        Assert.Equal(false, sent.Value["tutorial_completed"]);
        Assert.Equal("Cards", sent.Value["sub_nav_element_name"]);

        Boot(platform: RuntimePlatform.WebGLPlayer);
        host.RunFrames(2);
        Service<IAnalyticsService>.Instance.NavigationAction("ShopWindow", "Cards", "MainMenuWindow");
        var custom = UnityEngine.Analytics.Analytics.Events.Single();
        Assert.Equal("nav_actions", custom.Key);
        Assert.Equal(new[] { "nav_element_name", "origin", "result", "sub_nav_element_name" }, custom.Value.Keys.OrderBy(k => k));
    }

    [Fact]
    public void APromotionAwardFromTheKongregatePanelOpensItsInstallLink()
    {
        SignIn();
        KongregateAPI.PanelMessage("KONG_API_EVENT_OTHER", "{}");
        KongregateAPI.PanelMessage("KONG_API_EVENT_PROMO_AWARD", "{\"promoId\": \"p1\", \"installUrl\": \"https://promo.example/install\"}");
        Assert.Equal("https://promo.example/install", Application.OpenedUrls.Single());
    }
}
