// Game server stand-in: the socket message of the server's time (20).
using System;
using System.Text.Json.Nodes;

namespace Stubs.Server
{
    /// <summary>
    /// Socket message handlers, one method per message type id. A handler answers through
    /// connection.Emit and refuses by throwing ServerError with the error code.
    /// </summary>
    public partial class GameServer
    {
        /// <summary>
        /// 20 → 230: the server's time in milliseconds since 1970, as a string.
        /// </summary>
        [Handles(20)]
        private void ServerTime(Connection connection, JsonNode data)
        {
            connection.Emit(230, new JsonObject { ["time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString() });
        }
    }
}
