/*
 * Reports whether a Steam order was authorized. The order id is added as a float, and the
 * authorized byte becomes a boolean, so 0 gives false and any other value, such as 1, gives true.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;
using System;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendValidateSteamReceipt : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.STORE_STEAM_VALIDATE;

		public MessageSendValidateSteamReceipt(ulong orderId, byte authorized)
		{
			var data = new JSONObject();
			data.AddField("orderId", (float)orderId);
			data.AddField("authorized", Convert.ToBoolean(authorized));
			this.data = data;
		}
	}
}
