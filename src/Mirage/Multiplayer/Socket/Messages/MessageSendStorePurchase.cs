/*
 * Submits a purchase receipt by serializing the whole ReceiptData to JSON and parsing it back into
 * the body, so the receipt's own fields become the body keys.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;
using Pelsara.Mirage.IAP;
using Pelsara.Framework.External;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendStorePurchase : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.STORE_PURCHASE;

		public MessageSendStorePurchase(ReceiptData receipt)
		{
			data = JSONObject.Create(JsonWrapper.ToJson(receipt, false));
		}
	}
}
