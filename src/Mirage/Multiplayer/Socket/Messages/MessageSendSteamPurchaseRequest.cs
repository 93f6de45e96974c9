/*
 * Opens a Steam purchase for a product, sending its id, name, language and currency as four string
 * fields of a new JSON body.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendSteamPurchaseRequest : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.STORE_STEAM_REQUEST;

		public MessageSendSteamPurchaseRequest(string productId, string productName, string language, string currency)
		{
			var data = new JSONObject();
			data.AddField("productId", productId);
			data.AddField("productName", productName);
			data.AddField("language", language);
			data.AddField("currency", currency);
			this.data = data;
		}
	}
}
