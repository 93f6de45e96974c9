/*
 * Buys a card offer by its index, which is sent under the key "offerIndex".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendShopBuyCard : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.SHOP_BUY_CARD;

		public MessageSendShopBuyCard(int offerIndex)
		{
			var data = new JSONObject();
			data.AddField("offerIndex", offerIndex);
			this.data = data;
		}
	}
}
