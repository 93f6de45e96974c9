/*
 * Base for incoming match messages, holding the same echo string field that SendMatchMessage
 * sends.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class ReceiveMatchMessage
	{
		public string echo;
	}
}
