/*
 * Handles SHOP_USER_PRODUCTS server messages and splits each one, through
 * MessageDataUtility.ParseShopProducts, into daily offers, updated timed products and purchased
 * consumable ids, returning that call's result as the parse outcome.
 */
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Shop
{
	public class ReceiveUserProductsListener : Multiplayer.ServerMessageListener<MessageReceiveUserProducts, DailyOffer[], IProduct[], string[]>
	{
		protected override SocketReceiveMessageType socketMessageType => SocketReceiveMessageType.SHOP_USER_PRODUCTS;

		protected override bool ParseMessage(MessageReceiveUserProducts message, out DailyOffer[] userProducts, out IProduct[] updatedTimedProducts, out string[] purchasedConsumableIds)
		{
			return MessageDataUtility.ParseShopProducts(message, out userProducts, out updatedTimedProducts, out purchasedConsumableIds);
		}
	}
}
