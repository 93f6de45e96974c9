using System;
using System.Collections.Generic;
using Obbetro;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Obbetro;
using Pelsara.Obbetro.Messages;
using Pelsara.Pangaea.Client;
using Pelsara.Pangaea.Client.Authentication;
using Pelsara.Pangaea.Client.Requests;
using Promises;
using Stubs.Server;
using UnityEngine;
using Xunit;
using static SocketTestBase;

[Collection("PlayerLoop")]
public class NetworkTests : IDisposable
{
    /// <summary>
    /// A ping every 200 ms, so the first latency reading the socket test waits for is not long in
    /// coming.
    /// </summary>
    private readonly GameServer server = new GameServer { PingInterval = TimeSpan.FromMilliseconds(200) };

    /// <summary>
    /// A message type the server has no handler for; the socket test expects the server to
    /// acknowledge it with error code 220.
    /// </summary>
    private class UnhandledMessage : BaseSocketMessage
    {
        public override int MessageTypeID => 9999;
    }

    public NetworkTests()
    {
        SocketTestBase.StartOnFreePort(server);
    }

    public void Dispose()
    {
        server.Stop();
        HostOptions.Server = null;
        PlayerLoop.Reset();
    }

    private static T Await<T>(IPromise<T> promise)
    {
        // Returns the resolved value, or default(T) if the promise rejects; either way it returns
        // only once the promise has settled.
        T value = default(T);
        bool settled = false;
        promise.Then(v => { value = v; settled = true; }).Catch(e => settled = true);
        RunUntil(() => settled);
        return value;
    }

