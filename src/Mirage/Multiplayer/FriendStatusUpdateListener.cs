/*
 * Converts a friend status socket message into a user id and an availability value.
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
	public class FriendStatusUpdateListener : ServerMessageListener<MessageReceiveFriendStatusUpdate, IFriendUpdateData>
	{
		private class FriendUpdateData : IFriendUpdateData
		{
			public string UserId { get; set; }

			public FriendAvaiabilityStatus Status { get; set; }
		}

		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.FRIEND_STATUS_UPDATE;

		protected override bool ParseMessage(MessageReceiveFriendStatusUpdate message, out IFriendUpdateData friendListData)
		{
			// A friend who is not online is always reported as Offline, whatever status the
			// message carries; the message's status is used only when online is true.
			friendListData = new FriendUpdateData
			{
				UserId = message.from,
				Status = (message.online ? message.status : FriendAvaiabilityStatus.Offline)
			};
			return true;
		}
	}
}
