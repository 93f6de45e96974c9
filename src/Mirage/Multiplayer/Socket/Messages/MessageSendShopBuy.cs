/*
 * Buys a shop package by its id, which is sent under the key "packageId".
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendShopBuy : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.SHOP_BUY;

		public MessageSendShopBuy(string packageID)
		{
			var data = new JSONObject();
			data.AddField("packageId", packageID);
			this.data = data;
		}
	}
}
