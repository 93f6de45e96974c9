/*
 * Gives each test the GameServer on a free loopback port, a registered socket client and a
 * MultiplayerService, then tears them down when the test ends. Helpers pump the frame loop until a
 * condition holds or a promise rejects. Connect authenticates a user and then logs the socket
 * client in with it, so tests call it before anything that needs the server. The tests here check
 * that a one-shot listener hears a refused request only once, and that a gameplay action rejects
 * when it expires unsent and when the server refuses it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Obbetro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using Pelsara.Pangaea.Client;
using Promises;
using Stubs.Server;
using UnityEngine;
using Xunit;

/// <summary>
/// A server stand-in on a free port, the socket client and the multiplayer service.
/// </summary>
public abstract class SocketTestBase : IDisposable
{
    protected readonly GameServer server = new GameServer();
    protected readonly MultiplayerService multiplayer = new MultiplayerService();
    protected User user;

    protected SocketTestBase()
    {
        StartOnFreePort(server);
        Service<IObbetroClient>.Register(new GameObject("Obbetro").AddComponent<ObbetroClient>(), true);
        Service<MultiplayerService>.Register(multiplayer, true);
    }

    /// <summary>
    /// A fresh frame loop and the server stand-in on a free loopback port, which the clients ask.
    /// </summary>
    internal static int StartOnFreePort(GameServer server)
    {
        PlayerLoop.Reset();
        // Binding port 0 makes the system assign an unused loopback port; the probe reads that
        // port and releases it so server.Start can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server.Start(port);
        // Dispose sets this back to null after the server stops.
        HostOptions.Server = "http://127.0.0.1:" + port;
        return port;
    }

    /// <summary>
    /// The socket's two threads log as they end: they are waited for, so that their lines reach
    /// no other test.
    /// </summary>
    public void Dispose()
    {
        // The counter is hooked before Logout so that neither thread's closing line is missed; two
        // "Thread Aborting" lines mean both socket threads have ended.
        int ended = 0;
        Application.LogCallback count = (text, trace, type) =>
        {
            if (text.Contains("Thread Aborting"))
                Interlocked.Increment(ref ended);
        };
        Application.logMessageReceived += count;
        Service<IObbetroClient>.Instance.Logout();
        // Waits at most 3 s; a test that never called Connect has a null user and skips the wait
        // at once.
        SpinWait.SpinUntil(() => user == null || ended >= 2, 3000);
        Application.logMessageReceived -= count;
        server.Stop();
        HostOptions.Server = null;
        PlayerLoop.Reset();
    }

    /// <summary>
    /// Runs one frame and sleeps 5 ms per pass until done holds or 10 s pass; the final assert
    /// turns a timeout into a test failure instead of a silent return.
    /// </summary>
    internal static void RunUntil(Func<bool> done)
    {
        DateTime end = DateTime.Now.AddSeconds(10);
        while (!done() && DateTime.Now < end)
        {
            PlayerLoop.RunFrame();
            Thread.Sleep(5);
        }
        Assert.True(done());
    }

    /// <summary>
    /// Attaches a catch handler and pumps frames until it fires; a promise that resolves instead
    /// makes RunUntil fail after 10 s.
    /// </summary>
    protected static Exception Rejection(IPromise promise)
    {
        Exception rejection = null;
        promise.Catch(e => rejection = e);
        RunUntil(() => rejection != null);
        return rejection;
    }

    /// <summary>
    /// Same as the overload above, for promises that carry a value.
    /// </summary>
    protected static Exception Rejection<T>(IPromise<T> promise)
    {
        Exception rejection = null;
        promise.Catch(e => rejection = e);
        RunUntil(() => rejection != null);
        return rejection;
    }

    protected void Connect()
    {
        // Login needs the user that Authenticate yields, so the first promise is pumped to
        // completion before Login is called.
        var pangaea = new PangaeaClient();
        Service<IPangaeaClient>.Register(pangaea, true);
        pangaea.Authenticate().Then(u => user = u);
        RunUntil(() => user != null);
        bool connected = false;
        Service<IObbetroClient>.Instance.Login(user).Then(() => connected = true);
        RunUntil(() => connected);
    }
}

/// <summary>
/// Tests in the same xUnit collection run one at a time, which the shared frame loop and static
/// service registrations depend on.
/// </summary>
[Collection("PlayerLoop")]
public class MultiplayerServiceTests : SocketTestBase
{
    [Fact]
    public void ListenOnceHearsTheRefusalOfItsRequestOnce()
    {
        Connect();
        int refusals = 0, found = 0;
        // This one-shot listener carries both a success and a refusal callback; the ListenOnce
        // below returns a promise for the same reply.
        multiplayer.ListenOnce<FriendFoundListener, IFriendData>(friend => found++, (code, message) => refusals++);
        IPromise<IFriendData> promise = multiplayer.ListenOnce<FriendFoundListener, IFriendData>();
        multiplayer.SendFriendFind("nobody");
        Assert.IsType<NetworkErrorException>(Rejection(promise));
        // The refusal reached the callback once and nothing was found.
        Assert.Equal((1, 0), (refusals, found));

        // A second refused search leaves refusals at 1, because the first listener has already
        // heard its one reply.
        multiplayer.SendFriendFind("nobody");
        Rejection(multiplayer.ListenOnce<FriendFoundListener, IFriendData>());
        Assert.Equal(1, refusals);
    }

    [Fact]
    public void GameplayActionRejectsWithTheServersErrorOrWhenItExpires()
    {
        // Not connected: the action waits in the queue until it expires.
        var expired = (NetworkErrorException)Rejection(multiplayer.HandleGameplayAction(new MessageSendEndTurn("m1"), DateTime.Now.AddMilliseconds(100)));
        // Rejection above waited out the 100 ms deadline; the rejection carries the expiry error
        // type.
        Assert.Equal(NetworkErrorType.MIRAGE_GAMEPLAY_PACKET_EXPIRED, expired.errorType);

        Connect();
        // Once connected, the end-turn for match "m1" reaches the server, which does not know that
        // match; the 5 s deadline leaves time for its answer.
        var refused = (NetworkErrorException)Rejection(multiplayer.HandleGameplayAction(new MessageSendEndTurn("m1"), DateTime.Now.AddSeconds(5)));
        Assert.Equal(NetworkErrorType.MIRAGE_GAMEPLAY_UNKNOWN_MATCH, refused.errorType);
    }
}
