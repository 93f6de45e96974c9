using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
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

    protected JobTestBase()
    {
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
    protected void SignIn(string user = "alice", bool debug = false)
    {
        Boot(user, debug);
        Assert.True(Shows("MainMenuWindow"));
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
