/*
 * Answer to a friend request: the sender, an accepted flag and status strings.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveFriendRequestResponse
	{
		public string from;
		public bool accepted;
		public string[] status;
	}
}
