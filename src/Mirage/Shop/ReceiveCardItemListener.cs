using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Shop
{
	/// <summary>
	/// The rewards of a bought daily offer (a card or fusion stones), read as ReceiveShopItemListener
	/// reads those of a shop purchase.
	/// </summary>
	public class ReceiveCardItemListener : ServerMessageListener<ReceivedRewardsData, UserDataUpdate>
	{
		protected override SocketReceiveMessageType socketMessageType
		{
			get { return SocketReceiveMessageType.SHOP_BUY_CARD; }
		}

		protected override bool ParseMessage(ReceivedRewardsData message, out UserDataUpdate userDataUpdate)
		{
			userDataUpdate = MessageDataUtility.ParseRewardsData(
				message.trophies, message.rankReward, hasBonusStar: message.hasBonusStar,
				hasFirstWin: message.hasFirstWin,
				levelData: message.level, resourceRewardData: message.resources, cardRewardData: message.cards, chestRewardData: message.chests);
			return true;
		}
	}
}
