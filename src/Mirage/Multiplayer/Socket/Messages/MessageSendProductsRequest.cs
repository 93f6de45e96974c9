/*
 * Requests the products of a shop in a currency; shopId goes under "store" and currency under
 * "currencyCode".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendProductsRequest : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.SHOP_PRODUCTS;

		public MessageSendProductsRequest(string shopId, string currency)
		{
			var data = new JSONObject();
			data.AddField("store", shopId);
			data.AddField("currencyCode", currency);
			this.data = data;
		}
	}
}
