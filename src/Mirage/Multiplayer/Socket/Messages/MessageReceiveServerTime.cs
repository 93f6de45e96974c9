/*
 * Server time reply, kept as an unparsed string.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveServerTime
	{
		public string time;
	}
}
