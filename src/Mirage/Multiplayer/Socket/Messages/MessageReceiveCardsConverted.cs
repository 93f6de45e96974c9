/*
 * Reply to a card conversion, carrying only a received-rewards payload.
 */
using Pelsara.Obbetro.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageReceiveCardsConverted
	{
		public ReceivedRewardsData rewards;
	}
}
