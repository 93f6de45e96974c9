using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.StateMachine.Game;
using Player;
using Xunit;

/// <summary>
/// J20-J22: friends, friend challenges and friend links. Alice plays in the player; bob is a
/// second account online, a bare socket client.
/// </summary>
public class FriendTests : JobTestBase
{
    private const string Friends = "FriendsWindow/";
    private const string Row = Friends + "mainContent/friendsLayoutGroup/friendsVisualizer(Clone)/";

    [Fact]
    public void J20AliceFindsBobAddsHimAndSeesHimOnlineThenUnfriends()
    {
        SignAliceIn();
        using var bob = new Peer(port, "bob");
        bob.Send(130, new JsonObject { ["active"] = true });
        host.Execute("click MainMenuWindow/friendsButton");
        host.Execute("type " + Friends + "addContent/inputField " + bob.Uid);
        host.Execute("click " + Friends + "addContent/searchButton");
        Assert.True(host.RunUntil(() => Text(Friends + "addContent/friendNameLabel") == bob.Name, 10));
        host.Execute("click " + Friends + "addContent/addButton");
        string alice = (string)bob.Next(333)["from"];
        Assert.Equal(Text(Friends + "playerId"), alice);

        bob.Send(134, new JsonObject { ["uid"] = alice, ["accept"] = true });
        host.Execute("click " + Friends + "mainContentButton");
        Assert.True(host.RunUntil(() => Host.Find(Row + "statusLabel") != null && Text(Row + "statusLabel") == "Online", 10));
        Assert.Equal(bob.Name, Text(Row + "nameLabel"));
        Assert.Equal(alice, (string)bob.Next(334)["from"]);

        host.Execute("click " + Friends + "playerId");
        Assert.True(Logged("[Clipboard] " + alice));
        host.Execute("click " + Friends + "shareButton");
        Assert.True(Logged("[Android] startActivity"));
        Assert.Contains(log, l => l.Contains("my id is " + alice));

        host.Execute("click " + Friends + "removeButton");
        host.Execute("click " + Row + "cancelButton");
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        Assert.Equal(alice, (string)bob.Next(337)["from"]);
        Assert.True(host.RunUntil(() => Host.Find(Row + "nameLabel") == null, 5));
    }

    [Fact]
    public void J21AliceChallengesBobWhoRejectsThenAccepts()
    {
        SignAliceIn();
        using var bob = new Peer(port, "bob");
        bob.Send(130, new JsonObject { ["active"] = true });
        host.Execute("click MainMenuWindow/friendsButton");
        string alice = Text(Friends + "playerId");
        bob.Send(133, new JsonObject { ["uid"] = alice });
        host.Execute("click " + Friends + "mainContentButton");
        Assert.True(Shows(Row + "acceptButton"));
        host.Execute("click " + Row + "acceptButton");
        Assert.True(Shows(Row + "challengeButton"));
        Challenge("button1");
        var challenge = bob.Next(340);
        Assert.Equal((alice, "default"), ((string)challenge["from"], (string)challenge["mode"]));
        bob.Send(141, new JsonObject { ["token"] = challenge["token"].DeepClone(), ["accept"] = false });
        // the sent popup's cancel: the rejection spent its token
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        Assert.True(host.RunUntil(() => Host.Find(Popup + "messageText") != null && Text(Popup + "messageText") == bob.Name + " did not take up the challenge.", 10));
        host.Execute("click " + PopupButton);

        Challenge("button2");
        challenge = bob.Next(340);
        Assert.Equal("lvl1", (string)challenge["mode"]);
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
        Assert.True((bool)bob.Next(341)["cancel"]);

        Challenge("button1");
        bob.Send(141, new JsonObject { ["token"] = bob.Next(340)["token"].DeepClone(), ["accept"] = true, ["deckId"] = "deck-1" });
        Assert.Equal(alice, (string)bob.Next(260)["matchState"]["players"][1]["uid"]);
        Assert.True(host.RunUntil(() => Service<GameStateMachine>.Instance.CurrentState is GameplayState, 10));
        Assert.Equal(bob.Uid, Service<IGameService>.Instance.RemotePlayer.Id);
    }

