// Game server stand-in: one Obbetro socket, its handshake, pings and emitter packets with their acks.
using System;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Stubs.Server
{
    /// <summary>
    /// One Obbetro socket. Frames are text: the quoted markers "obbetro::id::", "obbetro::ping::n"
    /// and "obbetro::pong::n", or emitter packets {"id","type","data":[name, payload]} where type 0
    /// is an event and type 1 its ack. A client event named by a message type id is acked, handled,
    /// and then answered by the event "200" {id, type, code[, message]}; code 0 means handled.
    /// </summary>
    public class Connection
    {
        private const string ID = "obbetro::id::", PING = "obbetro::ping::", PONG = "obbetro::pong::";
        private const int MESSAGE_UNKNOWN = 220;

        public readonly Account Account;
        public readonly string Id = Guid.NewGuid().ToString("N");

        private readonly GameServer server;
        private readonly WebSocket socket;
        private readonly object sendLock = new object();
        private readonly Dictionary<string, DateTime> pings = new Dictionary<string, DateTime>();
        private readonly CancellationTokenSource closed = new CancellationTokenSource();
        private int nextPacketId;

        public Connection(GameServer server, Account account, WebSocket socket)
        {
            this.server = server;
            Account = account;
            this.socket = socket;
        }

        /// <summary>
        /// Sends the event name (a receive code, or "latency") with its payload.
        /// </summary>
        public void Emit(string name, JsonNode payload)
        {
            Send(new JsonObject
            {
                ["id"] = Interlocked.Increment(ref nextPacketId),
                ["type"] = 0,
                ["data"] = new JsonArray(name, payload)
            }.ToJsonString());
        }

        public void Emit(int code, JsonNode payload)
        {
            Emit(code.ToString(), payload);
        }

        public void Abort()
        {
            closed.Cancel();
            socket.Abort();
        }

        internal async Task Run()
        {
            _ = Ping();
            var buffer = new byte[8192];
            var text = new StringBuilder();
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), closed.Token);
                    if (result.MessageType == WebSocketMessageType.Close)
                        break;
                    text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    if (!result.EndOfMessage)
                        continue;
                    OnFrame(text.ToString());
                    text.Clear();
                }
            }
            catch (Exception)
            {
            }
            closed.Cancel();
            socket.Abort();
        }

        private async Task Ping()
        {
            for (int n = 1; !closed.IsCancellationRequested; n++)
            {
                try
                {
                    await Task.Delay(server.PingInterval, closed.Token);
                    lock (pings)
                        pings[n.ToString()] = DateTime.UtcNow;
                    Send(Quote(PING + n));
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private void OnFrame(string frame)
        {
            var json = JsonNode.Parse(frame);
            if (json is JsonValue)
            {
                var marker = (string)json;
                if (marker == ID)
                    Send(Quote(ID + Id));
                else if (marker.StartsWith(PONG))
                    Pong(marker.Substring(PONG.Length));
                return;
            }
            if ((int)json["type"] != 0)
                return;
            var packetId = (int)json["id"];
            var name = (string)json["data"][0];
            Send(new JsonObject { ["id"] = packetId, ["type"] = 1, ["data"] = new JsonArray(name, 1) }.ToJsonString());
            Dispatch(packetId, name, json["data"][1]);
        }

        /// <summary>
        /// The round trip of the ping goes back as the "latency" event, in milliseconds.
        /// </summary>
        private void Pong(string n)
        {
            DateTime sent;
            lock (pings)
            {
                if (!pings.TryGetValue(n, out sent))
                    return;
                pings.Remove(n);
            }
            Emit("latency", (int)(DateTime.UtcNow - sent).TotalMilliseconds);
        }

        private void Dispatch(int packetId, string name, JsonNode payload)
        {
            int typeId;
            int.TryParse(name, out typeId);
            var ack = new JsonObject { ["id"] = packetId, ["type"] = typeId, ["code"] = 0 };
            try
            {
                Action<Connection, JsonNode> handler;
                if (!server.Handlers.TryGetValue(typeId, out handler))
                    throw new ServerError(400, MESSAGE_UNKNOWN, "Unknown message " + name);
                if (server.Maintenance)
                    throw new ServerError(503, 503, "Server under maintenance");
                lock (server.StateLock)
                    handler(this, payload);
            }
            catch (ServerError e)
            {
                ack["code"] = e.Code;
                ack["message"] = e.Message;
            }
            Emit(200, ack);
        }

        private void Send(string text)
        {
            lock (sendLock)
                socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
        }

        private static string Quote(string text)
        {
            return "\"" + text + "\"";
        }
    }
}
