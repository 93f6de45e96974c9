/*
 * Handles SHOP_PRODUCTS server messages, which carry a string-keyed product dictionary, and
 * returns the result of MessageDataUtility.ParseStorePrices as the parse outcome.
 */
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using System.Collections.Generic;

namespace Pelsara.Mirage.Shop
{
	public class ReceiveProductsListener : Multiplayer.ServerMessageListener<Dictionary<string, ProductData>, Dictionary<string, ProductData>>
	{
		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.SHOP_PRODUCTS;

		protected override bool ParseMessage(Dictionary<string, ProductData> message, out Dictionary<string, ProductData> userProducts)
		{
			return MessageDataUtility.ParseStorePrices(message, out userProducts);
		}
	}
}
