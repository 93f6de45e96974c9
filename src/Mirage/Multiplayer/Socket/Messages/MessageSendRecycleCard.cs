/*
 * Recycles the card at cardIndex in a match, adding its fields to the echo-stamped data from the
 * base constructor.
 */
using Pelsara.Obbetro.Messages;
using Obbetro;

namespace Pelsara.Mirage.Multiplayer.Socket.Messages
{
	public class MessageSendRecycleCard : SendMatchMessage
	{
		public override int MessageTypeID => (int)SocketSendMessageType.MATCH_RECYCLE_CARD;

		public MessageSendRecycleCard(string matchId, int cardIndex)
		{
			data.AddField("matchId", matchId);
			data.AddField("cardIndex", cardIndex);
		}
	}
}
