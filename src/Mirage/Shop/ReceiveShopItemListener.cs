/*
 * Turns a SHOP_BUY socket message carrying ReceivedRewardsData into a UserDataUpdate by handing
 * each reward field to MessageDataUtility.ParseRewardsData.
 */
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Shop
{
	public class ReceiveShopItemListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
	{
		protected override SocketReceiveMessageType socketMessageType
		{
			get { return SocketReceiveMessageType.SHOP_BUY; }
		}

		protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate userDataUpdate)
		{
			userDataUpdate = MessageDataUtility.ParseRewardsData(
				message.trophies, message.rankReward, hasBonusStar: message.hasBonusStar,
				hasFirstWin: message.hasFirstWin,
				levelData: message.level, resourceRewardData: message.resources, cardRewardData: message.cards, chestRewardData: message.chests);
			// Returns true for every message, whatever its fields hold; null or empty reward
			// fields go to ParseRewardsData unchecked.
			return true;
		}
	}
}
