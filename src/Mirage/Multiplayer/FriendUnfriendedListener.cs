/*
 * Passes on the id of the user who ended a friendship, taken from the from field of an unfriend
 * socket message. No parsing can fail, so it always returns true.
 */
using Pelsara.Framework.Core;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
	public class FriendUnfriendedListener : ServerMessageListener<MessageReceiveFriendUnfriended, string>
	{
		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.FRIEND_UNFRIEND;

		protected override bool ParseMessage(MessageReceiveFriendUnfriended message, out string friendId)
		{
			friendId = message.from;
			return true;
		}
	}
}
