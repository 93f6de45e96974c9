/*
 * Result of a friend search, given as an array of status strings.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveFriendFound
	{
		public string[] status;
	}
}
