/*
 * Sends two Kongregate panel events after sign-in and checks that exactly one URL is opened, the
 * promotion award's install link.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A promotion award from the Kongregate panel.
/// </summary>
public class AnalyticsServiceTests : JobTestBase
{
    [Fact]
    public void APromotionAwardFromTheKongregatePanelOpensItsInstallLink()
    {
        SignIn();
        KongregateAPI.PanelMessage("KONG_API_EVENT_OTHER", "{}");
        KongregateAPI.PanelMessage("KONG_API_EVENT_PROMO_AWARD", "{\"promoId\": \"p1\", \"installUrl\": \"https://promo.example/install\"}");
        Assert.Equal("https://promo.example/install", Application.OpenedUrls.Single());
    }
}
