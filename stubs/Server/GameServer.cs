// Game server stand-in: the HTTP listener with the Pangaea account routes and the Obbetro socket upgrade; accounts in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Stubs.Server
{
    /// <summary>
    /// An account as the servers keep it, in memory.
    /// </summary>
    public partial class Account
    {
        public string Uid;
        public int Level = 1;
        public int Cards;
        public Dictionary<string, int> Resources = new Dictionary<string, int>();
        public Dictionary<string, JsonNode> Storage = new Dictionary<string, JsonNode>();
    }

    /// <summary>
    /// A refused request: the HTTP status and the error code sent in the body or the 200 reply.
    /// </summary>
    public class ServerError : Exception
    {
        public readonly int Status;
        public readonly int Code;

        public ServerError(int status, int code, string message) : base(message)
        {
            Status = status;
            Code = code;
        }
    }

    /// <summary>
    /// Marks a method of GameServer as the handler of one socket message type id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class HandlesAttribute : Attribute
    {
        public readonly int MessageTypeId;
        public HandlesAttribute(int typeId) { MessageTypeId = typeId; }
    }

    /// <summary>
    /// One HttpListener on 127.0.0.1 serves the Pangaea routes and, under /obbetro/, the Obbetro
    /// websocket. Socket messages go to the methods marked [Handles(id)].
    /// </summary>
    public partial class GameServer
    {
        private const int UNKNOWN_USER = 2020, CANNOT_AUTHENTICATE = 2021, TOKEN_EXPIRED = 2035, OBSOLETE_BUILD = 2036;

        private class Login
        {
            public string Password;
            public Account Account;
            public string Token;
        }

        private class PendingLink
        {
            public string Service;
            public List<Account> Candidates;
        }

        public TimeSpan PingInterval = TimeSpan.FromSeconds(25);
        public readonly object StateLock = new object();
        public readonly Dictionary<int, Action<Connection, JsonNode>> Handlers = new Dictionary<int, Action<Connection, JsonNode>>();
        public readonly string DataDir;
        /// <summary>
        /// Every route and socket message is refused with 503.
        /// </summary>
        public bool Maintenance;
        /// <summary>
        /// A session start is refused as coming from an obsolete build.
        /// </summary>
        public bool ObsoleteBuild;
        /// <summary>
        /// The start (UTC) of a maintenance an hour long that the startup data announces.
        /// </summary>
        public DateTime? PlannedMaintenance;
        /// <summary>
        /// Service users (by the name their token carries) who already have the accounts of
        /// data/linked.json, offered to choose from at their first service sign-in.
        /// </summary>
        public readonly HashSet<string> LinkedUsers = new HashSet<string>();

        private HttpListener listener;
        private readonly List<Connection> connections = new List<Connection>();
        private readonly Dictionary<string, Login> logins = new Dictionary<string, Login>();
        private readonly Dictionary<string, Login> sessions = new Dictionary<string, Login>();
        private readonly Dictionary<string, List<Account>> services = new Dictionary<string, List<Account>>();
        private readonly Dictionary<string, PendingLink> pendingLinks = new Dictionary<string, PendingLink>();
        // 100000 is the uid of the client's fixed test link (DeeplinkService): no account has it.
        private int nextUid = 100001;

        public GameServer(string dataDir = null)
        {
            DataDir = dataDir ?? Path.Combine(AppContext.BaseDirectory, "data");
            foreach (var method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                var handles = method.GetCustomAttribute<HandlesAttribute>();
                if (handles != null)
                    Handlers[handles.MessageTypeId] = (Action<Connection, JsonNode>)method.CreateDelegate(typeof(Action<Connection, JsonNode>), this);
            }
        }

        public int Port { get; private set; }

        public void Start(int port)
        {
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Task.Run(AcceptLoop);
        }

        public void Stop()
        {
            listener.Stop();
            lock (connections)
                connections.ForEach(c => c.Abort());
        }

        private async Task AcceptLoop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private async Task Handle(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath.Trim('/');
            try
            {
                if (path == "obbetro")
                {
                    await AcceptSocket(context);
                    return;
                }
                if (path.StartsWith("images/") || path.StartsWith("localization/"))
                {
                    var bytes = File.ReadAllBytes(Path.Combine(DataDir, path));
                    context.Response.ContentType = path.EndsWith(".json") ? "application/json" : "image/png";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                    return;
                }
                JsonNode body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    var text = reader.ReadToEnd();
                    body = text.Length > 0 ? JsonNode.Parse(text) : new JsonObject();
                }
                JsonNode result;
                lock (StateLock)
                    result = Route(path, body, context.Request);
                Reply(context.Response, 200, result);
            }
            catch (ServerError e)
            {
                Reply(context.Response, e.Status, new JsonObject { ["code"] = e.Code, ["message"] = e.Message });
            }
            catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
            {
                Reply(context.Response, 404, new JsonObject { ["code"] = 404, ["message"] = "Not found: " + path });
            }
            catch (Exception e)
            {
                Console.WriteLine("Server error on {0}: {1}", path, e);
                Reply(context.Response, 500, new JsonObject { ["code"] = 500, ["message"] = e.Message });
            }
        }

        private static void Reply(HttpListenerResponse response, int status, JsonNode body)
        {
            var bytes = Encoding.UTF8.GetBytes(body.ToJsonString());
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        private JsonNode Route(string path, JsonNode body, HttpListenerRequest request)
        {
            if (Maintenance)
                throw new ServerError(503, 503, "Server under maintenance");
            switch (path)
            {
                case "session/start": return StartSession(body);
                case "service/authenticate": return AuthenticateService(body);
                case "service/link": return LinkAccount(body);
                case "game/messages": return Messages(body, request);
                case "storage/store": return StoreData(body);
                case "storage/retrieve": return RetrieveData(body);
                case "version": return new JsonObject { ["version"] = typeof(GameServer).Assembly.GetName().Version.ToString() };
                default: throw new ServerError(404, 404, "Unknown route " + path);
            }
        }

        /// <summary>
        /// An unknown user id registers a new account with that password. Each start revokes the
        /// login's previous token.
        /// </summary>
        private JsonNode StartSession(JsonNode body)
        {
            string userId = (string)body["userId"], password = (string)body["password"];
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(password))
                throw new ServerError(400, UNKNOWN_USER, "Missing user id or password");
            if (ObsoleteBuild)
                throw new ServerError(400, OBSOLETE_BUILD, "Obsolete build");
            Login login;
            if (!logins.TryGetValue(userId, out login))
            {
                login = new Login { Password = password, Account = new Account { Uid = (nextUid++).ToString() } };
                logins[userId] = login;
            }
            else if (login.Password != password)
                throw new ServerError(401, CANNOT_AUTHENTICATE, "Wrong password");
            if (login.Token != null)
                sessions.Remove(login.Token);
            login.Token = Guid.NewGuid().ToString("N");
            sessions[login.Token] = login;
            return new JsonObject { ["uid"] = login.Account.Uid, ["token"] = login.Token };
        }

        public Account FindSession(string token)
        {
            Login login;
            return token != null && sessions.TryGetValue(token, out login) ? login.Account : null;
        }

        private Login Session(JsonNode body)
        {
            Login login;
            var token = (string)body["token"];
            if (token == null || !sessions.TryGetValue(token, out login))
                throw new ServerError(401, TOKEN_EXPIRED, "Unknown or expired token");
            return login;
        }

        /// <summary>
        /// A service user seen for the first time is linked to the session's account, or, when a
        /// linked user, to the accounts of data/linked.json (started players of that level and
        /// resources). Linked accounts other than the
        /// session's are offered first, the session's last.
        /// </summary>
        private JsonNode AuthenticateService(JsonNode body)
        {
            var login = Session(body);
            var credentials = body["service"];
            if (credentials == null || string.IsNullOrEmpty((string)credentials["serviceUserId"]) || string.IsNullOrEmpty((string)credentials["ServiceAccessToken"]))
                throw new ServerError(401, CANNOT_AUTHENTICATE, "Missing service credentials");
            var service = credentials["serviceId"] + ":" + credentials["serviceUserId"];
            List<Account> linked;
            if (!services.TryGetValue(service, out linked))
                services[service] = linked = LinkedUsers.Contains((string)credentials["ServiceAccessToken"]) ? LinkedAccounts() : new List<Account> { login.Account };
            var link = new PendingLink { Service = service, Candidates = new List<Account>(linked) };
            if (!linked.Contains(login.Account))
                link.Candidates.Add(login.Account);
            var serviceToken = Guid.NewGuid().ToString("N");
            pendingLinks[serviceToken] = link;
            return ServiceResult(link, serviceToken, login.Account);
        }

        private List<Account> LinkedAccounts()
        {
            var accounts = new List<Account>();
            foreach (var data in JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "linked.json")))["accounts"].AsArray())
            {
                var account = new Account { Uid = (nextUid++).ToString() };
                StartAccount(account);
                account.Level = (int)data["level"];
                account.Gifts.Clear();
                foreach (var pair in data["resources"].AsObject())
                    account.Resources[pair.Key] = (int)pair.Value;
                accounts.Add(account);
            }
            return accounts;
        }

        /// <summary>
        /// The chosen account takes over the service and the login, so the next session of this
        /// login opens it.
        /// </summary>
        private JsonNode LinkAccount(JsonNode body)
        {
            var login = Session(body);
            PendingLink link;
            var serviceToken = (string)body["serviceToken"];
            if (serviceToken == null || !pendingLinks.TryGetValue(serviceToken, out link))
                throw new ServerError(401, CANNOT_AUTHENTICATE, "Unknown service token");
            var index = (int)body["index"];
            if (index < 0 || index >= link.Candidates.Count)
                throw new ServerError(400, INVALID_PARAMETERS, "No account at index " + index);
            var chosen = link.Candidates[index];
            services[link.Service] = new List<Account> { chosen };
            login.Account = chosen;
            pendingLinks.Remove(serviceToken);
            return ServiceResult(new PendingLink { Candidates = new List<Account> { chosen } }, serviceToken, chosen);
        }

        private static JsonNode ServiceResult(PendingLink link, string serviceToken, Account current)
        {
            var accounts = new JsonArray();
            foreach (var account in link.Candidates)
            {
                var resources = new JsonObject();
                foreach (var pair in account.Resources)
                    resources[pair.Key] = pair.Value;
                accounts.Add(new JsonObject { ["uid"] = account.Uid, ["level"] = account.Level, ["cards"] = account.Cards, ["resources"] = resources });
            }
            return new JsonObject { ["selectAccount"] = accounts, ["serviceToken"] = serviceToken, ["uid"] = current.Uid };
        }

        /// <summary>
        /// The startup messages of data/messages.json; an image path is made a URL on this server.
        /// </summary>
        private JsonNode Messages(JsonNode body, HttpListenerRequest request)
        {
            Session(body);
            var messages = JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "messages.json")));
            foreach (var message in messages["msgs"].AsArray())
            {
                var img = (string)message["img"];
                if (img != null && !img.Contains("://"))
                    message["img"] = string.Format("http://{0}/{1}", request.Url.Authority, img);
            }
            return messages;
        }

        private JsonNode StoreData(JsonNode body)
        {
            var account = Session(body).Account;
            account.Storage[(string)body["id"]] = body["data"]?.DeepClone();
            return new JsonObject();
        }

        private JsonNode RetrieveData(JsonNode body)
        {
            var account = Session(body).Account;
            var data = new JsonObject();
            foreach (var id in body["ids"].AsArray())
            {
                JsonNode value;
                if (account.Storage.TryGetValue((string)id, out value))
                    data[(string)id] = value?.DeepClone();
            }
            return new JsonObject { ["data"] = data };
        }

        /// <summary>
        /// The upgrade needs ?token= of a current session; otherwise it is refused with 401.
        /// </summary>
        private async Task AcceptSocket(HttpListenerContext context)
        {
            Account account;
            lock (StateLock)
                account = FindSession(context.Request.QueryString["token"]);
            if (!context.Request.IsWebSocketRequest || account == null)
            {
                Reply(context.Response, 401, new JsonObject { ["code"] = TOKEN_EXPIRED, ["message"] = "Unknown or expired token" });
                return;
            }
            var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
            var connection = new Connection(this, account, socket);
            lock (connections)
                connections.Add(connection);
            await connection.Run();
            lock (connections)
                connections.Remove(connection);
            lock (StateLock)
                Disconnected(account);
        }
    }
}
