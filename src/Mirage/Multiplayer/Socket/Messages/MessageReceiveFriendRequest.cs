/*
 * Incoming friend request: the sender plus an array of status strings.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveFriendRequest
	{
		public string from;
		public string[] status;
	}
}
