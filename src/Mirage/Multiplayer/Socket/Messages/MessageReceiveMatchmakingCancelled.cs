/*
 * An empty message, so only its arrival carries meaning: matchmaking was cancelled.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveMatchmakingCancelled
	{
	}
}
