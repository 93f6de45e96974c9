/*
 * Player info reply listing pending rewards, each tagged with a context string and its reward
 * payload.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class PendingRewardData
	{
		public string context;
		public ReceivedRewardsData rewards;
	}

	public class MessageReceivePlayerGameInfo
	{
		public PendingRewardData[] rewards;
	}
}
