/*
 * Requests the user's products; no body fields are added.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendUserProductsRequest : BaseSocketMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.STORE_USER_PRODUCTS;

		public MessageSendUserProductsRequest()
		{
		}
	}
}
