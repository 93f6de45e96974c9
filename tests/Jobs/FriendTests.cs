using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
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

        public void Send(int type, JsonNode payload)
        {
            var packet = new JsonObject { ["id"] = Interlocked.Increment(ref nextId), ["type"] = 0, ["data"] = new JsonArray(type.ToString(), payload) };
            socket.SendAsync(Encoding.UTF8.GetBytes(packet.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }

        /// <summary>
        /// The payload of the first event of that code not yet read, waited for up to 10 s.
        /// </summary>
        public JsonNode Next(int code)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            lock (events)
            {
                while (true)
                {
                    var found = events.FirstOrDefault(e => (string)e[0] == code.ToString());
                    if (found != null)
                    {
                        events.Remove(found);
                        return found[1];
                    }
                    if (DateTime.Now > end || !Monitor.Wait(events, end - DateTime.Now))
                        throw new TimeoutException("No event " + code);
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
