/*
 * Pairs product strings with a received-rewards payload.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
	public class StoreItemData
	{
		public string[] products;
		public ReceivedRewardsData rewards;
	}
}