    [Fact]
    public void J22AFriendLinkDuringTheStartSendsItsRequestOnceThePlayerInfoArrives()
    {
        using var bob = new Peer(port, "bob");
        Boot("alice");
        host.RunFrames(1);
        host.Execute("deeplink game://friends/" + bob.Uid);
        // the code's own test link and this one
        Assert.True(host.RunUntil(() => log.Count(l => l.Contains("[\"133\",1]")) == 2, 20));
        Assert.Equal("2", (string)bob.Next(333)["status"][4]);
        var lines = log.ToList();
        int linked = lines.IndexOf("[DeeplinkService] Opened a link: game://friends/" + bob.Uid);
        int playerInfo = lines.FindIndex(l => l.Contains("[\"245\""));
        Assert.InRange(linked, 0, playerInfo);
        Assert.True(playerInfo < lines.FindIndex(l => l.Contains("[\"133\",1]")));
    }

    /// <summary>
    /// Alice challenges the friend of the list's row, in the mode of that button of the mode popup.
    /// </summary>
    private void Challenge(string mode)
    {
        host.Execute("click " + Row + "challengeButton");
        Assert.True(Shows(Popup + "button2"));
        host.Execute("click " + Popup + mode + "/TextButton(Clone)/button");
    }

    /// <summary>
    /// Alice is past the welcome gift's popup, in the menu.
    /// </summary>
    private void SignAliceIn()
    {
        SignIn();
        Assert.True(Shows(PopupButton));
        host.Execute("click " + PopupButton);
    }

    /// <summary>
    /// Another player online: a socket client of a new account, which sends messages and reads
    /// the events the server sends it.
    /// </summary>
    private sealed class Peer : IDisposable
    {
        public readonly string Uid;
        private readonly ClientWebSocket socket = new ClientWebSocket();
        private readonly List<JsonNode> events = new List<JsonNode>();
        private int nextId;

        public Peer(int port, string user)
        {
            using (var http = new HttpClient())
            {
                var body = new StringContent("{\"userId\": \"" + user + "\", \"password\": \"secret\"}");
                var session = JsonNode.Parse(http.PostAsync("http://127.0.0.1:" + port + "/session/start", body).Result.Content.ReadAsStringAsync().Result);
                Uid = (string)session["uid"];
                socket.ConnectAsync(new Uri("ws://127.0.0.1:" + port + "/obbetro/?token=" + session["token"]), CancellationToken.None).Wait();
            }
            Task.Run(Receive);
            Send(40, null);
        }

        public string Name { get { return "player-" + Uid.Substring(Uid.Length - 4); } }

        /// <summary>
        /// Returns once the server has handled the message.
        /// </summary>
        public void Send(int type, JsonNode payload)
        {
            int id = Interlocked.Increment(ref nextId);
            var packet = new JsonObject { ["id"] = id, ["type"] = 0, ["data"] = new JsonArray(type.ToString(), payload) };
            socket.SendAsync(Encoding.UTF8.GetBytes(packet.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            Take(e => (string)e[0] == "200" && (int)e[1]["id"] == id);
        }

        public JsonNode Next(int code)
        {
            return Take(e => (string)e[0] == code.ToString())[1];
        }

        /// <summary>
        /// The first event not yet read that matches, waited for up to 10 s.
        /// </summary>
        private JsonNode Take(Func<JsonNode, bool> match)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            lock (events)
            {
                while (true)
                {
                    var found = events.FirstOrDefault(match);
                    if (found != null)
                    {
                        events.Remove(found);
                        return found;
                    }
                    if (DateTime.Now > end || !Monitor.Wait(events, end - DateTime.Now))
                        throw new TimeoutException("No such event");
                }
            }
        }

        public void Dispose()
        {
            socket.Abort();
        }

        private async Task Receive()
        {
            var buffer = new byte[1 << 16];
            var text = new StringBuilder();
            while (socket.State == WebSocketState.Open)
            {
                var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                if (!result.EndOfMessage)
                    continue;
                var packet = JsonNode.Parse(text.ToString()) as JsonObject;
                text.Clear();
                if (packet == null || (int)packet["type"] != 0)
                    continue;
                lock (events)
                {
                    events.Add(packet["data"]);
                    Monitor.PulseAll(events);
                }
            }
        }
    }
}
