/*
 * Handles STORE_PURCHASE socket messages by turning the nested rewards of a StoreItemData into a
 * UserDataUpdate through MessageDataUtility.ParseRewardsData, then packing it with the message's
 * product list into a ReceiveStoreItemData.
 */
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Shop
{
	public class ReceiveStoreItemListener : ServerMessageListener<StoreItemData, ReceiveStoreItemData>
	{
		protected override SocketReceiveMessageType socketMessageType
		{
			get { return SocketReceiveMessageType.STORE_PURCHASE; }
		}

		protected override bool ParseMessage(StoreItemData message,  out ReceiveStoreItemData data)
		{
			// Every field is read through message.rewards, which must therefore be non-null.
			UserDataUpdate userDataUpdate = MessageDataUtility.ParseRewardsData(
				message.rewards.trophies, message.rewards.rankReward, hasBonusStar: message.rewards.hasBonusStar,
				hasFirstWin: message.rewards.hasFirstWin,
				levelData: message.rewards.level, resourceRewardData: message.rewards.resources, cardRewardData: message.rewards.cards, 
				chestRewardData: message.rewards.chests);
            
			data = new ReceiveStoreItemData();
			data.userDataUpdate = userDataUpdate;
			// The array is assigned by reference, not copied, so the message and the result share
			// it.
			data.products = message.products;
			
			return true;
		}
	}

	public class ReceiveStoreItemData
	{
		public string[] products;
		public UserDataUpdate userDataUpdate;
	}
}
