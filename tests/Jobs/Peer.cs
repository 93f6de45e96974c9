/*
 * Acts as a second player for multiplayer jobs. The constructor starts a session over HTTP, opens
 * a socket with the returned token and sends message type 40. A background Receive loop assembles
 * frames into packets and stores the data array of each type-0 packet in a locked list. Send and
 * Next both go through Take, which removes the first matching event. Send waits for the server's
 * 200 reply with the packet's id, and Next runs the given step while waiting so the player's
 * frames keep going.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Another player online: a socket client of a new account, which sends messages and reads
/// the events the server sends it.
/// </summary>
public sealed class Peer : IDisposable
{
    public readonly string Uid;
    private readonly ClientWebSocket socket = new ClientWebSocket();
    private readonly List<JsonNode> events = new List<JsonNode>();
    /// <summary>
    /// Packet id counter; Interlocked keeps ids distinct if Send is called from several threads.
    /// </summary>
    private int nextId;

    public Peer(int port, string user)
    {
        using (var http = new HttpClient())
        {
            var body = new StringContent("{\"userId\": \"" + user + "\", \"password\": \"secret\"}");
            // Blocking Result calls keep the constructor synchronous; the uid and token come from
            // the JSON response.
            var session = JsonNode.Parse(http.PostAsync("http://127.0.0.1:" + port + "/session/start", body).Result.Content.ReadAsStringAsync().Result);
            Uid = (string)session["uid"];
            socket.ConnectAsync(new Uri("ws://127.0.0.1:" + port + "/obbetro/?token=" + session["token"]), CancellationToken.None).Wait();
        }
        // The receive loop starts before the first Send, because Send blocks until its reply
        // arrives through that loop.
        Task.Run(Receive);
        Send(40, null);
    }

    /// <summary>
    /// For example, a uid ending in a1b2 gives player-a1b2.
    /// </summary>
    public string Name { get { return "player-" + Uid.Substring(Uid.Length - 4); } }

    /// <summary>
    /// Returns once the server has handled the message.
    /// </summary>
    public void Send(int type, JsonNode payload)
    {
        int id = Interlocked.Increment(ref nextId);
        // The data array holds the type as a string and then the payload, the same shape Take
        // reads from events: element 0 the code, element 1 the payload.
        var packet = new JsonObject { ["id"] = id, ["type"] = 0, ["data"] = new JsonArray(type.ToString(), payload) };
        socket.SendAsync(Encoding.UTF8.GetBytes(packet.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        // Only the 200 event whose payload id equals this packet's id is taken, so replies to
        // other messages stay in the list.
        Take(e => (string)e[0] == "200" && (int)e[1]["id"] == id, null);
    }

    /// <summary>
    /// The payload of the first event of that code not yet read, waited for up to 10 s while
    /// step (the player's next frame) runs.
    /// </summary>
    public JsonNode Next(int code, Action step)
    {
        return Take(e => (string)e[0] == code.ToString(), step)[1];
    }

    private JsonNode Take(Func<JsonNode, bool> match, Action step)
    {
        // Wall-clock deadline of 10 s; when it passes with no match, a TimeoutException is thrown.
        DateTime end = DateTime.Now.AddSeconds(10);
        while (DateTime.Now < end)
        {
            lock (events)
            {
                var found = events.FirstOrDefault(match);
                if (found != null)
                {
                    events.Remove(found);
                    return found;
                }
                // Without a step, Monitor.Wait releases the lock for up to 50 ms or until Receive
                // pulses; with a step, the step runs outside the lock so Receive can add events
                // meanwhile.
                if (step == null)
                    Monitor.Wait(events, 50);
            }
            step?.Invoke();
        }
        throw new TimeoutException("No such event");
    }

    public void Dispose()
    {
        socket.Abort();
    }

    private async Task Receive()
    {
        // Frames are appended until EndOfMessage, so a message larger than the buffer is assembled
        // over several reads.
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
            // Non-object JSON and packets of any type but 0 are skipped; only type 0 carries
            // events.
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
