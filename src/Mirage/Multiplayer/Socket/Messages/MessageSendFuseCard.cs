/*
 * Requests a fuse of the given card template, whose id travels under the key "cardId".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendFuseCard : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.FUSE_CARD;

		public MessageSendFuseCard(string templateId)
		{
			var data = new JSONObject();
			data.AddField("cardId", templateId);
			this.data = data;
		}
	}
}
