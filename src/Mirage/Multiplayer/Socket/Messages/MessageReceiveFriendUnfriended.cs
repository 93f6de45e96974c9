/*
 * Notice of being unfriended, naming the other side by its string.
 */
using Pelsara.Obbetro.Messages;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveFriendUnfriended
	{
		public string from;
	}
}
