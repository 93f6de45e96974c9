// Game server stand-in: the friend list, friend statuses and friend challenges between the accounts online.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// The player's friend list: each other player's uid with the list status the player sees
    /// (0 accepted, 1 pending: the player asked, 2 request: the other asked), and whether the
    /// player's client follows its friends (130).
    /// </summary>
    public partial class Account
    {
        public Dictionary<string, int> Friends = new Dictionary<string, int>();
        public bool FollowsFriends;

        public string Name { get { return "player-" + Uid.Substring(Uid.Length - 4); } }
    }

    /// <summary>
    /// Friends (130-137 → 330-337) and friend challenges (140-142 → 340/341) between the accounts
    /// online. A friend with a socket is InMatch (3) with a match going on, else Available (1)
    /// while the client follows its friends, else Unavailable (2); with none Offline (0). A player
    /// who is not a friend shows Unknown (-1). Refusals: 1001 for an unknown uid or token, or a
    /// step the list status does not allow.
    /// </summary>
    public partial class GameServer
    {
        private const int ACCEPTED = 0, PENDING = 1, REQUEST = 2;
        private const int UNKNOWN = -1, OFFLINE = 0, AVAILABLE = 1, UNAVAILABLE = 2, IN_MATCH = 3;

        private class Challenge
        {
            public Account From, To;
            public string DeckId;
        }

        private readonly Dictionary<string, Challenge> challenges = new Dictionary<string, Challenge>();

        /// <summary>
        /// On: the whole list (330); either way the player's friends hear the new status (331).
        /// </summary>
        [Handles(130)]
        private void FriendUpdates(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            account.FollowsFriends = (bool)request["active"];
            if (account.FollowsFriends)
                connection.Emit(330, FriendList(account));
            AnnounceStatus(account);
        }

        /// <summary>
        /// 132 → 332. A player not in the list shows as pending: the row the list holds once asked.
        /// </summary>
        [Handles(132)]
        private void FriendFind(Connection connection, JsonNode request)
        {
            connection.Emit(332, new JsonObject { ["status"] = Row(Player(connection), Known((string)request?["uid"])) });
        }

        /// <summary>
        /// The other player gets the request (333); the asker's list gains the pending friend.
        /// </summary>
        [Handles(133)]
        private void FriendRequest(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var other = Known((string)request?["uid"]);
            if (other == account || account.Friends.ContainsKey(other.Uid))
                throw new ServerError(400, INVALID_PARAMETERS, "Already in the list: " + other.Uid);
            account.Friends[other.Uid] = PENDING;
            other.Friends[account.Uid] = REQUEST;
            SendTo(other, 333, new JsonObject { ["from"] = account.Uid, ["status"] = Row(other, account) });
            if (account.FollowsFriends)
                connection.Emit(330, FriendList(account));
        }

        /// <summary>
        /// An answer to a request: accepted, both get the other's row (334); declined, the asker
        /// hears it and both lists drop the entry.
        /// </summary>
        [Handles(134)]
        private void FriendRequestResponse(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var asker = Related(account, request, REQUEST);
            if ((bool)request["accept"])
            {
                account.Friends[asker.Uid] = asker.Friends[account.Uid] = ACCEPTED;
                SendTo(asker, 334, new JsonObject { ["from"] = account.Uid, ["accepted"] = true, ["status"] = Row(asker, account) });
                connection.Emit(334, new JsonObject { ["from"] = asker.Uid, ["accepted"] = true, ["status"] = Row(account, asker) });
                return;
            }
            Unlink(account, asker);
            SendTo(asker, 334, new JsonObject { ["from"] = account.Uid, ["accepted"] = false });
        }

        [Handles(135)]
        private void FriendRequestCancel(Connection connection, JsonNode request)
        {
            Drop(connection, request, PENDING);
        }

        [Handles(137)]
        private void FriendUnfriend(Connection connection, JsonNode request)
        {
            Drop(connection, request, ACCEPTED);
        }

        /// <summary>
        /// A withdrawn request or an unfriending: both lists drop the entry and the other player
        /// hears it as an unfriending (337).
        /// </summary>
        private void Drop(Connection connection, JsonNode request, int listStatus)
        {
            var account = Player(connection);
            var other = Related(account, request, listStatus);
            Unlink(account, other);
            SendTo(other, 337, new JsonObject { ["from"] = account.Uid });
        }

        /// <summary>
        /// An Available friend can be challenged: both get the challenge with its token (340), the
        /// challenger first.
        /// </summary>
        [Handles(140)]
        private void ChallengeFriend(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var friend = Related(account, request, ACCEPTED);
            if (Status(friend) != AVAILABLE)
                throw new ServerError(400, INVALID_PARAMETERS, "Not available: " + friend.Uid);
            var token = Guid.NewGuid().ToString("N");
            challenges[token] = new Challenge { From = account, To = friend, DeckId = (string)request["deckId"] };
            var challenge = new JsonObject { ["from"] = account.Uid, ["token"] = token, ["mode"] = (string)request["mode"] };
            connection.Emit(340, challenge);
            SendTo(friend, 340, challenge.DeepClone());
        }

        /// <summary>
        /// The challenged friend's answer ends the challenge: accepted, the match starts for both;
        /// rejected, the challenger hears it (341).
        /// </summary>
        [Handles(141)]
        private void ChallengeResponse(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var challenge = TakeChallenge(request, c => c.To == account);
            if ((bool)request["accept"])
                StartChallengeMatch(challenge, (string)request["deckId"]);
            else
                SendTo(challenge.From, 341, new JsonObject { ["from"] = account.Uid, ["cancel"] = false });
        }

        /// <summary>
        /// The challenger withdraws; the friend hears it (341).
        /// </summary>
        [Handles(142)]
        private void ChallengeCancel(Connection connection, JsonNode request)
        {
            var account = Player(connection);
            var challenge = TakeChallenge(request, c => c.From == account);
            SendTo(challenge.To, 341, new JsonObject { ["from"] = account.Uid, ["cancel"] = true });
        }

        /// <summary>
        /// An accepted challenge starts a match for each side as matchmaking does, the friend
        /// standing as the opponent.
        /// </summary>
        private void StartChallengeMatch(Challenge challenge, string deckId)
        {
            foreach (var connection in Connections(challenge.From).Take(1))
                StartMatch(connection, challenge.DeckId, "challenge", null, challenge.To.Uid);
            foreach (var connection in Connections(challenge.To).Take(1))
                StartMatch(connection, deckId, "challenge", null, challenge.From.Uid);
        }

        /// <summary>
        /// A socket closed: with none left the player is offline and stops following.
        /// </summary>
        private void Disconnected(Account account)
        {
            if (Connections(account).Count == 0)
                account.FollowsFriends = false;
            AnnounceStatus(account);
        }

        private Challenge TakeChallenge(JsonNode request, Func<Challenge, bool> isParty)
        {
            var token = (string)request?["token"] ?? "";
            Challenge challenge;
            if (!challenges.TryGetValue(token, out challenge) || !isParty(challenge))
                throw new ServerError(400, INVALID_PARAMETERS, "Unknown challenge " + token);
            challenges.Remove(token);
            return challenge;
        }

        private Account Known(string uid)
        {
            var account = logins.Values.Select(l => l.Account).Concat(services.Values.SelectMany(a => a)).FirstOrDefault(a => a.Uid == uid);
            if (account == null)
                throw new ServerError(400, INVALID_PARAMETERS, "Unknown user " + uid);
            return account;
        }

        private Account Related(Account account, JsonNode request, int listStatus)
        {
            var other = Known((string)request?["uid"]);
            int status;
            if (!account.Friends.TryGetValue(other.Uid, out status) || status != listStatus)
                throw new ServerError(400, INVALID_PARAMETERS, "Not in the list as " + listStatus + ": " + other.Uid);
            return other;
        }

        private static void Unlink(Account a, Account b)
        {
            a.Friends.Remove(b.Uid);
            b.Friends.Remove(a.Uid);
        }

        private List<Connection> Connections(Account account)
        {
            lock (connections)
                return connections.Where(c => c.Account == account).ToList();
        }

        /// <summary>
        /// A socket of the other player that is closing misses the event; the sender's request
        /// goes on.
        /// </summary>
        private void SendTo(Account account, int code, JsonNode payload)
        {
            foreach (var connection in Connections(account))
            {
                try
                {
                    connection.Emit(code, payload.DeepClone());
                }
                catch (System.Net.WebSockets.WebSocketException)
                {
                }
            }
        }

        private int Status(Account account)
        {
            return Connections(account).Count == 0 ? OFFLINE : account.Match != null ? IN_MATCH : account.FollowsFriends ? AVAILABLE : UNAVAILABLE;
        }

        private void AnnounceStatus(Account account)
        {
            int status = Status(account);
            foreach (var uid in account.Friends.Where(f => f.Value == ACCEPTED).Select(f => f.Key).ToList())
                SendTo(Known(uid), 331, new JsonObject { ["from"] = account.Uid, ["online"] = status != OFFLINE, ["status"] = status });
        }

        /// <summary>
        /// A friend as the viewer sees it: [uid, name, level, availability, list status].
        /// </summary>
        private JsonArray Row(Account viewer, Account friend)
        {
            int listStatus;
            if (!viewer.Friends.TryGetValue(friend.Uid, out listStatus))
                listStatus = PENDING;
            int availability = listStatus == ACCEPTED ? Status(friend) : UNKNOWN;
            return new JsonArray(friend.Uid, friend.Name, friend.Level.ToString(), availability.ToString(), listStatus.ToString());
        }

        private JsonObject FriendList(Account account)
        {
            var rows = account.Friends.Keys.Select(uid => (JsonNode)Row(account, Known(uid)));
            return new JsonObject { ["friends"] = new JsonArray(rows.ToArray()) };
        }
    }
}
