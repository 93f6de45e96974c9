using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using Pelsara.Mirage.Client;
using Player;
using Stubs.Server;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// A job's test: the start on the player's frame loop against the server stand-in on a free
/// loopback port, driven by typed commands.
/// </summary>
[Collection("PlayerLoop")]
public abstract class JobTestBase : IDisposable
{
    protected const string Popup = "InfoPopupWindow/infoPopup/InfoPopup(Clone)/";
    protected const string PopupButton = Popup + "button1Alternate/TextButton(Clone)/button";
    protected readonly int port;
    protected readonly ConcurrentQueue<string> log = new ConcurrentQueue<string>();
    protected string data = NewDataPath();
    protected GameServer server = new GameServer();
    protected Host host;

    /// <summary>
    /// Each test starts without the match models of an earlier one (they are static).
    /// </summary>
    protected JobTestBase()
    {
        ClientModel.ClearAll();
        port = SocketTestBase.StartOnFreePort(server);
        Application.logMessageReceived += OnLog;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        host?.Shutdown();
        server.Stop();
        PlayerLoop.Reset();
    }

    private void OnLog(string condition, string stackTrace, LogType type)
    {
        log.Enqueue(condition);
    }

    /// <summary>
    /// Runs the body on the clock of a zone east of UTC, then puts the machine's zone back.
    /// </summary>
    internal static void OnClockEastOfUtc(Action body)
    {
        string zone = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        TimeZoneInfo.ClearCachedData();
        try
        {
            body();
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    protected static string NewDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "job-test-" + Guid.NewGuid().ToString("N"));
    }

    protected void Boot(string user = null, bool debug = false, RuntimePlatform platform = RuntimePlatform.Android)
    {
        host?.Shutdown();
        host = new Host(new PlayerOptions { User = user, Debug = debug, DataPath = data, Server = "http://127.0.0.1:" + port, Platform = platform });
        host.Boot();
    }

    /// <summary>
    /// A signed-in user's start up to the main menu.
    /// </summary>
    protected void SignIn(string user = "alice", bool debug = false, RuntimePlatform platform = RuntimePlatform.Android)
    {
        Boot(user, debug, platform);
        Assert.True(Shows("MainMenuWindow"));
    }

    /// <summary>
    /// A new account's start: the welcome gift opened and its rewards (the pack's cards, the
    /// gems) tapped through until the reward display closes.
    /// </summary>
    protected void SignInPastGift(string user = "alice", bool debug = false, RuntimePlatform platform = RuntimePlatform.Android)
    {
        SignIn(user, debug, platform);
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        Assert.True(host.RunUntil(() => host.Execute("windows").Contains("focused: RewardDisplayWindow"), 20));
        ContinueToMenu();
        // the menu turns its match buttons on once the gifts are shown
        Assert.True(host.RunUntil(() => Host.Find("MainMenuWindow/rankedButton").GetComponent<UnityEngine.UI.Button>().interactable, 10));
    }

    protected const string Hand = "GameplayWindow/PlayerCards/handVisualsController/";
    protected const string Card = Hand + "handAnchor/CardVisuals(Clone)";

    protected static bool HandActive()
    {
        return Host.Find(Hand + "canvasGroup")?.GetComponent<CanvasGroup>().alpha == 1f;
    }

    /// <summary>
    /// Ranked from the menu, up to the player's first turn.
    /// </summary>
    protected void StartRanked()
    {
        ClickRanked();
        Assert.True(host.RunUntil(() => HandActive(), 20));
    }

    /// <summary>
    /// The menu's match buttons work once the rewards waiting at its opening are shown.
    /// </summary>
    protected void ClickRanked()
    {
        Assert.True(host.RunUntil(() => Host.Find("MainMenuWindow/rankedButton")?.GetComponent<UnityEngine.UI.Button>().interactable == true, 20));
        host.Execute("click MainMenuWindow/rankedButton");
    }

    /// <summary>
    /// Taps the reward display's screens (a pack and its cards, gems, victory or defeat, coins,
    /// rank, quests) until the menu is back.
    /// </summary>
    protected void ContinueToMenu()
    {
        Assert.True(host.RunUntil(() =>
        {
            GameObject next = new[] { "CardPack", "Gem", "Victory", "Defeat", "RankedWin", "Rank", "Gold", "Quest" }.Select(n => Host.Find("RewardDisplayWindow/" + n + "/continueButton")).FirstOrDefault(g => g != null);
            if (next != null)
                host.Execute("click RewardDisplayWindow/" + next.transform.parent.name + "/continueButton");
            return host.Execute("windows").Contains("focused: MainMenuWindow");
        }, 40));
    }

    /// <summary>
    /// Whether the info popup comes to show that message (a closing popup may still be there).
    /// </summary>
    protected bool PopupSays(string message)
    {
        return host.RunUntil(() => Host.Find(Popup + "messageText") != null && Text(Popup + "messageText") == message, 20);
    }

    /// <summary>
    /// The same user's start again on this device, past the startup message a second session
    /// shows, up to the main menu.
    /// </summary>
    protected void StartAgain(string user = "alice", bool debug = false)
    {
        Boot(user, debug);
        Assert.True(Shows("UpdateMessageWindow/continueButton"));
        host.Execute("click UpdateMessageWindow/continueButton");
        Assert.True(Shows("MainMenuWindow"));
    }

    protected void RestartServer()
    {
        server.Stop();
        server = new GameServer();
        server.Start(port);
    }

    protected bool Shows(string path)
    {
        return host.RunUntil(() => Host.Find(path) != null, 20);
    }

    protected static string Text(string path)
    {
        return Host.Find(path).GetComponent<TMP_Text>().text;
    }

    protected bool Logged(string text)
    {
        return host.RunUntil(() => log.Any(l => l.Contains(text)), 20);
    }
}
