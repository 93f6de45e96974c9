/*
 * Searches for a player by uid, sent as the only field of a new JSON body.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendFriendFind : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.FRIEND_FIND;

		public MessageSendFriendFind(string uid)
		{
			var data = new JSONObject();
			data.AddField("uid", uid);
			this.data = data;
		}
	}
}
