/*
 * Reports a reply to a friend request: who answered and whether they accepted. On acceptance it
 * also passes on their friend record, built from the positional status array.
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
	public class FriendRequestResponseListener : ServerMessageListener<MessageReceiveFriendRequestResponse, string, bool, IFriendData>
	{
		private class FriendData : IFriendData
		{
			public string UserId { get; set; }

			public string Name { get; set; }

			public int Level { get; set; }

			public FriendAvaiabilityStatus AvailabilityStatus { get; set; }

			public FriendListStatus ListStatus { get; set; }
		}

		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.FRIEND_ACCEPT;

		protected override bool ParseMessage(MessageReceiveFriendRequestResponse message, out string from, out bool accepted, out IFriendData friend)
		{
			from = message.from;
			accepted = message.accepted;
			// The status array is read only when accepted is true. A refusal hands on a null
			// friend, so consumers must check accepted before using the record.
			friend = (accepted ? new FriendData
			{
				UserId = message.status[0],
				Name = message.status[1],
				Level = int.Parse(message.status[2]),
				AvailabilityStatus = (FriendAvaiabilityStatus)int.Parse(message.status[3]),
				ListStatus = (FriendListStatus)int.Parse(message.status[4])
			} : null);
			// Returns true for both acceptance and refusal.
			return true;
		}
	}
}
