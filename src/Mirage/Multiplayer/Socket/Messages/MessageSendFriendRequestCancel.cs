/*
 * Withdraws a friend request to the given uid, carried as a one-field JSON body.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendFriendRequestCancel : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.FRIEND_CANCEL;

		public MessageSendFriendRequestCancel(string uid)
		{
			var data = new JSONObject();
			data.AddField("uid", uid);
			this.data = data;
		}
	}
}
