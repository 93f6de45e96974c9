/*
 * Unlocks a card template, whose id is sent under the key "cardId".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendUnlockCard : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.UNLOCK_CARD;

		public MessageSendUnlockCard(string templateId)
		{
			var data = new JSONObject();
			data.AddField("cardId", templateId);
			this.data = data;
		}
	}
}
