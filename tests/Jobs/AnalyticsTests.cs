using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// J25: a tracked action reaches the platform's analytics sink: the Kongregate SDK's on the app
/// stores' platforms, with the common properties; Unity's elsewhere.
/// </summary>
public class AnalyticsTests : JobTestBase
{
    [Fact]
    public void J25OpeningTheShopSendsItsLoadingTimeToThePlatformsAnalyticsSink()
    {
        SignIn();
        host.Execute("click MainMenuWindow/shopButton");
        Assert.True(Logged("[Kongregate] analytics: loading_ends"));
        var sent = KongregateAPI.AnalyticsEvents.Last(e => e.Key == "loading_ends");
        Assert.Equal("Shop Offers", sent.Value["loading_type"]);
        Assert.InRange((int)sent.Value["load_time_ms"], 0, 20000);
        Assert.Contains("player_level", sent.Value.Keys);

        data = NewDataPath();
        Boot("bob", platform: RuntimePlatform.WindowsPlayer);
        Assert.True(Shows("MainMenuWindow"));
        host.Execute("click MainMenuWindow/shopButton");
        Assert.True(host.RunUntil(() => UnityEngine.Analytics.Analytics.Events.Any(e => e.Key == "loading_ends"), 10));
        Assert.Empty(KongregateAPI.AnalyticsEvents);
    }
}
