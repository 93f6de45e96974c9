/*
 * Turns a friend-updates socket message into a list of friend records. Each entry of
 * message.friends is a string array read by position: user id, name, level, availability status
 * and list status. The last three fields are parsed as integers, and the two statuses are cast to
 * their enums. The list is wrapped so that callers see only a read-only view of it.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
	public class FriendListStatusListener : ServerMessageListener<MessageReceiveFriendUpdates, IFriendListData>
	{
		private class FriendListData : IFriendListData
		{
			public List<IFriendData> friendData;

			/// <summary>
			/// AsReadOnly wraps the live list, so each read builds a new wrapper without copying
			/// the entries.
			/// </summary>
			public IList<IFriendData> FriendData => friendData.AsReadOnly();
		}

		private class FriendData : IFriendData
		{
			public string UserId { get; set; }

			public string Name { get; set; }

			public int Level { get; set; }

			public FriendAvaiabilityStatus AvailabilityStatus { get; set; }

			public FriendListStatus ListStatus { get; set; }
		}

		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.FRIEND_UPDATES;

		protected override bool ParseMessage(MessageReceiveFriendUpdates message, out IFriendListData friendListData)
		{
			List<IFriendData> list = new List<IFriendData>();
			// An empty friends array yields an empty list, while a non-numeric level or status
			// field makes int.Parse throw and ends parsing there.
			for (int i = 0; i < message.friends.Length; i++)
			{
				list.Add(new FriendData
				{
					UserId = message.friends[i][0],
					Name = message.friends[i][1],
					Level = int.Parse(message.friends[i][2]),
					AvailabilityStatus = (FriendAvaiabilityStatus)int.Parse(message.friends[i][3]),
					ListStatus = (FriendListStatus)int.Parse(message.friends[i][4])
				});
			}
			friendListData = new FriendListData
			{
				friendData = list
			};
			// Returns true whenever the loop completes, so failures surface only as exceptions
			// from parsing.
			return true;
		}
	}
}
