/*
 * Presence change for a friend: the sender, an online flag and an availability status value.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;
using Pelsara.Mirage.Friends;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveFriendStatusUpdate
	{
		public string from;
		public bool online;
		public FriendAvaiabilityStatus status;
	}
}
