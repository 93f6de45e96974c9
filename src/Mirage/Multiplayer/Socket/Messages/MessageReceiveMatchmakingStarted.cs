/*
 * An empty message, so only its arrival carries meaning: matchmaking has started.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveMatchmakingStarted
	{
	}
}