    [Fact]
    public void ClientsSignInOpenTheSocketAndGetRepliesAndErrors()
    {
        var pangaea = new PangaeaClient();
        Service<IPangaeaClient>.Register(pangaea, true);
        User user = Await(pangaea.Authenticate());
        // The first sign-in in a fresh store must have generated new credentials.
        Assert.True(CredentialStoreFactory.GetStore().WasNewlyGenerated);
        Assert.Equal(user.Token, pangaea.Token);
        // The request is given the promise it fills; the server's first message must be clickable
        // as a button.
        var messages = Await(pangaea.DoPostRequest(new Promise<MessagesResult>(), "game/messages", new MessagesRequest((string)pangaea.Token)));
        Assert.Equal(MessageClickType.Button, messages.msgs[0].clickType);

        var client = new GameObject("Obbetro").AddComponent<ObbetroClient>();
        int latency = -1;
        client.OnEmit("latency", ev => latency = (int)ev.data.n);
        bool connected = false;
        // a handler that leaves during its own dispatch lets the ones after it run
        int opened = 0;
        // Declared before it is assigned, so the handler can refer to itself when it removes
        // itself during its own dispatch.
        Action<ObbetroEvent> once = null;
        once = ev => { opened++; client.OffObbetroEvent(ObbetroEventType.CONNECT, once); };
        client.OnObbetroEvent(ObbetroEventType.CONNECT, once);
        client.Login(user).Then(() => connected = true);
        // Waits for the login promise, a non-empty socket id and a first latency reading.
        RunUntil(() => connected && client.SocketID != "" && latency >= 0);
        // The handler that removed itself ran exactly once.
        Assert.Equal(1, opened);

        MessageReceiveServerTime time = null;
        MessageAcknowledgement error = null;
        var errors = new List<int>();
        Action<int, string> onError = (code, message) => errors.Add(code);
        // ErrorEvent is static, so the handler is removed after the exchange and cannot collect
        // errors in later tests.
        ObbetroClientEventManager.ErrorEvent += onError;
        client.On<MessageReceiveServerTime>(230, reply => time = reply);
        // Keeps only an acknowledgement with a non-zero code, so a successful one does not
        // overwrite a recorded error.
        client.On<MessageAcknowledgement>(200, ack => error = ack.code != 0 ? ack : error);
        SocketEvent acknowledged = null;
        // Taken before the request, so the server's time must fall between this and the time after
        // the reply.
        long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        client.Emit(new MessageSendServerTimeRequest());
        client.Emit(new UnhandledMessage(), ev => acknowledged = ev);
        RunUntil(() => time != null && acknowledged != null);
        ObbetroClientEventManager.ErrorEvent -= onError;
        Assert.InRange(long.Parse(time.time), before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        // The error acknowledgement carries code 220 and the unhandled type 9999. ErrorEvent fired
        // exactly once, and the emit's own callback saw the same code.
        Assert.Equal((220, 9999), (error.code, error.type));
        Assert.Equal(new[] { 220 }, errors);
        Assert.Equal(220, (int)acknowledged.data["code"].n);
        client.Logout();

        // A new session revokes the old token, so the socket refuses it.
        Await(pangaea.Authenticate());
        Exception refused = null;
        // The second Authenticate made user's token stale, so this login must reject.
        client.Login(user).Catch(e => refused = e);
        RunUntil(() => refused != null);
        client.Logout();
    }

    [Fact]
    public void FailedRequestsRejectWithTheStatusAndServerCode()
    {
        var pangaea = new PangaeaClient();
        RequestException rejected = null;
        // Empty credentials reject with BAD_REQUEST and UNKNOWN_USER.
        pangaea.Authenticate(new LoginCredentials { userId = "", password = "" }).Catch(e => rejected = e as RequestException);
        RunUntil(() => rejected != null);
        Assert.Equal((StatusCode.BAD_REQUEST, ErrorCode.UNKNOWN_USER), (rejected.Type, rejected.ErrorCode));

        // With the server stopped, the request rejects with REFUSED_CONNECTION instead of a server
        // code.
        server.Stop();
        rejected = null;
        pangaea.Authenticate(new LoginCredentials { userId = "u", password = "p" }).Catch(e => rejected = e as RequestException);
        RunUntil(() => rejected != null);
        Assert.Equal(StatusCode.REFUSED_CONNECTION, rejected.Type);
    }

    [Fact]
    public void JsonTreeParsesBuildsAndPrints()
    {
        // The text has no spaces, so printing it must give back the exact input.
        string text = "{\"a\":1,\"b\":[true,null,\"x\\\"y\"],\"c\":{\"d\":2.5}}";
        JSONObject json = JSONObject.Create(text);
        Assert.Equal(1, json["a"].n);
        Assert.True(json["b"].list[0].b);
        Assert.Equal(JSONObject.Type.NULL, json["b"].list[1].type);
        Assert.Equal("x\"y", json["b"].list[2].str);
        Assert.Equal(2.5, json["c"]["d"].n);
        // The indexer returns null for a missing key rather than throwing.
        Assert.True(json.HasField("c") && !json.HasField("z") && json["z"] == null);
        Assert.Equal(text, json.ToString());

        var built = new JSONObject();
        Assert.Equal("{}", built.ToString());
        built.AddField("s", "t");
        built.AddField("i", 3);
        built.AddField("f", 0.5f);
        built.AddField("ok", false);
        built.AddField("none", (string)null);
        // SetField replaces "i" in its place and appends "id", which was missing, at the end, as
        // the printed order below shows.
        built.SetField("i", 4);
        built.SetField("id", 7);
        // AddList returns the object, so AddDictionary chains onto it.
        built.AddList("l", new List<string> { "a" }).AddDictionary("r", new Dictionary<string, int> { { "gold", 5 } });
        Assert.Equal("{\"s\":\"t\",\"i\":4,\"f\":0.5,\"ok\":false,\"none\":null,\"id\":7,\"l\":[\"a\"],\"r\":{\"gold\":5}}", built.ToString());

        // A null string parses to a NULL node, while truncated JSON passed to the constructor
        // throws FormatException.
        Assert.Equal(JSONObject.Type.NULL, JSONObject.Create((string)null).type);
        Assert.Throws<FormatException>(() => new JSONObject("{\"a\":"));
    }

    [Fact]
    public void PacketsGoOutAsEmitterEventsAndComeInByMarker()
    {
        var payload = new JSONObject();
        payload.AddField("hash", "h");
        var packet = new ObbetroPacket("40", payload, default(DateTime)) { PacketId = 5 };
        // The emit frame has type 0, with the event name and the payload in its data array, and
        // the packet id is copied into both the frame and the payload.
        Assert.Equal("{\"id\":5,\"type\":0,\"data\":[\"40\",{\"hash\":\"h\",\"id\":5}]}", new ObbetroEncoder().EncodeEmit(packet));

        var decoder = new ObbetroDecoder();
        // A quoted marker string of the form "obbetro::kind::..." selects the packet type without
        // being parsed as JSON.
        Assert.Equal(ObbetroPacketType.ID, decoder.Decode("\"obbetro::id::abc\"").ObbetroPacketType);
        Assert.Equal(ObbetroPacketType.PING, decoder.Decode("\"obbetro::ping::3\"").ObbetroPacketType);
        Assert.Equal(ObbetroPacketType.PONG, decoder.Decode("\"obbetro::pong::3\"").ObbetroPacketType);
        Assert.Equal(ObbetroPacketType.CLOSE, decoder.Decode("\"obbetro::server::close\"").ObbetroPacketType);
        ObbetroPacket data = decoder.Decode("{\"id\":3,\"type\":0,\"data\":[\"230\",{\"time\":\"1\"}]}");
        Assert.Equal(ObbetroPacketType.DATA, data.ObbetroPacketType);
        Assert.Equal("230", data.JSONData["data"].list[0].str);
        ObbetroPacket broken = decoder.Decode("{oops");
        // Unparsable text still decodes as a DATA packet, with null JSON data rather than an
        // exception.
        Assert.Equal((ObbetroPacketType.DATA, null), (broken.ObbetroPacketType, broken.JSONData));
        // A marker anywhere in the frame wins over its JSON.
        Assert.Equal(ObbetroPacketType.PING, decoder.Decode("{\"text\":\"obbetro::ping::\"}").ObbetroPacketType);
    }
}
