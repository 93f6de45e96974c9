/*
 * Answers a friend request from uid. The type stays FRIEND_ACCEPT even when accept is false, so
 * the accept flag alone decides the outcome.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendFriendRequestResponse : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.FRIEND_ACCEPT;

		public MessageSendFriendRequestResponse(string uid, bool accept)
		{
			var data = new JSONObject();
			data.AddField("uid", uid);
			data.AddField("accept", accept);
			this.data = data;
		}
	}
}
