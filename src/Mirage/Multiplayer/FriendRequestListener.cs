/*
 * Builds one friend record from a friend-request socket message. The status array is read by
 * position: id, name, level, availability and list status. The numeric fields go through
 * int.Parse, which throws on text that is not an integer. The enum casts accept any integer, even
 * one that has no named member.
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
	public class FriendRequestListener : ServerMessageListener<MessageReceiveFriendRequest, IFriendData>
	{
		private class FriendData : IFriendData
		{
			public string UserId { get; set; }

			public string Name { get; set; }

			public int Level { get; set; }

			public FriendAvaiabilityStatus AvailabilityStatus { get; set; }

			public FriendListStatus ListStatus { get; set; }
		}

		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.FRIEND_REQUEST;

		protected override bool ParseMessage(MessageReceiveFriendRequest message, out IFriendData friend)
		{
			friend = new FriendData
			{
				UserId = message.status[0],
				Name = message.status[1],
				Level = int.Parse(message.status[2]),
				AvailabilityStatus = (FriendAvaiabilityStatus)int.Parse(message.status[3]),
				ListStatus = (FriendListStatus)int.Parse(message.status[4])
			};
			return true;
		}
	}
}
