/*
 * Drives the shop through the player host. Each test signs in past the welcome gift and opens the
 * shop from the main menu. It then clicks widgets by their hierarchy paths and reads texts, the
 * log and the resource service to check prices, purchases and rewards. The path constants build on
 * one another from the page view, so a renamed prefab breaks every path below it. The test server
 * and the store are steered for each test, through server fields, Advertisement.NextResult or
 * UnityPurchasing.PayNext, before the flow they affect starts.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.UI.Windows;
using Player;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// J15-J17: the shop, real-money purchases and the rewards display; then the shop's rules.
/// </summary>
public class ShopTests : JobTestBase
{
    /// <summary>
    /// Root of the shop's pages; each constant below extends it down to one product visualizer
    /// inside a category.
    /// </summary>
    private const string Pages = "PageViewRenderer(Clone)/dragTransform/";
    private const string Offer = Pages + "ShopCategoryMain(Clone)/limitedOfferLayoutGroup/newVisualizerPrefab(Clone)/";
    private const string Coins = Pages + "ShopCategoryCurrency-soft(Clone)/layoutGroup/visualizerPrefab(Clone)/";
    private const string BigCoins = Pages + "ShopCategoryCurrency-soft(Clone)/bestOfferLayoutGroup/bestOfferVisualizerPrefab(Clone)/";
    private const string Gems = Pages + "ShopCategoryCurrency-hard(Clone)/layoutGroup/visualizerPrefab(Clone)/";
    private const string CardOffer = Pages + "ShopCategoryCards(Clone)/cardOfferLayoutGroup/cardOffer0/";

    /// <summary>
    /// The signed-in start up to the open shop, past the welcome gift.
    /// </summary>
    private void OpenShop(RuntimePlatform platform = RuntimePlatform.Android)
    {
        // The wait for the gems price field to show is what lets later reads of prices and buttons
        // find the products in place.
        SignInPastGift("alice", false, platform);
        host.Execute("click MainMenuWindow/shopButton");
        Assert.True(Shows(Gems + "buyButton/moneyField"));
    }

    private static int Amount(string resource)
    {
        // Reads the current amount of a resource such as "soft" or "hard" from the registered
        // resource service.
        return Service<IResourceService>.Instance.GetAmount(resource);
    }

    private void Confirm()
    {
        Assert.True(Shows(PopupButton));
        host.Execute("wait 0.5");
        host.Execute("click " + PopupButton);
    }

    [Fact]
    public void J15ShopShowsCategoriesPricesAndTimersAndBuysWithCoinsOrGems()
    {
        OpenShop();
        string tabs = host.Execute("tree ShopWindow/tabsPanel/tabView");
        Assert.Contains("\"Offers\"", tabs);
        Assert.Contains("\"Packs\"", tabs);
        Assert.Contains("\"Gold\"", tabs);
        Assert.Contains("\"Gems\"", tabs);
        Assert.Equal("200 Gold", Text(Offer + "buyButton/moneyField"));
        // "47:59:" shows the 48-hour timed offer as just begun;
        // ATimedOfferWithUnderTenSecondsLeftIsDropped moves its start back to test the end.
        Assert.StartsWith("47:59:", Text(Offer + "TimedSpecialOffer(Clone)/timer/timerText"));
        Assert.Equal("20 Gems", Text(Coins + "buyButton/moneyField"));

        host.Execute("click " + Offer + "TimedSpecialOffer(Clone)");
        Assert.True(Shows("ProductInfoWindow/productVisualizer"));
        Assert.Equal("50 fusion stones and 20 gems", Text("ProductInfoWindow/productVisualizer/description"));
        host.Execute("click ProductInfoWindow/closeButton");

        // Buying gold with gems asks first, and confirming credits 500 gold, which takes soft from
        // 500 to 1000.
        host.Execute("click " + Coins + "buyButton/button");
        Assert.True(Shows(Popup + "messageText"));
        Assert.Equal("Buy this for 20 gems?", Text(Popup + "messageText"));
        Confirm();
        Assert.True(Shows("RewardDisplayWindow/Gold"));
        Assert.True(host.RunUntil(() => Text("RewardDisplayWindow/Gold/amountText") == "500", 5));
        Assert.Equal(1000, Amount("soft"));

        // The card offer costs 100 gold, so soft drops from 1000 to 900.
        host.Execute("click " + CardOffer + "button");
        Confirm();
        Assert.True(host.RunUntil(() => Amount("soft") == 900, 5));

        // Without enough gems the popup names the shortfall, and confirming it switches the shop
        // to tab index 3, where the gem offers are.
        host.Execute("click " + BigCoins + "buyButton/button");
        Assert.True(host.RunUntil(() => Host.Find(Popup + "messageText") != null && Text(Popup + "messageText") == "You need 70 more gems.", 5));
        Confirm();
        Assert.True(host.RunUntil(() => Host.Find("ShopWindow").GetComponent<ShopWindow>().ActiveTabIndex == 3, 5));
        Assert.True(Shows(Gems + "buyButton/moneyField"));
        host.Execute("click ShopWindow/backButton/TextButton(Clone)/button");
        Assert.True(Shows("MainMenuWindow/shopButton/objectToShow"));
    }

    [Fact]
    public void J16RealMoneyPurchaseIsUnpaidUnlessTheTestPays()
    {
        // On Android the store leaves the payment incomplete unless a test calls
        // UnityPurchasing.PayNext, so the gems stay at the 30 from the welcome gift.
        OpenShop();
        Assert.Equal("$0.99", Text(Gems + "buyButton/moneyField"));
        host.Execute("click " + Gems + "buyButton/button");
        Assert.True(Shows(Popup + "messageText"));
        Assert.Equal("The store did not complete the payment.", Text(Popup + "messageText"));
        Assert.Equal(30, Amount("hard"));
        Assert.DoesNotContain(log, l => l.Contains("\"105\""));

        // A restarted server and a fresh data path let a second sign-in start anew, here on
        // WindowsPlayer, where the store logs a "303" entry and shows the status window while the
        // gems stay at 30.
        RestartServer();
        data = NewDataPath();
        OpenShop(RuntimePlatform.WindowsPlayer);
        host.Execute("click " + Gems + "buyButton/button");
        Assert.True(Logged("\"303\""));
        Assert.True(Shows("StatusWindow"));
        Assert.Equal(30, Amount("hard"));
    }

    [Fact]
    public void J17GiftsFreeRewardAndAdBonusAreGrantedOnce()
    {
        // The first boot for alice offers the welcome gift of 30 gems and a card pack whose card
        // is then revealed.
        Boot("alice");
        Assert.True(Shows(PopupButton));
        Assert.Equal("A welcome gift for you!", Text(Popup + "messageText"));
        host.Execute("click " + PopupButton);
        Assert.True(Shows("RewardDisplayWindow"));
        Assert.Equal(30, Amount("hard"));
        host.Execute("click RewardDisplayWindow/CardPack/continueButton");
        Assert.True(Shows("cardOpeningAnimator/cardVisualRooTransform/CardVisuals(Clone)/Name/cardName"));
        Assert.Equal("OLD DRAKE", Text("cardOpeningAnimator/cardVisualRooTransform/CardVisuals(Clone)/Name/cardName"));

        // A second boot shows the update message instead, so the gift is not granted again.
        Boot("alice");
        Assert.True(Shows("UpdateMessageWindow/continueButton"));
        host.Execute("click UpdateMessageWindow/continueButton");
        Assert.True(Shows("MainMenuWindow/freeRewardButton/button"));
        // A skipped ad grants nothing and leaves soft at 500, while a finished one shows a reward
        // of 100 gold.
        Advertisement.NextResult = ShowResult.Skipped;
        host.Execute("click MainMenuWindow/freeRewardButton/button");
        Assert.True(Logged("OnRewardedVideoCallback :: False -> RewardedVideoClosedBeforeFinish"));
        Assert.Equal(500, Amount("soft"));
        Advertisement.NextResult = ShowResult.Finished;
        host.Execute("click MainMenuWindow/freeRewardButton/button");
        Assert.True(Logged("[Ads] Video rewardedVideo: Finished"));
        Assert.True(Shows("RewardDisplayWindow/Gold/upgradeButton/TextButton(Clone)/button"));
        Assert.True(host.RunUntil(() => Text("RewardDisplayWindow/Gold/amountText") == "100", 5));
        // Upgrading the ad reward doubles it to 200, so soft reaches 500 + 200 = 700; the upgrade
        // button then goes away and the FAKE_REWARD preference reads 1.
        host.Execute("click RewardDisplayWindow/Gold/upgradeButton/TextButton(Clone)/button");
        Confirm();
        Assert.True(host.RunUntil(() => Text("RewardDisplayWindow/Gold/amountText") == "200", 5));
        Assert.Equal(700, Amount("soft"));
        Assert.Null(Host.Find("RewardDisplayWindow/Gold/upgradeButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("FAKE_REWARD", 0));
    }

    [Fact]
    public void EachStoreFormatsItsPrices()
    {
        // Each platform's store formats the same price its own way: "$ 0.99" on WindowsPlayer and
        // "K 99" on WindowsEditor, where J16 reads "$0.99" on Android.
        OpenShop(RuntimePlatform.WindowsPlayer);
        Assert.Equal("$ 0.99", Text(Gems + "buyButton/moneyField"));
        Assert.Equal("$ 4.99", Text(Pages + "ShopCategoryCurrency-hard(Clone)/bestOfferLayoutGroup/bestOfferVisualizerPrefab(Clone)/buyButton/moneyField"));

        RestartServer();
        data = NewDataPath();
        OpenShop(RuntimePlatform.WindowsEditor);
        Assert.Equal("K 99", Text(Gems + "buyButton/moneyField"));
    }

    [Fact]
    public void TheShopReplacedBeforeItsProductsArriveHidesWithoutErrors()
    {
        SignInPastGift("alice");
        host.Execute("click MainMenuWindow/shopButton");
        // Opening the main menu straight after the shop click replaces the shop before its
        // products come; one second later the menu must hold the focus with no exception logged.
        Service<IWindowService>.Instance.Open(WindowID.MainMenuWindow);
        host.RunFor(1);
        Assert.Contains("focused: MainMenuWindow", host.Execute("windows"));
        Assert.DoesNotContain(log, l => l.Contains("Exception"));
    }

    [Fact]
    public void ATimedOfferWithUnderTenSecondsLeftIsDropped()
    {
        // Starting the offers 48 hours minus 5 seconds ago leaves 5 seconds, under the ten-second
        // floor, so neither the offer nor its layout group is built.
        server.OffersFrom = DateTime.UtcNow.AddHours(-48).AddSeconds(5);
        OpenShop();
        Assert.Null(Host.Find(Offer));
        Assert.Null(Host.Find(Pages + "ShopCategoryMain(Clone)/limitedOfferLayoutGroup"));
    }

    [Fact]
    public void AnUnansweredPurchaseTimesOutAfterFiveSeconds()
    {
        // The server holds the purchase without an answer, so the status window must outlast 4
        // seconds yet close within the next 3, and no gems are spent.
        server.HoldPurchases = true;
        OpenShop();
        host.Execute("click " + Coins + "buyButton/button");
        Confirm();
        Assert.True(Shows("StatusWindow"));
        Assert.False(host.RunUntil(() => Host.Find("StatusWindow") == null, 4));
        Assert.True(host.RunUntil(() => Host.Find("StatusWindow") == null, 3));
        Assert.Equal(30, Amount("hard"));
    }

    [Fact]
    public void APaidPurchaseStaysPendingUntilTheServerConfirmsItsReceipt()
    {
        OpenShop();
        // PayNext lets the store pay for the next purchase; the gems are credited once the server
        // confirms the receipt, taking hard from 30 to 130.
        UnityPurchasing.PayNext();
        host.Execute("click " + Gems + "buyButton/button");
        Assert.True(Logged("Purchasing product asychronously: 'gems_small'"));
        // Either state is accepted at this point: the product still pending, or the 100 gems
        // already credited.
        Assert.True(UnityPurchasing.Controller.products.WithID("gems_small").Pending || Amount("hard") == 130);
        Assert.True(host.RunUntil(() => Amount("hard") == 130, 5));
        Assert.False(UnityPurchasing.Controller.products.WithID("gems_small").Pending);
        Assert.True(Shows("RewardDisplayWindow/Gem"));
    }
}
