/*
 * Turns friend updates on or off; the flag is sent under the key "active", not "enabled".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendFriendUpdates : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.FRIEND_UPDATES;

		public MessageSendFriendUpdates(bool enabled)
		{
			var data = new JSONObject();
			data.AddField("active", enabled);
			this.data = data;
		}
	}
}
